<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HourlyToMonthly.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.HourlyToMonthly" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>HourlyToMonthly</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager2" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <a id="HRRT" runat="server">HRRT</a>
        <a id="HRMT" runat="server">HRMT</a>
        <a id="SEQS" runat="server">SEQS</a>
        <asp:UpdatePanel ID="upBankMaster" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlEmploymt <asp:DropDownList ID="ddlEmploymt" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        ddlScheme <asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="F">F</asp:ListItem><asp:ListItem Value="L">L</asp:ListItem></asp:DropDownList>
        <asp:HiddenField ID="hiddenWageTenureAdj" runat="server" />
        <asp:Label ID="lblTier1" runat="server" />
        txtFirstTier <asp:TextBox ID="txtFirstTier" runat="server" />
        <asp:Label ID="lblTier2" runat="server" />
        txtSecondTier <asp:TextBox ID="txtSecondTier" runat="server" />
        <asp:Label ID="lblTier3" runat="server" />
        txtThirdTier <asp:TextBox ID="txtThirdTier" runat="server" />
        <div id="divTerAbsence" runat="server"></div>
        <asp:GridView ID="gvWageSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="CODE">
            <Columns>
                <asp:BoundField DataField="CODE" />
                <asp:BoundField DataField="CODEDESC" />
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtWage" runat="server" Text='<%# Eval("WAGE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtOnePercent" runat="server" Text='<%# Eval("MIN") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtTwoPercent" runat="server" Text='<%# Eval("MID") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtThreePercent" runat="server" Text='<%# Eval("MAX") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
