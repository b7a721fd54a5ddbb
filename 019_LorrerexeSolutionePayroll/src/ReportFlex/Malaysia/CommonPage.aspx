<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CommonPage.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.CommonPage" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CommonPage</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
