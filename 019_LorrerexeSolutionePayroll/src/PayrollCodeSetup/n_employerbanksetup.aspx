<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="n_employerbanksetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.N_EmployerBankSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_EmployerBankSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="sm" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <asp:GridView ID="gvEmployerBank" runat="server" DataKeyNames="ID,ER_BANK_CODE">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmployerBankCode" runat="server" /><asp:Button ID="imgDelete" runat="server" /><asp:TextBox ID="txtBankID" runat="server" /><asp:TextBox ID="txtBankBranch" runat="server" /><asp:TextBox ID="txtAccountNo" runat="server" /><asp:TextBox ID="txtBankName" runat="server" /><asp:TextBox ID="txtCompanyName" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
    </form>
</body>
</html>
