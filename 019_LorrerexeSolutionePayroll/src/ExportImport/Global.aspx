<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Global.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.Global" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:GridView ID="gvGlobal" runat="server" />
    <div id="divChild1" runat="server"></div>
    <asp:Button ID="btnAdd" runat="server" Text="btnAdd" />
    <asp:Button ID="btnUpdateGlobal" runat="server" Text="btnUpdateGlobal" OnClick="btnUpdateGlobal_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnDeleteGlobal" runat="server" Text="btnDeleteGlobal" OnClick="btnDeleteGlobal_Click" />
</asp:Content>
