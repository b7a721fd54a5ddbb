<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../GL/CostCenterErrorLogReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.CostCenterErrorLogReport" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CostCenterErrorLogReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
    </form>
</body>
</html>
