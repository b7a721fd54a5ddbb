<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SessionOut.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.SessionOut" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Session</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
