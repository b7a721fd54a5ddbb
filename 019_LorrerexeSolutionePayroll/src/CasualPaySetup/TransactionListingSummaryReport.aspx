<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TransactionListingSummaryReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.TransactionListingSummaryReport" MasterPageFile="~/CasualPaySetup/CasualReport.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="upUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    rodReportType <asp:RadioButtonList ID="rodReportType" runat="server" OnSelectedIndexChanged="rodReportType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="L" Text="Landscape" Selected="True" /><asp:ListItem Value="P" Text="Portrait" /></asp:RadioButtonList>
    ddlFromEmployee <cdd:ePayrollDropDown ID="ddlFromEmployee" runat="server" DataTextField="EMP_NAME" DataValueField="CODE" />
    ddlToEmployee <cdd:ePayrollDropDown ID="ddlToEmployee" runat="server" DataTextField="EMP_NAME" DataValueField="CODE" />
    ddlFromDepartment <cdd:ePayrollDropDown ID="ddlFromDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlToDepartment <cdd:ePayrollDropDown ID="ddlToDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlSectionFrom <cdd:ePayrollDropDown ID="ddlSectionFrom" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlSectionTo <cdd:ePayrollDropDown ID="ddlSectionTo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlBatchFrom <cdd:ePayrollDropDown ID="ddlBatchFrom" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlBatchTo <cdd:ePayrollDropDown ID="ddlBatchTo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
    ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
    txtDateFrom <asp:TextBox ID="txtDateFrom" runat="server" />
    txtDateTo <asp:TextBox ID="txtDateTo" runat="server" />
    ddlGroupBy1 <asp:DropDownList ID="ddlGroupBy1" runat="server"><asp:ListItem Value="RTRIM(CASUAL.DEPARTMENT_CODE)" Text="Department" /><asp:ListItem Value="RTRIM(CASUAL.SECTION_CODE)" Text="Section" /><asp:ListItem Value="RTRIM(CASUAL.BATCHNO)" Text="Batch No" /><asp:ListItem Value="RTRIM(CASUAL.EMPCODE)" Text="Emp No" /><asp:ListItem Value="RTRIM(EMPLOYEE.EMP_NAME)" Text="Employee Name" /><asp:ListItem Value="SC" Text="Short Code" /></asp:DropDownList>
    <asp:CheckBox ID="chkSubTotalForFirstGroup" runat="server" Text="chkSubTotalForFirstGroup" />
    ddlGroupBy2 <asp:DropDownList ID="ddlGroupBy2" runat="server"><asp:ListItem Value="RTRIM(CASUAL.DEPARTMENT_CODE)" Text="Department" /><asp:ListItem Value="RTRIM(CASUAL.SECTION_CODE)" Text="Section" /><asp:ListItem Value="RTRIM(CASUAL.BATCHNO)" Text="Batch No" Selected="True" /><asp:ListItem Value="CASUAL.PDATE" Text="Date" /><asp:ListItem Value="RTRIM(CASUAL.EMPCODE)" Text="Employee No" /><asp:ListItem Value="RTRIM(EMPLOYEE.EMP_NAME)" Text="Employee Name" /><asp:ListItem Value="SC" Text="Short Code" /><asp:ListItem Value="" Text="NA" /></asp:DropDownList>
    <asp:CheckBox ID="chkSubTotalForSecondGroup" runat="server" Text="chkSubTotalForSecondGroup" />
    ddlGroupBy3 <asp:DropDownList ID="ddlGroupBy3" runat="server" />
    <asp:CheckBox ID="chkNewPageForEachGroup" runat="server" Text="chkNewPageForEachGroup" />
    <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
    ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E" Text="E" /><asp:ListItem Value="M" Text="M" /><asp:ListItem Value="S" Text="S" /><asp:ListItem Value="B" Text="B" /></asp:CheckBoxList>
    ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /></asp:CheckBoxList>
</asp:Content>
