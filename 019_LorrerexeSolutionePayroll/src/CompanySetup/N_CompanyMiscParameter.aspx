<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_CompanyMiscParameter.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_CompanyMiscParameter" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <input type="hidden" id="IsHideDiv" runat="server" />
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" DataTextField="Code" DataValueField="Code" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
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
    <asp:GridView ID="gvHoursDay" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtHour" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    txtHoursWorkPerYr <asp:TextBox ID="txtHoursWorkPerYr" runat="server" />
    <div id="div5" runat="server"></div>
    <asp:CheckBox ID="chkEnableNPLEntry" runat="server" Text="chkEnableNPLEntry" />
    <asp:CheckBox ID="chkEnableNPLHourEntry" runat="server" Text="chkEnableNPLHourEntry" />
    <asp:CheckBox ID="chkEnableAbsentEntry" runat="server" Text="chkEnableAbsentEntry" />
    <div id="divNpl" runat="server"></div>
    <asp:GridView ID="gvNplCpfSetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblNplCode" runat="server" /><asp:DropDownList ID="ddlCPF" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <div id="div2" runat="server"></div>
    <asp:GridView ID="gvOTRateSetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" /><asp:TextBox ID="txtFactor" runat="server" /><asp:TextBox ID="txtStatus" runat="server" /><asp:DropDownList ID="ddlCPF" runat="server" /><asp:CheckBox ID="chkJST" runat="server" /><asp:TextBox ID="txtTax" runat="server" /><asp:CheckBox ID="chkIsGrp" runat="server" /><asp:CheckBox ID="chkNpl" runat="server" /><asp:CheckBox ID="chkMso" runat="server" /><asp:TextBox ID="txtMinOT" runat="server" /><asp:Label ID="lblOtOld" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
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
    <asp:GridView ID="gvRestDayNew" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRestDayDesc" runat="server" /><asp:TextBox ID="txtFactor" runat="server" /><asp:TextBox ID="txtRestDayRateType" runat="server" /><asp:DropDownList ID="ddlCPF" runat="server" /><asp:DropDownList ID="ddlRestDayNewSalaryType" runat="server" /><asp:TextBox ID="txtRestDayTax" runat="server" /><asp:CheckBox ID="chkIsOT" runat="server" /><asp:CheckBox ID="chkIsNPL" runat="server" /><asp:CheckBox ID="chkIsMos" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:GridView ID="gvRestDaySetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" /><asp:TextBox ID="txtTax" runat="server" /><asp:DropDownList ID="ddlCPF" runat="server" /><asp:CheckBox ID="chkJST" runat="server" /><asp:CheckBox ID="chkIsOT" runat="server" /><asp:CheckBox ID="chkIsNPL" runat="server" /><asp:CheckBox ID="chkIsMOS" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
    <asp:CheckBox ID="chkEnableResdayEntry" runat="server" Text="chkEnableResdayEntry" />
    ddlRestDayFormula <asp:DropDownList ID="ddlRestDayFormula" runat="server" />
    ddlRDRound <asp:DropDownList ID="ddlRDRound" runat="server" />
    ddlRestDayRate <asp:DropDownList ID="ddlRestDayRate" runat="server" />
    <div id="div3" runat="server"></div>
    <asp:GridView ID="gvShitSetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtShiftDesc" runat="server" /><asp:DropDownList ID="ddlUnit" runat="server" /><asp:TextBox ID="txtRATE" runat="server" /><asp:DropDownList ID="ddlCPF" runat="server" /><asp:CheckBox ID="chkJST" runat="server" /><asp:TextBox ID="txtTax" runat="server" /><asp:CheckBox ID="chkIsOT" runat="server" /><asp:CheckBox ID="chkIsGRP" runat="server" /><asp:CheckBox ID="chkIsNPL" runat="server" /><asp:CheckBox ID="chkIsMos" runat="server" /><asp:CheckBox ID="chkIsRD" runat="server" /><asp:Label ID="lblShiftDesc" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
    <asp:CheckBox ID="chkEnableShiftEntry" runat="server" Text="chkEnableShiftEntry" />
    ddlAvgShiftMonth <asp:DropDownList ID="ddlAvgShiftMonth" runat="server" />
</asp:Content>
