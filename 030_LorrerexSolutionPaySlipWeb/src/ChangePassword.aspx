<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChangePassword.aspx.cs" Inherits="Lorrerex.Solution.PaySlip.Web.ChangePassword" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Change Password</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>txtOldPassword <asp:TextBox ID="txtOldPassword" runat="server" TextMode="Password" /></div>
        <div>txtNewPassword <asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></div>
        <div>txtConfirmPassword <asp:TextBox ID="txtConfirmPassword" runat="server" TextMode="Password" /></div>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Label ID="lblMessage" runat="server" />
    </form>
</body>
</html>
