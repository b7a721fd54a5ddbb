<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ePayrollMain.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ePayrollMain" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head2" runat="server">
    <title>e-Payroll</title>
    <link rel="stylesheet" href="/javascript/jquery-ui/themes/base/all.css" />
    <script src="/javascript/jquery/jquery.min.js"></script>
    <script src="/javascript/jquery-ui/jquery-ui.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <script type="text/javascript">window.location = "IconMenu/Index.aspx";</script>
    </form>
</body>
</html>
