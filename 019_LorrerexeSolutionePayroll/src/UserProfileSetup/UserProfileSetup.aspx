<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserProfileSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserProfileSetup.MenuProileSetup"  MasterPageFile="~/UserProfileSetup/UserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
        <asp:GridView ID="Grd" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="gvTabMenu" runat="server" /><asp:CheckBox ID="chkAdd" runat="server" /><asp:CheckBox ID="chkEdit" runat="server" /><asp:CheckBox ID="chkView" runat="server" /><asp:CheckBox ID="chkDelete" runat="server" /><asp:Label ID="lblOrderNo" runat="server" /><asp:Label ID="lblMenu" runat="server" /><asp:Label ID="lblParentID" runat="server" /><asp:Label ID="lblNodeID" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfChildGridView" runat="server" />
        <asp:Label ID="lblErrorGroupProfileSetup" runat="server" />
        <asp:Label ID="lblMsgGroupProfileSetup" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary2" runat="server" />
        ddlProfileName <asp:DropDownList ID="ddlProfileName" runat="server" OnSelectedIndexChanged="ddlProfileName_SelectedIndexChanged" AutoPostBack="true" />
        ddlGroup <asp:DropDownList ID="ddlGroup" runat="server" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnGroupProfileCancel" runat="server" Text="btnGroupProfileCancel" OnClick="btnGroupProfileCancel_Click" />
        <asp:CheckBox ID="chkAddAll" runat="server" Text="chkAddAll" OnCheckedChanged="chkAddAll_CheckedChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkEditAll" runat="server" Text="chkEditAll" OnCheckedChanged="chkEditAll_CheckedChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkViewAll" runat="server" Text="chkViewAll" OnCheckedChanged="chkViewAll_CheckedChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkDeleteAll" runat="server" Text="chkDeleteAll" OnCheckedChanged="chkDeleteAll_CheckedChanged" AutoPostBack="true" />
        <asp:GridView ID="GrdViewParent" runat="server" OnRowDataBound="GrdViewParent_RowDataBound">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="GrdViewChild" runat="server" /><asp:Label ID="lblNodeID" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField /><asp:BoundField /></Columns>
    </asp:GridView>
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnHidden" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:GridView ID="Grd2" runat="server" />
</asp:Content>
