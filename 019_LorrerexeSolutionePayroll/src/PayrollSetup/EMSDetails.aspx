<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EMSDetails.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EMSDetails" MasterPageFile="~/PayrollSetup/EMSMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEMS" runat="server">
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:HiddenField ID="hfXQUERY" runat="server" />
        <asp:HiddenField ID="hfUQuery" runat="server" />
        <asp:HiddenField ID="hfStartDate" runat="server" />
        <asp:HiddenField ID="hfEndDate" runat="server" />
        <asp:HiddenField ID="hfHiredDate" runat="server" />
        <input type="hidden" id="hidDob" runat="server" />
        <asp:HiddenField ID="hfLoginYear" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        <asp:Label ID="lblHeaderName" runat="server" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
        <asp:Button ID="btnCalculator" runat="server" Text="btnCalculator" />
        <asp:Label ID="lbHeaderPayGroup" runat="server" />
        <asp:Label ID="lblEmpPayGroup" runat="server" />
        <asp:Label ID="lblTlePersonalDetail" runat="server" />
        <asp:Label ID="lblErrorMsg" runat="server" />
        <asp:Label ID="lblDetailMessage" runat="server" />
        <asp:Label ID="lblEmpID" runat="server" />
        txtEmployeeID <asp:TextBox ID="txtEmployeeID" runat="server" />
        <asp:CheckBox ID="chkIsSupervisor" runat="server" Text="chkIsSupervisor" />
        <asp:Label ID="lblNRIC" runat="server" />
        txtNRIC <asp:TextBox ID="txtNRIC" runat="server" OnTextChanged="txtNRIC_TextChanged" AutoPostBack="true" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator5" runat="server" ControlToValidate="txtNRIC" ErrorMessage="RegularExpressionValidator5" />
        <asp:Image ID="imgEmpPhoto" runat="server" />
        <asp:Label ID="lblImageInfo" runat="server" />
        <asp:Label ID="lblFirstName" runat="server" />
        txtFirstName <asp:TextBox ID="txtFirstName" runat="server" />
        <asp:Label ID="lblPassportNumber" runat="server" />
        txtPassport <asp:TextBox ID="txtPassport" runat="server" />
        <asp:Label ID="lblMiddleName" runat="server" />
        txtMiddleName <asp:TextBox ID="txtMiddleName" runat="server" />
        <asp:Label ID="lblIssuedDate" runat="server" />
        dtpPassportIssueDate <asp:TextBox ID="dtpPassportIssueDate" runat="server" OnTextChanged="dtpPassportIssueDate_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnPassIssDate" runat="server" Text="btnPassIssDate" />
        <asp:Label ID="Label4" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CEpassportIssueDate" runat="server" TargetControlID="dtpPassportIssueDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="dtpPassportIssueDate" ErrorMessage="RegularExpressionValidator3" />
        <asp:Label ID="lblLastName" runat="server" />
        txtLastName <asp:TextBox ID="txtLastName" runat="server" />
        <asp:Label ID="lblValidYear" runat="server" />
        ddlValidYear <asp:DropDownList ID="ddlValidYear" runat="server" OnSelectedIndexChanged="ddlValidYear_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /><asp:ListItem Value="6" Text="6" /><asp:ListItem Value="7" Text="7" /><asp:ListItem Value="8" Text="8" /><asp:ListItem Value="9" Text="9" /><asp:ListItem Value="10" Text="10" /></asp:DropDownList>
        <asp:Label ID="lblFullName" runat="server" />
        txtFullName <asp:TextBox ID="txtFullName" runat="server" />
        <asp:Label ID="lblExpiredDate" runat="server" />
        dtpPassportExpDate <asp:TextBox ID="dtpPassportExpDate" runat="server" />
        <asp:Button ID="btnPassExpDate" runat="server" Text="btnPassExpDate" />
        <asp:Label ID="Label5" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CEPassportExpDate" runat="server" TargetControlID="dtpPassportExpDate" />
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
        ddlGender <asp:DropDownList ID="ddlGender" runat="server"><asp:ListItem Value="M" Text="M" /><asp:ListItem Value="F" Text="F" /></asp:DropDownList>
        <asp:Label ID="lblRace" runat="server" />
        ddlRace <asp:DropDownList ID="ddlRace" runat="server" />
        <asp:Label ID="lblMaritalStatus" runat="server" />
        ddlMartialStatus <asp:DropDownList ID="ddlMartialStatus" runat="server" />
        <asp:Label ID="lblReligion" runat="server" />
        ddlReligion <asp:DropDownList ID="ddlReligion" runat="server" />
        <asp:Label ID="lblHiredDate" runat="server" />
        dtpHiredDateDetail <asp:TextBox ID="dtpHiredDateDetail" runat="server" />
        <asp:Button ID="btnHiredDate" runat="server" Text="btnHiredDate" />
        <asp:Label ID="lblServiceYear" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceHiredDateDetail" runat="server" TargetControlID="dtpHiredDateDetail" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="dtpHiredDateDetail" ErrorMessage="RegularExpressionValidator2" />
        <asp:Label ID="lblNationality" runat="server" />
        ddlNationality <asp:DropDownList ID="ddlNationality" runat="server" />
        <asp:Label ID="lblOriginalHiredDate" runat="server" />
        dtpOriginalHiredDate <asp:TextBox ID="dtpOriginalHiredDate" runat="server" />
        <asp:Button ID="btnOHD" runat="server" Text="btnOHD" />
        <asp:Label ID="lblOriginalServiceYear" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="dtpOriginalHiredDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator6" runat="server" ControlToValidate="dtpOriginalHiredDate" ErrorMessage="RegularExpressionValidator6" />
        <asp:Label ID="lblCitizenship" runat="server" />
        ddlCitizenship <asp:DropDownList ID="ddlCitizenship" runat="server" />
        <asp:Label ID="lblDateofBirth" runat="server" />
        dtpDateofBirth <asp:TextBox ID="dtpDateofBirth" runat="server" />
        <asp:Button ID="btnDateOfBirth" runat="server" Text="btnDateOfBirth" />
        <asp:Label ID="lblAgeOfEmployee" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CEDateofBirth" runat="server" TargetControlID="dtpDateofBirth" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="dtpDateofBirth" ErrorMessage="RegularExpressionValidator1" />
        txtValidAge <asp:TextBox ID="txtValidAge" runat="server" />
        <asp:Label ID="lblCountryOfBirth" runat="server" />
        ddlCountryofBirth <asp:DropDownList ID="ddlCountryofBirth" runat="server" />
        <asp:Label ID="lblEduction" runat="server" />
        ddlEducation <asp:DropDownList ID="ddlEducation" runat="server" />
        <asp:Label ID="lblBatchNo" runat="server" />
        txtBatchNo <asp:TextBox ID="txtBatchNo" runat="server" />
        <asp:Label ID="lblADId" runat="server" />
        txtADID <asp:TextBox ID="txtADID" runat="server" />
        <asp:Label ID="lblBloodType" runat="server" />
        ddlBloodType <asp:DropDownList ID="ddlBloodType" runat="server" />
        <asp:CheckBox ID="chkLanHob" runat="server" Text="chkLanHob" OnCheckedChanged="chkLanHob_CheckedChanged" AutoPostBack="true" />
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
        <asp:Button ID="btnDetailNew" runat="server" Text="btnDetailNew" OnClick="btnDetailNew_Click" />
        <asp:Button ID="btnDetailSave" runat="server" Text="btnDetailSave" OnClick="btnDetailSave_Click" />
        <asp:Button ID="btnDetailDelete" runat="server" Text="btnDetailDelete" OnClick="btnDetailDelete_Click" />
        <asp:Button ID="btnDetailCancel" runat="server" Text="btnDetailCancel" OnClick="btnDetailCancel_Click" />
        <asp:Button ID="btnActiveResign" runat="server" Text="btnActiveResign" OnClick="btnActiveResign_Click" />
        <input type="button" id="btnCopyFunction" runat="server" value="btnCopyFunction" />
        <asp:HiddenField ID="hfCopyParam" runat="server" />
        <asp:Button ID="btnChange" runat="server" Text="btnChange" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" CommandArgument="first" OnCommand="Paginate" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" CommandArgument="prev" OnCommand="Paginate" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" CommandArgument="next" OnCommand="Paginate" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" CommandArgument="last" OnCommand="Paginate" />
        <asp:HiddenField ID="hfNationality" runat="server" />
        <asp:HiddenField ID="hfReligion" runat="server" />
        <asp:HiddenField ID="hfRace" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeChangeId" runat="server" TargetControlID="btnFakeChangeoK" PopupControlID="pnlChangeId" />
        <ajaxToolkit:ConfirmButtonExtender ID="cbeChangeId" runat="server" TargetControlID="btnFakeChangeoK" />
        <asp:Panel ID="pnlChangeId" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="lblOldEmployeeNo" runat="server" />
        txtOldEmployeeNo <asp:TextBox ID="txtOldEmployeeNo" runat="server" />
        <asp:Label ID="lblNewEmployeeNo" runat="server" />
        txtNewEmployeeNo <asp:TextBox ID="txtNewEmployeeNo" runat="server" />
        <asp:Label ID="lblChangeMsg" runat="server" />
        <asp:Label ID="lblChangeErr" runat="server" />
        <asp:Button ID="btnChangeOk" runat="server" Text="btnChangeOk" OnClick="btnChangeOk_Click" />
        <asp:Button ID="btnChangeCancel" runat="server" Text="btnChangeCancel" />
        <asp:Button ID="btnFakeChangeoK" runat="server" Text="btnFakeChangeoK" />
        <asp:Button ID="btnFakeChangeCancel" runat="server" Text="btnFakeChangeCancel" />
        <asp:HiddenField ID="hfNewAdd" runat="server" />
        <asp:HiddenField ID="hfIsCopy" runat="server" />
        <asp:HiddenField ID="hfOldNRIC" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakeChangeCancel" PopupControlID="pnlPopupDetail" />
        <asp:Panel ID="pnlPopupDetail" runat="server" />
        <asp:Label ID="lblDetailConfrimDelete" runat="server" />
        <asp:Label ID="lblDetailConfrimMessage" runat="server" />
        <asp:Label ID="Label14" runat="server" />
        <asp:Label ID="lblDeleteEmpNo" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="lblDeleteEmpName" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        txtPassword <asp:TextBox ID="txtPassword" runat="server" />
        <asp:Label ID="lblReqPassword" runat="server" />
        <eo:ProgressBar ID="pbProgress" runat="server" OnRunTask="pbProgress_RunTask" />
        <asp:Button ID="btnPopupDetailOk" runat="server" Text="btnPopupDetailOk" OnClick="btnPopupDetailOk_Click" />
        <asp:Button ID="btnPopupDetailCancel" runat="server" Text="btnPopupDetailCancel" />
        <input type="hidden" id="hiddelete" runat="server" />
        <asp:HiddenField ID="hfEmpPayGroup" runat="server" />
        <asp:HiddenField ID="hfFundAccNum" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCopyFunction" runat="server" TargetControlID="btnFakeCopy" PopupControlID="pnlPopupIsCopy" />
        <ajaxToolkit:ConfirmButtonExtender ID="cbCopyFunction" runat="server" TargetControlID="btnFakeCopy" />
        <asp:Panel ID="pnlPopupIsCopy" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblCopyMessage" runat="server" />
        <asp:Button ID="btnYesCopyFunction" runat="server" Text="btnYesCopyFunction" OnClick="btnYesCopyFunction_Click" />
        <asp:Button ID="btnCancelCopyFunction" runat="server" Text="btnCancelCopyFunction" />
        <asp:Button ID="btnFakeCopy" runat="server" Text="btnFakeCopy" />
        <ajaxToolkit:ModalPopupExtender ID="mpeAutoPromt" runat="server" TargetControlID="btnFakeAutoPrompt" PopupControlID="pnlAutoPromt" />
        <ajaxToolkit:ConfirmButtonExtender ID="cbeAutoPrompt" runat="server" TargetControlID="btnFakeAutoPrompt" />
        <asp:Panel ID="pnlAutoPromt" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:CheckBox ID="chkAPromtShow" runat="server" Text="chkAPromtShow" />
        <asp:Button ID="btnAutoPromtYes" runat="server" Text="btnAutoPromtYes" OnClick="btnAutoPromtYes_Click" />
        <asp:Button ID="btnAutoPromtNo" runat="server" Text="btnAutoPromtNo" OnClick="btnAutoPromtNo_Click" />
        <asp:Button ID="btnFakeAutoPrompt" runat="server" Text="btnFakeAutoPrompt" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCodeSetup" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlCodeSetup" />
        <asp:Panel ID="pnlCodeSetup" runat="server" />
        <asp:Label ID="lblCodeSetuplookup" runat="server" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        <asp:Button ID="btnFakeTargetControl" runat="server" Text="btnFakeTargetControl" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeDuplicateNRIC" runat="server" TargetControlID="hfDuplicateNRICOK" PopupControlID="pnlDuplicateNric" />
        <asp:Panel ID="pnlDuplicateNric" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Button ID="btnDuplicateClose" runat="server" Text="btnDuplicateClose" />
        <asp:HiddenField ID="hfDuplicateNRICOK" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeDuplicateEmpNo" runat="server" TargetControlID="hfDuplicateEmpNO" PopupControlID="pnlDuplicateEmpNo" />
        <asp:Panel ID="pnlDuplicateEmpNo" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Button ID="btnDuplicateEmpNoClose" runat="server" Text="btnDuplicateEmpNoClose" />
        <asp:HiddenField ID="hfDuplicateEmpNO" runat="server" />
        <asp:HiddenField ID="hfEmpNoDuplicate" runat="server" />
        <input type="hidden" id="isCodeSetupAdded" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeFundCode" runat="server" TargetControlID="btnFakeFundCode" PopupControlID="pnlFundCode" />
        <asp:Panel ID="pnlFundCode" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="Label13" runat="server" />
        <asp:Button ID="btnFundCodeYes" runat="server" Text="btnFundCodeYes" OnClick="btnFundCodeYes_Click" />
        <asp:Button ID="btnFundCodeNo" runat="server" Text="btnFundCodeNo" OnClick="btnFundCodeNo_Click" />
        <asp:Button ID="btnFakeFundCode" runat="server" Text="btnFakeFundCode" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCalculator" runat="server" TargetControlID="btnCalculator" PopupControlID="pnlCalculator" />
        <asp:Panel ID="pnlCalculator" runat="server" />
        <asp:Button ID="Button4" runat="server" Text="Button4" />
</asp:Content>
