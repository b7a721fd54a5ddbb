<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GlobalChange.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.GlobalChange" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GlobalChange</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
