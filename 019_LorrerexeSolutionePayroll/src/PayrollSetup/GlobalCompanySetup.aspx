<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GlobalCompanySetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.GlobalCompanySetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GlobalCompanySetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="gvGlobalCompanySetup" runat="server" OnSelectedIndexChanged="gvGlobalCompanySetup_SelectedIndexChanged" />
        <asp:Button ID="btnAddNewCompany" runat="server" Text="btnAddNewCompany" OnClick="btnAddNewCompany_Click" />
    </form>
</body>
</html>
