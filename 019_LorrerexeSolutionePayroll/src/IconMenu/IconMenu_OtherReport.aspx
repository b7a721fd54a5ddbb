<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_OtherReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_OtherReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_OtherReport</title>
</head>
<body>
    <form id="formElem" runat="server">

    </form>
</body>
</html>
