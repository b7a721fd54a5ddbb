<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserProfileSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserProfileSetup.MenuProileSetup"  MasterPageFile="~/UserProfileSetup/UserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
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
        <asp:GridView ID="GrdViewParent" runat="server" AutoGenerateColumns="false" DataKeyNames="PARENT_ID" OnRowDataBound="GrdViewParent_RowDataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblMenu" runat="server" Text='<%# Eval("WORD") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblNodeID" runat="server" Text='<%# Eval("NODE_ID") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="ORDER_NO" />
                <asp:TemplateField><ItemTemplate>
                    <asp:GridView ID="GrdViewChild" runat="server" AutoGenerateColumns="false" OnRowDataBound="GrdViewChild_RowDataBound">
                        <Columns>
                            <asp:TemplateField><ItemTemplate><asp:Label ID="lblOrderNo" runat="server" Text='<%# Eval("ORDER_NO") %>' /></ItemTemplate></asp:TemplateField>
                            <asp:TemplateField><ItemTemplate><asp:Label ID="lblParentID" runat="server" Text='<%# Eval("PARENT_ID") %>' /></ItemTemplate></asp:TemplateField>
                            <asp:TemplateField><ItemTemplate><asp:Label ID="lblNodeID" runat="server" Text='<%# Eval("NODE_ID") %>' /></ItemTemplate></asp:TemplateField>
                            <asp:TemplateField><ItemTemplate><asp:Label ID="lblMenu" runat="server" Text='<%# Eval("WORD") %>' />
                                <asp:GridView ID="gvTabMenu" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvTabMenu_RowDataBound">
                                    <Columns>
                                        <asp:TemplateField><ItemTemplate><asp:Label ID="lblNodeID" runat="server" Text='<%# Eval("NODEID") %>' /></ItemTemplate></asp:TemplateField>
                                        <asp:TemplateField><ItemTemplate><asp:Label ID="lblMenu" runat="server" Text='<%# Eval("NAME") %>' /></ItemTemplate></asp:TemplateField>
                                        <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkAdd" runat="server" /></ItemTemplate></asp:TemplateField>
                                        <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkEdit" runat="server" /></ItemTemplate></asp:TemplateField>
                                        <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkView" runat="server" /></ItemTemplate></asp:TemplateField>
                                        <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkDelete" runat="server" /></ItemTemplate></asp:TemplateField>
                                        <asp:TemplateField><ItemTemplate><asp:Label ID="lblParentID" runat="server" Text='<%# Eval("PARENT_ID") %>' /></ItemTemplate></asp:TemplateField>
                                    </Columns>
                                </asp:GridView>
                            </ItemTemplate></asp:TemplateField>
                            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkAdd" runat="server" /></ItemTemplate></asp:TemplateField>
                            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkEdit" runat="server" /></ItemTemplate></asp:TemplateField>
                            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkView" runat="server" /></ItemTemplate></asp:TemplateField>
                            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkDelete" runat="server" /></ItemTemplate></asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnHidden" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
</asp:Content>
