<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LhdnBankSubmission.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.LhdnBankSubmission" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LhdnBankSubmission</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        ddlBank <cdd:ePayrollDropDown ID="ddlBank" runat="server" DataTextField="DESC" DataValueField="CODE" OnSelectedIndexChanged="ddlBank_SelectedIndexChanged" AutoPostBack="true" />
        txtPaymentDate <asp:TextBox ID="txtPaymentDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtPaymentDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        <asp:Label ID="lblEmpBank" runat="server" />
        ddlEmployerBank <asp:DropDownList ID="ddlEmployerBank" runat="server" />
        txtEmpBankAcc <input type="text" id="txtEmpBankAcc" runat="server" />
        <input type="hidden" id="hfEmpBank" runat="server" />
        <input type="hidden" id="hfEBankMark" runat="server" />
        <input type="hidden" id="hfAccCount" runat="server" />
        txtTape <input type="text" id="txtTape" runat="server" />
        txtBranch <input type="text" id="txtBranch" runat="server" />
        ddlBankProduct <select id="ddlBankProduct" runat="server"></select>
        txtCID <input type="text" id="txtCID" runat="server" />
        txtClientCode <input type="text" id="txtClientCode" runat="server" />
        txtReferenceNo <input type="text" id="txtReferenceNo" runat="server" />
        txtCustomerProduct <input type="text" id="txtCustomerProduct" runat="server" />
        txtFileRc <input type="text" id="txtFileRc" runat="server" />
        ddlErBank <asp:DropDownList ID="ddlErBank" runat="server" />
        txtOCBCDebit <input type="text" id="txtOCBCDebit" runat="server" />
        <input type="hidden" id="hfEmpBank2" runat="server" />
        <input type="hidden" id="hfEBankMark2" runat="server" />
        txtUploadDate <asp:TextBox ID="txtUploadDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtUploadDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        chkSendForTesting <input type="checkbox" id="chkSendForTesting" runat="server" />
        chkConfidentialIndicator <input type="checkbox" id="chkConfidentialIndicator" runat="server" />
        txtCompanyAccountNumber <asp:TextBox ID="txtCompanyAccountNumber" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hdnDateNow" runat="server" />
    </form>
</body>
</html>
