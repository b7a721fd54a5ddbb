<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.CodeMapping" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:Label ID="Label1" runat="server" />
    DropDownList1 <asp:DropDownList ID="DropDownList1" runat="server" DataTextField="CODEDESC" DataValueField="ID" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:GridView ID="gvMapDetail" runat="server" />
    <div id="divChild1" runat="server"></div>
    <asp:Button ID="btnAddMapping" runat="server" Text="btnAddMapping" OnClick="btnAddMapping_Click" />
    <asp:Button ID="btnUpdateMapping" runat="server" Text="btnUpdateMapping" OnClick="btnUpdateMapping_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnDeleteMapping" runat="server" Text="btnDeleteMapping" OnClick="btnDeleteMapping_Click" />
    txtSearch <asp:TextBox ID="txtSearch" runat="server" />
    lstCode <asp:ListBox ID="lstCode" runat="server" />
</asp:Content>
