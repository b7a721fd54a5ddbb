<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_MenuSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserProfileSetup.N_MenuSetup"  MasterPageFile="~/UserProfileSetup/UserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCacel" runat="server" Text="btnCacel" OnClick="btnCacel_Click" />
        <asp:Button ID="btnCopy" runat="server" Text="btnCopy" OnClick="btnCopy_Click" />
        ddlGroup <asp:DropDownList ID="ddlGroup" runat="server" DataTextField="GROUP_ID" DataValueField="GROUP_ID" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkAdd" runat="server" Text="chkAdd" />
        <asp:CheckBox ID="chkEdit" runat="server" Text="chkEdit" />
        <asp:CheckBox ID="chkView" runat="server" Text="chkView" />
        <asp:CheckBox ID="chkDelete" runat="server" Text="chkDelete" />
        <asp:Label ID="lblApproval" runat="server" />
        <asp:GridView ID="gvMenu" runat="server" AutoGenerateColumns="false" DataKeyNames="PARENT_ID,NODE_ID,SUB_MENU,ORDER_NO">
        <Columns>
            <asp:TemplateField HeaderText="Menu"><ItemTemplate><input type="hidden" id="hdnId" runat="server" /><asp:Image ID="imgExpend" runat="server" /><asp:Image ID="imgMenu" runat="server" /><asp:Label ID="lblGridWord" runat="server" Text='<%# Eval("WORD") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Add"><ItemTemplate><asp:CheckBox ID="chkGridAdd" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Edit"><ItemTemplate><asp:CheckBox ID="chkGridEdit" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="View"><ItemTemplate><asp:CheckBox ID="chkGridView" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Delete"><ItemTemplate><asp:CheckBox ID="chkGridDelete" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Approval"><ItemTemplate><asp:CheckBox ID="chkApproval" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        ddlCopy <asp:DropDownList ID="ddlCopy" runat="server" DataTextField="GROUP_ID" DataValueField="GROUP_ID" OnSelectedIndexChanged="ddlCopy_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnCopyData" runat="server" Text="btnCopyData" OnClick="btnCopyData_Click" />
</asp:Content>
