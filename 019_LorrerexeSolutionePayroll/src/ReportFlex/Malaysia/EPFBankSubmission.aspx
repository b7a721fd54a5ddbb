<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EPFBankSubmission.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.EPFBankSubmission" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EPFBankSubmission</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        ddlBank <cdd:ePayrollDropDown ID="ddlBank" runat="server" DataTextField="DESC" DataValueField="CODE" OnSelectedIndexChanged="ddlBank_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lab1" runat="server" />
        txtPaymentDate <asp:TextBox ID="txtPaymentDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtPaymentDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        <asp:Label ID="lblEmpBank" runat="server" />
        ddlEmployerBank <asp:DropDownList ID="ddlEmployerBank" runat="server" />
        txtEmpBankAcc <input type="text" id="txtEmpBankAcc" runat="server" />
        <input type="hidden" id="hfEmpBank" runat="server" />
        <input type="hidden" id="hfEBankMark" runat="server" />
        <input type="hidden" id="hdnSelectedBankAcc" runat="server" />
        txtClientCode <input type="text" id="txtClientCode" runat="server" />
        txtCorporateID <input type="text" id="txtCorporateID" runat="server" />
        txt7 <input type="text" id="txt7" runat="server" />
        txtTape <input type="text" id="txtTape" runat="server" />
        txtFRecord <input type="text" id="txtFRecord" runat="server" />
        txtSeqNo <input type="text" id="txtSeqNo" runat="server" />
        txtBranch <input type="text" id="txtBranch" runat="server" />
        txtReferenceNo <input type="text" id="txtReferenceNo" runat="server" />
        ddlErBank <asp:DropDownList ID="ddlErBank" runat="server" />
        txtOCBCDebit <input type="text" id="txtOCBCDebit" runat="server" />
        <input type="hidden" id="hfEmpBank2" runat="server" />
        <input type="hidden" id="hfEBankMark2" runat="server" />
        txtCompanyBankCode <input type="text" id="txtCompanyBankCode" runat="server" />
        txtDate2 <asp:TextBox ID="txtDate2" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtDate2" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        ddlState <asp:DropDownList ID="ddlState" runat="server" />
        txtPaymentIndicator <input type="text" id="txtPaymentIndicator" runat="server" />
        txtSequenceNumber <input type="text" id="txtSequenceNumber" runat="server" />
        <asp:CheckBox ID="chkIncludeVoluntary" runat="server" Text="chkIncludeVoluntary" />
        <asp:CheckBox ID="chkSendForTesting" runat="server" Text="chkSendForTesting" />
        <asp:CheckBox ID="chkSendForRegistration" runat="server" Text="chkSendForRegistration" />
        <asp:CheckBox ID="chkConfidentialIndicator" runat="server" Text="chkConfidentialIndicator" />
        <asp:CheckBox ID="chkPrintEPF" runat="server" Text="chkPrintEPF" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hdnDateNow" runat="server" />
        <input type="hidden" id="hdHHMMSS" runat="server" />
    </form>
</body>
</html>
