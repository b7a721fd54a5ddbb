<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebCPFPatPopupForm.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.WebCPFPatPopupForm" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebCPFPatPopupForm</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
