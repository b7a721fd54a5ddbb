<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_RDCeiling.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_RDCeiling" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:UpdatePanel ID="up" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Button ID="btnLoadDropdown" runat="server" Text="btnLoadDropdown" OnClick="btnLoadDropdown_Click" />
    <asp:HiddenField ID="hfCodeAdd" runat="server" />
    <asp:HiddenField ID="hfNewSelectedValue" runat="server" />
    <asp:HiddenField ID="hfCodeType" runat="server" />
    <asp:HiddenField ID="hfID" runat="server" />
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" DataTextField="Code" DataValueField="Code" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    ddlRDCelling <asp:DropDownList ID="ddlRDCelling" runat="server" />
    <asp:Label ID="lblRDCeiliingMin" runat="server" />
    txtRDCellingMin <asp:TextBox ID="txtRDCellingMin" runat="server" />
    txtRDCellingMax <asp:TextBox ID="txtRDCellingMax" runat="server" />
    <asp:Button ID="btnRestDayCeiling" runat="server" Text="btnRestDayCeiling" OnClick="btnRestDayCeiling_Click" />
    <div id="divUpdate" runat="server"></div>
    <table id="tblNew" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
    ddlCode <asp:DropDownList ID="ddlCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlRDCeilingFormula <asp:DropDownList ID="ddlRDCeilingFormula" runat="server" />
    txtCeilingMin <asp:TextBox ID="txtCeilingMin" runat="server" />
    txtCeilingMax <asp:TextBox ID="txtCeilingMax" runat="server" />
    txtFixRate <asp:TextBox ID="txtFixRate" runat="server" />
    txtMaxBasicSalary <asp:TextBox ID="txtMaxBasicSalary" runat="server" />
    <asp:GridView ID="gvRDCeiling" runat="server" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" /><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:HiddenField ID="hfCODE" runat="server" />
</asp:Content>
