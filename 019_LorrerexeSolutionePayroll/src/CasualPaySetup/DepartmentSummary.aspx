<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DepartmentSummary.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.DepartmentSummary" MasterPageFile="~/CasualPaySetup/CasualReport.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    ddlFromDepartment <asp:DropDownList ID="ddlFromDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlToDepartment <asp:DropDownList ID="ddlToDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlPrintMonth <asp:DropDownList ID="ddlPrintMonth" runat="server"><asp:ListItem Value="C" Text="Current Month" /><asp:ListItem Value="Y" Text="Year To Date" /></asp:DropDownList>
    <asp:CheckBox ID="isSumCpfeeAndCpfer" runat="server" Text="isSumCpfeeAndCpfer" />
    ddlSelectType <asp:DropDownList ID="ddlSelectType" runat="server"><asp:ListItem Value="ALL" Text="ALL" /><asp:ListItem Value="C" Text="C" /><asp:ListItem Value="N" Text="N" /><asp:ListItem Value="A" Text="A" /></asp:DropDownList>
    <asp:CheckBox ID="chkIsCPFWorkerOnly" runat="server" Text="chkIsCPFWorkerOnly" />
    <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
    ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E" Text="E" /><asp:ListItem Value="M" Text="M" /><asp:ListItem Value="S" Text="S" /><asp:ListItem Value="B" Text="B" /></asp:CheckBoxList>
    ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /></asp:CheckBoxList>
</asp:Content>
