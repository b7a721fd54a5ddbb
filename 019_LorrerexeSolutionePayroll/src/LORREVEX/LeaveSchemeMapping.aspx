<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveSchemeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.LeaveSchemeMapping" MasterPageFile="~/MappingMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpMapping" runat="server">
    <asp:UpdatePanel ID="updateLeave" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:Label ID="Label1" runat="server" />
    ddlEmploymt <asp:DropDownList ID="ddlEmploymt" runat="server" DataTextField="DESC_CODE" DataValueField="Code" OnSelectedIndexChanged="ddlEmploymt_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="Label2" runat="server" />
    ddlWorkGroup <asp:DropDownList ID="ddlWorkGroup" runat="server" DataTextField="DESC_CODE" DataValueField="Code" OnSelectedIndexChanged="ddlWorkGroup_SelectedIndexChanged" AutoPostBack="true" />
    <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false">
            <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="cbSelectAll" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" Checked='<%# Eval("checkbox") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="CODE"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("Code") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Desc" HeaderText="DESCRIPTION" />
            </Columns>
        </asp:GridView>
    <input type="hidden" id="hfCode" runat="server" />
</asp:Content>
