<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DepartmentMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.DepartmentMapping" MasterPageFile="~/MappingMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpMapping" runat="server">
    rdoSearchBy <asp:RadioButtonList ID="rdoSearchBy" runat="server" />
    txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
    <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
    <asp:Button ID="btnShowAll" runat="server" Text="btnShowAll" OnClick="btnShowAll_Click" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:GridView ID="gvCodeTable" runat="server" OnRowDataBound="gvCodeTable_RowDataBound" OnRowEditing="gvCodeTable_RowEditing" OnRowUpdating="gvCodeTable_RowUpdating" OnRowCancelingEdit="gvCodeTable_RowCancelingEdit" />
    <input type="hidden" id="hfCode" runat="server" />
</asp:Content>
