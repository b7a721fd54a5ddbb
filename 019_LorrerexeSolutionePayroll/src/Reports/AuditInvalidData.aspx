<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AuditInvalidData.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.AuditInvalidData" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>AuditInvalidData</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
