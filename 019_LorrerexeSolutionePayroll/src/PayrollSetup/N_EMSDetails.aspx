<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EMSDetails.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EMSDetails" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Button ID="btnLoadDropdown" runat="server" Text="btnLoadDropdown" OnClick="btnLoadDropdown_Click" />
    <asp:HiddenField ID="hfIsDirtyCodeSetup" runat="server" />
    <asp:HiddenField ID="hfCodeAdd" runat="server" />
    <asp:HiddenField ID="hfNewSelectedValue" runat="server" />
    <asp:HiddenField ID="hfCodeType" runat="server" />
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfGetEmpNo" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfHiredDate" runat="server" />
    <asp:HiddenField ID="hfOriginalHiredDate" runat="server" />
    <input type="hidden" id="hidDob" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:HiddenField ID="hfIncomeTax" runat="server" />
    <asp:Button ID="btnLorrevexCancel" runat="server" Text="btnLorrevexCancel" OnClick="btnLorrevexCancel_Click" />
    <asp:Button ID="btnLorrevexOk" runat="server" Text="btnLorrevexOk" OnClick="btnLorrevexOk_Click" />
    <input type="hidden" id="inputNRIC" runat="server" />
    <asp:Button ID="btnRedirectToAddNew" runat="server" Text="btnRedirectToAddNew" />
    <input type="hidden" id="hidChangePayslipPw" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <div id="fieldCheers" runat="server"></div>
    ddlTenureService <asp:DropDownList ID="ddlTenureService" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    ddlPayType <asp:DropDownList ID="ddlPayType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <div id="fieldIxnetra" runat="server"></div>
    ddlCompanyCode <cdd:ePayrollDropDown ID="ddlCompanyCode" runat="server" DataTextField="DESC_CODE" DataValueField="COMPANYCODE" />
    <div id="fieldSetEmsApproval" runat="server"></div>
    ddlCompanyCode2 <cdd:ePayrollDropDown ID="ddlCompanyCode2" runat="server" DataTextField="DESC_CODE" DataValueField="COMPANYCODE" />
    ddlDepartment2 <cdd:ePayrollDropDown ID="ddlDepartment2" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></cdd:ePayrollDropDown>
    <asp:Label ID="lblTlePersonalDetail" runat="server" />
    <asp:Label ID="lblErrorMsg" runat="server" />
    <asp:Label ID="lblDetailMessage" runat="server" />
    <asp:Label ID="lblEmpID" runat="server" />
    txtEmployeeID <asp:TextBox ID="txtEmployeeID" runat="server" />
    <asp:CheckBox ID="chkIsSupervisor" runat="server" Text="chkIsSupervisor" />
    <asp:CheckBox ID="chkIsHR" runat="server" Text="chkIsHR" />
    <asp:Label ID="lblNRIC" runat="server" />
    <table><tr><td id="tdNricSG" runat="server"></td></tr></table>
    txtNRIC <asp:TextBox ID="txtNRIC" runat="server" />
    <asp:HiddenField ID="hfNric" runat="server" />
    <asp:Label ID="lblNricExpDate" runat="server" />
    txtNricExpDate <asp:TextBox ID="txtNricExpDate" runat="server" />
    <table><tr><td id="tdMalNRIC" runat="server"></td></tr></table>
    txtMalNRIC <asp:TextBox ID="txtMalNRIC" runat="server" />
    <table><tr id="trNricMy" runat="server"><td></td></tr></table>
    <table><tr><td id="tdNricMY" runat="server"></td></tr></table>
    <asp:Label ID="lblOldIc" runat="server" />
    <table><tr><td id="tdMalOldIc" runat="server"></td></tr></table>
    txtMalOldIc <asp:TextBox ID="txtMalOldIc" runat="server" />
    <asp:Label ID="lblIcType" runat="server" />
    ddlLocalPR <asp:DropDownList ID="ddlLocalPR" runat="server"><asp:ListItem Value="L" Text="L" /></asp:DropDownList>
    <asp:Label ID="lblFirstName" runat="server" />
    txtFirstName <asp:TextBox ID="txtFirstName" runat="server" />
    <asp:Label ID="lblPassportNumber" runat="server" />
    txtPassport <asp:TextBox ID="txtPassport" runat="server" />
    <asp:Image ID="imgEmpPhoto" runat="server" />
    <asp:Label ID="lblImageInfo" runat="server" />
    <asp:Button ID="btnRemoveImage" runat="server" Text="btnRemoveImage" OnClick="btnRemoveImage_Click" />
    <asp:Label ID="lblMiddleName" runat="server" />
    txtMiddleName <asp:TextBox ID="txtMiddleName" runat="server" />
    <asp:Label ID="lblIssuedDate" runat="server" />
    dtpPassportIssueDate <asp:TextBox ID="dtpPassportIssueDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="dtpPassportIssueDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator3" />
    <table><tr><td id="IssuedCountryDT" runat="server"></td></tr></table>
    <asp:Label ID="lblIssuedCountry" runat="server" />
    <table><tr><td id="IssuedCountryDT2" runat="server"></td></tr></table>
    ddlIssueCountry <asp:DropDownList ID="ddlIssueCountry" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblLastName" runat="server" />
    txtLastName <asp:TextBox ID="txtLastName" runat="server" />
    <asp:Label ID="lblValidYear" runat="server" />
    ddlValidYear <asp:DropDownList ID="ddlValidYear" runat="server" />
    <asp:Label ID="lblFullName" runat="server" />
    txtFullName <asp:TextBox ID="txtFullName" runat="server" />
    <asp:Label ID="lblExpiredDate" runat="server" />
    dtpPassportExpDate <asp:TextBox ID="dtpPassportExpDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="dtpPassportExpDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
    <asp:Label ID="lblAlias" runat="server" />
    txtAlias <asp:TextBox ID="txtAlias" runat="server" />
    <asp:Label ID="lblPlaceofIssue" runat="server" />
    txtPlaceOfIssue <asp:TextBox ID="txtPlaceOfIssue" runat="server" />
    <asp:Label ID="lblNativeName" runat="server" />
    txtNativeName <asp:TextBox ID="txtNativeName" runat="server" />
    <asp:Label ID="lblUploadPhoto" runat="server" />
    emsPhotoUpload <asp:FileUpload ID="emsPhotoUpload" runat="server" />
    <asp:Label ID="lblUploadType" runat="server" />
    <asp:Label ID="lblTitleGender" runat="server" />
    ddlTitle <asp:DropDownList ID="ddlTitle" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    <asp:Button ID="btnBrowseTitle" runat="server" Text="btnBrowseTitle" />
    ddlGender <asp:DropDownList ID="ddlGender" runat="server"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    <asp:Label ID="lblRace" runat="server" />
    ddlRace <asp:DropDownList ID="ddlRace" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:Label ID="lblMaritalStatus" runat="server" />
    ddlMartialStatus <asp:DropDownList ID="ddlMartialStatus" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="S" Text="S" /></asp:DropDownList>
    <asp:Label ID="lblReligion" runat="server" />
    <div id="redStarReligion" runat="server"></div>
    ddlReligion <asp:DropDownList ID="ddlReligion" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:Label ID="lblHiredDate" runat="server" />
    dtpHiredDateDetail <asp:TextBox ID="dtpHiredDateDetail" runat="server" />
    <asp:Label ID="lblServiceYear" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="dtpHiredDateDetail" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
    <asp:Label ID="lblNationality" runat="server" />
    ddlNationality <asp:DropDownList ID="ddlNationality" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /><asp:ListItem Value="SING" Text="SING" /><asp:ListItem Value="INDO" Text="INDO" /><asp:ListItem Value="MY" Text="MY" /></asp:DropDownList>
    <asp:Label ID="lblOriginalHiredDate" runat="server" />
    dtpOriginalHiredDate <asp:TextBox ID="dtpOriginalHiredDate" runat="server" />
    <asp:Label ID="lblOriginalServiceYear" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator6" runat="server" ControlToValidate="dtpOriginalHiredDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator6" />
    <asp:Label ID="lblCitizenship" runat="server" />
    ddlCitizenship <asp:DropDownList ID="ddlCitizenship" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="SGP" Text="SGP" /><asp:ListItem Value="INDO" Text="INDO" /><asp:ListItem Value="MY" Text="MY" /><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:Label ID="lblDateofBirth" runat="server" />
    dtpDateofBirth <asp:TextBox ID="dtpDateofBirth" runat="server" />
    <asp:Label ID="lblAgeOfEmployee" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="dtpDateofBirth" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
    txtValidAge <asp:TextBox ID="txtValidAge" runat="server" />
    <asp:Label ID="lblCountryOfBirth" runat="server" />
    ddlCountryofBirth <asp:DropDownList ID="ddlCountryofBirth" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="SINGAPORE" Text="SINGAPORE" /><asp:ListItem Value="INDONESIA" Text="INDONESIA" /><asp:ListItem Value="MY" Text="MY" /><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:Label ID="lblEduction" runat="server" />
    <div id="spanEducationRequired" runat="server"></div>
    ddlEducation <asp:DropDownList ID="ddlEducation" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /><asp:ListItem Value="" Text=" " /><asp:ListItem Value="E00" Text="E00" /></asp:DropDownList>
    <asp:Label ID="lblBatchNo" runat="server" />
    txtBatchNo <asp:TextBox ID="txtBatchNo" runat="server" />
    <asp:Label ID="lblADId" runat="server" />
    txtADID <asp:TextBox ID="txtADID" runat="server" />
    <asp:HiddenField ID="hfAdId" runat="server" />
    <asp:Label ID="lblmName" runat="server" />
    <asp:Label ID="lblGLEntityCode" runat="server" />
    txtmName <asp:TextBox ID="txtmName" runat="server" />
    ddlGLEntityCode <asp:DropDownList ID="ddlGLEntityCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    <input type="button" id="CodeSetupGLE" runat="server" value="CodeSetupGLE" />
    <asp:Label ID="lblBloodType" runat="server" />
    ddlBloodType <asp:DropDownList ID="ddlBloodType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:CheckBox ID="chkLanHob" runat="server" Text="chkLanHob" />
    <asp:HiddenField ID="hfRetiredAge" runat="server" />
    txtReEmploymentMedicalCheckup <asp:TextBox ID="txtReEmploymentMedicalCheckup" runat="server" />
    ddlReEmployment <asp:DropDownList ID="ddlReEmployment" runat="server" />
    txtStartDateOfReEmployment <asp:TextBox ID="txtStartDateOfReEmployment" runat="server" />
    <div id="showlanguagehobby" runat="server"></div>
    <asp:Label ID="lblLanguageAndHobby" runat="server" />
    txtLanguageSpoken <asp:TextBox ID="txtLanguageSpoken" runat="server" />
    txtLanguageWritten <asp:TextBox ID="txtLanguageWritten" runat="server" />
    <asp:Label ID="lblspoken" runat="server" />
    ddlSpoken1 <asp:DropDownList ID="ddlSpoken1" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlSpoken2 <asp:DropDownList ID="ddlSpoken2" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlSpoken3 <asp:DropDownList ID="ddlSpoken3" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblwritten" runat="server" />
    ddlWritten1 <asp:DropDownList ID="ddlWritten1" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlWritten2 <asp:DropDownList ID="ddlWritten2" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlWritten3 <asp:DropDownList ID="ddlWritten3" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblhobby" runat="server" />
    ddlHobby1 <asp:DropDownList ID="ddlHobby1" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlHobby2 <asp:DropDownList ID="ddlHobby2" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlHobby3 <asp:DropDownList ID="ddlHobby3" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:HiddenField ID="hfNationality" runat="server" />
    <asp:HiddenField ID="hfReligion" runat="server" />
    <asp:HiddenField ID="hfRace" runat="server" />
    <asp:HiddenField ID="hfNewAdd" runat="server" />
    <asp:HiddenField ID="hfIsCopy" runat="server" />
    <asp:HiddenField ID="hfOldNRIC" runat="server" />
    <asp:HiddenField ID="hfEmpPayGroup" runat="server" />
    <input type="hidden" id="isCodeSetupAdded" runat="server" />
    <asp:Button ID="btnFakeTargetControl" runat="server" Text="btnFakeTargetControl" />
    <asp:Label ID="lblDuplicateNRIC" runat="server" />
    <asp:Button ID="btnDuplicateNric" runat="server" Text="btnDuplicateNric" />
    <asp:Button ID="btnDuplicateEmpID" runat="server" Text="btnDuplicateEmpID" />
    <asp:Label ID="lblDuplicateEmpID" runat="server" />
    txtOriginalEmpNo <asp:TextBox ID="txtOriginalEmpNo" runat="server" />
    <asp:Button ID="btnOKCopy" runat="server" Text="btnOKCopy" OnClick="btnOKCopy_Click" />
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    <asp:HiddenField ID="hfOldEmpNo" runat="server" />
    <asp:HiddenField ID="hfCopyPayGroup" runat="server" />
</asp:Content>
