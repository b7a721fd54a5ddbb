<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WorkGroupMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.WorkGroupMapping" MasterPageFile="~/MappingMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpMapping" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Label ID="Label1" runat="server" />
    ddlEmploymt <asp:DropDownList ID="ddlEmploymt" runat="server" DataTextField="DESC_CODE" DataValueField="Code" OnSelectedIndexChanged="ddlEmploymt_SelectedIndexChanged" AutoPostBack="true" />
    <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvCodeTable_RowDataBound">
            <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="cbSelectAll" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" Checked='<%# Eval("checkbox") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="CODE"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("Code") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Desc" HeaderText="DESCRIPTION" />
            </Columns>
        </asp:GridView>
    <input type="hidden" id="hfCode" runat="server" />
</asp:Content>
