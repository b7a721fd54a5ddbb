<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TabungHaji.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.TabungHaji" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>TabungHaji</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompany" runat="server" ControlToValidate="ddlCompany" ErrorMessage="rfvCompany" />
        txtCheqNo <asp:TextBox ID="txtCheqNo" runat="server" />
        ddlTabungHjiCode <asp:DropDownList ID="ddlTabungHjiCode" runat="server" />
        txtBankName <asp:TextBox ID="txtBankName" runat="server" />
        txtCompanyName <asp:TextBox ID="txtCompanyName" runat="server" />
        <asp:CheckBox ID="chkExportToDiskette" runat="server" Text="chkExportToDiskette" />
        txtAddress1 <asp:TextBox ID="txtAddress1" runat="server" />
        txtAddress2 <asp:TextBox ID="txtAddress2" runat="server" />
        txtAddress3 <asp:TextBox ID="txtAddress3" runat="server" />
        txtAddress4 <asp:TextBox ID="txtAddress4" runat="server" />
        txtAddress5 <asp:TextBox ID="txtAddress5" runat="server" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
