<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmpHeadCountIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.TORMENEX.EmpHeadCountIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>EmpHeadCountIndex</title>
</head>
<body>
    <form id="form2" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
        <asp:Label ID="lblPeriodTo" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
        <asp:Label ID="lblDepFrom" runat="server" />
        ddlDepFrom <asp:DropDownList ID="ddlDepFrom" runat="server" />
        <asp:Label ID="lblDepTo" runat="server" />
        ddlDepTo <asp:DropDownList ID="ddlDepTo" runat="server" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
    </form>
</body>
</html>
