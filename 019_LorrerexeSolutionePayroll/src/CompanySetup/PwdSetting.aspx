<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PwdSetting.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.PwdSetting" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtProfileName" ErrorMessage="RequiredFieldValidator2" />
    <asp:Label ID="lblSuccessMsg" runat="server" />
    <asp:Label ID="lblErrMsg" runat="server" />
    <asp:CheckBox ID="chkIsComplexPwd" runat="server" Text="chkIsComplexPwd" OnCheckedChanged="chkIsComplexPwd_CheckedChanged" AutoPostBack="true" />
    chkComplexItems <asp:CheckBoxList ID="chkComplexItems" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /></asp:CheckBoxList>
    <asp:Label ID="lblNoOfTries" runat="server" />
    txtNoOfTries <asp:TextBox ID="txtNoOfTries" runat="server" />
    <asp:Label ID="lblMinPwChar" runat="server" />
    txtMinPwChar <asp:TextBox ID="txtMinPwChar" runat="server" />
    <asp:Label ID="lblReUsePwdCycle" runat="server" />
    txtReUsePwdCycle <asp:TextBox ID="txtReUsePwdCycle" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnFakePopup" runat="server" Text="btnFakePopup" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopup" />
    <asp:Panel ID="pnlPopup" runat="server" />
</asp:Content>
