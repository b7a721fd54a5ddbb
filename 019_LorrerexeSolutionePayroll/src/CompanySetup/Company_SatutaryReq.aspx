<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.WebForm1" MasterPageFile="~/CompanySetup/CompanyMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:HiddenField ID="hfCpfAcc" runat="server" />
    <asp:Label ID="lblSuccessMsg" runat="server" />
    <asp:Label ID="lblErrMsg" runat="server" />
    ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" DataTextField="COUNTRY" DataValueField="CountryCode" OnSelectedIndexChanged="ddlCountry_SelectedIndexChanged" AutoPostBack="true" />
    ddlCompanyCode <asp:DropDownList ID="ddlCompanyCode" runat="server" DataTextField="Show" DataValueField="CompanyCode" OnSelectedIndexChanged="ddlCompanyCode_SelectedIndexChanged" AutoPostBack="true" />
    <table id="tblDStatutory" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnAutoPromtYes" runat="server" Text="btnAutoPromtYes" OnClick="btnAutoPromtYes_Click" />
    <asp:Button ID="btnAutoNo" runat="server" Text="btnAutoNo" OnClick="btnAutoNo_Click" />
</asp:Content>
