<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="Lorrerex.Solution.Iras.Web.Login" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>e-IRAS Sign In</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>e-IRAS</h3>
        <div>Company <asp:TextBox ID="txtCompany" runat="server" /></div>
        <div>Employee No <asp:TextBox ID="txtUserId" runat="server" /></div>
        <div>Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></div>
        <asp:Button ID="btnLogin" runat="server" Text="Sign In" OnClick="btnLogin_Click" />
        <asp:Label ID="lblMessage" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
