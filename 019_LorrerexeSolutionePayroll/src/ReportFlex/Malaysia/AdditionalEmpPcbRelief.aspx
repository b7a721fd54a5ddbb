<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdditionalEmpPcbRelief.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.AdditionalEmpPcbRelief" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>AdditionalEmpPcbRelief</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblTotalRecordCount" runat="server" />
        ddlEmpNo <cdd:ePayrollDropDown ID="ddlEmpNo" runat="server" />
        txtDocDate <asp:TextBox ID="txtDocDate" runat="server" />
        <asp:RegularExpressionValidator ID="revDocDate" runat="server" ControlToValidate="txtDocDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revDocDate" />
        <table id="tdInformation" runat="server"><tr><td></td></tr></table>
        <table><tr><td id="lblForeignerTax" runat="server"></td></tr></table>
        chkForeignerTax <input type="checkbox" id="chkForeignerTax" runat="server" />
        txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
        <table><tr><td id="tdResignationDate" runat="server"></td></tr></table>
        txtResignationDate <asp:TextBox ID="txtResignationDate" runat="server" />
        <table><tr><td id="tdLastPaymentDate" runat="server"></td></tr></table>
        txtLastPaymentDate <asp:TextBox ID="txtLastPaymentDate" runat="server" />
        ddlPayPeriod <asp:DropDownList ID="ddlPayPeriod" runat="server" />
        txtAmount <asp:TextBox ID="txtAmount" runat="server" />
        ddlApproval <asp:DropDownList ID="ddlApproval" runat="server" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        txtRemarks <asp:TextBox ID="txtRemarks" runat="server" />
        txtReference <asp:TextBox ID="txtReference" runat="server" />
        <input type="hidden" id="hdnAccessRight" runat="server" />
        <input type="hidden" id="hdnMaritalStatus" runat="server" />
        hdnloginPeriod <asp:TextBox ID="hdnloginPeriod" runat="server" />
    </form>
</body>
</html>
