<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EForm.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.EForm" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EForm</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        <asp:CheckBox ID="chkEFormReference" runat="server" Text="chkEFormReference" />
        <asp:CheckBox ID="chkA1" runat="server" Text="chkA1" />
        <asp:CheckBox ID="chkA2" runat="server" Text="chkA2" />
        <asp:CheckBox ID="chkA3" runat="server" Text="chkA3" />
        <asp:CheckBox ID="chkA4" runat="server" Text="chkA4" />
        <asp:CheckBox ID="chkA5" runat="server" Text="chkA5" />
        ddlReportLHDNM <asp:DropDownList ID="ddlReportLHDNM" runat="server">
            <asp:ListItem Value="Y">Y</asp:ListItem>
            <asp:ListItem Value="N">N</asp:ListItem>
        </asp:DropDownList>
        ddlFormEReferenceReport <asp:DropDownList ID="ddlFormEReferenceReport" runat="server" />
        <asp:CheckBox ID="chkLinkEmp" runat="server" Text="chkLinkEmp" />
        <asp:CheckBox ID="chkCheckListing" runat="server" Text="chkCheckListing" />
        <asp:CheckBox ID="chkBahagianB" runat="server" Text="chkBahagianB" />
        <asp:CheckBox ID="chkBahagianBExcluded" runat="server" Text="chkBahagianBExcluded" />
        <asp:CheckBox ID="chkPrepare" runat="server" Text="chkPrepare" />
        ddlSubmissionFormat <asp:DropDownList ID="ddlSubmissionFormat" runat="server" />
        <asp:CheckBox ID="chkTxtMajikan" runat="server" Text="chkTxtMajikan" />
        txtMajikanFileName <asp:TextBox ID="txtMajikanFileName" runat="server" />
        <asp:CheckBox ID="chkTxtPekerja" runat="server" Text="chkTxtPekerja" />
        txtPekerjaFileName <asp:TextBox ID="txtPekerjaFileName" runat="server" />
        <asp:CheckBox ID="chkIncludeVoluntary" runat="server" Text="chkIncludeVoluntary" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
