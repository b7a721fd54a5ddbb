<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TransactionListingReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.TransactionListingReport" MasterPageFile="~/CasualPaySetup/CasualReport.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    <asp:CheckBox ID="chkEmployeeRange" runat="server" Text="chkEmployeeRange" />
    ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" />
    ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" />
    <asp:CheckBox ID="chkDepartmentRange" runat="server" Text="chkDepartmentRange" />
    ddlFromDepartment <asp:DropDownList ID="ddlFromDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlToDepartment <asp:DropDownList ID="ddlToDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:CheckBox ID="chkSectionRange" runat="server" Text="chkSectionRange" />
    ddlSectionFrom <asp:DropDownList ID="ddlSectionFrom" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlSectionTo <asp:DropDownList ID="ddlSectionTo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    <asp:CheckBox ID="chkBatchRange" runat="server" Text="chkBatchRange" />
    ddlBatchFrom <cdd:ePayrollDropDown ID="ddlBatchFrom" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlBatchTo <cdd:ePayrollDropDown ID="ddlBatchTo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
    ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
    <asp:CheckBox ID="chkDateRange" runat="server" Text="chkDateRange" />
    txtDateFrom <asp:TextBox ID="txtDateFrom" runat="server" />
    txtDateTo <asp:TextBox ID="txtDateTo" runat="server" />
    ddlGroup <asp:DropDownList ID="ddlGroup" runat="server"><asp:ListItem Value="D" Text="Department" /><asp:ListItem Value="S" Text="Section" /><asp:ListItem Value="E" Text="Employee" /><asp:ListItem Value="B" Text="Batch" /></asp:DropDownList>
    <asp:CheckBox ID="chkSplitByEmpNo" runat="server" Text="chkSplitByEmpNo" />
    ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem Value="EMPCODE" Text="Employee#" /><asp:ListItem Value="EMPNAME" Text="Employee Name" /></asp:DropDownList>
    <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
    ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E" Text="E" /><asp:ListItem Value="M" Text="M" /><asp:ListItem Value="S" Text="S" /><asp:ListItem Value="B" Text="B" /></asp:CheckBoxList>
    ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /></asp:CheckBoxList>
</asp:Content>
