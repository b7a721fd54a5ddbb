<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportWriterReport_F.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.ReportWriterReportF" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>ReportWriterReportF</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnSaveText" runat="server" Text="btnSaveText" OnClick="btnSaveText_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
    </form>
</body>
</html>

