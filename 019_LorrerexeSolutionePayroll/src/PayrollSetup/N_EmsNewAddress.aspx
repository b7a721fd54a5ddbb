<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EmsNewAddress.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EmsNewAddress" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:Label ID="lblEmployeeEmail" runat="server" />
    <asp:HiddenField ID="hfAutoLowerEmailAddress" runat="server" />
    txtEmployeeEmail <asp:TextBox ID="txtEmployeeEmail" runat="server" />
    <asp:Label ID="lblF1PersonalEmailFormat" runat="server" />
    txtPersonalEmailFormat <asp:TextBox ID="txtPersonalEmailFormat" runat="server" />
    <asp:CheckBox ID="chkIsSumbitLocalAddressToIras" runat="server" Text="chkIsSumbitLocalAddressToIras" />
    rdoFormatType <asp:RadioButtonList ID="rdoFormatType" runat="server"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="U" Text="U" /></asp:RadioButtonList>
    <asp:Label ID="lblF1FormatPostalCodeFinder" runat="server" />
    txtSgPostalCode <asp:TextBox ID="txtSgPostalCode" runat="server" />
    <asp:Label ID="lblF1BlockNo" runat="server" />
    txtSgBlockNo <asp:TextBox ID="txtSgBlockNo" runat="server" />
    <asp:Label ID="lblF1FloorUnit" runat="server" />
    txtSgFloorNo <asp:TextBox ID="txtSgFloorNo" runat="server" />
    txtSgApartmentNo <asp:TextBox ID="txtSgApartmentNo" runat="server" />
    <asp:Label ID="lblF1StreeName" runat="server" />
    txtSgStreetName <asp:TextBox ID="txtSgStreetName" runat="server" />
    <asp:Label ID="lblF1BuildingNumber" runat="server" />
    txtSgBuilding <asp:TextBox ID="txtSgBuilding" runat="server" />
    <asp:Label ID="lblF1Country" runat="server" />
    txtSGCountry <asp:TextBox ID="txtSGCountry" runat="server" />
    <asp:HiddenField ID="hfSgCountryCode" runat="server" />
    <asp:Label ID="lblF1HomePhoneNumber" runat="server" />
    txtSgHomePhone <asp:TextBox ID="txtSgHomePhone" runat="server" />
    <asp:Label ID="lblF1MobileNumber" runat="server" />
    txtSgMobileNo <asp:TextBox ID="txtSgMobileNo" runat="server" />
    <asp:Label ID="lblF1OfficePhoneNo" runat="server" />
    txtSgOfficePhoneNo <asp:TextBox ID="txtSgOfficePhoneNo" runat="server" />
    txtSgOfficeExtension <asp:TextBox ID="txtSgOfficeExtension" runat="server" />
    <asp:Label ID="lblF1FaxNo" runat="server" />
    txtSgFaxNo <asp:TextBox ID="txtSgFaxNo" runat="server" />
    <asp:Label ID="lblU6OtherPostalCodeFinder" runat="server" />
    txtUnformattPostalCode <asp:TextBox ID="txtUnformattPostalCode" runat="server" />
    <asp:Label ID="lblU6OtherAddress1" runat="server" />
    txtOtherAddress1 <asp:TextBox ID="txtOtherAddress1" runat="server" />
    <asp:Label ID="lblU6OtherAddress2" runat="server" />
    txtOtherAddress2 <asp:TextBox ID="txtOtherAddress2" runat="server" />
    <asp:Label ID="lblU6OtherAddress3" runat="server" />
    txtOtherAddress3 <asp:TextBox ID="txtOtherAddress3" runat="server" />
    <asp:Label ID="lblU6OtherCountry" runat="server" />
    ddlOtherCountry <asp:DropDownList ID="ddlOtherCountry" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblU6State" runat="server" />
    txtState <asp:TextBox ID="txtState" runat="server" />
    <asp:Label ID="lblU6OtherHomePhoneNo" runat="server" />
    txtOtherHomePhone <asp:TextBox ID="txtOtherHomePhone" runat="server" />
    <asp:Label ID="lblU6OtherMobile" runat="server" />
    txtOtherMobilePhone <asp:TextBox ID="txtOtherMobilePhone" runat="server" />
    <asp:Label ID="lblU6OtherOfficeNumber" runat="server" />
    txtOtherOfficePhone <asp:TextBox ID="txtOtherOfficePhone" runat="server" />
    txtOtherOfficePhoneExt <asp:TextBox ID="txtOtherOfficePhoneExt" runat="server" />
    txtOtherFax <asp:TextBox ID="txtOtherFax" runat="server" />
    <asp:CheckBox ID="chkIsSubmitOverseaAddressToIras" runat="server" Text="chkIsSubmitOverseaAddressToIras" />
    <asp:Label ID="lblO2Postal" runat="server" />
    txtOsPostalCode <asp:TextBox ID="txtOsPostalCode" runat="server" />
    <asp:Label ID="lblO2Address1" runat="server" />
    txtOsAddress1 <asp:TextBox ID="txtOsAddress1" runat="server" />
    <asp:Label ID="lblO2Address2" runat="server" />
    txtOsAddress2 <asp:TextBox ID="txtOsAddress2" runat="server" />
    <asp:Label ID="lblO2Address3" runat="server" />
    txtOsAddress3 <asp:TextBox ID="txtOsAddress3" runat="server" />
    <asp:Label ID="lblO2Country" runat="server" />
    ddlOverCountry <asp:DropDownList ID="ddlOverCountry" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblO2HomePhoneNo" runat="server" />
    txtOsHomePhoneNo <asp:TextBox ID="txtOsHomePhoneNo" runat="server" />
    <asp:Label ID="lblO2MobileNo" runat="server" />
    txtOsMobileNo <asp:TextBox ID="txtOsMobileNo" runat="server" />
    <asp:Label ID="lblO2OfficePhoneNo" runat="server" />
    txtOsOfficePhoneNo <asp:TextBox ID="txtOsOfficePhoneNo" runat="server" />
    <asp:Label ID="lblO2Ext" runat="server" />
    txtOsOfficePhoneExt <asp:TextBox ID="txtOsOfficePhoneExt" runat="server" />
    txtOsFaxNo <asp:TextBox ID="txtOsFaxNo" runat="server" />
    <asp:CheckBox ID="CheckBox2" runat="server" Text="CheckBox2" />
    <asp:Label ID="lblS3SpouseName" runat="server" />
    txtSpouseName <asp:TextBox ID="txtSpouseName" runat="server" />
    <asp:Label ID="lblS3SpPostalCodeFinder" runat="server" />
    txtSpousePostal <asp:TextBox ID="txtSpousePostal" runat="server" />
    <asp:Label ID="lblS3Address1" runat="server" />
    txtSpAddress1 <asp:TextBox ID="txtSpAddress1" runat="server" />
    <asp:Label ID="lblS3Address2" runat="server" />
    txtSpAddress2 <asp:TextBox ID="txtSpAddress2" runat="server" />
    <asp:Label ID="lblS3pAddress3" runat="server" />
    txtSpAddress3 <asp:TextBox ID="txtSpAddress3" runat="server" />
    <asp:Label ID="lblS3Country" runat="server" />
    ddlSpouseCountry <asp:DropDownList ID="ddlSpouseCountry" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblS3Email" runat="server" />
    txtSpEmail <asp:TextBox ID="txtSpEmail" runat="server" />
    <asp:Label ID="lblS3HomePhone" runat="server" />
    txtSpHomePhoneNo <asp:TextBox ID="txtSpHomePhoneNo" runat="server" />
    <asp:Label ID="lblS3MobileNo" runat="server" />
    txtSpMobileNo <asp:TextBox ID="txtSpMobileNo" runat="server" />
    <asp:Label ID="lblS3OfficePhone" runat="server" />
    txtSpOfficePhoneNo <asp:TextBox ID="txtSpOfficePhoneNo" runat="server" />
    <asp:Label ID="lblS3Ext" runat="server" />
    txtSpOfficePhoneExtend <asp:TextBox ID="txtSpOfficePhoneExtend" runat="server" />
    <asp:Label ID="lblS3FaxNo" runat="server" />
    txtSpFaxNo <asp:TextBox ID="txtSpFaxNo" runat="server" />
    <asp:Label ID="lblS3IncomeTaxNo" runat="server" />
    txtSpIncomeTaxNo <asp:TextBox ID="txtSpIncomeTaxNo" runat="server" />
    <asp:Label ID="lblS3NRIC" runat="server" />
    txtSpNRIC <asp:TextBox ID="txtSpNRIC" runat="server" />
    <asp:Label ID="lblS3DOB" runat="server" />
    dtpDateofBirth <asp:TextBox ID="dtpDateofBirth" runat="server" />
    <asp:Label ID="lblAgeOfEmployee" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="dtpDateofBirth" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
    <asp:CheckBox ID="CheckBox1" runat="server" Text="CheckBox1" />
    <asp:Label ID="lblE4ContactPerson" runat="server" />
    txtEc1ContactPerson <asp:TextBox ID="txtEc1ContactPerson" runat="server" />
    <asp:Label ID="lblE4RelationShip" runat="server" />
    ddlEc1Relationship <asp:DropDownList ID="ddlEc1Relationship" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblEc1PostalCodeFinder" runat="server" />
    txtEc1AutoPostalCode <asp:TextBox ID="txtEc1AutoPostalCode" runat="server" />
    <asp:Label ID="lblE4Address1" runat="server" />
    txtEc1Address1 <asp:TextBox ID="txtEc1Address1" runat="server" />
    <asp:Label ID="lblE4Address2" runat="server" />
    txtEc1Address2 <asp:TextBox ID="txtEc1Address2" runat="server" />
    <asp:Label ID="lblE4Address3" runat="server" />
    txtEc1Address3 <asp:TextBox ID="txtEc1Address3" runat="server" />
    <asp:Label ID="lblE4Country" runat="server" />
    ddlEc1Country <asp:DropDownList ID="ddlEc1Country" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblE4Email" runat="server" />
    txtEc1Email <asp:TextBox ID="txtEc1Email" runat="server" />
    <asp:Label ID="lblE4HomePhneNo" runat="server" />
    txtEc1HomePhoneNO <asp:TextBox ID="txtEc1HomePhoneNO" runat="server" />
    <asp:Label ID="lblE4MobileNo" runat="server" />
    txtEc1MobileNo <asp:TextBox ID="txtEc1MobileNo" runat="server" />
    <asp:CheckBox ID="chkCopyec2" runat="server" Text="chkCopyec2" />
    <asp:Label ID="lblE5ContactPerson" runat="server" />
    txtEc2ContactPerson <asp:TextBox ID="txtEc2ContactPerson" runat="server" />
    <asp:Label ID="lblE5RelationShip" runat="server" />
    ddlEc2Relationship <asp:DropDownList ID="ddlEc2Relationship" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblE5Ec2PostalCodeFinder" runat="server" />
    txtEc2AutoPostalCode <asp:TextBox ID="txtEc2AutoPostalCode" runat="server" />
    <asp:Label ID="lblE5Address1" runat="server" />
    txtEc2Address1 <asp:TextBox ID="txtEc2Address1" runat="server" />
    <asp:Label ID="lblE5Address2" runat="server" />
    txtEc2Address2 <asp:TextBox ID="txtEc2Address2" runat="server" />
    <asp:Label ID="lblE5Address3" runat="server" />
    txtEc2Address3 <asp:TextBox ID="txtEc2Address3" runat="server" />
    <asp:Label ID="lblE5Country" runat="server" />
    ddlEc2Country <asp:DropDownList ID="ddlEc2Country" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:Label ID="lblE5Email" runat="server" />
    txtEc2Email <asp:TextBox ID="txtEc2Email" runat="server" />
    <asp:Label ID="lblE5HomepHoneNo" runat="server" />
    txtEc2HomePhoneNo <asp:TextBox ID="txtEc2HomePhoneNo" runat="server" />
    <asp:Label ID="lblE5Mobile" runat="server" />
    txtEc2MobileNo <asp:TextBox ID="txtEc2MobileNo" runat="server" />
    <input type="hidden" id="hidLastTab" runat="server" />
    <asp:HiddenField ID="hfAddressSelectorID" runat="server" />
    <asp:HiddenField ID="hfLocalAddress" runat="server" />
    <input type="hidden" id="chkIsFoundBoth" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:HiddenField ID="hfSuperVisor" runat="server" />
    <asp:HiddenField ID="hfFormatID" runat="server" />
    <asp:HiddenField ID="hfUnFormatID" runat="server" />
    <asp:HiddenField ID="hfOverseasID" runat="server" />
    <asp:HiddenField ID="hfSpouseID" runat="server" />
    <asp:HiddenField ID="hfEC1ID" runat="server" />
    <asp:HiddenField ID="hfEc2ID" runat="server" />
    <asp:HiddenField ID="hfEmp_No" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:HiddenField ID="hfEmailExtension" runat="server" />
</asp:Content>
