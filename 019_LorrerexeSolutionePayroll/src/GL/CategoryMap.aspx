<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CategoryMap.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.CategoryMap" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CategoryMap</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrorMessage" runat="server" />
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Panel ID="pnlCode" runat="server" />
        ddlSourceCategory <asp:DropDownList ID="ddlSourceCategory" runat="server" DataTextField="SHOW" DataValueField="Code" />
        ddlTargetCategory <asp:DropDownList ID="ddlTargetCategory" runat="server" DataTextField="SHOW" DataValueField="Code" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" OnClick="btnOK_Click" />
    </form>
</body>
</html>
