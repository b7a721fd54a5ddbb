<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_MOSQSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRAS_MOSQSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_MOSQSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="hfDeleteRowID" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnRowDelete" runat="server" Text="btnRowDelete" OnClick="btnRowDelete_Click" />
        <asp:Label ID="lblCompanyCode" runat="server" />
        ddlCompanyCodeByRcbNo <asp:DropDownList ID="ddlCompanyCodeByRcbNo" runat="server" OnSelectedIndexChanged="ddlCompanyCodeByRcbNo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:GridView ID="gvTDetail" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
            <Columns>
                <asp:BoundField DataField="EMP_NO" />
                <asp:BoundField DataField="EMP_NAME" />
                <asp:BoundField DataField="CATEGORY" />
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkOverwrite" runat="server" Checked='<%# Eval("ADJUST").ToString().Trim() == "T" %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtMosq" runat="server" Text='<%# Eval("CODE1_AMT") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtMandaki" runat="server" Text='<%# Eval("CODE2_AMT") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="TOTAL_AMT" />
                <asp:TemplateField><ItemTemplate><a href="#" onclick="document.getElementById('hfDeleteRowID').value='<%# Eval("ID") %>'; document.getElementById('btnRowDelete').click(); return false;">Delete</a></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
