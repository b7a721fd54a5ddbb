<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ModifyPayroll.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.N_ModifyPayrecord" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_ModifyPayrecord</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
