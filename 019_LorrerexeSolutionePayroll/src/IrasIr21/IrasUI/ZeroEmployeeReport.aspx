<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ZeroEmployeeReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.ZeroEmployeeReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>ZeroEmployeeReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divContent" runat="server"></div>
        <asp:Button ID="btnExportToText" runat="server" Text="btnExportToText" OnClick="btnExportToText_Click" />
        <ajaxToolkit:AlwaysVisibleControlExtender ID="AlwaysVisibleControlExtender1" runat="server" TargetControlID="" />
    </form>
</body>
</html>
