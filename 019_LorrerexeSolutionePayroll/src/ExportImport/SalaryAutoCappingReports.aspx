<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SalaryAutoCappingReports.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.SalaryAutoCappingReports" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>SalaryAutoCappingReports</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
