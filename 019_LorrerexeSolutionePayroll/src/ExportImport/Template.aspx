<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Template.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.Template" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:GridView ID="gvTHeader" runat="server" OnRowCommand="gvTHeader_RowCommand" OnSelectedIndexChanged="gvTHeader_SelectedIndexChanged" AutoGenerateColumns="false" DataKeyNames="THID,THTable" ShowFooter="true">
        <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkSelect" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelect_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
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
    <asp:Button ID="btnCancelTH" runat="server" Text="btnCancelTH" OnClick="btnCancel_Click" />
    <asp:Button ID="btnDeleteTHeader" runat="server" Text="btnDeleteTHeader" OnClick="btnDeleteTHeader_Click" />
    <asp:Button ID="btnExportSql" runat="server" Text="btnExportSql" OnClick="btnExportSql_Click" />
    <asp:GridView ID="gvTDetail" runat="server" AutoGenerateColumns="false" DataKeyNames="TDID" ShowFooter="true">
        <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkSelect" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelect_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="TDTableName">
                <ItemTemplate><asp:DropDownList ID="ddlTDTableName" runat="server" DataSource='<%# LoadTable() %>' DataTextField="import_name" DataValueField="table_name" SelectedValue='<%# Eval("TDTableName").ToString().Trim() %>' OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" /></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="ddlTDTableName" runat="server" DataSource='<%# LoadTable() %>' DataTextField="import_name" DataValueField="table_name" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="TDColumnName">
                <ItemTemplate><asp:Label ID="lblColumnName" runat="server" Text='<%# Eval("TDColumnName").ToString().Trim() %>' Visible="false" /><asp:DropDownList ID="ddlTDColumnName" runat="server" DataSource='<%# LoadColumn(Eval("TDTableName").ToString().Trim()) %>' DataTextField="codeshow" DataValueField="column_name" OnSelectedIndexChanged="ddlTDColumnName_SelectedIndexChanged" AutoPostBack="true" /></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="ddlTDColumnName" runat="server" DataTextField="codeshow" DataValueField="column_name" OnSelectedIndexChanged="ddlTDColumnName_SelectedIndexChanged" AutoPostBack="true" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="TDColumnType">
                <ItemTemplate><asp:TextBox ID="txtTDColumnType" runat="server" Text='<%# Eval("TDColumnType") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTDColumnType" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="TDMappingType">
                <ItemTemplate><asp:DropDownList ID="ddlMapping" runat="server" DataSource='<%# LoadCategory(Eval("TDTableName").ToString().Trim(), Eval("TDColumnName").ToString().Trim()) %>' DataTextField="CodeDesc" DataValueField="ID" SelectedValue='<%# Eval("TDMappingType").ToString().Trim() == "" ? "0" : Eval("TDMappingType").ToString().Trim() %>' /></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="ddlMapping" runat="server" DataTextField="CodeDesc" DataValueField="ID" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="TDFormat">
                <ItemTemplate><asp:TextBox ID="txtTDFormat" runat="server" Text='<%# Eval("TDFormat") %>' /><asp:DropDownList ID="dllDateFormat" runat="server" Visible="false"><asp:ListItem Value="" /><asp:ListItem Value="dd-MM-yyyy" /><asp:ListItem Value="MM-dd-yyyy" /><asp:ListItem Value="yyyy-MM-dd" /></asp:DropDownList></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTDFormat" runat="server" /><asp:DropDownList ID="dllDateFormat" runat="server" Visible="false"><asp:ListItem Value="" /><asp:ListItem Value="dd-MM-yyyy" /><asp:ListItem Value="MM-dd-yyyy" /><asp:ListItem Value="yyyy-MM-dd" /></asp:DropDownList></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="TDFormula">
                <ItemTemplate><asp:TextBox ID="txtTDFormula" runat="server" Text='<%# Eval("TDFormula") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTDFormula" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="TDLength">
                <ItemTemplate><asp:TextBox ID="txtTDLength" runat="server" Text='<%# Eval("TDLength") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTDLength" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="TDExternalColumnName">
                <ItemTemplate><asp:TextBox ID="txtTDExternalColumnName" runat="server" Text='<%# Eval("TDExternalColumnName") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTDExternalColumnName" runat="server" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="divChild1" runat="server"></div>
    <asp:Button ID="btnAddTDetail" runat="server" Text="btnAddTDetail" OnClick="btnAddTDetail_Click" />
    <asp:Button ID="btnGenerateColumn" runat="server" Text="btnGenerateColumn" OnClick="btnGenerateColumn_Click" />
    <asp:Button ID="btnUpdateTDetail" runat="server" Text="btnUpdateTDetail" OnClick="btnUpdateTDetail_Click" />
    <asp:Button ID="btnCancelTD" runat="server" Text="btnCancelTD" OnClick="Button4_Click" />
    <asp:Button ID="btnDeleteTDetail" runat="server" Text="btnDeleteTDetail" OnClick="btnDeleteTDetail_Click" />
    <asp:GridView ID="gvTCondition" runat="server" AutoGenerateColumns="false" DataKeyNames="TCID" ShowFooter="true">
        <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkSelect" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelect_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="TCName">
                <ItemTemplate><asp:TextBox ID="txtTCName" runat="server" Text='<%# Eval("TCName") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtTCName" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Condition">
                <ItemTemplate><asp:TextBox ID="txtCondition" runat="server" Text='<%# Eval("Condition") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtCondition" runat="server" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="divChild2" runat="server"></div>
    <asp:Button ID="btnAddTCondition" runat="server" Text="btnAddTCondition" OnClick="btnAddTCondition_Click" />
    <asp:Button ID="btnUpdateTCondition" runat="server" Text="btnUpdateTCondition" OnClick="btnUpdateTCondition_Click" />
    <asp:Button ID="btnCancelTC" runat="server" Text="btnCancelTC" OnClick="Button5_Click" />
    <asp:Button ID="btnDeleteTCondition" runat="server" Text="btnDeleteTCondition" OnClick="btnDeleteTCondition_Click" />
    <asp:Button ID="btnFakeBlockUI" runat="server" Text="" Style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
    <asp:Panel ID="pnlBlockUI" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:CheckBox ID="gchk" runat="server" Text="gchk" />
</asp:Content>
