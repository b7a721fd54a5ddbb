<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_Mal_CompanyMiscParameter.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_Mal_CompanyMiscParameter"  MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
        ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" DataTextField="Code" DataValueField="Code" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
        txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnEADESC" runat="server" Text="btnEADESC" />
        <div id="Fieldset1" runat="server"></div>
        ddlDailyRate <asp:DropDownList ID="ddlDailyRate" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlNPLDailyRate <asp:DropDownList ID="ddlNPLDailyRate" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlAbsentDailyRate <asp:DropDownList ID="ddlAbsentDailyRate" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlOTDailyRate <asp:DropDownList ID="ddlOTDailyRate" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Label ID="lblWorkingDayRoundingMethod" runat="server" />
        ddlWorkingDayRoundingMethod <asp:DropDownList ID="ddlWorkingDayRoundingMethod" runat="server" />
        <asp:Label ID="lblGrpFormulaRoundingMethod" runat="server" />
        ddlGRPRounding <asp:DropDownList ID="ddlGRPRounding" runat="server" />
        <asp:CheckBox ID="chkEnableNPLEntry" runat="server" Text="chkEnableNPLEntry" />
        <asp:CheckBox ID="chkEnableNPLHourEntry" runat="server" Text="chkEnableNPLHourEntry" />
        <asp:CheckBox ID="chkEnableAbsentEntry" runat="server" Text="chkEnableAbsentEntry" />
        <asp:CheckBox ID="chkOTRDForAllCycle" runat="server" Text="chkOTRDForAllCycle" />
        <div id="filedgs" runat="server"></div>
        txtHoursWorkPerYr <asp:TextBox ID="txtHoursWorkPerYr" runat="server" />
        <asp:Label ID="lblHoursWorkPerYr" runat="server" />
        <asp:GridView ID="gvHoursDay" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtHour" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <div id="Fieldset2" runat="server"></div>
        <asp:GridView ID="gvOTRateSetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" /><asp:TextBox ID="txtFactor" runat="server" /><asp:TextBox ID="txtStatus" runat="server" /><asp:CheckBox ID="chkEpf" runat="server" /><asp:TextBox ID="txtTax" runat="server" /><asp:CheckBox ID="chkVol" runat="server" /><asp:CheckBox ID="chkSocSo" runat="server" /><asp:CheckBox ID="chkPCB" runat="server" /><asp:CheckBox ID="chkAddPay" runat="server" /><asp:CheckBox ID="chkSDF" runat="server" /><asp:CheckBox ID="chkNPL" runat="server" /><asp:TextBox ID="txtMinOT" runat="server" /><asp:CheckBox ID="chkEis" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:CheckBox ID="chkEnableOtEntry" runat="server" Text="chkEnableOtEntry" />
        ddlRoundingMethod <asp:DropDownList ID="ddlRoundingMethod" runat="server" />
        <asp:CheckBox ID="chkPreMthOTRorDrEmp" runat="server" Text="chkPreMthOTRorDrEmp" />
        ddlOTRateSetting <asp:DropDownList ID="ddlOTRateSetting" runat="server" />
        <asp:Label ID="lblOtHourCelling" runat="server" />
        txtOTHourCelling <asp:TextBox ID="txtOTHourCelling" runat="server" />
        <asp:Label ID="lblotHourCelling2" runat="server" />
        <div id="Fieldset3" runat="server"></div>
        <asp:GridView ID="gvShitSetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtShiftDesc" runat="server" /><asp:TextBox ID="txtRATE" runat="server" /><asp:TextBox ID="txtTax" runat="server" /><asp:CheckBox ID="chkEpf" runat="server" /><asp:CheckBox ID="chkVol" runat="server" /><asp:CheckBox ID="chkSocSo" runat="server" /><asp:CheckBox ID="chkPCB" runat="server" /><asp:CheckBox ID="chkAddPay" runat="server" /><asp:CheckBox ID="chkSDF" runat="server" /><asp:CheckBox ID="chkOT" runat="server" /><asp:CheckBox ID="chkRD" runat="server" /><asp:CheckBox ID="chkGRP" runat="server" /><asp:CheckBox ID="chkNPL" runat="server" /><asp:CheckBox ID="chkBAITULMAL" runat="server" /><asp:CheckBox ID="chkEis" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:CheckBox ID="chkEnableShiftEntry" runat="server" Text="chkEnableShiftEntry" />
        ddlAvgShiftMonth <asp:DropDownList ID="ddlAvgShiftMonth" runat="server" />
        <div id="Fieldset4" runat="server"></div>
        <asp:GridView ID="gvRestDaySetup" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRestDay" runat="server" /><asp:TextBox ID="txtRATE" runat="server" /><asp:TextBox ID="txtStatus" runat="server" /><asp:CheckBox ID="chkIsEPF" runat="server" /><asp:TextBox ID="txtEANo" runat="server" /><asp:CheckBox ID="chkVol" runat="server" /><asp:CheckBox ID="chkSocSo" runat="server" /><asp:CheckBox ID="chkPCB" runat="server" /><asp:CheckBox ID="chkAddPay" runat="server" /><asp:CheckBox ID="chkSDF" runat="server" /><asp:CheckBox ID="chkOT" runat="server" /><asp:CheckBox ID="chkNPL" runat="server" /><asp:CheckBox ID="chkBAITULMAL" runat="server" /><asp:CheckBox ID="chkEis" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:CheckBox ID="chkEnableResdayEntry" runat="server" Text="chkEnableResdayEntry" />
        ddlRestDayFormula <asp:DropDownList ID="ddlRestDayFormula" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlRDRound <asp:DropDownList ID="ddlRDRound" runat="server" />
        ddlRestDayRate <asp:DropDownList ID="ddlRestDayRate" runat="server" />
</asp:Content>
