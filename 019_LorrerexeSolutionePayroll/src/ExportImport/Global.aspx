<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Global.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.Global" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:GridView ID="gvGlobal" runat="server" AutoGenerateColumns="false" DataKeyNames="PGID" ShowFooter="true">
        <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkSelect" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelect_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PGName"><ItemTemplate><asp:TextBox ID="txtPGName" runat="server" Text='<%# Eval("PGNAME") %>' /></ItemTemplate><FooterTemplate><asp:TextBox ID="txtPGName" runat="server" /></FooterTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PGValue"><ItemTemplate><asp:TextBox ID="txtPGValue" runat="server" Text='<%# Eval("PGVALUE") %>' /></ItemTemplate><FooterTemplate><asp:TextBox ID="txtPGValue" runat="server" /></FooterTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="divChild1" runat="server"></div>
    <asp:Button ID="btnAdd" runat="server" Text="btnAdd" />
    <asp:Button ID="btnUpdateGlobal" runat="server" Text="btnUpdateGlobal" OnClick="btnUpdateGlobal_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnDeleteGlobal" runat="server" Text="btnDeleteGlobal" OnClick="btnDeleteGlobal_Click" />
</asp:Content>
