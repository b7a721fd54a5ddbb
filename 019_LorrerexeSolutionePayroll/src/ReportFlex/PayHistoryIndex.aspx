<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayHistoryIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PayHistoryIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>PayHistoryIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upPayHistory" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <table><tr><td id="lblFS" runat="server"></td></tr></table>
        <asp:Label ID="lblFontSize" runat="server" />
        <table><tr><td id="ddlFS" runat="server"></td></tr></table>
        ddlFontSize <asp:DropDownList ID="ddlFontSize" runat="server"><asp:ListItem Value="S">Small</asp:ListItem><asp:ListItem Value="M">Medium</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lbl1" runat="server" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodFrom_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label2" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodTo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        ddlDepFrom <asp:DropDownList ID="ddlDepFrom" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        ddlDepTo <asp:DropDownList ID="ddlDepTo" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        ddlCostcentreFrom <asp:DropDownList ID="ddlCostcentreFrom" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        ddlCostcentreTo <asp:DropDownList ID="ddlCostcentreTo" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:RadioButton ID="RadioBtnEmployee" runat="server" Text="RadioBtnEmployee" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="EMP_NO">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem></asp:DropDownList>
        <asp:RadioButton ID="RadioBtnDepartment" runat="server" Text="RadioBtnDepartment" />
        <asp:RadioButton ID="RadioBtnDepartmentDetailed" runat="server" Text="RadioBtnDepartmentDetailed" />
        <asp:RadioButton ID="RadioBtnCompany" runat="server" Text="RadioBtnCompany" />
        <asp:RadioButton ID="RadioBtnCostCentre" runat="server" Text="RadioBtnCostCentre" />
        <asp:RadioButton ID="RadioBtnCostCentreDetailed" runat="server" Text="RadioBtnCostCentreDetailed" />
        <asp:RadioButton ID="RadioButtonPrintAll" runat="server" Text="RadioButtonPrintAll" />
        <asp:Label ID="lblReportType" runat="server" />
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server"><asp:ListItem Value="L">Landscape</asp:ListItem><asp:ListItem Value="P">Portrait</asp:ListItem></asp:DropDownList>
        <asp:Panel ID="Panel3" runat="server" />
        <asp:CheckBox ID="chkboxGroup" runat="server" Text="chkboxGroup" />
        <asp:CheckBox ID="chkInclGrandTotal" runat="server" Text="chkInclGrandTotal" />
        <asp:CheckBox ID="chkShowYTD" runat="server" Text="chkShowYTD" />
        <asp:CheckBox ID="chkExcludeIR21" runat="server" Text="chkExcludeIR21" />
        <asp:CheckBox ID="chkIncRCB" runat="server" Text="chkIncRCB" />
        <asp:CheckBox ID="chkShowNRIC" runat="server" Text="chkShowNRIC" />
        <asp:CheckBox ID="chkExcludeLeave" runat="server" Text="chkExcludeLeave" />
        <asp:CheckBox ID="chkIncErCPFAcc" runat="server" Text="chkIncErCPFAcc" />
        <asp:CheckBox ID="chkShowDesc" runat="server" Text="chkShowDesc" />
        <asp:CheckBox ID="chkShowAllowCode" runat="server" Text="chkShowAllowCode" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnExportNonPivotExcel" runat="server" Text="btnExportNonPivotExcel" OnClick="btnExportNonPivotExcel_Click" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnGenerateEA" runat="server" Text="btnGenerateEA" OnClick="btnGenerateEA_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnBrilliantExcel" runat="server" Text="btnBrilliantExcel" OnClick="btnBrilliantExcel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
