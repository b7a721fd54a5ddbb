<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserAccessFlexCel.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserProfileSetup.UserAccessFlexCel" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>UserAccessFlexCel</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divContent" runat="server"></div>
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" />
        <ajaxToolkit:AlwaysVisibleControlExtender ID="AlwaysVisibleControlExtender1" runat="server" TargetControlID="" />
    </form>
</body>
</html>
