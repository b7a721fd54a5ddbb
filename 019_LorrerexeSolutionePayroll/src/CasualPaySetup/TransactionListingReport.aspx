<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TransactionListingReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.TransactionListingReport" MasterPageFile="~/CasualPaySetup/CasualReport.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    <asp:CheckBox ID="chkEmployeeRange" runat="server" Text="chkEmployeeRange" />
    ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
    ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
    <asp:CheckBox ID="chkDepartmentRange" runat="server" Text="chkDepartmentRange" />
    ddlFromDepartment <asp:DropDownList ID="ddlFromDepartment" runat="server" />
    ddlToDepartment <asp:DropDownList ID="ddlToDepartment" runat="server" />
    <asp:CheckBox ID="chkSectionRange" runat="server" Text="chkSectionRange" />
    ddlSectionFrom <asp:DropDownList ID="ddlSectionFrom" runat="server" />
    ddlSectionTo <asp:DropDownList ID="ddlSectionTo" runat="server" />
    <asp:CheckBox ID="chkBatchRange" runat="server" Text="chkBatchRange" />
    ddlBatchFrom <cdd:ePayrollDropDown ID="ddlBatchFrom" runat="server" />
    ddlBatchTo <cdd:ePayrollDropDown ID="ddlBatchTo" runat="server" />
    ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
    ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
    <asp:CheckBox ID="chkDateRange" runat="server" Text="chkDateRange" />
    txtDateFrom <asp:TextBox ID="txtDateFrom" runat="server" />
    txtDateTo <asp:TextBox ID="txtDateTo" runat="server" />
    ddlGroup <asp:DropDownList ID="ddlGroup" runat="server" />
    <asp:CheckBox ID="chkSplitByEmpNo" runat="server" Text="chkSplitByEmpNo" />
    ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server" />
    <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
    ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
    ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
</asp:Content>
