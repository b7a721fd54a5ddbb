<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="rptPayslip_SG.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.rptPayslip_SG" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>rptPayslip_SG</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlFromEmployee <cdd:ePayrollDropDown ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        ddlToEmployee <cdd:ePayrollDropDown ID="ddlToEmployee" runat="server" />
        <table><tr id="trPayDate" runat="server"><td></td></tr></table>
        <asp:Label ID="lblPayDate" runat="server" />
        txtPayDate <asp:TextBox ID="txtPayDate" runat="server" />
        <asp:Button ID="btnPayDate" runat="server" Text="btnPayDate" />
        <asp:Label ID="lblPaymentFrom" runat="server" />
        txtPaymentFrom <asp:TextBox ID="txtPaymentFrom" runat="server" />
        <asp:Button ID="btnPaymentFrom" runat="server" Text="btnPaymentFrom" />
        <table><tr id="trPayViewDate" runat="server"><td></td></tr></table>
        <asp:Label ID="Label5" runat="server" />
        txtPayViewDate <asp:TextBox ID="txtPayViewDate" runat="server" />
        <asp:Button ID="btnPayViewDate" runat="server" Text="btnPayViewDate" />
        <asp:Label ID="lblPaymentTo" runat="server" />
        txtPaymentTo <asp:TextBox ID="txtPaymentTo" runat="server" />
        <asp:Button ID="btnPaymentTo" runat="server" Text="btnPaymentTo" />
        <table><tr id="trFromPeriod" runat="server"><td></td></tr></table>
        <asp:Label ID="lblFromPeriod" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        <table><tr id="trToPeriod" runat="server"><td></td></tr></table>
        <asp:Label ID="lbltoPeriod" runat="server" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" />
        rdoCycle <asp:RadioButtonList ID="rdoCycle" runat="server" OnSelectedIndexChanged="rdoCycle_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="E" Selected="True">E</asp:ListItem><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="E','M">E','M</asp:ListItem><asp:ListItem Value="F">F</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem></asp:RadioButtonList>
        chkWeekly <asp:CheckBoxList ID="chkWeekly" runat="server"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5">5</asp:ListItem></asp:CheckBoxList>
        chkBonusSpecial <asp:CheckBoxList ID="chkBonusSpecial" runat="server"><asp:ListItem Value="B">B</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem></asp:CheckBoxList>
        rdoMessage <asp:RadioButtonList ID="rdoMessage" runat="server"><asp:ListItem Value="Global" Selected="True">Global</asp:ListItem><asp:ListItem Value="Individual">Individual</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="Label7" runat="server" />
        ddlSortBy1 <asp:DropDownList ID="ddlSortBy1" runat="server"><asp:ListItem Value="">-</asp:ListItem><asp:ListItem Value="EMPLOYEE.DEPARTMENT_CODE" Selected="True">EMPLOYEE.DEPARTMENT_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.CATEGORY_CODE">EMPLOYEE.CATEGORY_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.EMP_NO">EMPLOYEE.EMP_NO</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label8" runat="server" />
        ddlSortBy2 <asp:DropDownList ID="ddlSortBy2" runat="server"><asp:ListItem Value="">-</asp:ListItem><asp:ListItem Value="EMPLOYEE.DEPARTMENT_CODE">EMPLOYEE.DEPARTMENT_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.CATEGORY_CODE" Selected="True">EMPLOYEE.CATEGORY_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.EMP_NO">EMPLOYEE.EMP_NO</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label9" runat="server" />
        ddlSortBy3 <asp:DropDownList ID="ddlSortBy3" runat="server"><asp:ListItem Value="">-</asp:ListItem><asp:ListItem Value="EMPLOYEE.DEPARTMENT_CODE">EMPLOYEE.DEPARTMENT_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.CATEGORY_CODE">EMPLOYEE.CATEGORY_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.EMP_NO" Selected="True">EMPLOYEE.EMP_NO</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="lblempCount" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="lblXQuery" runat="server" />
        <table id="tablePrintOption" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="Label10" runat="server" />
        ddlMVC <asp:DropDownList ID="ddlMVC" runat="server"><asp:ListItem Value="0">0</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label11" runat="server" />
        ddlSize <asp:DropDownList ID="ddlSize" runat="server" OnSelectedIndexChanged="ddlSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="A4">A4</asp:ListItem><asp:ListItem Value="5.5">5.5</asp:ListItem><asp:ListItem Value="4.0">4.0</asp:ListItem></asp:DropDownList>
        <table><tr id="tdPayment" runat="server"><td></td></tr></table>
        <asp:Label ID="lblPayFrom" runat="server" />
        txtPayFrom <asp:TextBox ID="txtPayFrom" runat="server" />
        <asp:Button ID="btnPayFrom" runat="server" Text="btnPayFrom" />
        <asp:Label ID="lblPayTo" runat="server" />
        txtPayTo <asp:TextBox ID="txtPayTo" runat="server" />
        <asp:Button ID="btnPayTo" runat="server" Text="btnPayTo" />
        <div id="divLogoPos" runat="server"></div>
        <asp:Label ID="lblLogoPos" runat="server" />
        ddlLogoPos <asp:DropDownList ID="ddlLogoPos" runat="server"><asp:ListItem Value="L">L</asp:ListItem><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="R">R</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem></asp:DropDownList>
        <div id="trCpfOption" runat="server"></div>
        <asp:Label ID="lblCpfOption" runat="server" />
        ddlCpfOption <asp:DropDownList ID="ddlCpfOption" runat="server"><asp:ListItem Value="PRINT_EE_ER">PRINT_EE_ER</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label4" runat="server" />
        ddlLanguage <asp:DropDownList ID="ddlLanguage" runat="server"><asp:ListItem Value="I">I</asp:ListItem><asp:ListItem Value="E">E</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkHideOT" runat="server" Text="chkHideOT" />
        <asp:CheckBox ID="chkSDF" runat="server" Text="chkSDF" />
        <asp:CheckBox ID="chkAnnu" runat="server" Text="chkAnnu" />
        <asp:CheckBox ID="chkBankAMt" runat="server" Text="chkBankAMt" />
        <div id="PayslipAddress1" runat="server"></div>
        <asp:CheckBox ID="chkEmpNo" runat="server" Text="chkEmpNo" />
        <asp:CheckBox ID="chkOcu" runat="server" Text="chkOcu" />
        <asp:CheckBox ID="chkPrintSection" runat="server" Text="chkPrintSection" />
        <asp:CheckBox ID="chkSumAllow" runat="server" Text="chkSumAllow" />
        <asp:CheckBox ID="chkCertify" runat="server" Text="chkCertify" />
        <asp:CheckBox ID="chkYTD" runat="server" Text="chkYTD" />
        <asp:CheckBox ID="chkItemLine" runat="server" Text="chkItemLine" />
        <asp:CheckBox ID="chkNRIC" runat="server" Text="chkNRIC" />
        <div id="tdMaskNRIC" runat="server"></div>
        <asp:CheckBox ID="chkMaskNRIC" runat="server" Text="chkMaskNRIC" />
        <asp:CheckBox ID="chkApprovedReceivedBy" runat="server" Text="chkApprovedReceivedBy" />
        <asp:CheckBox ID="chkMultiplePeriod" runat="server" Text="chkMultiplePeriod" OnCheckedChanged="chkMultiplePeriod_CheckedChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkChildLeave" runat="server" Text="chkChildLeave" />
        <div id="custom_field1" runat="server"></div>
        <asp:CheckBox ID="chkmidMthInfo" runat="server" Text="chkmidMthInfo" />
        <asp:CheckBox ID="chkNewPage" runat="server" Text="chkNewPage" />
        <asp:CheckBox ID="chkPrintPw" runat="server" Text="chkPrintPw" />
        <asp:CheckBox ID="chkShowOTGARVOVAN" runat="server" Text="chkShowOTGARVOVAN" />
        <asp:CheckBox ID="chkPrintClaimYtd" runat="server" Text="chkPrintClaimYtd" />
        <asp:CheckBox ID="chkRate" runat="server" Text="chkRate" />
        <asp:CheckBox ID="chkFWL" runat="server" Text="chkFWL" />
        <asp:CheckBox ID="chkSick" runat="server" Text="chkSick" />
        <asp:CheckBox ID="chkAddress" runat="server" Text="chkAddress" OnCheckedChanged="showAddress_SelectedIndexChanged" AutoPostBack="true" />
        <div id="PayslipAddress2" runat="server"></div>
        <asp:CheckBox ID="chkEmpDep" runat="server" Text="chkEmpDep" />
        <asp:CheckBox ID="chkCostCenter" runat="server" Text="chkCostCenter" />
        <asp:CheckBox ID="chkCat" runat="server" Text="chkCat" />
        <asp:CheckBox ID="chkCurS" runat="server" Text="chkCurS" />
        <asp:CheckBox ID="chkBenefit" runat="server" Text="chkBenefit" />
        <asp:CheckBox ID="chkZeroPay" runat="server" Text="chkZeroPay" />
        <asp:CheckBox ID="chkMonthlyWorkDay" runat="server" Text="chkMonthlyWorkDay" />
        <div id="tdMSO" runat="server"></div>
        <asp:CheckBox ID="chkMSO" runat="server" Text="chkMSO" />
        <div id="tdCPFTYPE" runat="server"></div>
        <asp:CheckBox ID="chkCPFTYPE" runat="server" Text="chkCPFTYPE" />
        <div id="custom_field2" runat="server"></div>
        <asp:CheckBox ID="chkMidMth_Adv" runat="server" Text="chkMidMth_Adv" />
        <asp:CheckBox ID="chkFixedRate" runat="server" Text="chkFixedRate" />
        <asp:CheckBox ID="chkPrintPeriod" runat="server" Text="chkPrintPeriod" />
        <asp:CheckBox ID="chkPrintSortBy" runat="server" Text="chkPrintSortBy" />
        <asp:Button ID="btnExtractLogo" runat="server" Text="btnExtractLogo" OnClick="btnGenerateCompanyLogo_Click" />
        <asp:Button ID="btnExportToPDF" runat="server" Text="btnExportToPDF" OnClick="btnExportToPDF_Click" />
        <asp:Button ID="btnExportToPDFSLIP" runat="server" Text="btnExportToPDFSLIP" OnClick="btnExportToPDFSLIP_Click" />
        <asp:Button ID="btnPrintPayslip" runat="server" Text="btnPrintPayslip" OnClick="btnPrintPayslip_Click" />
        <asp:Button ID="btnPayslipXML" runat="server" Text="btnPayslipXML" OnClick="btnPayslipXML_Click" />
        <asp:Button ID="btnExportToPDFSLIPDOR" runat="server" Text="btnExportToPDFSLIPDOR" OnClick="btnExportToPDFSLIPDOR_Click" />
        <asp:Button ID="btnExportToPDFSLIPFLEX" runat="server" Text="btnExportToPDFSLIPFLEX" OnClick="btnExportToPDFSLIPFLEX_Click" />
        <asp:Button ID="btnPopupCALREREL" runat="server" Text="btnPopupCALREREL" />
        <div id="Epayslip" runat="server"></div>
        <asp:Button ID="btnPayslipPass" runat="server" Text="btnPayslipPass" />
        <asp:Button ID="btnGeneratePayslip" runat="server" Text="btnGeneratePayslip" OnClick="btnGeneratePayslip_Click" />
        <asp:Button ID="btnPopupApiStatus" runat="server" Text="btnPopupApiStatus" />
        <asp:Button ID="btnEmpPopup" runat="server" Text="btnEmpPopup" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hfIsDarwinAPICalled" runat="server" />
        <asp:Label ID="Label21" runat="server" />
        <asp:Label ID="Label22" runat="server" />
        <asp:Label ID="Label23" runat="server" />
        <asp:Label ID="Label24" runat="server" />
        <asp:Label ID="Label25" runat="server" />
        <asp:GridView ID="gvApiStatus" runat="server" />
        <asp:HiddenField ID="hfQueryString" runat="server" />
        <script>function ConfirmGenerate() { myConfirm('Generate E-Payslip?', function () { __doPostBack('btnGeneratePayslip', ''); }); }</script>
    </form>
</body>
</html>

