<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BackgroundJobs.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.BackgroundJobs" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BackgroundJobs</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="gvJobs" runat="server" />
        <asp:Button ID="btnRefresh" runat="server" Text="btnRefresh" OnClick="btnRefresh_Click" />
    </form>
</body>
</html>
