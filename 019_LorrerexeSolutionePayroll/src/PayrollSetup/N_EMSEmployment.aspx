<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EMSEmployment.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EMSEmployment" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:Button ID="btnReloadPage" runat="server" Text="btnReloadPage" OnClick="btnReloadPage_Click" />
    <asp:Button ID="hfDOB" runat="server" Text="hfDOB" />
    <asp:Button ID="btnCalculateProbation" runat="server" Text="btnCalculateProbation" OnClick="btnCalculateProbation_Click" />
    <asp:Button ID="btnCalRetirementDate" runat="server" Text="btnCalRetirementDate" OnClick="btnCalRetirementDate_Click" />
    <asp:Button ID="btnCalConfirmationDate" runat="server" Text="btnCalConfirmationDate" OnClick="btnCalConfirmationDate_Click" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:Button ID="btnLoadDropdown" runat="server" Text="btnLoadDropdown" OnClick="btnLoadDropdown_Click" />
    <asp:HiddenField ID="hfProbationPeriod" runat="server" />
    <asp:HiddenField ID="hfIsDirtyCodeSetup" runat="server" />
    <asp:HiddenField ID="hfCodeAdd" runat="server" />
    <asp:HiddenField ID="hfNewSelectedValue" runat="server" />
    <asp:HiddenField ID="hfCodeType" runat="server" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:HiddenField ID="hfFestivalAdvance" runat="server" />
    <asp:HiddenField ID="hfPayType" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    <asp:Label ID="Label6" runat="server" />
    <asp:Label ID="lblHiredDate" runat="server" />
    txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
    <asp:Label ID="lblProbationPeriod" runat="server" />
    txtProbationPeriod <asp:TextBox ID="txtProbationPeriod" runat="server" />
    ddlProbationBy <asp:DropDownList ID="ddlProbationBy" runat="server"><asp:ListItem Value="M" Text="M" /><asp:ListItem Value="W" Text="W" /></asp:DropDownList>
    <asp:Label ID="lblNoticePeriod" runat="server" />
    txtNoticePeriod <asp:TextBox ID="txtNoticePeriod" runat="server" />
    <asp:Label ID="Label7" runat="server" />
    ddlNoticePeriod <asp:DropDownList ID="ddlNoticePeriod" runat="server" />
    <asp:Label ID="lblConfirmationDue" runat="server" />
    txtConfirmationDue <asp:TextBox ID="txtConfirmationDue" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtConfirmationDue" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
    <asp:RegularExpressionValidator ID="revConfirmationDue" runat="server" ControlToValidate="txtConfirmationDue" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revConfirmationDue" />
    <asp:Label ID="lblRetiredAGe" runat="server" />
    txtRetiredAge <asp:TextBox ID="txtRetiredAge" runat="server" />
    <asp:Label ID="lblRetirementDate" runat="server" />
    txtRetirementDate <asp:TextBox ID="txtRetirementDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtRetirementDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
    <asp:Label ID="lblConfirmationOn" runat="server" />
    txtConfirmationOn <asp:TextBox ID="txtConfirmationOn" runat="server" />
    <asp:RegularExpressionValidator ID="revConfirmationOn" runat="server" ControlToValidate="txtConfirmationOn" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revConfirmationOn" />
    <asp:Label ID="lblEmployemntTitle" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Label ID="lblErrorMsg" runat="server" />
    <asp:Label ID="lblEmpStatus" runat="server" />
    ddlEmploymentStatus <asp:DropDownList ID="ddlEmploymentStatus" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:HiddenField ID="hfEmpStatus" runat="server" />
    <asp:Button ID="btnBrowseEmpStatus" runat="server" Text="btnBrowseEmpStatus" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlEmploymentStatus" ErrorMessage="RequiredFieldValidator1" />
    <asp:Label ID="lblEffectiveDate" runat="server" />
    dtpEffectiveDate <asp:TextBox ID="dtpEffectiveDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="dtpEffectiveDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator3" />
    <asp:HiddenField ID="hfEffectiveDate" runat="server" />
    <asp:Label ID="lblSubstatntiveDesignation" runat="server" />
    ddlSubStantiveDesignation <asp:DropDownList ID="ddlSubStantiveDesignation" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" AppendDataBoundItems="true"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:Label ID="lblDemeritPointIndicator" runat="server" />
    ddlDemeritPointIndicator <asp:DropDownList ID="ddlDemeritPointIndicator" runat="server" />
    <asp:Label ID="lblDateReappointed" runat="server" />
    dtpDateReappointed <asp:TextBox ID="dtpDateReappointed" runat="server" />
    <asp:RegularExpressionValidator ID="regValidatorDateReapp" runat="server" ControlToValidate="dtpDateReappointed" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="regValidatorDateReapp" />
    <asp:Label ID="lblServiceGrade" runat="server" />
    ddlServiceGrade <asp:DropDownList ID="ddlServiceGrade" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" AppendDataBoundItems="true"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:Label ID="lblDateReemployed" runat="server" />
    dtpDateReemployed <asp:TextBox ID="dtpDateReemployed" runat="server" />
    <asp:RegularExpressionValidator ID="regValidatorDateReemp" runat="server" ControlToValidate="dtpDateReemployed" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="regValidatorDateReemp" />
    <asp:Label ID="lblNsServiceSatus" runat="server" />
    ddlNSServiceStatus <asp:DropDownList ID="ddlNSServiceStatus" runat="server"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    <asp:Label ID="lblRestraintClause" runat="server" />
    ddlRestraintClause <asp:DropDownList ID="ddlRestraintClause" runat="server"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    <asp:Label ID="lblTenureofService" runat="server" />
    ddlTenureOfService <asp:DropDownList ID="ddlTenureOfService" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" AppendDataBoundItems="true"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:Label ID="lblUnit" runat="server" />
    ddlUnit <asp:DropDownList ID="ddlUnit" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" AppendDataBoundItems="true"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:Label ID="lblTenureExpireDate" runat="server" />
    dtpTenureExpiryDate <asp:TextBox ID="dtpTenureExpiryDate" runat="server" />
    <asp:RegularExpressionValidator ID="regValidtorTenuExp" runat="server" ControlToValidate="dtpTenureExpiryDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="regValidtorTenuExp" />
    <asp:Label ID="lblCurrencyCode" runat="server" />
    ddlCurrency <asp:DropDownList ID="ddlCurrency" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" AppendDataBoundItems="true"><asp:ListItem Value="" Text=" " /><asp:ListItem Value="NONE" Text="NONE" /><asp:ListItem Value="MYR" Text="MYR" /></asp:DropDownList>
    <input type="button" id="CodeSetupCUR" runat="server" value="CodeSetupCUR" />
    <asp:Label ID="Label3" runat="server" />
    ddlWorkingExperience <asp:DropDownList ID="ddlWorkingExperience" runat="server" />
    <asp:GridView ID="gvEmployment" runat="server" DataKeyNames="ID" OnRowDataBound="gvEmployment_RowDataBound" OnSelectedIndexChanged="gvEmployment_SelectedIndexChanged">
        <Columns><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
    <asp:HiddenField ID="hfCurrentID" runat="server" />
    <asp:HiddenField ID="hfGetEmpNo" runat="server" />
</asp:Content>
