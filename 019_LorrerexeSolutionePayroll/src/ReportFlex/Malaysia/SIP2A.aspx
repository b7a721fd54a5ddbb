<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SIP2A.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.SIP2A" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SIP2A</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompany" runat="server" ControlToValidate="ddlCompany" ErrorMessage="rfvCompany" />
        <asp:Label ID="labForm" runat="server" />
        ddlSIP <asp:DropDownList ID="ddlSIP" runat="server"><asp:ListItem Value="1">SIP2</asp:ListItem><asp:ListItem Value="2">SIP2A</asp:ListItem></asp:DropDownList>
        <asp:RequiredFieldValidator ID="rfvSIP" runat="server" ControlToValidate="ddlSIP" ErrorMessage="rfvSIP" />
        <asp:Label ID="labQuery" runat="server" />
        <asp:Panel ID="pnlOption" runat="server" />
        rdoList <asp:RadioButtonList ID="rdoList" runat="server"><asp:ListItem Value="N" Selected="True">N</asp:ListItem><asp:ListItem Value="A">A</asp:ListItem></asp:RadioButtonList>
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
