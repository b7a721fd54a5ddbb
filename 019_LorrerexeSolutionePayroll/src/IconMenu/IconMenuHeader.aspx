<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenuHeader.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenuHeader" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenuHeader</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ul>
            <li><a href="IconMenu_Employee.aspx">Employee</a></li>
            <li><a href="IconMenu_Payroll.aspx">Payroll</a></li>
            <li><a href="IconMenu_Setup.aspx">Setup</a></li>
            <li><a href="IconMenu_InternalReport.aspx">Internal Reports</a></li>
            <li><a href="IconMenu_ExternalReport.aspx">External Reports</a></li>
            <li><a href="IconMenu_ManagementReport.aspx">Management Reports</a></li>
            <li><a href="IconMenu_OtherReport.aspx">Other Reports</a></li>
        </ul>
    </form>
</body>
</html>
