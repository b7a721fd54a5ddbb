<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.CodeMapping" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:Label ID="Label1" runat="server" />
    DropDownList1 <asp:DropDownList ID="DropDownList1" runat="server" DataTextField="CODEDESC" DataValueField="ID" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:GridView ID="gvMapDetail" runat="server" AutoGenerateColumns="false" DataKeyNames="MID" ShowFooter="true">
        <Columns>
            <asp:TemplateField>
                <HeaderTemplate><asp:CheckBox ID="chkSelect" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelect_CheckedChanged" /></HeaderTemplate>
                <ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="TS Value">
                <ItemTemplate><asp:TextBox ID="txtFirstValue" runat="server" Text='<%# Eval("FIRSTVALUE") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtFirstValue" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="External Value">
                <ItemTemplate><asp:TextBox ID="txtSecondValue" runat="server" Text='<%# Eval("SECONDVALUE") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtSecondValue" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Custom 1">
                <ItemTemplate><asp:TextBox ID="txtCustomField1" runat="server" /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtCustomField1" runat="server" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="divChild1" runat="server"></div>
    <asp:Button ID="btnAddMapping" runat="server" Text="btnAddMapping" OnClick="btnAddMapping_Click" />
    <asp:Button ID="btnUpdateMapping" runat="server" Text="btnUpdateMapping" OnClick="btnUpdateMapping_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnDeleteMapping" runat="server" Text="btnDeleteMapping" OnClick="btnDeleteMapping_Click" />
    txtSearch <asp:TextBox ID="txtSearch" runat="server" />
    lstCode <asp:ListBox ID="lstCode" runat="server" />
</asp:Content>
