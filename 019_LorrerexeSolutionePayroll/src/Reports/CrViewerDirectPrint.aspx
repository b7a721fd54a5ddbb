<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CrViewerDirectPrint.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.CrViewerDirectPrint" %>
<%@ Register Assembly="CrystalDecisions" Namespace="CrystalDecisions.Web" TagPrefix="cr" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CrViewerDirectPrint</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <cr:CrystalReportViewer ID="CrystalReportViewer1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnPrint" runat="server" Text="btnPrint" OnClick="btnPrint_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
        <asp:HiddenField ID="hfClosePage" runat="server" />
    </form>
</body>
</html>
