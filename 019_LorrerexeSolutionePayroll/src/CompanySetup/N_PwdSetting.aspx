<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_PwdSetting.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_PwdSetting" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" DataTextField="Code" DataValueField="Code" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtProfileName" ErrorMessage="RequiredFieldValidator2" />
    <asp:CheckBox ID="chkIsComplexPwd" runat="server" Text="chkIsComplexPwd" OnCheckedChanged="chkIsComplexPwd_CheckedChanged" AutoPostBack="true" />
    chkComplexItems <asp:CheckBoxList ID="chkComplexItems" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /></asp:CheckBoxList>
    <asp:Label ID="lblNoOfTries" runat="server" />
    <asp:CheckBox ID="chkIsNoOfTries" runat="server" Text="chkIsNoOfTries" OnCheckedChanged="chkIsNoOfTries_CheckedChanged" AutoPostBack="true" />
    txtNoOfTries <asp:TextBox ID="txtNoOfTries" runat="server" />
    <asp:Label ID="lblMinPwChar" runat="server" />
    <asp:CheckBox ID="chkIsMinPwChar" runat="server" Text="chkIsMinPwChar" OnCheckedChanged="chkIsMinPwChar_CheckedChanged" AutoPostBack="true" />
    txtMinPwChar <asp:TextBox ID="txtMinPwChar" runat="server" />
    <asp:CheckBox ID="chkMinLetters" runat="server" Text="chkMinLetters" OnCheckedChanged="chkMinLetters_CheckedChanged" AutoPostBack="true" />
    txtMinLetters <asp:TextBox ID="txtMinLetters" runat="server" />
    <asp:Label ID="lblReUsePwdCycle" runat="server" />
    <asp:CheckBox ID="chkIsReUsePwCycle" runat="server" Text="chkIsReUsePwCycle" OnCheckedChanged="chkIsReUsePwCycle_CheckedChanged" AutoPostBack="true" />
    txtReUsePwdCycle <asp:TextBox ID="txtReUsePwdCycle" runat="server" />
    <asp:CheckBox ID="chkIsPasswordAlertInDays" runat="server" Text="chkIsPasswordAlertInDays" OnCheckedChanged="chkIsPasswordAlertInDays_CheckedChanged" AutoPostBack="true" />
    txtPasswordExpiredAlert <asp:TextBox ID="txtPasswordExpiredAlert" runat="server" />
</asp:Content>
