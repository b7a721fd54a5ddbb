<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TTPaymentReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.TTPaymentReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>TTPaymentReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="gpSettlementBankName" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="lblSBankName" runat="server" />
        ddlSBankName <asp:DropDownList ID="ddlSBankName" runat="server" DataTextField="List" DataValueField="List" />
        <asp:Panel ID="gbPayCycle" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <asp:CheckBox ID="AllBankPayment" runat="server" Text="AllBankPayment" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
    </form>
</body>
</html>
