<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Scheduler.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.Scheduler" MasterPageFile="~/ExportImport/ExportImportMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEI" runat="server">
    <asp:GridView ID="gvPHeader" runat="server" OnSelectedIndexChanged="gvPHeader_SelectedIndexChanged" OnRowCommand="gvPHeader_RowCommand" AutoGenerateColumns="false" DataKeyNames="PHID" ShowFooter="true">
        <Columns>
            <asp:TemplateField HeaderText="chkSelect"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="PHName">
                <ItemTemplate><asp:TextBox ID="txtPHName" runat="server" Text='<%# Eval("PHNAME") %>' /> <asp:Button ID="Button1" runat="server" Text="Button1" CommandName="Select" /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtPHName" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="PHFileName">
                <ItemTemplate><asp:TextBox ID="txtPHFileName" runat="server" Text='<%# Eval("PHFILENAME") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtPHFileName" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="PLogic">
                <ItemTemplate><asp:DropDownList ID="ddlPLogic" runat="server" DataSource='<%# LoadPLogic() %>' DataTextField="PLNAME" DataValueField="PLID" SelectedValue='<%# Eval("PLID").ToString() %>' /></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="ddlPLogic" runat="server" DataSource='<%# LoadPLogic() %>' DataTextField="PLNAME" DataValueField="PLID" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="PHRun">
                <ItemTemplate><asp:CheckBox ID="chkPHRun" runat="server" Checked='<%# Eval("PHRUN") is bool && (bool)Eval("PHRUN") %>' /></ItemTemplate>
                <FooterTemplate><asp:CheckBox ID="chkPHRun" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="PHAutomated">
                <ItemTemplate><asp:CheckBox ID="chkPHAutomated" runat="server" Checked='<%# Eval("PHAUTOMATED") is bool && (bool)Eval("PHAUTOMATED") %>' /></ItemTemplate>
                <FooterTemplate><asp:CheckBox ID="chkPHAutomated" runat="server" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Button ID="btnAddPH" runat="server" Text="btnAddPH" OnClick="btnAddPH_Click" />
    <asp:Button ID="btnUpdatePH" runat="server" Text="btnUpdatePH" OnClick="btnUpdatePH_Click" />
    <asp:Button ID="btnCancelPH" runat="server" Text="btnCancelPH" />
    <asp:Button ID="btnDeletePH" runat="server" Text="btnDeletePH" OnClick="btnDeletePH_Click" />
    <asp:GridView ID="gvPdetail" runat="server" AutoGenerateColumns="false" DataKeyNames="PDID" ShowFooter="true">
        <Columns>
            <asp:TemplateField HeaderText="chkSelect"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="TCondition">
                <ItemTemplate><asp:DropDownList ID="ddlTCondition" runat="server" DataSource='<%# LoadCondition() %>' DataTextField="TCName" DataValueField="TCID" SelectedValue='<%# Eval("TCID").ToString() %>' /></ItemTemplate>
                <FooterTemplate><asp:DropDownList ID="ddlTCondition" runat="server" DataSource='<%# LoadCondition() %>' DataTextField="TCName" DataValueField="TCID" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="PDExternalTableName">
                <ItemTemplate><asp:TextBox ID="txtPDExternalTableName" runat="server" Text='<%# Eval("PDExternalTableName") %>' /></ItemTemplate>
                <FooterTemplate><asp:TextBox ID="txtPDExternalTableName" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="PDRun">
                <ItemTemplate><asp:CheckBox ID="chkPDRun" runat="server" Checked='<%# Eval("PDRUN") is bool && (bool)Eval("PDRUN") %>' /></ItemTemplate>
                <FooterTemplate><asp:CheckBox ID="chkPDRun" runat="server" /></FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="PDAutomated">
                <ItemTemplate><asp:CheckBox ID="chkPDAutomated" runat="server" Checked='<%# Eval("PDAUTOMATED") is bool && (bool)Eval("PDAUTOMATED") %>' /></ItemTemplate>
                <FooterTemplate><asp:CheckBox ID="chkPDAutomated" runat="server" /></FooterTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="divFooter" runat="server"></div>
    <asp:Button ID="btnAddPD" runat="server" Text="btnAddPD" OnClick="btnAddPD_Click" />
    <asp:Button ID="btnUpdatePD" runat="server" Text="btnUpdatePD" OnClick="btnUpdatePD_Click" />
    <asp:Button ID="btnCancelPD" runat="server" Text="btnCancelPD" />
    <asp:Button ID="btnDeletePD" runat="server" Text="btnDeletePD" OnClick="btnDeletePD_Click" />
</asp:Content>
