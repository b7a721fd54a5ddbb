<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TP2.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.TP2" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>TP2</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblTotalRecordCount" runat="server" />
        ddlEmpNo <cdd:ePayrollDropDown ID="ddlEmpNo" runat="server" />
        ddlFilter <asp:DropDownList ID="ddlFilter" runat="server" />
        <table id="tdInformation" runat="server"><tr><td></td></tr></table>
        <table><tr><td id="lblForeignerTax" runat="server"></td></tr></table>
        chkForeignerTax <input type="checkbox" id="chkForeignerTax" runat="server" />
        txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
        <table><tr><td id="tdResignationDate" runat="server"></td></tr></table>
        txtResignationDate <asp:TextBox ID="txtResignationDate" runat="server" />
        <table><tr><td id="tdLastPaymentDate" runat="server"></td></tr></table>
        txtLastPaymentDate <asp:TextBox ID="txtLastPaymentDate" runat="server" />
        <input type="hidden" id="hdnAccessRight" runat="server" />
    </form>
</body>
</html>
