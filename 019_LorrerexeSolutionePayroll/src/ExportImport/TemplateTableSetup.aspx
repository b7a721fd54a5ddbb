<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TemplateTableSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.TemplateTableSetup" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    ddlTemplate <asp:DropDownList ID="ddlTemplate" runat="server" DataTextField="TABLE_NAME" DataValueField="TABLE_NAME" OnSelectedIndexChanged="ddlTemplate_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
    <asp:GridView ID="gvTHeader" runat="server" OnRowCreated="gvTHeader_RowCreated" OnPreRender="gvTHeader_PreRender" />
    <asp:CheckBox ID="chkSelectedtable" runat="server" Text="chkSelectedtable" />
    <asp:GridView ID="gvSelectedTable" runat="server" OnRowCreated="gvSelectedTable_RowCreated" OnPreRender="gvSelectedTable_PreRender" />
    txtLog <asp:TextBox ID="txtLog" runat="server" />
</asp:Content>
