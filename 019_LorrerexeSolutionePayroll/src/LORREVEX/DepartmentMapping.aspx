<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DepartmentMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.DepartmentMapping" MasterPageFile="~/MappingMaster.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpMapping" runat="server">
    rdoSearchBy <asp:RadioButtonList ID="rdoSearchBy" runat="server"><asp:ListItem Value="C">C</asp:ListItem><asp:ListItem Value="D">D</asp:ListItem></asp:RadioButtonList>
    txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
    <asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
    <asp:Button ID="btnShowAll" runat="server" Text="btnShowAll" OnClick="btnShowAll_Click" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvCodeTable_RowDataBound" OnRowEditing="gvCodeTable_RowEditing" OnRowUpdating="gvCodeTable_RowUpdating" OnRowCancelingEdit="gvCodeTable_RowCancelingEdit">
        <Columns>
        <asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbSelectAll_item" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:CommandField ShowEditButton="true" ButtonType="Button" />
        <asp:TemplateField HeaderText="CODE"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="DESC" HeaderText="DESCRIPTION" ReadOnly="true" />
        <asp:TemplateField HeaderText="COST CENTER"><ItemTemplate><%# Eval("MAP_CODE2") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlCostCenter" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" /><asp:HiddenField ID="hfCostCenter" runat="server" Value='<%# Eval("MAP_CODE2") %>' /></EditItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="DIVISION"><ItemTemplate><%# Eval("MAP_CODE3") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlDivision" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" /><asp:HiddenField ID="hfDivision" runat="server" Value='<%# Eval("MAP_CODE3") %>' /></EditItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="SECTION"><ItemTemplate><%# Eval("MAP_CODE4") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlSection" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" /><asp:HiddenField ID="hfSection" runat="server" Value='<%# Eval("MAP_CODE4") %>' /></EditItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <input type="hidden" id="hfCode" runat="server" />
</asp:Content>
