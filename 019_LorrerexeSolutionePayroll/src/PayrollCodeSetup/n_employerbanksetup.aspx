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
        <asp:GridView ID="gvEmployerBank" runat="server" />
    </form>
</body>
</html>
