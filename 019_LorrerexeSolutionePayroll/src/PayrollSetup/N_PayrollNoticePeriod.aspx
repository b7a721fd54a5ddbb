<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_StopPayment.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_PayrollNoticePeriod" MasterPageFile="~/PayrollSetup/N_PAYITEM.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:Button ID="btnNew" runat="server" Text="btnNew" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" />
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:Label ID="lblMessageNotice" runat="server" />
    <asp:Label ID="lblErrorMessage" runat="server" />
    <asp:ValidationSummary ID="vsDetail" runat="server" />
    <asp:Label ID="lblLabel" runat="server" />
    ddlStopPayment <asp:DropDownList ID="ddlStopPayment" runat="server"><asp:ListItem Value="" Text="NONE" /><asp:ListItem Value="E" Text="E" /><asp:ListItem Value="F" Text="F" /></asp:DropDownList>
    <asp:Label ID="Label1" runat="server" />
    ddlFromYear <asp:DropDownList ID="ddlFromYear" runat="server" />
    ddlFromMonth <asp:DropDownList ID="ddlFromMonth" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    ddlToYear <asp:DropDownList ID="ddlToYear" runat="server" />
    ddlToMonth <asp:DropDownList ID="ddlToMonth" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    dtpStopPayEffDate <asp:TextBox ID="dtpStopPayEffDate" runat="server" />
    <asp:RegularExpressionValidator ID="revStoppayeff" runat="server" ControlToValidate="dtpStopPayEffDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revStoppayeff" />
    <asp:Label ID="Label4" runat="server" />
    dtpStopPayEndDate <asp:TextBox ID="dtpStopPayEndDate" runat="server" />
    <asp:RegularExpressionValidator ID="refStopPayEnd" runat="server" ControlToValidate="dtpStopPayEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="refStopPayEnd" />
</asp:Content>
