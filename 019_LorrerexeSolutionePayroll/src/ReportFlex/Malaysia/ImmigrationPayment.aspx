<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ImmigrationPayment.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.ImmigrationPayment" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ImmigrationPayment</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompany" runat="server" ControlToValidate="ddlCompany" ErrorMessage="rfvCompany" />
        rdoForm <asp:RadioButtonList ID="rdoForm" runat="server" />
        txtFileRefNo <asp:TextBox ID="txtFileRefNo" runat="server" />
        txtFromDate <asp:TextBox ID="txtFromDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtFromDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtToDate <asp:TextBox ID="txtToDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtToDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        txtName <asp:TextBox ID="txtName" runat="server" />
        txtDesignation <asp:TextBox ID="txtDesignation" runat="server" />
        txtICNo <asp:TextBox ID="txtICNo" runat="server" />
        txtSector <asp:TextBox ID="txtSector" runat="server" />
        txtPrintingDate <asp:TextBox ID="txtPrintingDate" runat="server" />
        txtLeviAmount <asp:TextBox ID="txtLeviAmount" runat="server" />
        txtPLKSAmount <asp:TextBox ID="txtPLKSAmount" runat="server" />
        txtVisaAmount <asp:TextBox ID="txtVisaAmount" runat="server" />
        txtProsesAmount <asp:TextBox ID="txtProsesAmount" runat="server" />
        txtPasKhasAmount <asp:TextBox ID="txtPasKhasAmount" runat="server" />
        txtNoResitWang <asp:TextBox ID="txtNoResitWang" runat="server" />
        txtTAhun <asp:TextBox ID="txtTAhun" runat="server" />
        txtNoResitWCagaran <asp:TextBox ID="txtNoResitWCagaran" runat="server" />
        txtNoResitLevis <asp:TextBox ID="txtNoResitLevis" runat="server" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
