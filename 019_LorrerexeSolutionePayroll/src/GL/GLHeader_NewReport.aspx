<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLHeader_NewReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLHeader_NewReport" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLHeader_NewReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
    </form>
</body>
</html>
