<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_CompanyEmployerBankSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_CompanyEmployerBankSetup" MasterPageFile="~/CompanySetup/CompanyMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:HiddenField ID="hfID" runat="server" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
    ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" DataTextField="COUNTRY" DataValueField="CountryCode" />
    ddlCompanyCode <asp:DropDownList ID="ddlCompanyCode" runat="server" DataTextField="Show" DataValueField="CompanyCode" />
    <asp:GridView ID="gvEmployerBank" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,ER_BANK_CODE">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtEmployerBankCode" runat="server" Text='<%# Eval("ER_BANK_CODE") %>' /><asp:TextBox ID="txtBankID" runat="server" Text='<%# Eval("BANK_ID") %>' /><asp:TextBox ID="txtBankBranch" runat="server" Text='<%# Eval("BANK_BRANCH") %>' /><asp:TextBox ID="txtAccountNo" runat="server" Text='<%# Eval("ACCOUNT_NO") %>' /><asp:TextBox ID="txtBankName" runat="server" Text='<%# Eval("BANK_NAME") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
</asp:Content>
