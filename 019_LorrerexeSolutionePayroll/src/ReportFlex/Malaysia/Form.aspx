<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Form.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.CP39Form" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CP39Form</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndIncomeTax" runat="server" />
        ddlCompanyAndIncomeTax <asp:DropDownList ID="ddlCompanyAndIncomeTax" runat="server" OnSelectedIndexChanged="ddlCompanyAndIncomeTax_SelectedIndexChanged" AutoPostBack="true" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndIncomeTax" runat="server" ControlToValidate="ddlCompanyAndIncomeTax" ErrorMessage="rfvCompanyAndIncomeTax" />
        txtChequeNo <asp:TextBox ID="txtChequeNo" runat="server" />
        txtChequeDate <asp:TextBox ID="txtChequeDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtChequeDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtBankBranch <asp:TextBox ID="txtBankBranch" runat="server" />
        txtForwardAdd1 <asp:TextBox ID="txtForwardAdd1" runat="server" />
        txtForwardAdd2 <asp:TextBox ID="txtForwardAdd2" runat="server" />
        txtForwardAdd3 <asp:TextBox ID="txtForwardAdd3" runat="server" />
        txtForwardAdd4 <asp:TextBox ID="txtForwardAdd4" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="dbo.EMPLOYEE.EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="EMP_NAME">EMP_NAME</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
