<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StatutoryReq.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.StatutoryReq"  MasterPageFile="~/PayrollSetup/PayItemMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEpayroll" runat="server">
        <asp:UpdatePanel ID="UpdatePanelPayGroup" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfIcNumber" runat="server" />
        <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
        <asp:HiddenField ID="hfXQUERY" runat="server" />
        <asp:HiddenField ID="hfUQuery" runat="server" />
        <asp:HiddenField ID="hfStartDate" runat="server" />
        <asp:HiddenField ID="hfEndDate" runat="server" />
        <asp:HiddenField ID="hfLoginYear" runat="server" />
        <input type="hidden" id="hidCPFLevy" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:HiddenField ID="hfEmpName" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpePromt" runat="server" TargetControlID="btnFakePrompt" PopupControlID="pnlPromt" />
        <asp:Panel ID="pnlPromt" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblPrompt" runat="server" />
        <asp:Button ID="btnPromtYes" runat="server" Text="btnPromtYes" OnClick="btnPromtYes_Click" />
        <asp:Button ID="btnPromtNo" runat="server" Text="btnPromtNo" OnClick="btnPromtNo_Click" />
        <asp:Button ID="btnFakePrompt" runat="server" Text="btnFakePrompt" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        <asp:Label ID="lblHeaderName" runat="server" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
        <asp:Label ID="lbHeaderPayGroup" runat="server" />
        <asp:Label ID="lblEmpPayGroup" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary2" runat="server" />
        <asp:Label ID="lblMessageSaturaryReq" runat="server" />
        <asp:Label ID="lblErrorMsg" runat="server" />
        txtNationality <asp:TextBox ID="txtNationality" runat="server" />
        txtRace <asp:TextBox ID="txtRace" runat="server" />
        <asp:Label ID="lblNRIC" runat="server" />
        <asp:Label ID="lblFinNo" runat="server" />
        txtSRNRIC <asp:TextBox ID="txtSRNRIC" runat="server" />
        txtFinNo <asp:TextBox ID="txtFinNo" runat="server" />
        txtReligion <asp:TextBox ID="txtReligion" runat="server" />
        ddlSRCpfLevy <asp:DropDownList ID="ddlSRCpfLevy" runat="server"><asp:ListItem Value="CLASS1" Text="CLASS1" /><asp:ListItem Value="PR" Text="PR" /><asp:ListItem Value="PR_ER" Text="PR_ER" /></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="ddlSRCpfLevy" ErrorMessage="RequiredFieldValidator6" />
        ddlSRFund1 <asp:DropDownList ID="ddlSRFund1" runat="server" />
        <asp:Button ID="btnBrowseFund1" runat="server" Text="btnBrowseFund1" />
        txtSRWorkPermitEpNo <asp:TextBox ID="txtSRWorkPermitEpNo" runat="server" />
        ddlSRFund2 <asp:DropDownList ID="ddlSRFund2" runat="server" />
        <asp:Button ID="btnBrowseFund2" runat="server" Text="btnBrowseFund2" />
        ddlSRWPEPHolder <asp:DropDownList ID="ddlSRWPEPHolder" runat="server" />
        <asp:Button ID="btnBrowseEPHolder" runat="server" Text="btnBrowseEPHolder" />
        ddlSRFestivalAdvanced <asp:DropDownList ID="ddlSRFestivalAdvanced" runat="server"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
        <asp:Button ID="btnBrowseFesAdv" runat="server" Text="btnBrowseFesAdv" />
        ddlSREPCategory <asp:DropDownList ID="ddlSREPCategory" runat="server" />
        dtpSRPRApprovedDate <asp:TextBox ID="dtpSRPRApprovedDate" runat="server" />
        <asp:Button ID="btnPRApprovedDate" runat="server" Text="btnPRApprovedDate" />
        <asp:Label ID="Label5" runat="server" />
        <ajaxToolkit:CalendarExtender ID="prApprovedDate" runat="server" TargetControlID="dtpSRPRApprovedDate" />
        <asp:RegularExpressionValidator ID="revPRApproveDate" runat="server" ControlToValidate="dtpSRPRApprovedDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revPRApproveDate" />
        <div id="spanPrstatus" runat="server"></div>
        <asp:Label ID="lblPRStatus" runat="server" />
        dtpSRIssueDate <asp:TextBox ID="dtpSRIssueDate" runat="server" />
        <asp:Button ID="btnIssueDate" runat="server" Text="btnIssueDate" />
        <asp:Label ID="Label1" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceIssueDate" runat="server" TargetControlID="dtpSRIssueDate" />
        <asp:RegularExpressionValidator ID="revIssueDate" runat="server" ControlToValidate="dtpSRIssueDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revIssueDate" />
        dtpSRFWLtoPRdate <asp:TextBox ID="dtpSRFWLtoPRdate" runat="server" />
        <asp:Button ID="btnFwlToPRDate" runat="server" Text="btnFwlToPRDate" />
        <asp:Label ID="Label4" runat="server" />
        <ajaxToolkit:CalendarExtender ID="fwltoPRdate" runat="server" TargetControlID="dtpSRFWLtoPRdate" />
        <asp:RegularExpressionValidator ID="revFWLtoPR" runat="server" ControlToValidate="dtpSRFWLtoPRdate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revFWLtoPR" />
        dtpSREffectiveDate <asp:TextBox ID="dtpSREffectiveDate" runat="server" />
        <asp:Button ID="btnEffective" runat="server" Text="btnEffective" />
        <asp:Label ID="Label6" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceEffectiveDate" runat="server" TargetControlID="dtpSREffectiveDate" />
        <asp:RegularExpressionValidator ID="revEffDate" runat="server" ControlToValidate="dtpSREffectiveDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revEffDate" />
        dtpSRFWLtoEPDate <asp:TextBox ID="dtpSRFWLtoEPDate" runat="server" />
        <asp:Button ID="btnFWLtoEPDate" runat="server" Text="btnFWLtoEPDate" />
        <asp:Label ID="Label7" runat="server" />
        <ajaxToolkit:CalendarExtender ID="FwltoEpDate" runat="server" TargetControlID="dtpSRFWLtoEPDate" />
        <asp:RegularExpressionValidator ID="revFWLtoEP" runat="server" ControlToValidate="dtpSRFWLtoEPDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revFWLtoEP" />
        ddlSRValidYears <asp:DropDownList ID="ddlSRValidYears" runat="server" OnSelectedIndexChanged="ddlSRValidYears_SelectedIndexChanged" AutoPostBack="true" />
        txtSRIncomeTaxFinNo <asp:TextBox ID="txtSRIncomeTaxFinNo" runat="server" />
        dtpSRExpiryDate <asp:TextBox ID="dtpSRExpiryDate" runat="server" />
        <asp:Button ID="btnExpiryDate" runat="server" Text="btnExpiryDate" />
        <asp:Label ID="Label8" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceExpiryDate" runat="server" TargetControlID="dtpSRExpiryDate" />
        <asp:RegularExpressionValidator ID="revExpiryDate" runat="server" ControlToValidate="dtpSRExpiryDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revExpiryDate" />
        txtFundAccNo <asp:TextBox ID="txtFundAccNo" runat="server" />
        dtpSRCancelDate <asp:TextBox ID="dtpSRCancelDate" runat="server" />
        <asp:Button ID="btnCancellationDate" runat="server" Text="btnCancellationDate" />
        <asp:Label ID="Label9" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceCancellationDate" runat="server" TargetControlID="dtpSRCancelDate" />
        <asp:RegularExpressionValidator ID="revCancelDate" runat="server" ControlToValidate="dtpSRCancelDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revCancelDate" />
        ddlEmployerCPFAc <asp:DropDownList ID="ddlEmployerCPFAc" runat="server" />
        <asp:Label ID="employercpf_company" runat="server" />
        txtEmployerCPFAc <asp:TextBox ID="txtEmployerCPFAc" runat="server" />
        ddlSRWpRenewal <asp:DropDownList ID="ddlSRWpRenewal" runat="server" />
        txtSRWorkingCodeSalaryMonth <asp:TextBox ID="txtSRWorkingCodeSalaryMonth" runat="server" />
        ddlSRWorkingCode <asp:DropDownList ID="ddlSRWorkingCode" runat="server" />
        ddlSRIR21Indicator <asp:DropDownList ID="ddlSRIR21Indicator" runat="server"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        <asp:Button ID="btnSRSave" runat="server" Text="btnSRSave" OnClick="btnSRSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:HiddenField ID="hfNationality" runat="server" />
        <asp:HiddenField ID="hfRace" runat="server" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnLast" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeFwl" runat="server" Text="btnFakeFwl" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mepFwl" runat="server" TargetControlID="btnFakeFwl" PopupControlID="plnAllowDeduct" />
        <asp:Panel ID="plnAllowDeduct" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Button ID="Button4" runat="server" Text="Button4" />
        <asp:HiddenField ID="fakeID" runat="server" />
</asp:Content>
