<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyMiscParameter.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.CompanyMiscParameter" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
    <asp:Label ID="lblMiscParamter" runat="server" />
    <asp:Label ID="lblErrorMsg" runat="server" />
    <asp:Panel ID="pnlHoursDay" runat="server" />
    <asp:GridView ID="gvHoursDay" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtHour" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    txtHoursWorkPerYr <asp:TextBox ID="txtHoursWorkPerYr" runat="server" />
    <asp:Panel ID="pnlSelectFormula" runat="server" />
    ddlDailyRate <asp:DropDownList ID="ddlDailyRate" runat="server" />
    ddlNPLDailyRate <asp:DropDownList ID="ddlNPLDailyRate" runat="server" />
    ddlAbsentDailyRate <asp:DropDownList ID="ddlAbsentDailyRate" runat="server" />
    ddlOTDailyRate <asp:DropDownList ID="ddlOTDailyRate" runat="server" />
    ddlWorkingDayRoundingMethod <asp:DropDownList ID="ddlWorkingDayRoundingMethod" runat="server" />
    <asp:CheckBox ID="chkEnableNPLEntry" runat="server" Text="chkEnableNPLEntry" />
    <asp:CheckBox ID="chkEnableNPLHourEntry" runat="server" Text="chkEnableNPLHourEntry" />
    <asp:CheckBox ID="chkEnableAbsentEntry" runat="server" Text="chkEnableAbsentEntry" />
    <asp:Button ID="btnNSPsetup" runat="server" Text="btnNSPsetup" />
    <asp:Panel ID="pnlOtRateSetup" runat="server" />
    <asp:GridView ID="gvOTRateSetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" /><asp:TextBox ID="txtFactor" runat="server" /><asp:TextBox ID="txtStatus" runat="server" /><asp:DropDownList ID="ddlCPF" runat="server" /><asp:TextBox ID="txtTax" runat="server" /><asp:CheckBox ID="chkIsGrp" runat="server" /><asp:CheckBox ID="chkNpl" runat="server" /><asp:CheckBox ID="chkMso" runat="server" /><asp:TextBox ID="txtMinOT" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    ddlOTCelling <asp:DropDownList ID="ddlOTCelling" runat="server" />
    txtOTCellingMin <asp:TextBox ID="txtOTCellingMin" runat="server" />
    ddlRoundingMethod <asp:DropDownList ID="ddlRoundingMethod" runat="server" />
    txtOTCellingMax <asp:TextBox ID="txtOTCellingMax" runat="server" />
    txtOTHourCelling <asp:TextBox ID="txtOTHourCelling" runat="server" />
    <asp:CheckBox ID="chkEnableOtEntry" runat="server" Text="chkEnableOtEntry" />
    ddlOTRateSetting <asp:DropDownList ID="ddlOTRateSetting" runat="server" />
    <asp:Panel ID="pnlShitSetup" runat="server" />
    <asp:GridView ID="gvShitSetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtShiftDesc" runat="server" /><asp:TextBox ID="txtRATE" runat="server" /><asp:DropDownList ID="ddlCPF" runat="server" /><asp:TextBox ID="txtTax" runat="server" /><asp:CheckBox ID="chkIsOT" runat="server" /><asp:CheckBox ID="chkIsGRP" runat="server" /><asp:CheckBox ID="chkIsNPL" runat="server" /><asp:CheckBox ID="chkIsMos" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:CheckBox ID="chkEnableShiftEntry" runat="server" Text="chkEnableShiftEntry" />
    ddlAvgShiftMonth <asp:DropDownList ID="ddlAvgShiftMonth" runat="server" />
    <asp:Panel ID="pnlRestDaySetup" runat="server" />
    <asp:GridView ID="gvRestDaySetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtTax" runat="server" /><asp:DropDownList ID="ddlCPF" runat="server" /><asp:CheckBox ID="chkIsOT" runat="server" /><asp:CheckBox ID="chkIsNPL" runat="server" /><asp:CheckBox ID="chkIsMOS" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:CheckBox ID="chkEnableResdayEntry" runat="server" Text="chkEnableResdayEntry" />
    ddlRestDayFormula <asp:DropDownList ID="ddlRestDayFormula" runat="server" />
    ddlRestDayRate <asp:DropDownList ID="ddlRestDayRate" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnFake" runat="server" Text="btnFake" />
    <ajaxToolkit:ModalPopupExtender ID="mdeNsp" runat="server" TargetControlID="btnFake" PopupControlID="pnlNspPopup" />
    <asp:Panel ID="pnlNspPopup" runat="server" />
    <asp:Label ID="Label16" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFake" PopupControlID="pnlPopup" />
    <asp:Panel ID="pnlPopup" runat="server" />
    ddlCPF <asp:DropDownList ID="ddlCPF" runat="server" />
    txtShiftDesc <asp:TextBox ID="txtShiftDesc" runat="server" />
    txtRATE <asp:TextBox ID="txtRATE" runat="server" />
    txtTax <asp:TextBox ID="txtTax" runat="server" />
</asp:Content>
