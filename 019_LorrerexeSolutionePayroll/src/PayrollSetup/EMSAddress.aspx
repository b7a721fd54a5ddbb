<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EMSAddress.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EMSAddress"  MasterPageFile="~/PayrollSetup/EMSMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEMS" runat="server">
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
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
        ddlAddressSelector <asp:DropDownList ID="ddlAddressSelector" runat="server" OnSelectedIndexChanged="ddlAddressSelector_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /><asp:ListItem Value="6" Text="6" /><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" OnSelectedIndexChanged="ddlCountry_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="SINGAPORE" Text="SINGAPORE" /><asp:ListItem Value="SGP" Text="SGP" /></asp:DropDownList>
        <div id="divLocalAddressSelector" runat="server"></div>
        rdoLocalAddress <asp:RadioButtonList ID="rdoLocalAddress" runat="server" OnSelectedIndexChanged="rdoLocalAddress_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="U" Text="U" /></asp:RadioButtonList>
        <div id="singapore" runat="server"></div>
        <asp:Label ID="lblLoacalAddress" runat="server" />
        <asp:Label ID="lblMessageResident" runat="server" />
        <asp:Label ID="lblErrMsgResident" runat="server" />
        txtSgBlockNo <asp:TextBox ID="txtSgBlockNo" runat="server" />
        txtSgHomePhone <asp:TextBox ID="txtSgHomePhone" runat="server" />
        txtSgFloorNo <asp:TextBox ID="txtSgFloorNo" runat="server" />
        txtSgApartmentNo <asp:TextBox ID="txtSgApartmentNo" runat="server" />
        txtSgMobileNo <asp:TextBox ID="txtSgMobileNo" runat="server" />
        txtSgStreetName <asp:TextBox ID="txtSgStreetName" runat="server" />
        txtSgOfficePhoneNo <asp:TextBox ID="txtSgOfficePhoneNo" runat="server" />
        txtSgOfficeExtension <asp:TextBox ID="txtSgOfficeExtension" runat="server" />
        txtSgBuilding <asp:TextBox ID="txtSgBuilding" runat="server" />
        txtSgFaxNo <asp:TextBox ID="txtSgFaxNo" runat="server" />
        txtSgPostalCode <asp:TextBox ID="txtSgPostalCode" runat="server" />
        txtSgEmail <asp:TextBox ID="txtSgEmail" runat="server" />
        <div id="oversea" runat="server"></div>
        <asp:Label ID="lblMessageOverSea" runat="server" />
        <asp:Label ID="lblErrOverSea" runat="server" />
        txtOsHomeNo <asp:TextBox ID="txtOsHomeNo" runat="server" />
        txtOsHomePhoneNo <asp:TextBox ID="txtOsHomePhoneNo" runat="server" />
        txtOsStreetName <asp:TextBox ID="txtOsStreetName" runat="server" />
        txtOsMobileNo <asp:TextBox ID="txtOsMobileNo" runat="server" />
        txtOsAddress1 <asp:TextBox ID="txtOsAddress1" runat="server" />
        txtOsOfficePhoneNo <asp:TextBox ID="txtOsOfficePhoneNo" runat="server" />
        txtOsOfficePhoneExt <asp:TextBox ID="txtOsOfficePhoneExt" runat="server" />
        txtOsAddress2 <asp:TextBox ID="txtOsAddress2" runat="server" />
        txtOsFaxNo <asp:TextBox ID="txtOsFaxNo" runat="server" />
        txtOsAddress3 <asp:TextBox ID="txtOsAddress3" runat="server" />
        txtOsEmail <asp:TextBox ID="txtOsEmail" runat="server" />
        txtOsPostalCode <asp:TextBox ID="txtOsPostalCode" runat="server" />
        <div id="spouse" runat="server"></div>
        <asp:Label ID="lblErrmsgSpouse" runat="server" />
        <asp:Label ID="lblMessageSpouseAddress" runat="server" />
        txtSpouseName <asp:TextBox ID="txtSpouseName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtSpouseName" ErrorMessage="RequiredFieldValidator3" />
        <asp:CheckBox ID="chkCopySpousAddress" runat="server" Text="chkCopySpousAddress" OnCheckedChanged="chkCopySpousAddress_CheckedChanged" AutoPostBack="true" />
        txtSpHomeNo <asp:TextBox ID="txtSpHomeNo" runat="server" />
        txtSpHomePhoneNo <asp:TextBox ID="txtSpHomePhoneNo" runat="server" />
        txtSpStreetName <asp:TextBox ID="txtSpStreetName" runat="server" />
        txtSpMobileNo <asp:TextBox ID="txtSpMobileNo" runat="server" />
        txtSpAddress1 <asp:TextBox ID="txtSpAddress1" runat="server" />
        txtSpOfficePhoneNo <asp:TextBox ID="txtSpOfficePhoneNo" runat="server" />
        txtSpOfficePhoneExtend <asp:TextBox ID="txtSpOfficePhoneExtend" runat="server" />
        txtSpAddress2 <asp:TextBox ID="txtSpAddress2" runat="server" />
        txtSpFaxNo <asp:TextBox ID="txtSpFaxNo" runat="server" />
        txtSpAddress3 <asp:TextBox ID="txtSpAddress3" runat="server" />
        txtSpEmail <asp:TextBox ID="txtSpEmail" runat="server" />
        txtSpPostalCode <asp:TextBox ID="txtSpPostalCode" runat="server" />
        <div id="ec1" runat="server"></div>
        <asp:Label ID="lblErrMsgEc1" runat="server" />
        <asp:Label ID="lblMessageEmerCon1" runat="server" />
        txtEc1ContactPerson <asp:TextBox ID="txtEc1ContactPerson" runat="server" />
        <asp:CheckBox ID="chkCopyEc1" runat="server" Text="chkCopyEc1" OnCheckedChanged="chkCopyEc1_CheckedChanged" AutoPostBack="true" />
        ddlEc1Relationship <asp:DropDownList ID="ddlEc1Relationship" runat="server" />
        txtEc1HomePhoneNO <asp:TextBox ID="txtEc1HomePhoneNO" runat="server" />
        txtEc1HoneNo <asp:TextBox ID="txtEc1HoneNo" runat="server" />
        txtEc1MobileNo <asp:TextBox ID="txtEc1MobileNo" runat="server" />
        txtEc1StreetName <asp:TextBox ID="txtEc1StreetName" runat="server" />
        txtEc1OfficePhoneNo <asp:TextBox ID="txtEc1OfficePhoneNo" runat="server" />
        txtEc1OfficePhoneExtend <asp:TextBox ID="txtEc1OfficePhoneExtend" runat="server" />
        txtEc1Address1 <asp:TextBox ID="txtEc1Address1" runat="server" />
        txtEc1FaxNo <asp:TextBox ID="txtEc1FaxNo" runat="server" />
        txtEc1Address2 <asp:TextBox ID="txtEc1Address2" runat="server" />
        txtEc1Email <asp:TextBox ID="txtEc1Email" runat="server" />
        txtEc1Address3 <asp:TextBox ID="txtEc1Address3" runat="server" />
        txtEc1PostalCode <asp:TextBox ID="txtEc1PostalCode" runat="server" />
        <div id="ec2" runat="server"></div>
        <asp:Label ID="lblErrMsgEc2" runat="server" />
        <asp:Label ID="lblMessageEmerCon2" runat="server" />
        txtEc2ContactPerson <asp:TextBox ID="txtEc2ContactPerson" runat="server" />
        <asp:CheckBox ID="chkCopyEc2" runat="server" Text="chkCopyEc2" OnCheckedChanged="chkCopyEc2_CheckedChanged" AutoPostBack="true" />
        ddlEc2Relationship <asp:DropDownList ID="ddlEc2Relationship" runat="server" />
        txtEc2HomePhoneNo <asp:TextBox ID="txtEc2HomePhoneNo" runat="server" />
        txtEc2HomeNo <asp:TextBox ID="txtEc2HomeNo" runat="server" />
        txtEc2MobileNo <asp:TextBox ID="txtEc2MobileNo" runat="server" />
        txtEc2StreetName <asp:TextBox ID="txtEc2StreetName" runat="server" />
        txtEc2OfficePhoneNo <asp:TextBox ID="txtEc2OfficePhoneNo" runat="server" />
        txtEc2OfficeExtend <asp:TextBox ID="txtEc2OfficeExtend" runat="server" />
        txtEc2Address1 <asp:TextBox ID="txtEc2Address1" runat="server" />
        txtEc2FaxNo <asp:TextBox ID="txtEc2FaxNo" runat="server" />
        txtEc2Address2 <asp:TextBox ID="txtEc2Address2" runat="server" />
        txtEc2Email <asp:TextBox ID="txtEc2Email" runat="server" />
        txtEc2Address3 <asp:TextBox ID="txtEc2Address3" runat="server" />
        txtEc2PostalCode <asp:TextBox ID="txtEc2PostalCode" runat="server" />
        <div id="others" runat="server"></div>
        <asp:Label ID="lblOtherMessage" runat="server" />
        <asp:Label ID="lblErrOtherMessage" runat="server" />
        txtOtherAddress1 <asp:TextBox ID="txtOtherAddress1" runat="server" />
        txtOtherHomePhone <asp:TextBox ID="txtOtherHomePhone" runat="server" />
        txtOtherAddress2 <asp:TextBox ID="txtOtherAddress2" runat="server" />
        txtOtherMobilePhone <asp:TextBox ID="txtOtherMobilePhone" runat="server" />
        txtOtherAddress3 <asp:TextBox ID="txtOtherAddress3" runat="server" />
        txtOtherOfficePhone <asp:TextBox ID="txtOtherOfficePhone" runat="server" />
        txtOtherOfficePhoneExt <asp:TextBox ID="txtOtherOfficePhoneExt" runat="server" />
        txtOtherPostalCode <asp:TextBox ID="txtOtherPostalCode" runat="server" />
        txtOtherFax <asp:TextBox ID="txtOtherFax" runat="server" />
        txtOtherEmail <asp:TextBox ID="txtOtherEmail" runat="server" />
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
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
</asp:Content>
