<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_CusSetting.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_CusSetting" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_CusSetting</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:ValidationSummary ID="vsAlloDeduc" runat="server" />
        ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" DataTextField="Code" DataValueField="Code" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
        txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtProfileName" ErrorMessage="RequiredFieldValidator2" />
        rdoSelection <asp:RadioButtonList ID="rdoSelection" runat="server" OnSelectedIndexChanged="rdoSelection_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="2" Text="2" /></asp:RadioButtonList>
        <asp:Label ID="lblSuccessMsg" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        <asp:MultiView ID="MultiView1" runat="server">
            <asp:View ID="mvCrsooMonthSetting" runat="server"></asp:View>
            <asp:View ID="mvAllowanceSetting" runat="server"></asp:View>
            <asp:View ID="mvTenure" runat="server"></asp:View>
            <asp:View ID="mvCatGlobleChange" runat="server"></asp:View>
        </asp:MultiView>
        <asp:Label ID="Label2" runat="server" />
        <asp:CheckBox ID="chkIsEnableCrossMonth" runat="server" Text="chkIsEnableCrossMonth" />
        <asp:Panel ID="pnlIsMvc" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvIsMVC" runat="server" DataKeyNames="CODE">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsMvc" runat="server" /><asp:HiddenField ID="hidIsMvc" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Panel ID="pnlMVCPercent" runat="server" />
        <div id="divMvcAmount" runat="server"></div>
        <asp:GridView ID="gvMvcAmount" runat="server" DataKeyNames="CODE">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtMVCPERCENT" runat="server" /><asp:HiddenField ID="hidMVCPercent" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="lblAllowHoliday" runat="server" />
        txtAllowHoliday <asp:TextBox ID="txtAllowHoliday" runat="server" />
        txtAllowHolidayDesc <asp:TextBox ID="txtAllowHolidayDesc" runat="server" />
        <asp:Label ID="lblAllowAnnualLeaveEncashment" runat="server" />
        txtAllowAnnualLeaveEnchashment <asp:TextBox ID="txtAllowAnnualLeaveEnchashment" runat="server" />
        txtALlowAnnualLEDesc <asp:TextBox ID="txtALlowAnnualLEDesc" runat="server" />
        <asp:Label ID="lblAllow3" runat="server" />
        txtAllow3 <asp:TextBox ID="txtAllow3" runat="server" />
        txtAllowDesc3 <asp:TextBox ID="txtAllowDesc3" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow3" runat="server" Text="chkExcludeAllow3" />
        <asp:Label ID="lblAllow8" runat="server" />
        txtAllow8 <asp:TextBox ID="txtAllow8" runat="server" />
        txtAllowDesc8 <asp:TextBox ID="txtAllowDesc8" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow8" runat="server" Text="chkExcludeAllow8" />
        <asp:Label ID="lblAllow4" runat="server" />
        txtAllow4 <asp:TextBox ID="txtAllow4" runat="server" />
        txtAllowDesc4 <asp:TextBox ID="txtAllowDesc4" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow4" runat="server" Text="chkExcludeAllow4" />
        <asp:Label ID="lblAllow9" runat="server" />
        txtAllow9 <asp:TextBox ID="txtAllow9" runat="server" />
        txtAllowDesc9 <asp:TextBox ID="txtAllowDesc9" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow9" runat="server" Text="chkExcludeAllow9" />
        <asp:Label ID="lblAllow5" runat="server" />
        txtAllow5 <asp:TextBox ID="txtAllow5" runat="server" />
        txtAllowDesc5 <asp:TextBox ID="txtAllowDesc5" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow5" runat="server" Text="chkExcludeAllow5" />
        <asp:Label ID="lblAllow10" runat="server" />
        txtAllow10 <asp:TextBox ID="txtAllow10" runat="server" />
        txtAllowDesc10 <asp:TextBox ID="txtAllowDesc10" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow10" runat="server" Text="chkExcludeAllow10" />
        <asp:Label ID="lblAllow6" runat="server" />
        txtAllow6 <asp:TextBox ID="txtAllow6" runat="server" />
        txtAllowDesc6 <asp:TextBox ID="txtAllowDesc6" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow6" runat="server" Text="chkExcludeAllow6" />
        <asp:Label ID="lblAllow11" runat="server" />
        txtAllow11 <asp:TextBox ID="txtAllow11" runat="server" />
        txtAllowDesc11 <asp:TextBox ID="txtAllowDesc11" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow11" runat="server" Text="chkExcludeAllow11" />
        <asp:Label ID="lblAllow7" runat="server" />
        txtAllow7 <asp:TextBox ID="txtAllow7" runat="server" />
        txtAllowDesc7 <asp:TextBox ID="txtAllowDesc7" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow7" runat="server" Text="chkExcludeAllow7" />
        <asp:Label ID="lblAllow12" runat="server" />
        txtAllow12 <asp:TextBox ID="txtAllow12" runat="server" />
        txtAllowDesc12 <asp:TextBox ID="txtAllowDesc12" runat="server" />
        <asp:CheckBox ID="chkExcludeAllow12" runat="server" Text="chkExcludeAllow12" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="lblTenureService" runat="server" />
        ddlTenureOfService <asp:DropDownList ID="ddlTenureOfService" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="NONE" Text="NONE" /></asp:DropDownList>
        <asp:Label ID="lblDefaultCompany" runat="server" />
        ddlDefaultCompanyCode <asp:DropDownList ID="ddlDefaultCompanyCode" runat="server" />
        <asp:Label ID="lblSemiMonth" runat="server" />
        <asp:CheckBox ID="chkSemiMonth" runat="server" Text="chkSemiMonth" />
        <asp:Label ID="lblPaytype" runat="server" />
        ddlPayType <asp:DropDownList ID="ddlPayType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Label ID="lblShiftWorker" runat="server" />
        ddlShitWorker <asp:DropDownList ID="ddlShitWorker" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeConfirmChageMVC" runat="server" TargetControlID="btnFakeTargetID" PopupControlID="pnlChangeMVC" />
        <ajaxToolkit:ConfirmButtonExtender ID="cbeConfirmChangeMVC" runat="server" TargetControlID="btnCancel" />
        <asp:Panel ID="pnlChangeMVC" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Label ID="lblChangeGloabalMVC" runat="server" />
        <asp:Button ID="btnYesChangeMVC" runat="server" Text="btnYesChangeMVC" OnClick="btnYesChangeMVC_Click" />
        <asp:Button ID="btnNoChangeMVC" runat="server" Text="btnNoChangeMVC" />
        <asp:Button ID="btnFakeTargetID" runat="server" Text="btnFakeTargetID" />
        <asp:Button ID="FakeButton" runat="server" Text="FakeButton" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="FakeButton" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeAllowDeduct" runat="server" TargetControlID="FakeButton" PopupControlID="plnAllowDeduct" />
        <asp:Panel ID="plnAllowDeduct" runat="server" />
        <asp:Label ID="Label13" runat="server" />
        <asp:Button ID="Button4" runat="server" Text="Button4" />
        <asp:HiddenField ID="fakeID" runat="server" />
    </form>
</body>
</html>
