<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HeadCount.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.HeadCount" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>HeadCount</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <a id="H" runat="server" href="HeadCount.aspx?HeadCount=H">H</a>
        <a id="L" runat="server" href="LicenseHeadCount.aspx?HeadCount=L">L</a>
        <asp:HiddenField ID="hfheadcount" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <div id="fieldAdmin" runat="server"></div>
        <asp:Label ID="lblPeriod" runat="server" />
        txtHeadCount <asp:TextBox ID="txtHeadCount" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        txtAdminPassword <asp:TextBox ID="txtAdminPassword" runat="server" />
        <asp:Label ID="lblTotalHeadCount" runat="server" />
        <asp:Label ID="lblMaxSub" runat="server" />
        <asp:Repeater ID="Repeater1" runat="server"><ItemTemplate><div><%# Container.DataItem %></div></ItemTemplate></asp:Repeater>
    </form>
</body>
</html>
