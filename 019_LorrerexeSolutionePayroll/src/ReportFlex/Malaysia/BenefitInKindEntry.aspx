<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BenefitInKindEntry.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.BenefitInKindEntry" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BenefitInKindEntry</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblTotalRecordCount" runat="server" />
        ddlEmpNo <cdd:ePayrollDropDown ID="ddlEmpNo" runat="server" />
        rdoForm <asp:RadioButtonList ID="rdoForm" runat="server" />
        <input type="hidden" id="hdnAccessRight" runat="server" />
    </form>
</body>
</html>
