<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LicenseHeadCount.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.LicenseHeadCount" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LicenseHeadCount</title>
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
        <asp:Label ID="lblMaxSubscribe" runat="server" />
        <asp:Label ID="lblAppStartOn" runat="server" />
        <asp:Label ID="lblMemory" runat="server" />
        <asp:GridView ID="gvOnlineUser" runat="server" OnRowCommand="gvOnlineUser_RowCommand" OnRowDeleting="gvOnlineUser_RowDeleting">
            <Columns><asp:TemplateField><ItemTemplate><asp:ImageButton ID="ibDelete" runat="server" CommandName="Delete" /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
    </form>
</body>
</html>
