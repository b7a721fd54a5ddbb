<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EPFDiskette.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.EPFDiskette" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EPFDiskette</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        <asp:HiddenField ID="hdfCustomizeCompany" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" OnSelectedIndexChanged="ddlCompanyAndEPF_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblErr" runat="server" />
        ddlMedia <asp:DropDownList ID="ddlMedia" runat="server"><asp:ListItem Value="DSK">DSK</asp:ListItem><asp:ListItem Value="DSB">DSB</asp:ListItem></asp:DropDownList>
        txtBorangA <asp:TextBox ID="txtBorangA" runat="server" />
        txtChequeNo <asp:TextBox ID="txtChequeNo" runat="server" />
        txtBank <asp:TextBox ID="txtBank" runat="server" />
        <asp:CheckBox ID="chkIncludeEPF" runat="server" Text="chkIncludeEPF" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
