<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MessageDialog.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.MessageDialog" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>MessageDialog</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
