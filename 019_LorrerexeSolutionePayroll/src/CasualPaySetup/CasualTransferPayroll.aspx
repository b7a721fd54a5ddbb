<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CasualTransferPayroll.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CasualPaySetup.CasualTransferPayroll" MasterPageFile="~/CasualPaySetup/CasualMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HiddenField ID="hfSelectQuery" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Button ID="btnProcess" runat="server" Text="btnProcess" />
    <asp:Label ID="lblCompanySelect" runat="server" />
    <asp:Label ID="lblQuerySelect" runat="server" />
    <asp:Label ID="lblPeriod" runat="server" />
    <asp:Label ID="lblCycle" runat="server" />
    <asp:RadioButton ID="rdoTransferFullTime" runat="server" Text="rdoTransferFullTime" />
    <asp:Label ID="lblFullTimeDB" runat="server" />
    <asp:Label ID="lblAllowanceCode" runat="server" />
    txtMessage <asp:TextBox ID="txtMessage" runat="server" />
    <asp:Button ID="btnTransfer" runat="server" Text="btnTransfer" OnClick="btnTransfer_Click" />
</asp:Content>
