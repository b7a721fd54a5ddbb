<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayGroupMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.PayGroupMapping" MasterPageFile="~/MappingMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpMapping" runat="server">
    <asp:UpdatePanel ID="updateLeave" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Label ID="Label1" runat="server" />
    ddlEmploymt <asp:DropDownList ID="ddlEmploymt" runat="server" OnSelectedIndexChanged="ddlEmploymt_SelectedIndexChanged" AutoPostBack="true" />
    <asp:GridView ID="gvCodeTable" runat="server" />
    <input type="hidden" id="hfCode" runat="server" />
</asp:Content>
