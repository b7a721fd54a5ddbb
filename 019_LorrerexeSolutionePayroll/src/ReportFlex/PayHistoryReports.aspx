<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayHistoryReports.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PayHistoryReports" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>PayHistoryReports</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="pancelRpt" runat="server" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" OnClick="btnFirst_Click" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" OnClick="btnPrevious_Click" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnClick="btnNext_Click" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" OnClick="btnLast_Click" />
        <asp:Button ID="btnExportToExcel" runat="server" Text="btnExportToExcel" OnClick="btnExportToExcel_Click" />
        <asp:Button ID="btnExportToPdf" runat="server" Text="btnExportToPdf" OnClick="btnExportToPdf_Click" />
        <asp:Button ID="btnSaveAs" runat="server" Text="btnSaveAs" OnClick="btnSaveAs_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <asp:Label ID="labMessage" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderRptList" runat="server" TargetControlID="btnHidden" PopupControlID="PanelReportList" />
        <asp:Panel ID="PanelReportList" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        txtName <asp:TextBox ID="txtName" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        txtDescr <asp:TextBox ID="txtDescr" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        txtRemark <asp:TextBox ID="txtRemark" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        ddlFormat <asp:DropDownList ID="ddlFormat" runat="server" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnRptCancel" runat="server" Text="btnRptCancel" />
        <asp:Button ID="btnExcelExport" runat="server" Text="btnExcelExport" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnPDFExport" runat="server" Text="btnPDFExport" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnSaveReport" runat="server" Text="btnSaveReport" OnClick="btnSaveReport_Click" />
    </form>
</body>
</html>

