<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TransactionListingSummaryReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.TransactionListingSummaryReport" MasterPageFile="~/CasualPaySetup/CasualReport.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="upUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    rodReportType <asp:RadioButtonList ID="rodReportType" runat="server" OnSelectedIndexChanged="rodReportType_SelectedIndexChanged" AutoPostBack="true" />
    ddlFromEmployee <cdd:ePayrollDropDown ID="ddlFromEmployee" runat="server" />
    ddlToEmployee <cdd:ePayrollDropDown ID="ddlToEmployee" runat="server" />
    ddlFromDepartment <cdd:ePayrollDropDown ID="ddlFromDepartment" runat="server" />
    ddlToDepartment <cdd:ePayrollDropDown ID="ddlToDepartment" runat="server" />
    ddlSectionFrom <cdd:ePayrollDropDown ID="ddlSectionFrom" runat="server" />
    ddlSectionTo <cdd:ePayrollDropDown ID="ddlSectionTo" runat="server" />
    ddlBatchFrom <cdd:ePayrollDropDown ID="ddlBatchFrom" runat="server" />
    ddlBatchTo <cdd:ePayrollDropDown ID="ddlBatchTo" runat="server" />
    ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
    ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
    txtDateFrom <asp:TextBox ID="txtDateFrom" runat="server" />
    txtDateTo <asp:TextBox ID="txtDateTo" runat="server" />
    ddlGroupBy1 <asp:DropDownList ID="ddlGroupBy1" runat="server" />
    <asp:CheckBox ID="chkSubTotalForFirstGroup" runat="server" Text="chkSubTotalForFirstGroup" />
    ddlGroupBy2 <asp:DropDownList ID="ddlGroupBy2" runat="server" />
    <asp:CheckBox ID="chkSubTotalForSecondGroup" runat="server" Text="chkSubTotalForSecondGroup" />
    ddlGroupBy3 <asp:DropDownList ID="ddlGroupBy3" runat="server" />
    <asp:CheckBox ID="chkNewPageForEachGroup" runat="server" Text="chkNewPageForEachGroup" />
    <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
    ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
    ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
</asp:Content>
