<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../PayrollCodeSetup/n_employerbanksetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.N_EmployerBankSetup" %>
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
        <asp:GridView ID="gvEmployerBank" runat="server" DataKeyNames="ID,ER_BANK_CODE" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmployerBankCode" runat="server" Text='<%# Eval("ER_BANK_CODE") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtBankID" runat="server" Text='<%# Eval("BANK_ID") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtBankBranch" runat="server" Text='<%# Eval("BANK_BRANCH") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtAccountNo" runat="server" Text='<%# Eval("ACCOUNT_NO") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtBankName" runat="server" Text='<%# Eval("BANK_NAME") %>' /><asp:TextBox ID="txtCompanyName" runat="server" Text='<%# Eval("CompanyName") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    </form>
</body>
</html>
