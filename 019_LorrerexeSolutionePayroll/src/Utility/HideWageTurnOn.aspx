<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HideWageTurnOn.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.HideWageTurnOn" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>HideWageTurnOn</title>
</head>
<body>
    <form id="form2" runat="server">
        <div id="divMsgTitle" runat="server"></div>
    </form>
</body>
</html>
