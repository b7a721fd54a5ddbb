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
    <asp:GridView ID="gvHoursDay" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
        <Columns><asp:BoundField DataField="DAY_DESC" /><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtHour" runat="server" Text='<%# Eval("DAILY_HOUR") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    txtHoursWorkPerYr <asp:TextBox ID="txtHoursWorkPerYr" runat="server" />
    <div id="div5" runat="server"></div>
    <asp:CheckBox ID="chkEnableNPLEntry" runat="server" Text="chkEnableNPLEntry" />
    <asp:CheckBox ID="chkEnableNPLHourEntry" runat="server" Text="chkEnableNPLHourEntry" />
    <asp:CheckBox ID="chkEnableAbsentEntry" runat="server" Text="chkEnableAbsentEntry" />
    <div id="divNpl" runat="server"></div>
    <asp:GridView ID="gvNplCpfSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblNplCode" runat="server" Text='<%# Eval("NPLCODE") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlCPF" runat="server" SelectedValue='<%# GetIsFund(Eval("IS_FUND")) %>'><asp:ListItem Value="N" Text="N" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="A" Text="A" /><asp:ListItem Value="Y" Text="Y" /></asp:DropDownList></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <div id="div2" runat="server"></div>
    <asp:GridView ID="gvOTRateSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" Text='<%# Eval("OT_DESC") %>' /><asp:Label ID="lblOtOld" runat="server" Visible="false" Text='<%# Eval("OT_DESC") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFactor" runat="server" Text='<%# Eval("OT_RATE") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtStatus" runat="server" Text='<%# Eval("OT_STATUS") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlCPF" runat="server" SelectedValue='<%# GetIsFund(Eval("IS_FUND")) %>'><asp:ListItem Value="N" Text="N" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="A" Text="A" /><asp:ListItem Value="Y" Text="Y" /></asp:DropDownList></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkJST" runat="server" Checked='<%# Convert.ToString(Eval("IS_FUND")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtTax" runat="server" Text='<%# Eval("IS_TAX") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsGrp" runat="server" Checked='<%# Convert.ToString(Eval("IS_GRP")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkNpl" runat="server" Checked='<%# Convert.ToString(Eval("IS_NPL")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkMso" runat="server" Checked='<%# Convert.ToString(Eval("IS_SOCSO")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtMinOT" runat="server" Text='<%# Eval("SDF_MIN") %>' /></ItemTemplate></asp:TemplateField></Columns>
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
    <asp:GridView ID="gvRestDayNew" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,RESTDAY_TYPE">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRestDayDesc" runat="server" Text='<%# Eval("RESTDAY_DESC") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFactor" runat="server" Text='<%# Eval("FACTOR") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRestDayRateType" runat="server" Text='<%# Eval("RESTDAY_RATE_TYPE") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlCPF" runat="server" SelectedValue='<%# GetIsFund(Eval("RESTDAY_FUND")) %>'><asp:ListItem Value="N" Text="N" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="A" Text="A" /><asp:ListItem Value="Y" Text="Y" /></asp:DropDownList></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlRestDayNewSalaryType" runat="server" SelectedValue='<%# GetRestDaySalaryType(Eval("RESTDAY_SALARY_TYPE")) %>'><asp:ListItem Value="B" Text="B" /><asp:ListItem Value="G" Text="G" /><asp:ListItem Value="L" Text="L" /></asp:DropDownList></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRestDayTax" runat="server" Text='<%# Eval("RESTDAY_TAX") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsOT" runat="server" Checked='<%# Convert.ToString(Eval("RESTDAY_OT")).Trim() == "Y" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsNPL" runat="server" Checked='<%# Convert.ToString(Eval("RESTDAY_NPL")).Trim() == "Y" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsMos" runat="server" Checked='<%# Convert.ToString(Eval("RESTDAY_MSO")).Trim() == "Y" %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:GridView ID="gvRestDaySetup" runat="server" AutoGenerateColumns="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtTax" runat="server" Text='<%# Eval("RESTDAY_TAX") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlCPF" runat="server" SelectedValue='<%# GetIsFund(Eval("RESTDAY_FUND")) %>'><asp:ListItem Value="N" Text="N" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="A" Text="A" /><asp:ListItem Value="Y" Text="Y" /></asp:DropDownList></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkJST" runat="server" Checked='<%# Convert.ToString(Eval("RESTDAY_FUND")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsOT" runat="server" Checked='<%# Convert.ToString(Eval("RESTDAY_OT")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsNPL" runat="server" Checked='<%# Convert.ToString(Eval("RESTDAY_NPL")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsMOS" runat="server" Checked='<%# Convert.ToString(Eval("IS_PREMIUM_GRP")).Trim() == "Y" %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:CheckBox ID="chkEnableResdayEntry" runat="server" Text="chkEnableResdayEntry" />
    ddlRestDayFormula <asp:DropDownList ID="ddlRestDayFormula" runat="server" />
    ddlRDRound <asp:DropDownList ID="ddlRDRound" runat="server" />
    ddlRestDayRate <asp:DropDownList ID="ddlRestDayRate" runat="server" />
    <div id="div3" runat="server"></div>
    <asp:GridView ID="gvShitSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtShiftDesc" runat="server" Text='<%# Eval("SHIFT_DESC") %>' /><asp:Label ID="lblShiftDesc" runat="server" Visible="false" Text='<%# Eval("SHIFT_DESC") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlUnit" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRATE" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlCPF" runat="server" SelectedValue='<%# GetIsFund(Eval("IS_FUND")) %>'><asp:ListItem Value="N" Text="N" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="A" Text="A" /><asp:ListItem Value="Y" Text="Y" /></asp:DropDownList></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkJST" runat="server" Checked='<%# Convert.ToString(Eval("IS_FUND")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtTax" runat="server" Text='<%# Eval("IS_TAX") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsOT" runat="server" Checked='<%# Convert.ToString(Eval("IS_OT")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsGRP" runat="server" Checked='<%# Convert.ToString(Eval("IS_GRP")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsNPL" runat="server" Checked='<%# Convert.ToString(Eval("IS_NPL")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsMos" runat="server" Checked='<%# Convert.ToString(Eval("IS_SOCSO")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsRD" runat="server" Checked='<%# Convert.ToString(Eval("IS_RD")).Trim() == "T" %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:CheckBox ID="chkEnableShiftEntry" runat="server" Text="chkEnableShiftEntry" />
    ddlAvgShiftMonth <asp:DropDownList ID="ddlAvgShiftMonth" runat="server" />
</asp:Content>
