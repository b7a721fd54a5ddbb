<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EMSAddress.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EMSAddress" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:Button ID="btnFake" runat="server" Text="btnFake" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:Button ID="btnYes" runat="server" Text="btnYes" OnClick="btnYes_Click" />
    <asp:CheckBox ID="chkCopyEc1" runat="server" Text="chkCopyEc1" />
    <asp:CheckBox ID="chkCopyEc2" runat="server" Text="chkCopyEc2" />
    <asp:CheckBox ID="chkCopySpousAddress" runat="server" Text="chkCopySpousAddress" />
    ddlAddressSelector <asp:DropDownList ID="ddlAddressSelector" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlAddressSelector_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /><asp:ListItem Value="6" Text="6" /><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="SINGAPORE" Text="SINGAPORE" /><asp:ListItem Value="SGP" Text="SGP" /></asp:DropDownList>
    ddlEc1Relationship <asp:DropDownList ID="ddlEc1Relationship" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlEc2Relationship <asp:DropDownList ID="ddlEc2Relationship" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <div id="divLocalAddressSelector" runat="server"></div>
    <div id="ec1" runat="server"></div>
    <div id="ec2" runat="server"></div>
    <asp:HiddenField ID="hfAddressID" runat="server" />
    <asp:HiddenField ID="hfGetEmpNo" runat="server" />
    <asp:HiddenField ID="hfHasRecord" runat="server" />
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfSuperVisor" runat="server" />
    <asp:Label ID="lblErrMsgEc1" runat="server" />
    <asp:Label ID="lblErrMsgEc2" runat="server" />
    <asp:Label ID="lblErrMsgResident" runat="server" />
    <asp:Label ID="lblErrOtherMessage" runat="server" />
    <asp:Label ID="lblErrOverSea" runat="server" />
    <asp:Label ID="lblErrmsgSpouse" runat="server" />
    <asp:Label ID="lblMessageEmerCon1" runat="server" />
    <asp:Label ID="lblMessageEmerCon2" runat="server" />
    <asp:Label ID="lblMessageOverSea" runat="server" />
    <asp:Label ID="lblMessageResident" runat="server" />
    <asp:Label ID="lblMessageSpouseAddress" runat="server" />
    <asp:Label ID="lblState" runat="server" />
    <div id="others" runat="server"></div>
    <div id="oversea" runat="server"></div>
    rdoLocalAddress <asp:RadioButtonList ID="rdoLocalAddress" runat="server" OnSelectedIndexChanged="rdoLocalAddress_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="U" Text="U" /><asp:ListItem Value="F" Text="F" Selected="True" /></asp:RadioButtonList>
    <div id="singapore" runat="server"></div>
    <div id="spouse" runat="server"></div>
    txtEc1Address1 <asp:TextBox ID="txtEc1Address1" runat="server" />
    txtEc1Address2 <asp:TextBox ID="txtEc1Address2" runat="server" />
    txtEc1Address3 <asp:TextBox ID="txtEc1Address3" runat="server" />
    txtEc1ContactPerson <asp:TextBox ID="txtEc1ContactPerson" runat="server" />
    txtEc1Email <asp:TextBox ID="txtEc1Email" runat="server" />
    txtEc1FaxNo <asp:TextBox ID="txtEc1FaxNo" runat="server" />
    txtEc1HomePhoneNO <asp:TextBox ID="txtEc1HomePhoneNO" runat="server" />
    txtEc1MobileNo <asp:TextBox ID="txtEc1MobileNo" runat="server" />
    txtEc1OfficePhoneExtend <asp:TextBox ID="txtEc1OfficePhoneExtend" runat="server" />
    txtEc1OfficePhoneNo <asp:TextBox ID="txtEc1OfficePhoneNo" runat="server" />
    txtEc1PostalCode <asp:TextBox ID="txtEc1PostalCode" runat="server" />
    txtEc2Address1 <asp:TextBox ID="txtEc2Address1" runat="server" />
    txtEc2Address2 <asp:TextBox ID="txtEc2Address2" runat="server" />
    txtEc2Address3 <asp:TextBox ID="txtEc2Address3" runat="server" />
    txtEc2ContactPerson <asp:TextBox ID="txtEc2ContactPerson" runat="server" />
    txtEc2Email <asp:TextBox ID="txtEc2Email" runat="server" />
    txtEc2FaxNo <asp:TextBox ID="txtEc2FaxNo" runat="server" />
    txtEc2HomePhoneNo <asp:TextBox ID="txtEc2HomePhoneNo" runat="server" />
    txtEc2MobileNo <asp:TextBox ID="txtEc2MobileNo" runat="server" />
    txtEc2OfficeExtend <asp:TextBox ID="txtEc2OfficeExtend" runat="server" />
    txtEc2OfficePhoneNo <asp:TextBox ID="txtEc2OfficePhoneNo" runat="server" />
    txtEc2PostalCode <asp:TextBox ID="txtEc2PostalCode" runat="server" />
    txtOsAddress1 <asp:TextBox ID="txtOsAddress1" runat="server" />
    txtOsAddress2 <asp:TextBox ID="txtOsAddress2" runat="server" />
    txtOsAddress3 <asp:TextBox ID="txtOsAddress3" runat="server" />
    txtOsEmail <asp:TextBox ID="txtOsEmail" runat="server" />
    txtOsFaxNo <asp:TextBox ID="txtOsFaxNo" runat="server" />
    txtOsHomePhoneNo <asp:TextBox ID="txtOsHomePhoneNo" runat="server" />
    txtOsMobileNo <asp:TextBox ID="txtOsMobileNo" runat="server" />
    txtOsOfficePhoneExt <asp:TextBox ID="txtOsOfficePhoneExt" runat="server" />
    txtOsOfficePhoneNo <asp:TextBox ID="txtOsOfficePhoneNo" runat="server" />
    txtOsPostalCode <asp:TextBox ID="txtOsPostalCode" runat="server" />
    txtOtherAddress1 <asp:TextBox ID="txtOtherAddress1" runat="server" />
    txtOtherAddress2 <asp:TextBox ID="txtOtherAddress2" runat="server" />
    txtOtherAddress3 <asp:TextBox ID="txtOtherAddress3" runat="server" />
    txtOtherEmail <asp:TextBox ID="txtOtherEmail" runat="server" />
    txtOtherFax <asp:TextBox ID="txtOtherFax" runat="server" />
    txtOtherHomePhone <asp:TextBox ID="txtOtherHomePhone" runat="server" />
    txtOtherMobilePhone <asp:TextBox ID="txtOtherMobilePhone" runat="server" />
    txtOtherOfficePhone <asp:TextBox ID="txtOtherOfficePhone" runat="server" />
    txtOtherOfficePhoneExt <asp:TextBox ID="txtOtherOfficePhoneExt" runat="server" />
    txtOtherPostalCode <asp:TextBox ID="txtOtherPostalCode" runat="server" />
    txtSgApartmentNo <asp:TextBox ID="txtSgApartmentNo" runat="server" />
    txtSgBlockNo <asp:TextBox ID="txtSgBlockNo" runat="server" />
    txtSgBuilding <asp:TextBox ID="txtSgBuilding" runat="server" />
    txtSgEmail <asp:TextBox ID="txtSgEmail" runat="server" />
    txtSgFaxNo <asp:TextBox ID="txtSgFaxNo" runat="server" />
    txtSgFloorNo <asp:TextBox ID="txtSgFloorNo" runat="server" />
    txtSgHomePhone <asp:TextBox ID="txtSgHomePhone" runat="server" />
    txtSgMobileNo <asp:TextBox ID="txtSgMobileNo" runat="server" />
    txtSgOfficeExtension <asp:TextBox ID="txtSgOfficeExtension" runat="server" />
    txtSgOfficePhoneNo <asp:TextBox ID="txtSgOfficePhoneNo" runat="server" />
    txtSgPostalCode <asp:TextBox ID="txtSgPostalCode" runat="server" />
    txtSgStreetName <asp:TextBox ID="txtSgStreetName" runat="server" />
    txtSpAddress1 <asp:TextBox ID="txtSpAddress1" runat="server" />
    txtSpAddress2 <asp:TextBox ID="txtSpAddress2" runat="server" />
    txtSpAddress3 <asp:TextBox ID="txtSpAddress3" runat="server" />
    txtSpEmail <asp:TextBox ID="txtSpEmail" runat="server" />
    txtSpFaxNo <asp:TextBox ID="txtSpFaxNo" runat="server" />
    txtSpHomePhoneNo <asp:TextBox ID="txtSpHomePhoneNo" runat="server" />
    txtSpMobileNo <asp:TextBox ID="txtSpMobileNo" runat="server" />
    txtSpOfficePhoneExtend <asp:TextBox ID="txtSpOfficePhoneExtend" runat="server" />
    txtSpOfficePhoneNo <asp:TextBox ID="txtSpOfficePhoneNo" runat="server" />
    txtSpPostalCode <asp:TextBox ID="txtSpPostalCode" runat="server" />
    txtSpouseName <asp:TextBox ID="txtSpouseName" runat="server" />
    txtState <asp:TextBox ID="txtState" runat="server" />
</asp:Content>
