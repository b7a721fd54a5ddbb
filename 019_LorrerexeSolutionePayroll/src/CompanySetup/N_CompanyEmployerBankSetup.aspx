<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_CompanyEmployerBankSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_CompanyEmployerBankSetup" MasterPageFile="~/CompanySetup/CompanyMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:HiddenField ID="hfID" runat="server" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
    ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" />
    ddlCompanyCode <asp:DropDownList ID="ddlCompanyCode" runat="server" />
    <asp:GridView ID="gvEmployerBank" runat="server" DataKeyNames="ID,ER_BANK_CODE">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmployerBankCode" runat="server" /><asp:TextBox ID="txtBankID" runat="server" /><asp:TextBox ID="txtBankBranch" runat="server" /><asp:TextBox ID="txtAccountNo" runat="server" /><asp:TextBox ID="txtBankName" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
</asp:Content>
