<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ajaxToolkit:AlwaysVisibleControlExtender ID="AlwaysVisibleControlExtender1" runat="server" TargetControlID="" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportTxt" runat="server" Text="btnExportTxt" OnClick="btnExportTxt_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" />
        <asp:GridView ID="gv" runat="server" />
    </form>
</body>
</html>
