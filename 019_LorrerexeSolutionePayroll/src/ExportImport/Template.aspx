<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Template.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.Template" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:GridView ID="gvTHeader" runat="server" OnRowCommand="gvTHeader_RowCommand" OnSelectedIndexChanged="gvTHeader_SelectedIndexChanged" AutoGenerateColumns="false" DataKeyNames="THID,THTable" ShowFooter="true">
        <Columns>
            <asp:TemplateField HeaderText="chkSelect"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="THName">
                <ItemTemplate><asp:TextBox ID="txtTHName" runat="server" Text='<%# Eval("THNAME") %>' /> <asp:Button ID="Button1" runat="server" Text="Button1" CommandName="Select" /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTHName" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="THTable">
                <ItemTemplate><asp:Label ID="lblTableName" runat="server" Text='<%# Eval("THTABLE") %>' /> <asp:DropDownList ID="ddlTableName" runat="server" /></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="ddlTableName" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="IsDisabledFileExport">
                <ItemTemplate><asp:CheckBox ID="chkIsExportDisabled" runat="server" Checked='<%# Eval("IsDisabledFileExport").ToString() == "T" %>' /></ItemTemplate>
                <FooterTemplate><asp:CheckBox ID="chkIsExportDisabled" runat="server" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="divheader" runat="server"></div>
    <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    <asp:Button ID="btnAddTH" runat="server" Text="btnAddTH" OnClick="btnAddTH_Click" />
    <asp:Button ID="btnUpdateTHeader" runat="server" Text="btnUpdateTHeader" OnClick="btnUpdateTHeader_Click" />
    <asp:Button ID="btnCancelTH" runat="server" Text="btnCancelTH" />
    <asp:Button ID="btnDeleteTHeader" runat="server" Text="btnDeleteTHeader" OnClick="btnDeleteTHeader_Click" />
    <asp:Button ID="btnExportSql" runat="server" Text="btnExportSql" OnClick="btnExportSql_Click" />
    <asp:GridView ID="gvTDetail" runat="server" />
    <div id="divChild1" runat="server"></div>
    <asp:Button ID="btnAddTDetail" runat="server" Text="btnAddTDetail" OnClick="btnAddTDetail_Click" />
    <asp:Button ID="btnGenerateColumn" runat="server" Text="btnGenerateColumn" OnClick="btnGenerateColumn_Click" />
    <asp:Button ID="btnUpdateTDetail" runat="server" Text="btnUpdateTDetail" OnClick="btnUpdateTDetail_Click" />
    <asp:Button ID="btnCancelTD" runat="server" Text="btnCancelTD" />
    <asp:Button ID="btnDeleteTDetail" runat="server" Text="btnDeleteTDetail" OnClick="btnDeleteTDetail_Click" />
    <asp:GridView ID="gvTCondition" runat="server" />
    <div id="divChild2" runat="server"></div>
    <asp:Button ID="btnAddTCondition" runat="server" Text="btnAddTCondition" OnClick="btnAddTCondition_Click" />
    <asp:Button ID="btnUpdateTCondition" runat="server" Text="btnUpdateTCondition" OnClick="btnUpdateTCondition_Click" />
    <asp:Button ID="btnCancelTC" runat="server" Text="btnCancelTC" />
    <asp:Button ID="btnDeleteTCondition" runat="server" Text="btnDeleteTCondition" OnClick="btnDeleteTCondition_Click" />
    <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnDeleteTCondition" PopupControlID="pnlBlockUI" />
    <asp:Panel ID="pnlBlockUI" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:CheckBox ID="gchk" runat="server" Text="gchk" />
</asp:Content>
