<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ZAKATFormSubmission.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.ZAKATFormSubmission" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ZAKATFormSubmission</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="labZakatAccount" runat="server" />
        ddlZakatAccount <asp:DropDownList ID="ddlZakatAccount" runat="server" />
        <asp:RequiredFieldValidator ID="rfvZakatAccount" runat="server" ControlToValidate="ddlZakatAccount" ErrorMessage="rfvZakatAccount" />
        <asp:Label ID="labZakatBranch" runat="server" />
        ddlZakatBranch <asp:DropDownList ID="ddlZakatBranch" runat="server" />
        <asp:RequiredFieldValidator ID="rfvZakatBranch" runat="server" ControlToValidate="ddlZakatBranch" ErrorMessage="rfvZakatBranch" />
        <asp:Label ID="labZakatCode" runat="server" />
        ddlZakatCode <asp:DropDownList ID="ddlZakatCode" runat="server" DataTextField="DESC" DataValueField="ALLOW_CODE" />
        <asp:Label ID="labChequeNo" runat="server" />
        txtChequeNo <input type="text" id="txtChequeNo" runat="server" />
        <asp:Label ID="labBankName" runat="server" />
        txtBankName <input type="text" id="txtBankName" runat="server" />
        <asp:Label ID="labPrintDate" runat="server" />
        txtPrintDate <asp:TextBox ID="txtPrintDate" runat="server" />
        <asp:Label ID="labBranchName" runat="server" />
        txtBranchName <input type="text" id="txtBranchName" runat="server" />
        <asp:Label ID="labBranchAddrs1" runat="server" />
        txtBranchAddrs1 <input type="text" id="txtBranchAddrs1" runat="server" />
        <asp:Label ID="labBranchAddrs2" runat="server" />
        txtBranchAddrs2 <input type="text" id="txtBranchAddrs2" runat="server" />
        <asp:Label ID="labSortBy" runat="server" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
