<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_API_REPORT.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.IRAS_API_REPORT" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_API_REPORT</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblIrasYear" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblAssementYear" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCompanyName" runat="server" />
        <asp:Label ID="lableUserID" runat="server" />
        <asp:Label ID="lblUserID" runat="server" />
        <asp:Label ID="lblCompany_Select" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="lblQuery_Selection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        <div id="legnedEntry" runat="server"></div>
        rdoControlType <asp:RadioButtonList ID="rdoControlType" runat="server" />
        <asp:Label ID="lblTotalCount" runat="server" />
    </form>
</body>
</html>
