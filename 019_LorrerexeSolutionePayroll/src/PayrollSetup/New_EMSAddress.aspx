<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="New_EMSAddress.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.New_EMSAddress"  MasterPageFile="~/PayrollSetup/EMSMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEMS" runat="server">
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfAddressSelectorID" runat="server" />
        <asp:HiddenField ID="hfLocalAddress" runat="server" />
        <input type="hidden" id="chkIsFoundBoth" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="Button1" />
        <asp:HiddenField ID="HiddenField1" runat="server" />
        <asp:HiddenField ID="hfSuperVisor" runat="server" />
        <asp:HiddenField ID="hfFormatID" runat="server" />
        <asp:HiddenField ID="hfUnFormatID" runat="server" />
        <asp:HiddenField ID="hfOverseasID" runat="server" />
        <asp:HiddenField ID="hfSpouseID" runat="server" />
        <asp:HiddenField ID="hfEC1ID" runat="server" />
        <asp:HiddenField ID="hfEc2ID" runat="server" />
        <asp:HiddenField ID="hfEmp_No" runat="server" />
        <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
        <asp:HiddenField ID="hfXQUERY" runat="server" />
        <asp:HiddenField ID="hfUQuery" runat="server" />
        <asp:HiddenField ID="hfStartDate" runat="server" />
        <asp:HiddenField ID="hfEndDate" runat="server" />
        <asp:HiddenField ID="hfLoginYear" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:HiddenField ID="hfEmpName" runat="server" />
        <asp:ValidationSummary ID="vsAddress" runat="server" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        <asp:Label ID="lblHeaderName" runat="server" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
        <asp:Label ID="lbHeaderPayGroup" runat="server" />
        <asp:Label ID="lblEmpPayGroup" runat="server" />
        rdoAddressSelector <asp:RadioButtonList ID="rdoAddressSelector" runat="server"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /></asp:RadioButtonList>
        <div id="fieldSetESubmission" runat="server"></div>
        rdoIrasAddress <asp:RadioButtonList ID="rdoIrasAddress" runat="server"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="" Text=" " /></asp:RadioButtonList>
        <asp:Label ID="lblAddressSelected" runat="server" />
        <div id="localInfo" runat="server"></div>
        <asp:RadioButton ID="rdoFormatted" runat="server" Text="rdoFormatted" />
        txtSgBlockNo <asp:TextBox ID="txtSgBlockNo" runat="server" />
        txtSgFloorNo <asp:TextBox ID="txtSgFloorNo" runat="server" />
        txtSgApartmentNo <asp:TextBox ID="txtSgApartmentNo" runat="server" />
        txtSgStreetName <asp:TextBox ID="txtSgStreetName" runat="server" />
        txtSgBuilding <asp:TextBox ID="txtSgBuilding" runat="server" />
        ddlSGCountry <asp:DropDownList ID="ddlSGCountry" runat="server"><asp:ListItem Value="SINGAPORE" Text="SINGAPORE" /></asp:DropDownList>
        <asp:Label ID="PostalCodelbl" runat="server" />
        txtSgPostalCode <asp:TextBox ID="txtSgPostalCode" runat="server" />
        txtSgEmail <asp:TextBox ID="txtSgEmail" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator6" runat="server" ControlToValidate="txtSgEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="RegularExpressionValidator6" />
        txtSgHomePhone <asp:TextBox ID="txtSgHomePhone" runat="server" />
        txtSgMobileNo <asp:TextBox ID="txtSgMobileNo" runat="server" />
        txtSgOfficePhoneNo <asp:TextBox ID="txtSgOfficePhoneNo" runat="server" />
        txtSgOfficeExtension <asp:TextBox ID="txtSgOfficeExtension" runat="server" />
        txtSgFaxNo <asp:TextBox ID="txtSgFaxNo" runat="server" />
        <asp:RadioButton ID="rdoUnformatted" runat="server" Text="rdoUnformatted" />
        txtOtherAddress1 <asp:TextBox ID="txtOtherAddress1" runat="server" />
        txtOtherAddress2 <asp:TextBox ID="txtOtherAddress2" runat="server" />
        txtOtherAddress3 <asp:TextBox ID="txtOtherAddress3" runat="server" />
        ddlOtherCountry <asp:DropDownList ID="ddlOtherCountry" runat="server"><asp:ListItem Value="SINGAPORE" Text="SINGAPORE" /></asp:DropDownList>
        <asp:Label ID="PClblO" runat="server" />
        txtOtherPostalCode <asp:TextBox ID="txtOtherPostalCode" runat="server" />
        <asp:Label ID="lblState" runat="server" />
        txtState <asp:TextBox ID="txtState" runat="server" />
        txtOtherEmail <asp:TextBox ID="txtOtherEmail" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtOtherEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="RegularExpressionValidator1" />
        txtOtherHomePhone <asp:TextBox ID="txtOtherHomePhone" runat="server" />
        txtOtherMobilePhone <asp:TextBox ID="txtOtherMobilePhone" runat="server" />
        txtOtherOfficePhone <asp:TextBox ID="txtOtherOfficePhone" runat="server" />
        txtOtherOfficePhoneExt <asp:TextBox ID="txtOtherOfficePhoneExt" runat="server" />
        txtOtherFax <asp:TextBox ID="txtOtherFax" runat="server" />
        <asp:Label ID="lblSpouseAndOverseaAddress" runat="server" />
        <asp:CheckBox ID="chkCopySpousAddress" runat="server" Text="chkCopySpousAddress" OnCheckedChanged="chkCopySpousAddress_CheckedChanged" AutoPostBack="true" />
        txtSpouseName <asp:TextBox ID="txtSpouseName" runat="server" />
        txtSpAddress1 <asp:TextBox ID="txtSpAddress1" runat="server" />
        txtSpAddress2 <asp:TextBox ID="txtSpAddress2" runat="server" />
        txtSpAddress3 <asp:TextBox ID="txtSpAddress3" runat="server" />
        ddlSpouseCountry <asp:DropDownList ID="ddlSpouseCountry" runat="server"><asp:ListItem Value="" Text=" " /><asp:ListItem Value="SINGAPORE" Text="SINGAPORE" /></asp:DropDownList>
        <asp:Label ID="PClblSp" runat="server" />
        txtSpPostalCode <asp:TextBox ID="txtSpPostalCode" runat="server" />
        txtSpEmail <asp:TextBox ID="txtSpEmail" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtSpEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="RegularExpressionValidator2" />
        txtSpHomePhoneNo <asp:TextBox ID="txtSpHomePhoneNo" runat="server" />
        txtSpMobileNo <asp:TextBox ID="txtSpMobileNo" runat="server" />
        txtSpOfficePhoneNo <asp:TextBox ID="txtSpOfficePhoneNo" runat="server" />
        txtSpOfficePhoneExtend <asp:TextBox ID="txtSpOfficePhoneExtend" runat="server" />
        txtSpFaxNo <asp:TextBox ID="txtSpFaxNo" runat="server" />
        txtOsAddress1 <asp:TextBox ID="txtOsAddress1" runat="server" />
        txtOsAddress2 <asp:TextBox ID="txtOsAddress2" runat="server" />
        txtOsAddress3 <asp:TextBox ID="txtOsAddress3" runat="server" />
        ddlOverCountry <asp:DropDownList ID="ddlOverCountry" runat="server"><asp:ListItem Value="" Text=" " /><asp:ListItem Value="SINGAPORE" Text="SINGAPORE" /></asp:DropDownList>
        <asp:Label ID="PClblOs" runat="server" />
        txtOsPostalCode <asp:TextBox ID="txtOsPostalCode" runat="server" />
        txtOsEmail <asp:TextBox ID="txtOsEmail" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="txtOsEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="RegularExpressionValidator3" />
        txtOsHomePhoneNo <asp:TextBox ID="txtOsHomePhoneNo" runat="server" />
        txtOsMobileNo <asp:TextBox ID="txtOsMobileNo" runat="server" />
        txtOsOfficePhoneNo <asp:TextBox ID="txtOsOfficePhoneNo" runat="server" />
        txtOsOfficePhoneExt <asp:TextBox ID="txtOsOfficePhoneExt" runat="server" />
        txtOsFaxNo <asp:TextBox ID="txtOsFaxNo" runat="server" />
        <asp:Label ID="lblEmergencyContacct" runat="server" />
        txtEc1ContactPerson <asp:TextBox ID="txtEc1ContactPerson" runat="server" />
        ddlEc1Relationship <asp:DropDownList ID="ddlEc1Relationship" runat="server" />
        txtEc1Address1 <asp:TextBox ID="txtEc1Address1" runat="server" />
        txtEc1Address2 <asp:TextBox ID="txtEc1Address2" runat="server" />
        txtEc1Address3 <asp:TextBox ID="txtEc1Address3" runat="server" />
        ddlEc1Country <asp:DropDownList ID="ddlEc1Country" runat="server"><asp:ListItem Value="" Text=" " /><asp:ListItem Value="SINGAPORE" Text="SINGAPORE" /></asp:DropDownList>
        <asp:Label ID="PClblec1" runat="server" />
        txtEc1PostalCode <asp:TextBox ID="txtEc1PostalCode" runat="server" />
        txtEc1Email <asp:TextBox ID="txtEc1Email" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtEc1Email" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="RegularExpressionValidator4" />
        txtEc1HomePhoneNO <asp:TextBox ID="txtEc1HomePhoneNO" runat="server" />
        txtEc1MobileNo <asp:TextBox ID="txtEc1MobileNo" runat="server" />
        <asp:CheckBox ID="chkCopyEc2" runat="server" Text="chkCopyEc2" OnCheckedChanged="chkCopyEc2_CheckedChanged" AutoPostBack="true" />
        txtEc2ContactPerson <asp:TextBox ID="txtEc2ContactPerson" runat="server" />
        ddlEc2Relationship <asp:DropDownList ID="ddlEc2Relationship" runat="server" />
        txtEc2Address1 <asp:TextBox ID="txtEc2Address1" runat="server" />
        txtEc2Address2 <asp:TextBox ID="txtEc2Address2" runat="server" />
        txtEc2Address3 <asp:TextBox ID="txtEc2Address3" runat="server" />
        ddlEc2Country <asp:DropDownList ID="ddlEc2Country" runat="server"><asp:ListItem Value="" Text=" " /><asp:ListItem Value="SINGAPORE" Text="SINGAPORE" /></asp:DropDownList>
        <asp:Label ID="PClblec2" runat="server" />
        txtEc2PostalCode <asp:TextBox ID="txtEc2PostalCode" runat="server" />
        txtEc2Email <asp:TextBox ID="txtEc2Email" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator5" runat="server" ControlToValidate="txtEc2Email" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="RegularExpressionValidator5" />
        txtEc2HomePhoneNo <asp:TextBox ID="txtEc2HomePhoneNo" runat="server" />
        txtEc2MobileNo <asp:TextBox ID="txtEc2MobileNo" runat="server" />
        <asp:Button ID="btnAddSave" runat="server" Text="btnAddSave" OnClick="btnAddSave_Click" />
        <asp:Button ID="btnAddCancel" runat="server" Text="btnAddCancel" OnClick="btnAddCancel_Click" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:HiddenField ID="hfHasRecord" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnLast" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Button ID="Button3" runat="server" Text="Button3" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
</asp:Content>
