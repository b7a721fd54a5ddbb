<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EMSCalendar.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EMSCalendar" MasterPageFile="~/PayrollSetup/EMSMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEMS" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:HiddenField ID="hfGetEmpNo" runat="server" />
    <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
    <asp:ValidationSummary ID="vsCalendar" runat="server" />
    <asp:Label ID="lblHeaderEmpId" runat="server" />
    ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true" />
    txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
    <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
    <asp:Label ID="lblHeaderName" runat="server" />
    ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
    txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
    <asp:Button ID="btnFirst" runat="server" Text="btnFirst" CommandArgument="first" OnCommand="Paginate" />
    <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" CommandArgument="prev" OnCommand="Paginate" />
    <asp:Button ID="btnNext" runat="server" Text="btnNext" CommandArgument="next" OnCommand="Paginate" />
    <asp:Button ID="btnLast" runat="server" Text="btnLast" CommandArgument="last" OnCommand="Paginate" />
    <asp:Label ID="lbHeaderPayGroup" runat="server" />
    <asp:Label ID="lblEmpPayGroup" runat="server" />
    <asp:HiddenField ID="hfEmpPayGroup" runat="server" />
    <asp:Label ID="lblCalendarMessage" runat="server" />
    ddlEmpPayGroup <asp:DropDownList ID="ddlEmpPayGroup" runat="server" />
    <asp:Button ID="btnChangePaygroup" runat="server" Text="btnChangePaygroup" OnClick="btnChangePaygroup_Click" />
    ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="lblTotalWorkingDay" runat="server" />
    dtpEmpCalendarFromDate <asp:TextBox ID="dtpEmpCalendarFromDate" runat="server" />
    <asp:RegularExpressionValidator ID="revFromdate" runat="server" ControlToValidate="dtpEmpCalendarFromDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revFromdate" />
    <asp:RequiredFieldValidator ID="rfvFromdate" runat="server" ControlToValidate="dtpEmpCalendarFromDate" ErrorMessage="rfvFromdate" />
    <ajaxToolkit:MaskedEditExtender ID="meeEmpCalFromDate" runat="server" TargetControlID="dtpEmpCalendarFromDate" />
    <ajaxToolkit:CalendarExtender ID="ceEmpCalFromDate" runat="server" TargetControlID="dtpEmpCalendarFromDate" Format="dd/MM/yyyy" />
    dtpEmpCalendarToDate <asp:TextBox ID="dtpEmpCalendarToDate" runat="server" />
    <asp:RegularExpressionValidator ID="revToDate" runat="server" ControlToValidate="dtpEmpCalendarToDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revToDate" />
    <asp:RequiredFieldValidator ID="rfvToDate" runat="server" ControlToValidate="dtpEmpCalendarToDate" ErrorMessage="rfvToDate" />
    <ajaxToolkit:MaskedEditExtender ID="meeEmpCalToDate" runat="server" TargetControlID="dtpEmpCalendarToDate" />
    <ajaxToolkit:CalendarExtender ID="ceEmpCalToDate" runat="server" TargetControlID="dtpEmpCalendarToDate" Format="dd/MM/yyyy" />
    <asp:Button ID="btnCalendarGenerate" runat="server" Text="btnCalendarGenerate" OnClick="btnCalendarGenerate_Click" />
    <ajaxToolkit:ConfirmButtonExtender ID="ceGenerate" runat="server" TargetControlID="btnCalendarGenerate" ConfirmText="ceGenerate" />
    <asp:HiddenField ID="hfOldStartDate" runat="server" />
    <asp:HiddenField ID="hfOldEndDate" runat="server" />
    <asp:GridView ID="gvEmpWeekSetting" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:Literal ID="liWeek" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay1" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay1" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay1" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay2" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay2" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay2" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay3" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay3" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay3" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay4" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay4" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay4" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay5" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay5" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay5" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay6" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay6" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay6" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay7" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay7" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay7" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay8" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay8" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay8" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay9" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay9" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay9" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><HeaderTemplate><asp:Literal ID="liDay10" runat="server" /></HeaderTemplate><ItemTemplate><asp:DropDownList ID="ddlDay10" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay10" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Button ID="btnCalendarDefault" runat="server" Text="btnCalendarDefault" OnClick="btnCalendarDefault_Click" />
    <asp:Button ID="btnEmployeePayGroup" runat="server" Text="btnEmployeePayGroup" OnClick="btnEmployeePayGroup_Click" />
    <asp:Button ID="btnCustomizeCalendar" runat="server" Text="btnCustomizeCalendar" OnClick="btnCustomizeCalendar_Click" />
    <ajaxToolkit:ConfirmButtonExtender ID="ceEmpCalendar" runat="server" TargetControlID="btnCustomizeCalendar" ConfirmText="ceEmpCalendar" />
    <asp:Button ID="btnEdit" runat="server" Text="btnEdit" OnClick="btnEdit_Click" />
    <asp:Panel ID="pnlYearlyCalendar" runat="server">
        <asp:GridView ID="gvEmpCalendarAll" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:Literal ID="liMonth" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl1" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay1" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl2" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay2" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl3" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay3" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl4" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay4" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl5" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay5" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl6" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay6" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl7" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay7" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl8" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay8" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl9" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay9" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl10" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay10" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl11" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay11" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl12" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay12" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl13" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay13" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl14" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay14" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl15" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay15" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl16" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay16" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl17" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay17" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl18" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay18" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl19" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay19" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl20" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay20" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl21" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay21" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl22" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay22" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl23" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay23" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl24" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay24" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl25" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay25" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl26" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay26" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl27" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay27" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl28" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay28" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl29" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay29" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl30" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay30" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddl31" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="H" Text="H" /><asp:ListItem Value="O" Text="O" /><asp:ListItem Value="Q" Text="Q" /></asp:DropDownList><asp:Label ID="lblDay31" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </asp:Panel>
    <asp:Panel ID="pnlEmpCalendar" runat="server">
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Button ID="btnYesEmpCalendar" runat="server" Text="btnYesEmpCalendar" />
        <asp:Button ID="btnNoEmpCalendar" runat="server" Text="btnNoEmpCalendar" />
    </asp:Panel>
    <asp:Button ID="btnEmpCalendar" runat="server" Text="btnEmpCalendar" />
    <ajaxToolkit:ModalPopupExtender ID="mpeEmpCalendar" runat="server" TargetControlID="btnEmpCalendar" PopupControlID="pnlEmpCalendar" CancelControlID="btnNoEmpCalendar" />
    <asp:Panel ID="pnlGenerate" runat="server">
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Button ID="btnYesEmpGenerate" runat="server" Text="btnYesEmpGenerate" />
        <asp:Button ID="btnNoEmpGenerate" runat="server" Text="btnNoEmpGenerate" />
    </asp:Panel>
    <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" />
    <ajaxToolkit:ModalPopupExtender ID="mpeGenerate" runat="server" TargetControlID="btnGenerate" PopupControlID="pnlGenerate" CancelControlID="btnNoEmpGenerate" />
    <asp:Panel ID="pnlEmpSearch" runat="server">
        <asp:Label ID="Label11" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
    </asp:Panel>
    <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" CancelControlID="Button2" />
</asp:Content>
