<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EPFReturn.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.EPFReturn" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EPFReturn</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" OnSelectedIndexChanged="ddlCompanyAndEPF_SelectedIndexChanged" AutoPostBack="true" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="dbo.EMPLOYEE.EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="dbo.EMPLOYEE.EMP_NAME">EMP_NAME</asp:ListItem></asp:DropDownList>
        txtNoBorangA <asp:TextBox ID="txtNoBorangA" runat="server" />
        txtChequeNo <asp:TextBox ID="txtChequeNo" runat="server" />
        txtBankBranch <asp:TextBox ID="txtBankBranch" runat="server" />
        <asp:CheckBox ID="chkIncludeEPF" runat="server" Text="chkIncludeEPF" />
        <asp:CheckBox ID="chkPrintEPF" runat="server" Text="chkPrintEPF" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
