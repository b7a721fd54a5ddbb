<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_CompanyEmployerBankSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_CompanyEmployerBankSetup" MasterPageFile="~/CompanySetup/CompanyMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:HiddenField ID="hfID" runat="server" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
    ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" />
    ddlCompanyCode <asp:DropDownList ID="ddlCompanyCode" runat="server" />
    <asp:GridView ID="gvEmployerBank" runat="server" />
</asp:Content>
