<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Report_costCentreSetupListing.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.CostcentreSetupReport" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>CostcentreSetupReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divContent" runat="server">
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        </div>
        <ajaxToolkit:AlwaysVisibleControlExtender ID="AlwaysVisibleControlExtender1" runat="server" TargetControlID="divContent" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
    </form>
</body>
</html>
