<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SubMenu.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.SubMenu" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Menu</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Menu ID="Menu1" runat="server" Target="e_payroll_mainframe" />
    </form>
</body>
</html>
