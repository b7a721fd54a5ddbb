<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ePayrollIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ePayrollIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head2" runat="server">
    <title>e-Payroll</title>
</head>
<body>
    <form id="form1" runat="server">
        <iframe id="leftframe" runat="server" name="leftframe" style="width:20%;height:95vh;border:0;float:left"></iframe>
        <iframe id="e_payroll_mainframe" runat="server" name="e_payroll_mainframe" style="width:79%;height:95vh;border:0;float:left"></iframe>
    </form>
</body>
</html>
