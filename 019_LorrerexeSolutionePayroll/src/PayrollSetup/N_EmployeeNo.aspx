<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_EmployeeNo.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_EmployeeNo" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_EmployeeNo</title>
</head>
<body>
    <form id="form1" runat="server">
        ddlEmployeeID <cdd:ePayrollDropDown ID="ddlEmployeeID" runat="server" />
        <asp:Button ID="btnOKCopy" runat="server" Text="btnOKCopy" />
    </form>
</body>
</html>
