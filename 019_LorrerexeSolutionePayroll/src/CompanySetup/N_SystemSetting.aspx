<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_SystemSetting.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_SystemSetting" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnNspCode" runat="server" Text="btnNspCode" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnVariableServiceServiceCode" runat="server" Text="btnVariableServiceServiceCode" />
    <asp:CheckBox ID="chkAddAdditionalCom" runat="server" Text="chkAddAdditionalCom" />
    <asp:CheckBox ID="chkAutoAdjust" runat="server" Text="chkAutoAdjust" />
    <asp:CheckBox ID="chkAutoConfirmationDueNotice" runat="server" Text="chkAutoConfirmationDueNotice" />
    <asp:CheckBox ID="chkAutoDetectFWLLevyIfNPLAndAbsent" runat="server" Text="chkAutoDetectFWLLevyIfNPLAndAbsent" />
    <asp:CheckBox ID="chkAutoLockPeriod" runat="server" Text="chkAutoLockPeriod" />
    <asp:CheckBox ID="chkDisabledAutoComputeBAOT" runat="server" Text="chkDisabledAutoComputeBAOT" />
    <asp:CheckBox ID="chkDisabledSGBAOT" runat="server" Text="chkDisabledSGBAOT" />
    <asp:CheckBox ID="chkEmailAlert" runat="server" Text="chkEmailAlert" />
    <asp:CheckBox ID="chkEnableInjectionMal" runat="server" Text="chkEnableInjectionMal" />
    <asp:CheckBox ID="chkEnableNSPDeduction" runat="server" Text="chkEnableNSPDeduction" />
    <asp:CheckBox ID="chkEnableSriptInject" runat="server" Text="chkEnableSriptInject" />
    <asp:CheckBox ID="chkEpfAndEpfVol" runat="server" Text="chkEpfAndEpfVol" />
    <asp:CheckBox ID="chkIncomeTaxCalculation" runat="server" Text="chkIncomeTaxCalculation" />
    <asp:CheckBox ID="chkIsFormulaRateHourNPL" runat="server" Text="chkIsFormulaRateHourNPL" />
    <asp:CheckBox ID="chkMMPaidSubOT" runat="server" Text="chkMMPaidSubOT" />
    <asp:CheckBox ID="chkMMPaySubjectToEIS" runat="server" Text="chkMMPaySubjectToEIS" />
    <asp:CheckBox ID="chkMMPaySubjectToSocso" runat="server" Text="chkMMPaySubjectToSocso" />
    <asp:CheckBox ID="chkMidMonthCPFFactor" runat="server" Text="chkMidMonthCPFFactor" />
    <asp:CheckBox ID="chkMidMonthPaySubjectToJST" runat="server" Text="chkMidMonthPaySubjectToJST" />
    <asp:CheckBox ID="chkMidMonthPaySubjecttoCPF" runat="server" Text="chkMidMonthPaySubjecttoCPF" />
    <asp:CheckBox ID="chkMidMonthSDF" runat="server" Text="chkMidMonthSDF" />
    <asp:CheckBox ID="chkNoEpfWageRounding" runat="server" Text="chkNoEpfWageRounding" />
    <asp:CheckBox ID="chkPaySubComFund" runat="server" Text="chkPaySubComFund" />
    <asp:CheckBox ID="chkProreateNewHired" runat="server" Text="chkProreateNewHired" />
    ddlCPFMaxFormula <asp:DropDownList ID="ddlCPFMaxFormula" runat="server" />
    ddlDateFormat <asp:DropDownList ID="ddlDateFormat" runat="server"><asp:ListItem Value="DD/MM/YYYY" Text="DD/MM/YYYY" /></asp:DropDownList>
    ddlEmsApproval <asp:DropDownList ID="ddlEmsApproval" runat="server" />
    ddlEncashMethod <asp:DropDownList ID="ddlEncashMethod" runat="server"><asp:ListItem Value="F" Text="F" /></asp:DropDownList>
    ddlFormula <asp:DropDownList ID="ddlFormula" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="01" Text="01" /></asp:DropDownList>
    ddlIncomeTax <asp:DropDownList ID="ddlIncomeTax" runat="server" />
    ddlJKK_JHT_JKM <asp:DropDownList ID="ddlJKK_JHT_JKM" runat="server" />
    ddlJamsosEE <asp:DropDownList ID="ddlJamsosEE" runat="server" />
    ddlJobTitle <asp:DropDownList ID="ddlJobTitle" runat="server" />
    ddlLinkClaimToModifyRecord <asp:DropDownList ID="ddlLinkClaimToModifyRecord" runat="server"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    ddlLinkLeaveToModifyRecord <asp:DropDownList ID="ddlLinkLeaveToModifyRecord" runat="server"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    ddlLocalCurrency <asp:DropDownList ID="ddlLocalCurrency" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /><asp:ListItem Value="SGD" Text="SGD" /><asp:ListItem Value="" Text=" " /><asp:ListItem Value="IDR" Text="IDR" /></asp:DropDownList>
    ddlMSOScheme <asp:DropDownList ID="ddlMSOScheme" runat="server"><asp:ListItem Value="3" Text="3" /></asp:DropDownList>
    ddlMVC <asp:DropDownList ID="ddlMVC" runat="server"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    ddlMVCMethod <asp:DropDownList ID="ddlMVCMethod" runat="server" />
    ddlMVCScheme <asp:DropDownList ID="ddlMVCScheme" runat="server" />
    ddlMethod <asp:DropDownList ID="ddlMethod" runat="server"><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" DataTextField="Code" DataValueField="Code" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    ddlProrateTax <asp:DropDownList ID="ddlProrateTax" runat="server" />
    ddlRoundingFormula <asp:DropDownList ID="ddlRoundingFormula" runat="server" />
    ddlTaxAdjustment <asp:DropDownList ID="ddlTaxAdjustment" runat="server" />
    ddlTaxRefundCalculation <asp:DropDownList ID="ddlTaxRefundCalculation" runat="server" />
    <div id="fieldCheers" runat="server"></div>
    <asp:HiddenField ID="hfMvcMaxValue" runat="server" />
    <asp:HiddenField ID="hfProfileName" runat="server" />
    <asp:HiddenField ID="hfTaxRefund" runat="server" />
    <asp:HiddenField ID="hifReCalculateMVC" runat="server" Value="0" />
    <asp:Label ID="lblAnnualSalaryMonth" runat="server" />
    <asp:Label ID="lblCpfMaxFormula" runat="server" />
    <asp:Label ID="lblLocalCurrency" runat="server" />
    <asp:Label ID="lblMsoAw" runat="server" />
    <asp:Label ID="lblMsoOw" runat="server" />
    <asp:Label ID="lblNSPCode" runat="server" />
    <asp:Label ID="lblNSPCode2" runat="server" />
    <asp:Label ID="lblPayslipMsg3" runat="server" />
    <asp:Label ID="lblPayslipMsg4" runat="server" />
    <asp:Label ID="lblPayslipMsg5" runat="server" />
    <asp:Label ID="lblUserDefineDay" runat="server" />
    <asp:Label ID="lblVarServ" runat="server" />
    <asp:Panel ID="pnlCustomize" runat="server" />
    <asp:Panel ID="pnlMvcSetting" runat="server" />
    <table><tr id="trCPFMax" runat="server"><td></td></tr></table>
    <table><tr id="trEmsApproval" runat="server"><td></td></tr></table>
    <table><tr id="trMalaysia" runat="server"><td></td></tr></table>
    <table><tr id="trSgBaot" runat="server"><td></td></tr></table>
    <table><tr id="trTaxCalcualtionType" runat="server"><td></td></tr></table>
    <table><tr id="trTaxRefund" runat="server"><td></td></tr></table>
    txtAnnualSalaryMonth <asp:TextBox ID="txtAnnualSalaryMonth" runat="server" />
    txtBonusFactor <asp:TextBox ID="txtBonusFactor" runat="server" />
    txtDefMvc <asp:TextBox ID="txtDefMvc" runat="server" />
    txtDiscountCapping <asp:TextBox ID="txtDiscountCapping" runat="server" />
    txtEncashmentCode <asp:TextBox ID="txtEncashmentCode" runat="server" />
    txtHiredAge <asp:TextBox ID="txtHiredAge" runat="server" />
    txtMSOAddMax <asp:TextBox ID="txtMSOAddMax" runat="server" />
    txtMSOMax <asp:TextBox ID="txtMSOMax" runat="server" />
    txtMVCMax <asp:TextBox ID="txtMVCMax" runat="server" />
    txtNSPCode <asp:TextBox ID="txtNSPCode" runat="server" />
    txtPaySlipMessage2 <asp:TextBox ID="txtPaySlipMessage2" runat="server" />
    txtPayslipMessage1 <asp:TextBox ID="txtPayslipMessage1" runat="server" />
    txtPayslipMsg3 <asp:TextBox ID="txtPayslipMsg3" runat="server" />
    txtPayslipMsg4 <asp:TextBox ID="txtPayslipMsg4" runat="server" />
    txtPayslipMsg5 <asp:TextBox ID="txtPayslipMsg5" runat="server" />
    txtProbationPeriod <asp:TextBox ID="txtProbationPeriod" runat="server" />
    txtProfileCode <asp:TextBox ID="txtProfileCode" runat="server" />
    txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
    txtPublicHoliday <asp:TextBox ID="txtPublicHoliday" runat="server" />
    txtReimbursement <asp:TextBox ID="txtReimbursement" runat="server" />
    txtRetentionPeriod <asp:TextBox ID="txtRetentionPeriod" runat="server" />
    txtRetiredAge <asp:TextBox ID="txtRetiredAge" runat="server" />
    txtUserDefined <asp:TextBox ID="txtUserDefined" runat="server" />
    txtVariableServiceCode <asp:TextBox ID="txtVariableServiceCode" runat="server" />
</asp:Content>
