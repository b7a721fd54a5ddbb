<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SocsoDiskReturn.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.SocsoDiskReturn" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SocsoDiskReturn</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        <asp:Label ID="labGenerateType" runat="server" />
        rdoOptionList <asp:RadioButtonList ID="rdoOptionList" runat="server"><asp:ListItem Value="SO">SOCSO</asp:ListItem><asp:ListItem Value="SE">SOCSO + EIS</asp:ListItem></asp:RadioButtonList>
        txtChequeNo <asp:TextBox ID="txtChequeNo" runat="server" />
        txtBankBranch <asp:TextBox ID="txtBankBranch" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
