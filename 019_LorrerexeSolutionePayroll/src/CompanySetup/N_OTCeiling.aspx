<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OTCeiling.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.N_OTCeiling" MasterPageFile="~/CompanySetup/GlobalSettingPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpCompany" runat="server">
    <asp:UpdatePanel ID="up" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Button ID="btnLoadDropdown" runat="server" Text="btnLoadDropdown" OnClick="btnLoadDropdown_Click" />
    <asp:HiddenField ID="hfCodeAdd" runat="server" />
    <asp:HiddenField ID="hfNewSelectedValue" runat="server" />
    <asp:HiddenField ID="hfCodeType" runat="server" />
    <asp:HiddenField ID="hfID" runat="server" />
    ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" DataTextField="Code" DataValueField="Code" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
    ddlOTCelling <asp:DropDownList ID="ddlOTCelling" runat="server"><asp:ListItem Value="0" Text="NONE" /><asp:ListItem Value="1" Text="BASIC &amp; ALLW SUBJ OT" /><asp:ListItem Value="2" Text="BASIC &amp; EXCLUDE ALLOW SUBJ OT" /><asp:ListItem Value="3" Text="FIX RATE" /></asp:DropDownList>
    <asp:Label ID="lblOTCeiliingMin" runat="server" />
    txtOTCellingMin <asp:TextBox ID="txtOTCellingMin" runat="server" />
    txtOTCellingMax <asp:TextBox ID="txtOTCellingMax" runat="server" />
    <asp:Button ID="btnOTCeiling" runat="server" Text="btnOTCeiling" OnClick="btnOTCeiling_Click" />
    <div id="divUpdate" runat="server"></div>
    <table id="tblNew" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClientClick="return AddNew();" />
    <script type="text/javascript">function AddNew() { document.getElementById('<%= hfID.ClientID %>').value = ''; document.getElementById('<%= btnSave.ClientID %>').style.display = ''; document.getElementById('<%= btnCancel.ClientID %>').style.display = ''; return false; }</script>
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
    ddlCode <asp:DropDownList ID="ddlCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    ddlOTCeiling <asp:DropDownList ID="ddlOTCeiling" runat="server"><asp:ListItem Value="0" Text="NONE" /><asp:ListItem Value="1" Text="BASIC &amp; ALLW SUBJ OT" /><asp:ListItem Value="2" Text="BASIC &amp; EXCLUDE ALLOW SUBJ OT" /><asp:ListItem Value="3" Text="FIX RATE" /></asp:DropDownList>
    txtCeilingMin <asp:TextBox ID="txtCeilingMin" runat="server" />
    txtCeilingMax <asp:TextBox ID="txtCeilingMax" runat="server" />
    txtFixRate <asp:TextBox ID="txtFixRate" runat="server" />
    txtMaxBasicSalary <asp:TextBox ID="txtMaxBasicSalary" runat="server" />
    <table><tr id="trOtFormula" runat="server"><td></td></tr></table>
    ddlOTFormuala <asp:DropDownList ID="ddlOTFormuala" runat="server" />
    <asp:GridView ID="gvOTCeiling" runat="server" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" /><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
    <asp:HiddenField ID="hfCODE" runat="server" />
</asp:Content>
