<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm2.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.WebForm2" MasterPageFile="~/CompanySetup/CompanyMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:HiddenField ID="hfFileSize" runat="server" />
    <asp:ValidationSummary ID="vsAlloDeduc" runat="server" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnEditStatutoryCode" runat="server" Text="btnEditStatutoryCode" />
    <asp:Label ID="lblCompanySetupMesage" runat="server" />
    <asp:Label ID="lblErrorMsg" runat="server" />
    txtCompanyCode <asp:TextBox ID="txtCompanyCode" runat="server" />
    <asp:RequiredFieldValidator ID="rfCompanyCode" runat="server" ControlToValidate="txtCompanyCode" ErrorMessage="rfCompanyCode" />
    <asp:RegularExpressionValidator ID="ReqValContactPerson_SpecialChars" runat="server" ControlToValidate="txtCompanyCode" ValidationExpression="[A-Za-z0-9 ]*" ErrorMessage="ReqValContactPerson_SpecialChars" />
    ddlCompanyCode <asp:DropDownList ID="ddlCompanyCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlCompanyCode_SelectedIndexChanged" AutoPostBack="true" />
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" DataTextField="Code" DataValueField="Code" />
    txtCompanyName <asp:TextBox ID="txtCompanyName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtCompanyName" ErrorMessage="RequiredFieldValidator2" />
    ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" DataTextField="Country" DataValueField="Country" />
    txtCompRegistration <asp:TextBox ID="txtCompRegistration" runat="server" />
    txtComSetupTelNo <asp:TextBox ID="txtComSetupTelNo" runat="server" />
    txtCompSetupTexExt <asp:TextBox ID="txtCompSetupTexExt" runat="server" />
    txtAddress1 <asp:TextBox ID="txtAddress1" runat="server" />
    txtComSetupFaxNo <asp:TextBox ID="txtComSetupFaxNo" runat="server" />
    txtAddress2 <asp:TextBox ID="txtAddress2" runat="server" />
    txtComSetupEmail <asp:TextBox ID="txtComSetupEmail" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtComSetupEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="RegularExpressionValidator2" />
    txtAddress3 <asp:TextBox ID="txtAddress3" runat="server" />
    txtHomePageUrl <asp:TextBox ID="txtHomePageUrl" runat="server" />
    txtPostalCode <asp:TextBox ID="txtPostalCode" runat="server" />
    uploaderCompanyLogo <asp:FileUpload ID="uploaderCompanyLogo" runat="server" />
    txtDescription <asp:TextBox ID="txtDescription" runat="server" />
    <table id="tblPrefix" runat="server"><tr><td></td></tr></table>
    txtEmpNoPrefix <asp:TextBox ID="txtEmpNoPrefix" runat="server" />
    txtEmpNoSequence <asp:TextBox ID="txtEmpNoSequence" runat="server" />
    <asp:Image ID="imgCompanyLogo" runat="server" />
    <asp:Button ID="btnDeletePhoto" runat="server" Text="btnDeletePhoto" OnClick="btnDeletePhoto_Click" />
    <asp:Label ID="Label1" runat="server" />
    txtContactName <asp:TextBox ID="txtContactName" runat="server" />
    txtNric <asp:TextBox ID="txtNric" runat="server" />
    ddlDesignation <asp:DropDownList ID="ddlDesignation" runat="server" DataTextField="DESC" DataValueField="CODE" />
    txtTelNo <asp:TextBox ID="txtTelNo" runat="server" />
    txtEmail <asp:TextBox ID="txtEmail" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtEmail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="RegularExpressionValidator1" />
    txtFaxNo <asp:TextBox ID="txtFaxNo" runat="server" />
</asp:Content>
