<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OverallCostCenterSummaryReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.OverallCostCenterSummaryReport" MasterPageFile="~/CasualPaySetup/CasualReport.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <input type="hidden" id="TokenValue" runat="server" />
    <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    ddlCostCentreFrom <asp:DropDownList ID="ddlCostCentreFrom" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlCostCentreTo <asp:DropDownList ID="ddlCostCentreTo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlLocationFrom <asp:DropDownList ID="ddlLocationFrom" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlLocationTo <asp:DropDownList ID="ddlLocationTo" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    txtDateFrom <asp:TextBox ID="txtDateFrom" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtDateFrom" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
    txtDateTo <asp:TextBox ID="txtDateTo" runat="server" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtDateTo" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
    ddlOption <asp:DropDownList ID="ddlOption" runat="server"><asp:ListItem Value="0" Text="By Cost Centre" /><asp:ListItem Value="1" Text="By Date" /></asp:DropDownList>
    <div id="divCheck" runat="server"></div>
    <asp:CheckBox ID="chkExcludeCostCenter" runat="server" Text="chkExcludeCostCenter" />
    <asp:CheckBox ID="chkExlcudeLocation" runat="server" Text="chkExlcudeLocation" />
</asp:Content>
