<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DepartmentSummary.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.DepartmentSummary" MasterPageFile="~/CasualPaySetup/CasualReport.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    ddlFromDepartment <asp:DropDownList ID="ddlFromDepartment" runat="server" />
    ddlToDepartment <asp:DropDownList ID="ddlToDepartment" runat="server" />
    ddlPrintMonth <asp:DropDownList ID="ddlPrintMonth" runat="server" />
    <asp:CheckBox ID="isSumCpfeeAndCpfer" runat="server" Text="isSumCpfeeAndCpfer" />
    ddlSelectType <asp:DropDownList ID="ddlSelectType" runat="server" />
    <asp:CheckBox ID="chkIsCPFWorkerOnly" runat="server" Text="chkIsCPFWorkerOnly" />
    <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
    ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
    ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
</asp:Content>
