<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmsSetupWizard.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EmsSetupWizard" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EmsSetupWizard</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnFinish" runat="server" Text="btnFinish" OnClick="btnFinish_Click" />
        <asp:Button ID="btnLoadCpfLevy" runat="server" Text="btnLoadCpfLevy" OnClick="btnLoadCpfLevy_Click" />
        <asp:Button ID="btnReloadPage" runat="server" Text="btnReloadPage" OnClick="btnReloadPage_Click" />
        <asp:HiddenField ID="hfBonusFactor" runat="server" />
        <asp:HiddenField ID="hfRetiredAge" runat="server" />
        <asp:HiddenField ID="hfHiredAge" runat="server" />
        <asp:HiddenField ID="hfEmployerCpfRef" runat="server" />
        <asp:HiddenField ID="hfProbationPeriod" runat="server" />
        <asp:HiddenField ID="IsEnableControlAutoCreate" runat="server" />
        <asp:HiddenField ID="hfRelasePeriod" runat="server" />
        <asp:UpdatePanel ID="updatePanelDetail" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        txtIc <asp:TextBox ID="txtIc" runat="server" />
        <asp:Button ID="btnActive" runat="server" Text="btnActive" OnClick="btnActive_Click" />
        <asp:Button ID="btnActivatePopup" runat="server" Text="btnActivatePopup" />
        <asp:Label ID="lblDuplicateNRIC" runat="server" />
        <asp:Button ID="btnDuplicateNric" runat="server" Text="btnDuplicateNric" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCodeCPF" runat="server" />
        <asp:Label ID="lblCodeOT" runat="server" />
        <asp:GridView ID="gvFwLevy" runat="server" />
        <asp:HiddenField ID="hfFund1" runat="server" />
        <asp:HiddenField ID="hfFund2" runat="server" />
        <asp:Panel ID="pnlinfo" runat="server" />
        txtEmployeeID <asp:TextBox ID="txtEmployeeID" runat="server" />
        txtFullName <asp:TextBox ID="txtFullName" runat="server" />
        txtDateOfBirht <asp:TextBox ID="txtDateOfBirht" runat="server" />
        ddlNationality <asp:DropDownList ID="ddlNationality" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlTitle <asp:DropDownList ID="ddlTitle" runat="server" />
        ddlGender <asp:DropDownList ID="ddlGender" runat="server" />
        ddlRace <asp:DropDownList ID="ddlRace" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlMaritalStatus <asp:DropDownList ID="ddlMaritalStatus" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlReligion <asp:DropDownList ID="ddlReligion" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Image ID="imgEmpPhoto" runat="server" />
        ddlEducation <asp:DropDownList ID="ddlEducation" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlPlaceofBirth <asp:DropDownList ID="ddlPlaceofBirth" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        emsPhotoUpload <asp:FileUpload ID="emsPhotoUpload" runat="server" />
        txtPassportNumber <asp:TextBox ID="txtPassportNumber" runat="server" />
        txtPassportIssueDate <asp:TextBox ID="txtPassportIssueDate" runat="server" />
        txtPlaceIssue <asp:TextBox ID="txtPlaceIssue" runat="server" />
        txtPassportExpiredDate <asp:TextBox ID="txtPassportExpiredDate" runat="server" />
        <asp:UpdatePanel ID="upWizard" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        ddlProgressionCode <asp:DropDownList ID="ddlProgressionCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        ddlEmploymentType <asp:DropDownList ID="ddlEmploymentType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlEmploymentType_SelectedIndexChanged" AutoPostBack="true" />
        ddlCostCentre <asp:DropDownList ID="ddlCostCentre" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlOccupation <asp:DropDownList ID="ddlOccupation" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlOccupation_SelectedIndexChanged" AutoPostBack="true" />
        ddlSection <asp:DropDownList ID="ddlSection" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlJobGrade <asp:DropDownList ID="ddlJobGrade" runat="server" />
        ddlDivision <asp:DropDownList ID="ddlDivision" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlWorkGroup <asp:DropDownList ID="ddlWorkGroup" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlScheme <asp:DropDownList ID="ddlScheme" runat="server" />
        ddlAppraisalGrade <asp:DropDownList ID="ddlAppraisalGrade" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        ddlClassification <asp:DropDownList ID="ddlClassification" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        txtSalary <asp:TextBox ID="txtSalary" runat="server" />
        <asp:Label ID="lblMinSalary" runat="server" />
        <asp:Label ID="lblMaxSalary" runat="server" />
        txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
        <asp:HiddenField ID="hfMinDate" runat="server" />
        <asp:HiddenField ID="hfMaxDate" runat="server" />
        txtReason <asp:TextBox ID="txtReason" runat="server" />
        txtRemark <asp:TextBox ID="txtRemark" runat="server" />
        ddlPayGroupDropdown <asp:DropDownList ID="ddlPayGroupDropdown" runat="server" />
        ddlBankID <asp:DropDownList ID="ddlBankID" runat="server" />
        txtBankBrach <asp:TextBox ID="txtBankBrach" runat="server" />
        txtBankAccountNumber <asp:TextBox ID="txtBankAccountNumber" runat="server" />
        txtBankName <asp:TextBox ID="txtBankName" runat="server" />
        <asp:Label ID="lblErrorMessage" runat="server" />
        txtAddress1 <asp:TextBox ID="txtAddress1" runat="server" />
        txtAddress2 <asp:TextBox ID="txtAddress2" runat="server" />
        txtAddress3 <asp:TextBox ID="txtAddress3" runat="server" />
        txtPostal <asp:TextBox ID="txtPostal" runat="server" />
        ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        txtHomePhone <asp:TextBox ID="txtHomePhone" runat="server" />
        txtMobilePhone <asp:TextBox ID="txtMobilePhone" runat="server" />
        txtEmail <asp:TextBox ID="txtEmail" runat="server" />
        txtPersonalEmail <asp:TextBox ID="txtPersonalEmail" runat="server" />
        txtCpfFundLevy <asp:TextBox ID="txtCpfFundLevy" runat="server" />
        <asp:HiddenField ID="hfCpfFundLevy" runat="server" />
        txtPrApprovedDate <asp:TextBox ID="txtPrApprovedDate" runat="server" />
        ddlFund1 <asp:DropDownList ID="ddlFund1" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlFund2 <asp:DropDownList ID="ddlFund2" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlWPEPHolder <asp:DropDownList ID="ddlWPEPHolder" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        txtWPEPNumber <asp:TextBox ID="txtWPEPNumber" runat="server" />
        txtWpApplicationDate <asp:TextBox ID="txtWpApplicationDate" runat="server" />
        txtWpIssueDate <asp:TextBox ID="txtWpIssueDate" runat="server" />
        txtWpValidity <asp:TextBox ID="txtWpValidity" runat="server" />
        txtWpExpireyDate <asp:TextBox ID="txtWpExpireyDate" runat="server" />
        <table><tr id="trcode1" runat="server"><td></td></tr></table>
        <asp:Label ID="lblCode1" runat="server" />
        ddlCode1 <asp:DropDownList ID="ddlCode1" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <table><tr id="trcode2" runat="server"><td></td></tr></table>
        <asp:Label ID="lblCode2" runat="server" />
        ddlCode2 <asp:DropDownList ID="ddlCode2" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <table><tr id="trcode3" runat="server"><td></td></tr></table>
        <asp:Label ID="lblCode3" runat="server" />
        ddlCode3 <asp:DropDownList ID="ddlCode3" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <table><tr id="trcode4" runat="server"><td></td></tr></table>
        <asp:Label ID="lblCode4" runat="server" />
        ddlCode4 <asp:DropDownList ID="ddlCode4" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <table><tr id="trcode5" runat="server"><td></td></tr></table>
        <asp:Label ID="lblCode5" runat="server" />
        ddlCode5 <asp:DropDownList ID="ddlCode5" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    </form>
</body>
</html>
