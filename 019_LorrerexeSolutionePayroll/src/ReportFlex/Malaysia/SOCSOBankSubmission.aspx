<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SOCSOBankSubmission.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.SOCSOBankSubmission" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SOCSOBankSubmission</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        ddlBank <cdd:ePayrollDropDown ID="ddlBank" runat="server" DataTextField="DESC" DataValueField="CODE" OnSelectedIndexChanged="ddlBank_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="labDate1" runat="server" />
        txtDate1 <asp:TextBox ID="txtDate1" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtDate1" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        <asp:Label ID="lblEmpBank" runat="server" />
        ddlEmployerBank <asp:DropDownList ID="ddlEmployerBank" runat="server" />
        txtEmpBankAcc <input type="text" id="txtEmpBankAcc" runat="server" />
        <input type="hidden" id="hfEmpBank" runat="server" />
        <input type="hidden" id="hfEBankMark" runat="server" />
        <asp:Label ID="labText1" runat="server" />
        txtText1 <input type="text" id="txtText1" runat="server" />
        txtText1a <input type="text" id="txtText1a" runat="server" />
        <asp:Label ID="labText2" runat="server" />
        txtText2 <input type="text" id="txtText2" runat="server" />
        txtText2a <input type="text" id="txtText2a" runat="server" />
        txtText2b <input type="text" id="txtText2b" runat="server" />
        <asp:Label ID="labText3" runat="server" />
        txtText3 <input type="text" id="txtText3" runat="server" />
        <asp:Label ID="labText6" runat="server" />
        <asp:Label ID="labText4" runat="server" />
        txtText4 <input type="text" id="txtText4" runat="server" />
        <asp:Label ID="labText5" runat="server" />
        txtText5 <input type="text" id="txtText5" runat="server" />
        <asp:Label ID="labText7" runat="server" />
        ddlErBank <asp:DropDownList ID="ddlErBank" runat="server" />
        txtOCBCDebit <input type="text" id="txtOCBCDebit" runat="server" />
        <input type="hidden" id="hfEmpBank2" runat="server" />
        <input type="hidden" id="hfEBankMark2" runat="server" />
        <asp:Label ID="labDate2" runat="server" />
        txtDate2 <asp:TextBox ID="txtDate2" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtDate2" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        ddlState <asp:DropDownList ID="ddlState" runat="server" />
        <asp:CheckBox ID="chkSendForTesting" runat="server" Text="chkSendForTesting" />
        <asp:CheckBox ID="chkConfidentialIndicator" runat="server" Text="chkConfidentialIndicator" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hdnDateNow" runat="server" />
    </form>
</body>
</html>
