<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PTPTN.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.PTPTN" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>PTPTN</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompany" runat="server" ControlToValidate="ddlCompany" ErrorMessage="rfvCompany" />
        <asp:Label ID="labPTPTNCode" runat="server" />
        ddlPTPTNCode <asp:DropDownList ID="ddlPTPTNCode" runat="server" />
        <asp:RequiredFieldValidator ID="rfvPTPTN" runat="server" ControlToValidate="ddlPTPTNCode" ErrorMessage="rfvPTPTN" />
        <asp:Label ID="labFileSelection" runat="server" />
        <asp:RadioButton ID="rdoBtn2" runat="server" Text="rdoBtn2" />
        <table id="tblContent" runat="server"><tr><td></td></tr></table>
        txtTransferDate <asp:TextBox ID="txtTransferDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtTransferDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtReferenceNo <asp:TextBox ID="txtReferenceNo" runat="server" />
        txtBankBranch <asp:TextBox ID="txtBankBranch" runat="server" />
        txtCheqNo <asp:TextBox ID="txtCheqNo" runat="server" />
        txtChequeDate <asp:TextBox ID="txtChequeDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtChequeDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        txtChequeSentDate <asp:TextBox ID="txtChequeSentDate" runat="server" />
        <asp:CheckBox ID="chkSentToBankIslam" runat="server" Text="chkSentToBankIslam" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="txtChequeSentDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator3" />
        <div id="footerButton1" runat="server"></div>
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <div id="footerButton2" runat="server"></div>
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
