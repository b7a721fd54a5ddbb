<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ptransferviewer.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.ptransferviewer" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ptransferviewer</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
