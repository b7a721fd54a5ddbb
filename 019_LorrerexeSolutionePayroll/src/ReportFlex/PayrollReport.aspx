<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayrollReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PayrollReport" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>PayrollReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <ajaxToolkit:AlwaysVisibleControlExtender ID="AlwaysVisibleControlExtender1" runat="server" TargetControlID="pancelRpt" />
        <asp:Panel ID="pancelRpt" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnSaveReport" runat="server" Text="btnSaveReport" OnClick="btnSaveReport_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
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
    </form>
</body>
</html>
