<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StaffMovementReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.TORMENEX.StaffMovementReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>StaffMovementReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divMain" runat="server"></div>
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
    </form>
</body>
</html>
