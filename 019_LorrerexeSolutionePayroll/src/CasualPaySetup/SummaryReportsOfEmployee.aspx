<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SummaryReportsOfEmployee.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.SummaryReportsOfEmployee" MasterPageFile="~/CasualPaySetup/CasualReport.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" />
    ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" />
    ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
    ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" />
    <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
    ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E" Text="E" /><asp:ListItem Value="M" Text="M" /><asp:ListItem Value="S" Text="S" /><asp:ListItem Value="B" Text="B" /></asp:CheckBoxList>
    ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /></asp:CheckBoxList>
    ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="EMPCODE" Text="Employee#" /><asp:ListItem Value="EMPNAME" Text="Employee Name" /></asp:DropDownList>
</asp:Content>
