<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveCostingIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.LeaveCostingIndex" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LeaveCostingIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upLeaveCost" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblPaycodeFrom" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlLeaveType" runat="server" />
        mtsddlLeave <asp:DropDownList ID="mtsddlLeave" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlFormula <asp:DropDownList ID="ddlFormula" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlFirstGroup <asp:DropDownList ID="ddlFirstGroup" runat="server" />
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlSecondGroup <asp:DropDownList ID="ddlSecondGroup" runat="server" />
        <asp:Label ID="lblOrderby1" runat="server" />
        ddlThirdGroup <asp:DropDownList ID="ddlThirdGroup" runat="server" />
        <asp:Label ID="lblOrderby2" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server"><asp:ListItem Value="D">DETAIL</asp:ListItem><asp:ListItem Value="S">SUMMARY</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label2" runat="server" />
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server" />
        <table><tr id="trEncashmentCapping" runat="server"><td></td></tr></table>
        <asp:Label ID="Label5" runat="server" />
        txtCaping <asp:TextBox ID="txtCaping" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:CheckBox ID="chkExcludeResignStaff" runat="server" Text="chkExcludeResignStaff" />
        <asp:CheckBox ID="chkZeroBalance" runat="server" Text="chkZeroBalance" />
        <asp:CheckBox ID="chkIncludeServicePoint" runat="server" Text="chkIncludeServicePoint" />
        <asp:CheckBox ID="chkPageBreak" runat="server" Text="chkPageBreak" />
        <asp:CheckBox ID="chkPrintSubtotal" runat="server" Text="chkPrintSubtotal" />
        <asp:Button ID="btnPreview" runat="server" Text="Preview Report" OnClick="btnPreview_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeAllowDeduct" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="plnAllowDeduct" />
        <asp:Panel ID="plnAllowDeduct" runat="server" />
        <asp:Label ID="lblAllowaDeduct" runat="server" />
        <asp:Button ID="Button4" runat="server" Text="Button4" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="Button4" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label4" runat="server" />
    </form>
</body>
</html>
