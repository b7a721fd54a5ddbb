<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Scheduler.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.Scheduler" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:GridView ID="gvPHeader" runat="server" OnSelectedIndexChanged="gvPHeader_SelectedIndexChanged" OnRowCommand="gvPHeader_RowCommand" AutoPostBack="true" />
    <asp:Button ID="btnAddPH" runat="server" Text="btnAddPH" OnClick="btnAddPH_Click" />
    <asp:Button ID="btnUpdatePH" runat="server" Text="btnUpdatePH" OnClick="btnUpdatePH_Click" />
    <asp:Button ID="btnCancelPH" runat="server" Text="btnCancelPH" />
    <asp:Button ID="btnDeletePH" runat="server" Text="btnDeletePH" OnClick="btnDeletePH_Click" />
    <asp:GridView ID="gvPdetail" runat="server" />
    <div id="divFooter" runat="server"></div>
    <asp:Button ID="btnAddPD" runat="server" Text="btnAddPD" OnClick="btnAddPD_Click" />
    <asp:Button ID="btnUpdatePD" runat="server" Text="btnUpdatePD" OnClick="btnUpdatePD_Click" />
    <asp:Button ID="btnCancelPD" runat="server" Text="btnCancelPD" />
    <asp:Button ID="btnDeletePD" runat="server" Text="btnDeletePD" OnClick="btnDeletePD_Click" />
</asp:Content>
