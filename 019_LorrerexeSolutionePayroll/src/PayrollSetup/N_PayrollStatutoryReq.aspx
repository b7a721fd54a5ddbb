<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_PayrollStatutoryReq.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_PayrollStatutoryReq" MasterPageFile="~/PayrollSetup/N_PAYITEM.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:Button ID="btnNew" runat="server" Text="btnNew" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" />
    <asp:HiddenField ID="hfIcNumber" runat="server" />
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <input type="hidden" id="hidCPFLevy" runat="server" />
    <input type="hidden" id="hfNationalCode" runat="server" />
    <input type="hidden" id="hidChangePayslipPw" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:Button ID="btnPromtYes" runat="server" Text="btnPromtYes" OnClick="btnPromtYes_Click" />
    <asp:Button ID="btnPromtNo" runat="server" Text="btnPromtNo" OnClick="btnPromtNo_Click" />
    <asp:Button ID="btnFakePrompt" runat="server" Text="btnFakePrompt" />
    <asp:ValidationSummary ID="ValidationSummary2" runat="server" />
    <asp:Panel ID="pnlSingapore" runat="server" />
    <div id="div1" runat="server"></div>
    txtCpfFundLevy <asp:TextBox ID="txtCpfFundLevy" runat="server" />
    <asp:HiddenField ID="hfCpfFundLevy" runat="server" />
    dtpSRPRApprovedDate <asp:TextBox ID="dtpSRPRApprovedDate" runat="server" />
    <asp:RegularExpressionValidator ID="revPRApproveDate" runat="server" ControlToValidate="dtpSRPRApprovedDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revPRApproveDate" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="dtpSRPRApprovedDate" ErrorMessage="RequiredFieldValidator6" />
    <div id="spanPrstatus" runat="server"></div>
    <asp:Label ID="lblPRStatus" runat="server" />
    dtpSRFWLtoPRdate <asp:TextBox ID="dtpSRFWLtoPRdate" runat="server" />
    <asp:RegularExpressionValidator ID="revFWLtoPR" runat="server" ControlToValidate="dtpSRFWLtoPRdate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revFWLtoPR" />
    txtSRIncomeTaxFinNo <asp:TextBox ID="txtSRIncomeTaxFinNo" runat="server" />
    <asp:CheckBox ID="chkApp8A" runat="server" Text="chkApp8A" />
    txtFundAccNo <asp:TextBox ID="txtFundAccNo" runat="server" />
    <asp:CheckBox ID="chkApp8B" runat="server" Text="chkApp8B" />
    ddlEmployerCPFAc <asp:DropDownList ID="ddlEmployerCPFAc" runat="server" DataTextField="DESC" DataValueField="CODE" />
    <asp:Label ID="employercpf_company" runat="server" />
    txtEmployerCPFAc <asp:TextBox ID="txtEmployerCPFAc" runat="server" />
    ddlSRIR21Indicator <asp:DropDownList ID="ddlSRIR21Indicator" runat="server"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
    <div id="div4" runat="server"></div>
    <asp:Label ID="lblNRIC" runat="server" />
    txtSRNRIC <asp:TextBox ID="txtSRNRIC" runat="server" />
    txtNationality <asp:TextBox ID="txtNationality" runat="server" />
    txtRace <asp:TextBox ID="txtRace" runat="server" />
    txtReligion <asp:TextBox ID="txtReligion" runat="server" />
    ddlSRFund1 <asp:DropDownList ID="ddlSRFund1" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlSRFund2 <asp:DropDownList ID="ddlSRFund2" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtSgDependentChild <asp:TextBox ID="txtSgDependentChild" runat="server" />
    txtOldLevyScheme <asp:TextBox ID="txtOldLevyScheme" runat="server" />
    <asp:HiddenField ID="hfOldLevySchemeCode" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtOldLevyScheme" ErrorMessage="RequiredFieldValidator1" />
    txtlevyCancelDate <asp:TextBox ID="txtlevyCancelDate" runat="server" />
    ddlSRWPEPHolder <asp:DropDownList ID="ddlSRWPEPHolder" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    dtpSRIssueDate <asp:TextBox ID="dtpSRIssueDate" runat="server" />
    <asp:RegularExpressionValidator ID="revIssueDate" runat="server" ControlToValidate="dtpSRIssueDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revIssueDate" />
    txtSRWorkPermitEpNo <asp:TextBox ID="txtSRWorkPermitEpNo" runat="server" />
    dtpSREffectiveDate <asp:TextBox ID="dtpSREffectiveDate" runat="server" />
    <asp:RegularExpressionValidator ID="revEffDate" runat="server" ControlToValidate="dtpSREffectiveDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revEffDate" />
    ddlSREPCategory <asp:DropDownList ID="ddlSREPCategory" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtSRValidYears <asp:TextBox ID="txtSRValidYears" runat="server" />
    dtpSRFWLtoEPDate <asp:TextBox ID="dtpSRFWLtoEPDate" runat="server" />
    <asp:RegularExpressionValidator ID="revFWLtoEP" runat="server" ControlToValidate="dtpSRFWLtoEPDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revFWLtoEP" />
    ddlSRWpRenewal <asp:DropDownList ID="ddlSRWpRenewal" runat="server" />
    dtpSRExpiryDate <asp:TextBox ID="dtpSRExpiryDate" runat="server" />
    <asp:RegularExpressionValidator ID="revExpiryDate" runat="server" ControlToValidate="dtpSRExpiryDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revExpiryDate" />
    dtpSRCancelDate <asp:TextBox ID="dtpSRCancelDate" runat="server" />
    <asp:RegularExpressionValidator ID="revCancelDate" runat="server" ControlToValidate="dtpSRCancelDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revCancelDate" />
    <asp:Panel ID="pnlIndonesia" runat="server" />
    <div id="div3" runat="server"></div>
    ddlTaxStatus <asp:DropDownList ID="ddlTaxStatus" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlLocalForeign <asp:DropDownList ID="ddlLocalForeign" runat="server" />
    txtDependentChild <asp:TextBox ID="txtDependentChild" runat="server" />
    <asp:CheckBox ID="chkNoJobTitleTax" runat="server" Text="chkNoJobTitleTax" />
    txtJamsostekAccount <asp:TextBox ID="txtJamsostekAccount" runat="server" />
    txtJamsostekEmployee <asp:TextBox ID="txtJamsostekEmployee" runat="server" />
    txtIncomeTaxAcNo <asp:TextBox ID="txtIncomeTaxAcNo" runat="server" />
    txtJamsostekEmployer <asp:TextBox ID="txtJamsostekEmployer" runat="server" />
    ddlIsExpatriateTax <asp:DropDownList ID="ddlIsExpatriateTax" runat="server" />
    txtIncomeTax <asp:TextBox ID="txtIncomeTax" runat="server" />
    txtJKNEmployer <asp:TextBox ID="txtJKNEmployer" runat="server" />
    txtJpEmployer <asp:TextBox ID="txtJpEmployer" runat="server" />
    txtJKNEmployee <asp:TextBox ID="txtJKNEmployee" runat="server" />
    txtJpEmployee <asp:TextBox ID="txtJpEmployee" runat="server" />
    txtJkkEmployer <asp:TextBox ID="txtJkkEmployer" runat="server" />
    ddlTaxRefund <asp:DropDownList ID="ddlTaxRefund" runat="server"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    txtJkmEmployer <asp:TextBox ID="txtJkmEmployer" runat="server" />
    <asp:Label ID="Label9" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="lblCodeCPF" runat="server" />
    <asp:Label ID="lblCodeOT" runat="server" />
    <asp:GridView ID="gvFwLevy" runat="server" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:Label ID="lblDesc" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <script type="text/javascript">function GetValue(code, desc) { document.getElementById('<%= hfCpfFundLevy.ClientID %>').value = code; document.getElementById('<%= txtCpfFundLevy.ClientID %>').value = desc; }</script>
</asp:Content>
