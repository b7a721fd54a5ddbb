<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="rptPayslip.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.rptPayslip" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>rptPayslip</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="hidIsTORMENEX" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblFromEmployee" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="lblToEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:CheckBox ID="bonusBox" runat="server" Text="bonusBox" />
        <asp:CheckBox ID="specBox" runat="server" Text="specBox" />
        rdoPayslipMsg <asp:RadioButtonList ID="rdoPayslipMsg" runat="server"><asp:ListItem Value="None" Selected="True">None</asp:ListItem><asp:ListItem Value="Employee">Employee</asp:ListItem><asp:ListItem Value="Global">Global</asp:ListItem></asp:RadioButtonList>
        rblCycle <asp:RadioButtonList ID="rblCycle" runat="server"><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="E" Selected="True">E</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="lblCompanySelect" runat="server" />
        rdoPaySlipType <asp:RadioButtonList ID="rdoPaySlipType" runat="server"><asp:ListItem Value="EMP_NO" Selected="True">EMP_NO</asp:ListItem><asp:ListItem Value="EMP_NAME">EMP_NAME</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="lblXQuery" runat="server" />
        ddlMVCOpt <asp:DropDownList ID="ddlMVCOpt" runat="server"><asp:ListItem>MVC</asp:ListItem><asp:ListItem>NONE</asp:ListItem></asp:DropDownList>
        <table><tr id="SDF_FWL" runat="server"><td></td></tr></table>
        <asp:CheckBox ID="chkSDF" runat="server" Text="chkSDF" />
        <asp:CheckBox ID="chkFWL" runat="server" Text="chkFWL" />
        <asp:CheckBox ID="chkPrintAnnualLeave" runat="server" Text="chkPrintAnnualLeave" />
        <asp:CheckBox ID="chkPrintBankPaymentAmount" runat="server" Text="chkPrintBankPaymentAmount" />
        <asp:CheckBox ID="chkPrintDotMatrix" runat="server" Text="chkPrintDotMatrix" OnCheckedChanged="chkPrintDotMatrix_CheckedChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkPrintEmployeeAddress" runat="server" Text="chkPrintEmployeeAddress" />
        <asp:CheckBox ID="chkPrintOccupation" runat="server" Text="chkPrintOccupation" />
        <asp:CheckBox ID="chkCostCenter" runat="server" Text="chkCostCenter" />
        <asp:CheckBox ID="chkPrintCategory" runat="server" Text="chkPrintCategory" />
        <asp:CheckBox ID="chkNRIC" runat="server" Text="chkNRIC" />
        <asp:CheckBox ID="chkPrintItemLine" runat="server" Text="chkPrintItemLine" />
        <asp:CheckBox ID="chkBenefitInKind" runat="server" Text="chkBenefitInKind" />
        <asp:CheckBox ID="chkPrintCertifyTrueCopy" runat="server" Text="chkPrintCertifyTrueCopy" />
        <asp:CheckBox ID="chkPrintZeroPayEmp" runat="server" Text="chkPrintZeroPayEmp" />
        <asp:CheckBox ID="chkCPFType" runat="server" Text="chkCPFType" />
        <asp:CheckBox ID="chkPrintNoLineDM" runat="server" Text="chkPrintNoLineDM" OnCheckedChanged="chkPrintNoLineDM_CheckedChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkPrintSickLeave" runat="server" Text="chkPrintSickLeave" />
        <table><tr><td id="Exp" runat="server"></td></tr></table>
        <asp:Label ID="lblExpiredDate" runat="server" />
        txtExpiredDate <asp:TextBox ID="txtExpiredDate" runat="server" />
        <asp:Button ID="btnExpiredDate" runat="server" Text="btnExpiredDate" />
        <ajaxToolkit:CalendarExtender ID="ceHiredDateDetail" runat="server" TargetControlID="txtExpiredDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtExpiredDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        <asp:CheckBox ID="chkPrintDMDirect" runat="server" Text="chkPrintDMDirect" />
        <asp:CheckBox ID="chkPrintMSO" runat="server" Text="chkPrintMSO" />
        <asp:CheckBox ID="chkSumAllow" runat="server" Text="chkSumAllow" />
        <asp:CheckBox ID="chkPrintYTDAmount" runat="server" Text="chkPrintYTDAmount" />
        <asp:Label ID="lblCreditedOn" runat="server" />
        <table><tr><td id="Exp2" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkRate" runat="server" Text="chkRate" />
        <asp:Label ID="lblPayslipSize" runat="server" />
        ddlPayslipSize <asp:DropDownList ID="ddlPayslipSize" runat="server"><asp:ListItem Value="5.5">5.5</asp:ListItem><asp:ListItem Value="4.0">4.0</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkHideOT" runat="server" Text="chkHideOT" />
        <asp:Button ID="btnViewPaySlipInfo" runat="server" Text="btnViewPaySlipInfo" />
        <asp:Button ID="btnClearPayslip" runat="server" Text="btnClearPayslip" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnCheckingRpt" runat="server" Text="btnCheckingRpt" OnClick="btnCheckingRpt_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportToPDF_Click" />
        <asp:Button ID="btnPrintPayslip" runat="server" Text="btnPrintPayslip" OnClick="btnPrintPayslip_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportToExcel_Click" />
        <div id="Epayslip" runat="server"></div>
        <input type="button" id="btnPayslipPass" runat="server" value="btnPayslipPass" />
        <asp:Button ID="btnGeneratePayslip" runat="server" Text="btnGeneratePayslip" OnClick="btnGeneratePayslip_Click" />
        <asp:Button ID="btnEmpPopup" runat="server" Text="btnEmpPopup" OnClick="btnEmpPopup_Click" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmployeeSerchMsg" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Button ID="Button3" runat="server" Text="Button3" />
        <asp:Button ID="btnFakePopup" runat="server" Text="btnFakePopup" />
        <asp:Button ID="fakeid" runat="server" Text="fakeid" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpFilter" runat="server" TargetControlID="fakeid" PopupControlID="pnlReportFilter" />
        <asp:Panel ID="pnlReportFilter" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        ddlSearchCriterier <asp:DropDownList ID="ddlSearchCriterier" runat="server" OnSelectedIndexChanged="ddlSearchCriterier_OnSelectedChanged" />
        <asp:Label ID="lblQuery" runat="server" />
        <div id="col3" runat="server"></div>
        <div id="col1" runat="server"></div>
        <div id="col2" runat="server"></div>
        <asp:Label ID="lblCol1" runat="server" />
        <asp:Label ID="lblCol2" runat="server" />
        <asp:Label ID="lblCol3" runat="server" />
        <div id="divAdhocQuery" runat="server"></div>
        <asp:GridView ID="gvMain" runat="server" OnRowCreated="gvMain_RowCreated" />
        <asp:Label ID="lblCompanySelected" runat="server" />
        <asp:Label ID="lblquerySelected" runat="server" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Button ID="Button6" runat="server" Text="Button6" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    </form>
</body>
</html>
