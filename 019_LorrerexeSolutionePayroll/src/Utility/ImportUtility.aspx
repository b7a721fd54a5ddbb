<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ImportUtility.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.ImportUtility" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ImportUtility</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
