<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Iras.Web.Base.BaseiframeIRASViewer" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
