<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveCosting.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Leave.LeaveCosting" %>
<%@ Assembly Name="Lorrerex.eSolution.ePayroll.Adapter" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>LeaveCosting</title>
</head>
<body>
    <form id="form1" runat="server">
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="pancelRpt" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnShowDialog" runat="server" Text="btnShowDialog" OnClick="btnShowDialog_Click" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderDialogue" runat="server" TargetControlID="btnHidden" PopupControlID="PanelLeaveBalance" />
        <asp:Panel ID="PanelLeaveBalance" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="PanelRange" runat="server" />
        <asp:Label ID="lblLvCode" runat="server" />
        ddlLvCodeFrom <asp:DropDownList ID="ddlLvCodeFrom" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlLvCodeTo <asp:DropDownList ID="ddlLvCodeTo" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlDepFrom <asp:DropDownList ID="ddlDepFrom" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlDepTo <asp:DropDownList ID="ddlDepTo" runat="server" />
        <asp:Panel ID="PanelOption" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:CheckBox ID="chb1" runat="server" Text="chb1" />
        <asp:Label ID="Label6" runat="server" />
        <asp:CheckBox ID="chb2" runat="server" Text="chb2" />
        <asp:Label ID="lblOption1" runat="server" />
        <asp:CheckBox ID="chb3" runat="server" Text="chb3" />
        <asp:Label ID="Label2" runat="server" />
        <asp:CheckBox ID="chb4" runat="server" Text="chb4" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
    </form>
</body>
</html>
