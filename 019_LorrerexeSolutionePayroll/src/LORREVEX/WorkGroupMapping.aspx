<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WorkGroupMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.WorkGroupMapping" MasterPageFile="~/MappingMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpMapping" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Label ID="Label1" runat="server" />
    ddlEmploymt <asp:DropDownList ID="ddlEmploymt" runat="server" OnSelectedIndexChanged="ddlEmploymt_SelectedIndexChanged" AutoPostBack="true" />
    <asp:GridView ID="gvCodeTable" runat="server" OnRowDataBound="gvCodeTable_RowDataBound" />
    <input type="hidden" id="hfCode" runat="server" />
</asp:Content>
