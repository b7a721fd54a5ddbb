<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_CompanyMiscParameter.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_CompanyMiscParameter" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <input type="hidden" id="IsHideDiv" runat="server" />
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <div id="div1" runat="server"></div>
    ddlDailyRate <asp:DropDownList ID="ddlDailyRate" runat="server" />
    ddlNPLDailyRate <asp:DropDownList ID="ddlNPLDailyRate" runat="server" />
    ddlAbsentDailyRate <asp:DropDownList ID="ddlAbsentDailyRate" runat="server" />
    ddlOTDailyRate <asp:DropDownList ID="ddlOTDailyRate" runat="server" />
    <asp:Label ID="lblWorkingDayRoundingMethod" runat="server" />
    ddlWorkingDayRoundingMethod <asp:DropDownList ID="ddlWorkingDayRoundingMethod" runat="server" />
    <asp:Button ID="btnNSPsetup" runat="server" Text="btnNSPsetup" />
    <div id="filedgs" runat="server"></div>
    <asp:GridView ID="gvHoursDay" runat="server" />
    txtHoursWorkPerYr <asp:TextBox ID="txtHoursWorkPerYr" runat="server" />
    <div id="div5" runat="server"></div>
    <asp:CheckBox ID="chkEnableNPLEntry" runat="server" Text="chkEnableNPLEntry" />
    <asp:CheckBox ID="chkEnableNPLHourEntry" runat="server" Text="chkEnableNPLHourEntry" />
    <asp:CheckBox ID="chkEnableAbsentEntry" runat="server" Text="chkEnableAbsentEntry" />
    <div id="divNpl" runat="server"></div>
    <asp:GridView ID="gvNplCpfSetup" runat="server" />
    <div id="div2" runat="server"></div>
    <asp:GridView ID="gvOTRateSetup" runat="server" />
    ddlOTCelling <asp:DropDownList ID="ddlOTCelling" runat="server" />
    <asp:Label ID="lblOTCeiliingMin" runat="server" />
    txtOTCellingMin <asp:TextBox ID="txtOTCellingMin" runat="server" />
    <table><tr id="trRoundMethoud" runat="server"><td></td></tr></table>
    ddlRoundingMethod <asp:DropDownList ID="ddlRoundingMethod" runat="server" />
    txtOTCellingMax <asp:TextBox ID="txtOTCellingMax" runat="server" />
    txtOTHourCelling <asp:TextBox ID="txtOTHourCelling" runat="server" />
    <asp:CheckBox ID="chkEnableOtEntry" runat="server" Text="chkEnableOtEntry" />
    ddlOTRateSetting <asp:DropDownList ID="ddlOTRateSetting" runat="server" />
    <div id="div4" runat="server"></div>
    <asp:GridView ID="gvRestDayNew" runat="server" />
    <asp:GridView ID="gvRestDaySetup" runat="server" />
    <asp:CheckBox ID="chkEnableResdayEntry" runat="server" Text="chkEnableResdayEntry" />
    ddlRestDayFormula <asp:DropDownList ID="ddlRestDayFormula" runat="server" />
    ddlRDRound <asp:DropDownList ID="ddlRDRound" runat="server" />
    ddlRestDayRate <asp:DropDownList ID="ddlRestDayRate" runat="server" />
    <div id="div3" runat="server"></div>
    <asp:GridView ID="gvShitSetup" runat="server" />
    <asp:CheckBox ID="chkEnableShiftEntry" runat="server" Text="chkEnableShiftEntry" />
    ddlAvgShiftMonth <asp:DropDownList ID="ddlAvgShiftMonth" runat="server" />
</asp:Content>
