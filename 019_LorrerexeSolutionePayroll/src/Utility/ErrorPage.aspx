<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ErrorPage.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.ErrorPage" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>ErrorPage</title>
</head>
<body>
    <form id="form2" runat="server">
        <asp:Panel ID="pnlGeneralError" runat="server" />
        <div id="divMsgTitle" runat="server"></div>
        <asp:Label ID="lblMessage" runat="server" />
        <table><tr id="tr1" runat="server"><td></td></tr></table>
        <asp:Label ID="lblUrl" runat="server" />
        <table><tr id="tr2" runat="server"><td></td></tr></table>
        <asp:Label ID="lblSource" runat="server" />
        <table><tr id="tr3" runat="server"><td></td></tr></table>
        <asp:Label ID="lblHelpLink" runat="server" />
        <table><tr id="tr4" runat="server"><td></td></tr></table>
        <asp:Label ID="lblErrDetail" runat="server" />
        <asp:Panel ID="pnlAccessDenied" runat="server" />
        <asp:Label ID="lblAccessDeginied" runat="server" />
    </form>
</body>
</html>
