<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveTakenReport_Flexcel.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.LeaveTakenReport_Flexcel" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>LeaveTakenReport_Flexcel</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divContent" runat="server"></div>
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportText" runat="server" Text="btnExportText" OnClick="btnExportText_Click" />
        <ajaxToolkit:AlwaysVisibleControlExtender ID="AlwaysVisibleControlExtender1" runat="server" TargetControlID="" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
    </form>
</body>
</html>
