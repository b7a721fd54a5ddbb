<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IncomeTaxSummary.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.IncomeTaxSummary" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IncomeTaxSummary</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndIncomeTax" runat="server" />
        ddlCompanyAndIncomeTax <asp:DropDownList ID="ddlCompanyAndIncomeTax" runat="server" OnSelectedIndexChanged="ddlCompanyAndIncomeTax_SelectedIndexChanged" AutoPostBack="true" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndIncomeTax" runat="server" ControlToValidate="ddlCompanyAndIncomeTax" ErrorMessage="rfvCompanyAndIncomeTax" />
        ddlEmpFrom <cdd:ePayrollDropDown ID="ddlEmpFrom" runat="server" />
        ddlEmpTo <cdd:ePayrollDropDown ID="ddlEmpTo" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="dbo.EMPLOYEE.EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="dbo.EMPLOYEE.EMP_NAME">EMP_NAME</asp:ListItem></asp:DropDownList>
        <asp:RadioButton ID="rdbtnSummary" runat="server" Text="rdbtnSummary" GroupName="grpReport" Checked="true" />
        <asp:RadioButton ID="rdbtnTaxCalculation" runat="server" Text="rdbtnTaxCalculation" GroupName="grpReport" />
        <asp:RadioButton ID="rdbtnDetailComputation" runat="server" Text="rdbtnDetailComputation" GroupName="grpReport" />
        <asp:RadioButton ID="rdbtnHistory" runat="server" Text="rdbtnHistory" GroupName="grpReport" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
