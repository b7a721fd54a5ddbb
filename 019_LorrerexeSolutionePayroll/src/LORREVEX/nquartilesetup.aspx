<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="nquartilesetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_QuartileSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_QuartileSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager2" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <a id="HRRT" runat="server">HRRT</a>
        <a id="HRMT" runat="server">HRMT</a>
        <a id="SEQS" runat="server">SEQS</a>
        <asp:UpdatePanel ID="upQuartile" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="hidEmpType" runat="server" />
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlEmploymt <asp:DropDownList ID="ddlEmploymt" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        ddlScheme <asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="F">F</asp:ListItem><asp:ListItem Value="L">L</asp:ListItem></asp:DropDownList>
        rdoWageType <asp:RadioButtonList ID="rdoWageType" runat="server" OnSelectedIndexChanged="rdoWageType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblDesc" runat="server" />
        <asp:Label ID="lblTier1" runat="server" />
        <asp:Label ID="lblTier2" runat="server" />
        <asp:Label ID="lblTier3" runat="server" />
        <asp:Label ID="lblTier4" runat="server" />
        <div id="divTerAbsence" runat="server"></div>
        <asp:GridView ID="gvWageSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="CODE">
            <Columns>
                <asp:BoundField DataField="CODE" />
                <asp:BoundField DataField="CODEDESC" />
                <asp:BoundField DataField="JOBGRADE" />
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T1Min" runat="server" Text='<%# Eval("MIN_1") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T1Mid" runat="server" Text='<%# Eval("MID_1") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T1Max" runat="server" Text='<%# Eval("MAX_1") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T2Min" runat="server" Text='<%# Eval("MIN_2") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T2Mid" runat="server" Text='<%# Eval("MID_2") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T2Max" runat="server" Text='<%# Eval("MAX_2") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T3Min" runat="server" Text='<%# Eval("MIN_3") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T3Mid" runat="server" Text='<%# Eval("MID_3") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T3Max" runat="server" Text='<%# Eval("MAX_3") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T4Min" runat="server" Text='<%# Eval("MIN_4") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T4Mid" runat="server" Text='<%# Eval("MID_4") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="T4Max" runat="server" Text='<%# Eval("MAX_4") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
