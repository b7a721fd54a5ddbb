<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GenKAERGLReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ePayrollTest.kaerglinterfacereport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>kaerglinterfacereport</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
