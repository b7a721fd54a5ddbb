<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Iras.Web.Base.BaseIRASViewer" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IRAS</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Image ID="imgCompanyLogo" runat="server" />
        <asp:Literal ID="liE_IRAS" runat="server" />
        <input id="btnPrint" runat="server" type="button" value="btnPrint" />
    </form>
</body>
</html>
