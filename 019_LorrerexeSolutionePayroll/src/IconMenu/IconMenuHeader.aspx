<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenuHeader.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenuHeader" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenuHeader</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
    </form>
</body>
</html>
