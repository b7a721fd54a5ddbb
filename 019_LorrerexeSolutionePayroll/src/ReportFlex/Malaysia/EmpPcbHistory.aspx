<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmpPcbHistory.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.EmpPcbHistory" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EmpPcbHistory</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblTotalRecordCount" runat="server" />
        ddlEmpNo <cdd:ePayrollDropDown ID="ddlEmpNo" runat="server" />
        <div id="chkForeignerTaxCol" runat="server"></div>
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
