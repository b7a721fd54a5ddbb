<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.PaySlip.Web.Base.BasePaySlipViewer" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>PaySlip</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Image ID="imgCompanyLogo" runat="server" />
        <asp:Literal ID="litPaySlip" runat="server" />
        <input id="btnPrint" runat="server" type="button" value="btnPrint" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
