<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnassignDatabaseFailureInfo.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterUserProfileSetup.UnassignDatabaseFailureInfo" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>UnassignDatabaseFailureInfo</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        txtFailMsg <asp:TextBox ID="txtFailMsg" runat="server" />
        <asp:Label ID="lblDatabase" runat="server" />
        txtDatabase <asp:TextBox ID="txtDatabase" runat="server" />
        <asp:Label ID="lblSource" runat="server" />
        txtSource <asp:TextBox ID="txtSource" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divUserList" runat="server"></div>
        <asp:GridView ID="gvUserList" runat="server" />
        <asp:HiddenField ID="hfValue" runat="server" />
    </form>
</body>
</html>
