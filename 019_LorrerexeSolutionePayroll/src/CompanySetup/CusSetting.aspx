<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CusSetting.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.CusSetting" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:MultiView ID="MultiView1" runat="server">
        <asp:View ID="vwMVC" runat="server" /><asp:View ID="vwAllowance" runat="server" /><asp:View ID="vwDefault" runat="server" />
    </asp:MultiView>
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnYesChangeMVC" runat="server" Text="btnYesChangeMVC" OnClick="btnYesChangeMVC_Click" />
    <asp:CheckBox ID="chkExcludeAllow10" runat="server" Text="chkExcludeAllow10" />
    <asp:CheckBox ID="chkExcludeAllow11" runat="server" Text="chkExcludeAllow11" />
    <asp:CheckBox ID="chkExcludeAllow12" runat="server" Text="chkExcludeAllow12" />
    <asp:CheckBox ID="chkExcludeAllow3" runat="server" Text="chkExcludeAllow3" />
    <asp:CheckBox ID="chkExcludeAllow4" runat="server" Text="chkExcludeAllow4" />
    <asp:CheckBox ID="chkExcludeAllow5" runat="server" Text="chkExcludeAllow5" />
    <asp:CheckBox ID="chkExcludeAllow6" runat="server" Text="chkExcludeAllow6" />
    <asp:CheckBox ID="chkExcludeAllow7" runat="server" Text="chkExcludeAllow7" />
    <asp:CheckBox ID="chkExcludeAllow8" runat="server" Text="chkExcludeAllow8" />
    <asp:CheckBox ID="chkExcludeAllow9" runat="server" Text="chkExcludeAllow9" />
    <asp:CheckBox ID="chkIsEnableCrossMonth" runat="server" Text="chkIsEnableCrossMonth" />
    <asp:CheckBox ID="chkSemiMonth" runat="server" Text="chkSemiMonth" />
    ddlDefaultCompanyCode <asp:DropDownList ID="ddlDefaultCompanyCode" runat="server"><asp:ListItem Value="ALL" Text="ALL" /><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    ddlPayType <asp:DropDownList ID="ddlPayType" runat="server" />
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    ddlShitWorker <asp:DropDownList ID="ddlShitWorker" runat="server"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="T" Text="T" /></asp:DropDownList>
    ddlTenureOfService <asp:DropDownList ID="ddlTenureOfService" runat="server"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
    <asp:GridView ID="gvIsMVC" runat="server" DataKeyNames="CODE">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsMvc" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:GridView ID="gvMvcAmount" runat="server" DataKeyNames="CODE">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtMVCPERCENT" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:Label ID="lblErrMsg" runat="server" />
    <asp:Label ID="lblSuccessMsg" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="mpeConfirmChageMVC" runat="server" TargetControlID="" PopupControlID="" />
    rdoSelection <asp:RadioButtonList ID="rdoSelection" runat="server" OnSelectedIndexChanged="rdoSelection_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="2" Text="2" /></asp:RadioButtonList>
    txtALlowAnnualLEDesc <asp:TextBox ID="txtALlowAnnualLEDesc" runat="server" />
    txtAllow10 <asp:TextBox ID="txtAllow10" runat="server" />
    txtAllow11 <asp:TextBox ID="txtAllow11" runat="server" />
    txtAllow12 <asp:TextBox ID="txtAllow12" runat="server" />
    txtAllow3 <asp:TextBox ID="txtAllow3" runat="server" />
    txtAllow4 <asp:TextBox ID="txtAllow4" runat="server" />
    txtAllow5 <asp:TextBox ID="txtAllow5" runat="server" />
    txtAllow6 <asp:TextBox ID="txtAllow6" runat="server" />
    txtAllow7 <asp:TextBox ID="txtAllow7" runat="server" />
    txtAllow8 <asp:TextBox ID="txtAllow8" runat="server" />
    txtAllow9 <asp:TextBox ID="txtAllow9" runat="server" />
    txtAllowAnnualLeaveEnchashment <asp:TextBox ID="txtAllowAnnualLeaveEnchashment" runat="server" />
    txtAllowDesc10 <asp:TextBox ID="txtAllowDesc10" runat="server" />
    txtAllowDesc11 <asp:TextBox ID="txtAllowDesc11" runat="server" />
    txtAllowDesc12 <asp:TextBox ID="txtAllowDesc12" runat="server" />
    txtAllowDesc3 <asp:TextBox ID="txtAllowDesc3" runat="server" />
    txtAllowDesc4 <asp:TextBox ID="txtAllowDesc4" runat="server" />
    txtAllowDesc5 <asp:TextBox ID="txtAllowDesc5" runat="server" />
    txtAllowDesc6 <asp:TextBox ID="txtAllowDesc6" runat="server" />
    txtAllowDesc7 <asp:TextBox ID="txtAllowDesc7" runat="server" />
    txtAllowDesc8 <asp:TextBox ID="txtAllowDesc8" runat="server" />
    txtAllowDesc9 <asp:TextBox ID="txtAllowDesc9" runat="server" />
    txtAllowHoliday <asp:TextBox ID="txtAllowHoliday" runat="server" />
    txtAllowHolidayDesc <asp:TextBox ID="txtAllowHolidayDesc" runat="server" />
    txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
</asp:Content>
