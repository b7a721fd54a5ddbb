<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Pay_Detail_Special.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.paydetailspecial" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>paydetailspecial</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
