<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SummaryReportsOfEmployee.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.SummaryReportsOfEmployee" MasterPageFile="~/CasualPaySetup/CasualReport.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
    ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
    ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
    ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
    <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
    ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
    ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
    ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" />
</asp:Content>
