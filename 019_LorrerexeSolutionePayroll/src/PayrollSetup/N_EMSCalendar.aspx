<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EMSCalendar.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EMSCalendar" MasterPageFile="~/PayrollSetup/N_EMS.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <input type="hidden" id="is_change_pg" runat="server" />
    <input type="hidden" id="is_change_weekly" runat="server" />
    <input type="hidden" id="is_change_calendar" runat="server" />
    <input type="hidden" id="is_change_global" runat="server" />
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:HiddenField ID="hfWeeklySettingShow" runat="server" />
    txtDailyRateFormula <asp:TextBox ID="txtDailyRateFormula" runat="server" />
    txtnplDailyFormula <asp:TextBox ID="txtnplDailyFormula" runat="server" />
    txtHourWorkPerYear <asp:TextBox ID="txtHourWorkPerYear" runat="server" />
    txtDayWorkPerWeek <asp:TextBox ID="txtDayWorkPerWeek" runat="server" />
    <asp:HiddenField ID="hfOldPayGroup" runat="server" />
    <asp:HiddenField ID="hfChangePayGroup" runat="server" />
    <asp:HiddenField ID="hfIsWorkingCalendar" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:ValidationSummary ID="vsCalendar" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:Label ID="lblCalendarMessage" runat="server" />
    <asp:Label ID="lblPayGroup" runat="server" />
    ddlEmpPayGroup <asp:DropDownList ID="ddlEmpPayGroup" runat="server" />
    <asp:Button ID="btnResetDefault" runat="server" Text="btnResetDefault" />
    dtpEmpCalendarFromDate <asp:TextBox ID="dtpEmpCalendarFromDate" runat="server" />
    <asp:RegularExpressionValidator ID="revFromdate" runat="server" ControlToValidate="dtpEmpCalendarFromDate" ErrorMessage="revFromdate" />
    <asp:RequiredFieldValidator ID="rfvFromdate" runat="server" ControlToValidate="dtpEmpCalendarFromDate" ErrorMessage="rfvFromdate" />
    dtpEmpCalendarToDate <asp:TextBox ID="dtpEmpCalendarToDate" runat="server" />
    <asp:RegularExpressionValidator ID="revToDate" runat="server" ControlToValidate="dtpEmpCalendarToDate" ErrorMessage="revToDate" />
    <asp:RequiredFieldValidator ID="rfvToDate" runat="server" ControlToValidate="dtpEmpCalendarToDate" ErrorMessage="rfvToDate" />
    ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="lblTotalWorkingDay" runat="server" />
    <asp:Label ID="lblWorkingCldMessage" runat="server" />
    <asp:GridView ID="gvEmpWeekSetting" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:Literal ID="liWeek" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay1" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay2" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay3" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay4" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay5" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay6" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay7" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay8" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay9" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlDay10" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:HiddenField ID="hfOldStartDate" runat="server" />
    <asp:HiddenField ID="hfOldEndDate" runat="server" />
    <asp:Panel ID="pnlYearlyCalendar" runat="server" />
    <asp:GridView ID="gvEmpCalendarAll" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:Literal ID="liMonth" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
</asp:Content>
