<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GeneralFlexcelReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.GeneralFlexcelReport" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>GeneralFlexcelReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
    </form>
</body>
</html>
