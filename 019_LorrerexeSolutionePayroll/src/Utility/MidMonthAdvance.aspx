<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MidMonthAdvance.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.MidMonthAdvance" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>MidMonthAdvance</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
