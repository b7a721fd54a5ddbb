<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveUtility.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.LeaveUtility" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LeaveUtility</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
