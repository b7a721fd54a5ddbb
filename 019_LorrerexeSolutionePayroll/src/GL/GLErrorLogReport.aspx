<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLErrorLogReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLErrorLogReport" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLErrorLogReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="RedirectFromPage" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
        <asp:Button ID="btnDownloadGLReport" runat="server" Text="btnDownloadGLReport" OnClick="btnDownloadGLReport_Click" />
    </form>
</body>
</html>
