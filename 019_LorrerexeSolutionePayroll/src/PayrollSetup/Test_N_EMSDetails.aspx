<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Test_N_EMSDetails.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.Test_N_EMSDetails" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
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
    <input type="hidden" id="hidDob" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:HiddenField ID="hfIncomeTax" runat="server" />
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    <asp:Label ID="lblTlePersonalDetail" runat="server" />
    <asp:Label ID="lblErrorMsg" runat="server" />
    <asp:Label ID="lblDetailMessage" runat="server" />
    <asp:Label ID="lblEmpID" runat="server" />
    txtEmployeeID <asp:TextBox ID="txtEmployeeID" runat="server" />
    <asp:CheckBox ID="chkIsSupervisor" runat="server" Text="chkIsSupervisor" />
    <asp:Label ID="lblNRIC" runat="server" />
    txtNRIC <asp:TextBox ID="txtNRIC" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator5" runat="server" ControlToValidate="txtNRIC" ErrorMessage="RegularExpressionValidator5" />
    <asp:Label ID="lblNricExpDate" runat="server" />
    txtNricExpDate <asp:TextBox ID="txtNricExpDate" runat="server" />
    <asp:Image ID="imgEmpPhoto" runat="server" />
    <asp:Label ID="lblImageInfo" runat="server" />
    <asp:Button ID="btnRemoveImage" runat="server" Text="btnRemoveImage" OnClick="btnRemoveImage_Click" />
    <asp:Label ID="lblFirstName" runat="server" />
    txtFirstName <asp:TextBox ID="txtFirstName" runat="server" />
    <asp:Label ID="lblPassportNumber" runat="server" />
    txtPassport <asp:TextBox ID="txtPassport" runat="server" />
    <asp:Label ID="lblMiddleName" runat="server" />
    txtMiddleName <asp:TextBox ID="txtMiddleName" runat="server" />
    <asp:Label ID="lblIssuedDate" runat="server" />
    dtpPassportIssueDate <asp:TextBox ID="dtpPassportIssueDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="dtpPassportIssueDate" ErrorMessage="RegularExpressionValidator3" />
    <asp:Label ID="lblLastName" runat="server" />
    txtLastName <asp:TextBox ID="txtLastName" runat="server" />
    <asp:Label ID="lblValidYear" runat="server" />
    ddlValidYear <asp:DropDownList ID="ddlValidYear" runat="server" OnSelectedIndexChanged="ddlValidYear_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="lblFullName" runat="server" />
    txtFullName <asp:TextBox ID="txtFullName" runat="server" />
    <asp:Label ID="lblExpiredDate" runat="server" />
    dtpPassportExpDate <asp:TextBox ID="dtpPassportExpDate" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="dtpPassportExpDate" ErrorMessage="RegularExpressionValidator4" />
    <asp:Label ID="lblAlias" runat="server" />
    txtAlias <asp:TextBox ID="txtAlias" runat="server" />
    <asp:Label ID="lblPlaceofIssue" runat="server" />
    txtPlaceOfIssue <asp:TextBox ID="txtPlaceOfIssue" runat="server" />
    <asp:Label ID="lblNativeName" runat="server" />
    txtNativeName <asp:TextBox ID="txtNativeName" runat="server" />
    <asp:Label ID="lblUploadPhoto" runat="server" />
    emsPhotoUpload <asp:FileUpload ID="emsPhotoUpload" runat="server" />
    <asp:Label ID="lblTitleGender" runat="server" />
    ddlTitle <asp:DropDownList ID="ddlTitle" runat="server" />
    <asp:Button ID="btnBrowseTitle" runat="server" Text="btnBrowseTitle" />
    ddlGender <asp:DropDownList ID="ddlGender" runat="server" />
    <asp:Label ID="lblRace" runat="server" />
    ddlRace <cdd:ePayrollDropDown ID="ddlRace" runat="server" />
    <asp:Label ID="lblMaritalStatus" runat="server" />
    ddlMartialStatus <asp:DropDownList ID="ddlMartialStatus" runat="server" />
    <asp:Label ID="lblReligion" runat="server" />
    ddlReligion <cdd:ePayrollDropDown ID="ddlReligion" runat="server" />
    <asp:Label ID="lblHiredDate" runat="server" />
    dtpHiredDateDetail <asp:TextBox ID="dtpHiredDateDetail" runat="server" />
    <asp:Label ID="lblServiceYear" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="dtpHiredDateDetail" ErrorMessage="RegularExpressionValidator2" />
    <asp:Label ID="lblNationality" runat="server" />
    ddlNationality <cdd:ePayrollDropDown ID="ddlNationality" runat="server" />
    <asp:Label ID="lblOriginalHiredDate" runat="server" />
    dtpOriginalHiredDate <asp:TextBox ID="dtpOriginalHiredDate" runat="server" />
    <asp:Label ID="lblOriginalServiceYear" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator6" runat="server" ControlToValidate="dtpOriginalHiredDate" ErrorMessage="RegularExpressionValidator6" />
    <asp:Label ID="lblCitizenship" runat="server" />
    ddlCitizenship <cdd:ePayrollDropDown ID="ddlCitizenship" runat="server" />
    <asp:Label ID="lblDateofBirth" runat="server" />
    dtpDateofBirth <asp:TextBox ID="dtpDateofBirth" runat="server" />
    <asp:Label ID="lblAgeOfEmployee" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="dtpDateofBirth" ErrorMessage="RegularExpressionValidator1" />
    txtValidAge <asp:TextBox ID="txtValidAge" runat="server" />
    <asp:Label ID="lblCountryOfBirth" runat="server" />
    ddlCountryofBirth <cdd:ePayrollDropDown ID="ddlCountryofBirth" runat="server" />
    <asp:Label ID="lblEduction" runat="server" />
    ddlEducation <cdd:ePayrollDropDown ID="ddlEducation" runat="server" />
    <asp:Label ID="lblBatchNo" runat="server" />
    txtBatchNo <asp:TextBox ID="txtBatchNo" runat="server" />
    <asp:Label ID="lblADId" runat="server" />
    txtADID <asp:TextBox ID="txtADID" runat="server" />
    <asp:Label ID="lblmName" runat="server" />
    txtmName <asp:TextBox ID="txtmName" runat="server" />
    <asp:Label ID="lblBloodType" runat="server" />
    ddlBloodType <asp:DropDownList ID="ddlBloodType" runat="server" />
    <asp:CheckBox ID="chkLanHob" runat="server" Text="chkLanHob" />
    <div id="showlanguagehobby" runat="server"></div>
    <asp:Label ID="lblLanguageAndHobby" runat="server" />
    <asp:Label ID="lblspoken" runat="server" />
    ddlSpoken1 <asp:DropDownList ID="ddlSpoken1" runat="server" />
    ddlSpoken2 <asp:DropDownList ID="ddlSpoken2" runat="server" />
    ddlSpoken3 <asp:DropDownList ID="ddlSpoken3" runat="server" />
    <asp:Label ID="lblwritten" runat="server" />
    ddlWritten1 <asp:DropDownList ID="ddlWritten1" runat="server" />
    ddlWritten2 <asp:DropDownList ID="ddlWritten2" runat="server" />
    ddlWritten3 <asp:DropDownList ID="ddlWritten3" runat="server" />
    <asp:Label ID="lblhobby" runat="server" />
    ddlHobby1 <asp:DropDownList ID="ddlHobby1" runat="server" />
    ddlHobby2 <asp:DropDownList ID="ddlHobby2" runat="server" />
    ddlHobby3 <asp:DropDownList ID="ddlHobby3" runat="server" />
    <asp:HiddenField ID="hfNationality" runat="server" />
    <asp:HiddenField ID="hfReligion" runat="server" />
    <asp:HiddenField ID="hfRace" runat="server" />
    <asp:HiddenField ID="hfNewAdd" runat="server" />
    <asp:HiddenField ID="hfIsCopy" runat="server" />
    <asp:HiddenField ID="hfOldNRIC" runat="server" />
    <asp:HiddenField ID="hfEmpPayGroup" runat="server" />
    <asp:HiddenField ID="hfFundAccNum" runat="server" />
    <input type="hidden" id="isCodeSetupAdded" runat="server" />
    <asp:Button ID="btnFakeTargetControl" runat="server" Text="btnFakeTargetControl" />
    <asp:HiddenField ID="hfFIN" runat="server" />
    <asp:Label ID="lblDuplicateNRIC" runat="server" />
    <asp:Button ID="btnDuplicateNric" runat="server" Text="btnDuplicateNric" />
    <asp:Button ID="btnDuplicateEmpID" runat="server" Text="btnDuplicateEmpID" />
    <asp:Label ID="lblDuplicateEmpID" runat="server" />
    txtOriginalEmpNo <asp:TextBox ID="txtOriginalEmpNo" runat="server" />
    txtOriginalName <asp:TextBox ID="txtOriginalName" runat="server" />
    <asp:Button ID="btnOKCopy" runat="server" Text="btnOKCopy" OnClick="btnOKCopy_Click" />
    <asp:HiddenField ID="hfOldEmpNo" runat="server" />
    <asp:HiddenField ID="hfCopyPayGroup" runat="server" />
</asp:Content>
