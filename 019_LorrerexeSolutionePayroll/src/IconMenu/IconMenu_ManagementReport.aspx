<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="~/eSolution/ePayroll/IconMenu/IconMenu_ManagementReport.aspx.cs" Inherits="eSolution.ePayroll.IconMenu.IconMenu_ManagementReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_ManagementReport</title>
</head>
<body>
    <form id="formElem" runat="server">
        <ul>
            <li><a href="../MyReport/MyReports.aspx">My Reports</a></li>
            <li><a href="../Query/N_New_QueryExpert.aspx">Query Expert</a></li>
            <li><a href="../Query/QueryReport.aspx">Query Report</a></li>
        </ul>
    </form>
</body>
</html>
