<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserDBList.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterUserProfileSetup.UserDBList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>UserDBList</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblUserID" runat="server" />
        txtUserId <asp:TextBox ID="txtUserId" runat="server" />
        ddlSearch <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="DBName" Text="DBName" /><asp:ListItem Value="DBGroupId" Text="DBGroupId" /></asp:DropDownList>
        txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnHidSearch" runat="server" Text="btnHidSearch" OnClick="btnHidSearch_Click" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divUserDbList" runat="server"></div>
        <asp:GridView ID="gvUserDbList" runat="server" />
        <asp:HiddenField ID="hfValue" runat="server" />
    </form>
</body>
</html>
