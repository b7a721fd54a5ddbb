<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="TrxParameters.ascx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.TrxParameters" %>
<asp:UpdatePanel ID="UpdatePanelMain" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Button ID="btnDepartment" runat="server" Text="btnDepartment" OnClick="btnDepartment_Click" />
<asp:Button ID="btnCostcentre" runat="server" Text="btnCostcentre" OnClick="btnCostcentre_Click" />
<asp:Button ID="btnCategory" runat="server" Text="btnCategory" OnClick="btnCategory_Click" />
<asp:Button ID="btnCompany" runat="server" Text="btnCompany" OnClick="btnCompany_Click" />
<asp:Panel ID="PanelMain" runat="server" />
<asp:MultiView ID="MultiView1" runat="server">
    <asp:View ID="ViewDEP" runat="server"></asp:View>
    <asp:View ID="ViewCST" runat="server"></asp:View>
    <asp:View ID="ViewCAT" runat="server"></asp:View>
    <asp:View ID="ViewCMP" runat="server"></asp:View>
</asp:MultiView>
<asp:Panel ID="PanelDEP" runat="server" />
<asp:GridView ID="GridDEP" runat="server" OnSorting="GridDEP_Sorting">
    <Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkItemDep" runat="server" AutoPostBack="true" OnCheckedChanged="chkItemDep_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
</asp:GridView>
<asp:Panel ID="PanelCST" runat="server" />
<asp:GridView ID="GridCST" runat="server" OnSorting="GridCST_Sorting">
    <Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkItemCst" runat="server" AutoPostBack="true" OnCheckedChanged="chkItemCst_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
</asp:GridView>
<asp:Panel ID="PanelCAT" runat="server" />
<asp:GridView ID="GridCAT" runat="server" OnSorting="GridCAT_Sorting">
    <Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkItemCat" runat="server" AutoPostBack="true" OnCheckedChanged="chkItemCat_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
</asp:GridView>
<asp:Panel ID="PanelCMP" runat="server" />
<asp:GridView ID="GridCMP" runat="server" OnSorting="GridCMP_Sorting">
    <Columns><asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkItemCmp" runat="server" AutoPostBack="true" OnCheckedChanged="chkItemCmp_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
</asp:GridView>
txtSearch <asp:TextBox ID="txtSearch" runat="server" />
<asp:Button ID="btnParamSearch" runat="server" Text="btnParamSearch" OnClick="btnParamSearch_Click" />
<asp:Button ID="btnReset" runat="server" Text="btnReset" />
<asp:Button ID="btnParamSave" runat="server" Text="btnParamSave" OnClick="btnParamSave_Click" />
<asp:Label ID="lblMsg" runat="server" />
<asp:HiddenField ID="fieldHidden" runat="server" />
