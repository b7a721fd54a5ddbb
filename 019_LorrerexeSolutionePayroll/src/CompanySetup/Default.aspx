<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.Default" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:ValidationSummary ID="vsAlloDeduc" runat="server" />
    txtProfileCode <asp:TextBox ID="txtProfileCode" runat="server" />
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlProfileCode" ErrorMessage="RequiredFieldValidator1" />
    txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtProfileName" ErrorMessage="RequiredFieldValidator2" />
    <asp:Label ID="lblSuccessMsg" runat="server" />
    <asp:Label ID="lblErrMsg" runat="server" />
    <asp:Panel ID="pnlSystemSetting" runat="server" />
    <asp:Label ID="lblLocalCurrency" runat="server" />
    ddlDateFormat <asp:DropDownList ID="ddlDateFormat" runat="server"><asp:ListItem Value="DD/MM/YYYY" Text="DD/MM/YYYY" /></asp:DropDownList>
    ddlLocalCurrency <asp:DropDownList ID="ddlLocalCurrency" runat="server"><asp:ListItem Value="NONE" Text="NONE" /><asp:ListItem Value="SGD" Text="SGD" /></asp:DropDownList>
    txtProbationPeriod <asp:TextBox ID="txtProbationPeriod" runat="server" />
    <asp:Label ID="lblProbationBy" runat="server" />
    ddlLinkLeaveToModifyRecord <asp:DropDownList ID="ddlLinkLeaveToModifyRecord" runat="server"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    txtRetiredAge <asp:TextBox ID="txtRetiredAge" runat="server" />
    <asp:Label ID="lblYear" runat="server" />
    txtHiredAge <asp:TextBox ID="txtHiredAge" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="lblLCMR" runat="server" />
    ddlLinkClaimToModifyRecord <asp:DropDownList ID="ddlLinkClaimToModifyRecord" runat="server"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    txtBonusFactor <asp:TextBox ID="txtBonusFactor" runat="server" />
    ddlCPFMaxFormula <asp:DropDownList ID="ddlCPFMaxFormula" runat="server"><asp:ListItem Value="F" Text="F" /></asp:DropDownList>
    txtNSPCode <asp:TextBox ID="txtNSPCode" runat="server" />
    <input type="button" id="btnNspCode" runat="server" value="btnNspCode" />
    txtPayslipMessage1 <asp:TextBox ID="txtPayslipMessage1" runat="server" />
    txtEncashmentCode <asp:TextBox ID="txtEncashmentCode" runat="server" />
    <input type="button" id="btnEncashmentCode" runat="server" value="btnEncashmentCode" />
    txtPaySlipMessage2 <asp:TextBox ID="txtPaySlipMessage2" runat="server" />
    ddlRoundingFormula <asp:DropDownList ID="ddlRoundingFormula" runat="server" />
    <asp:CheckBox ID="chkPaySubComFund" runat="server" Text="chkPaySubComFund" />
    <asp:CheckBox ID="chkMasterIDAuditTrail" runat="server" Text="chkMasterIDAuditTrail" />
    <asp:CheckBox ID="chkEncashResignStaff" runat="server" Text="chkEncashResignStaff" />
    <asp:CheckBox ID="chkMidMonthPaySubjecttoCPF" runat="server" Text="chkMidMonthPaySubjecttoCPF" />
    <asp:CheckBox ID="chkAutoConfirmationDueNotice" runat="server" Text="chkAutoConfirmationDueNotice" />
    <asp:CheckBox ID="chkAutoDetectFWLLevyIfNPLAndAbsent" runat="server" Text="chkAutoDetectFWLLevyIfNPLAndAbsent" />
    <asp:CheckBox ID="chkEnableSriptInject" runat="server" Text="chkEnableSriptInject" />
    <asp:CheckBox ID="chkMidMonthCPFFactor" runat="server" Text="chkMidMonthCPFFactor" />
    <asp:CheckBox ID="chkAddAdditionalCom" runat="server" Text="chkAddAdditionalCom" />
    <asp:Panel ID="pnlMvcSetting" runat="server" />
    ddlMVCScheme <asp:DropDownList ID="ddlMVCScheme" runat="server"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
    ddlMSOScheme <asp:DropDownList ID="ddlMSOScheme" runat="server" />
    ddlMVCMethod <asp:DropDownList ID="ddlMVCMethod" runat="server" />
    txtMSOMax <asp:TextBox ID="txtMSOMax" runat="server" />
    ddlMVC <asp:DropDownList ID="ddlMVC" runat="server" />
    txtMSOAddMax <asp:TextBox ID="txtMSOAddMax" runat="server" />
    txtMVCMax <asp:TextBox ID="txtMVCMax" runat="server" />
    txtDefMvc <asp:TextBox ID="txtDefMvc" runat="server" />
    <asp:Panel ID="pnlFormulaSetup" runat="server" />
    ddlFormula <asp:DropDownList ID="ddlFormula" runat="server"><asp:ListItem Value="01" Text="01" /></asp:DropDownList>
    ddlMethod <asp:DropDownList ID="ddlMethod" runat="server"><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
    <asp:CheckBox ID="chkProreateNewHired" runat="server" Text="chkProreateNewHired" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:HiddenField ID="hfProfileName" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakeTargetID" PopupControlID="pnlPopupDelete" />
    <ajaxToolkit:ConfirmButtonExtender ID="confirmDeleteExt" runat="server" TargetControlID="btnCancel" />
    <asp:Panel ID="pnlPopupDelete" runat="server" />
    <asp:Label ID="lblConfirmation" runat="server" />
    <asp:Label ID="lblDeleteMsg" runat="server" />
    <asp:Button ID="btnPopupDeleteOK" runat="server" Text="btnPopupDeleteOK" />
    <asp:Button ID="btnPopupDeleteCancel" runat="server" Text="btnPopupDeleteCancel" />
    <ajaxToolkit:ModalPopupExtender ID="mpeConfirmChageMVC" runat="server" TargetControlID="btnPopupDeleteCancel" PopupControlID="pnlChangeMVC" />
    <ajaxToolkit:ConfirmButtonExtender ID="cbeConfirmChangeMVC" runat="server" TargetControlID="btnPopupDeleteCancel" />
    <asp:Panel ID="pnlChangeMVC" runat="server" />
    <asp:Label ID="Label11" runat="server" />
    <asp:Label ID="lblChangeGloabalMVC" runat="server" />
    <asp:Button ID="btnYesChangeMVC" runat="server" Text="btnYesChangeMVC" OnClick="btnYesChangeMVC_Click" />
    <asp:Button ID="btnNoChangeMVC" runat="server" Text="btnNoChangeMVC" />
    <asp:Button ID="btnFakeTargetID" runat="server" Text="btnFakeTargetID" />
    <asp:Button ID="FakeButton" runat="server" Text="FakeButton" />
    <ajaxToolkit:ModalPopupExtender ID="mpeAllowDeduct" runat="server" TargetControlID="FakeButton" PopupControlID="plnAllowDeduct" />
    <asp:Panel ID="plnAllowDeduct" runat="server" />
    <asp:Label ID="Label13" runat="server" />
    <asp:Button ID="Button4" runat="server" Text="Button4" />
    <asp:HiddenField ID="fakeID" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="Button4" PopupControlID="pnlPopup" />
    <asp:Panel ID="pnlPopup" runat="server" />
</asp:Content>
