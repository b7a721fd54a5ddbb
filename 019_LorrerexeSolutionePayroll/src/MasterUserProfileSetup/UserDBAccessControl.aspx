<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserDBAccessControl.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterUserProfileSetup.UserDBAccessControl"  MasterPageFile="~/MasterUserProfileSetup/MasterUserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblUserId" runat="server" />
        ddlUser <asp:DropDownList ID="ddlUser" runat="server" DataTextField="USER_NAME" DataValueField="USERID" OnSelectedIndexChanged="ddlUser_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblGroupId" runat="server" />
        ddlDbGroup <asp:DropDownList ID="ddlDbGroup" runat="server" DataTextField="GroupName" DataValueField="GroupId" OnSelectedIndexChanged="ddlDbGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        chkAreAllLocked <input type="checkbox" id="chkAreAllLocked" runat="server" />
        txtHDbLockEffDate <asp:TextBox ID="txtHDbLockEffDate" runat="server" />
        <div id="divUserDBAccCtrl" runat="server"></div>
        <asp:GridView ID="gvUserDbAccCtrl" runat="server" AutoGenerateColumns="false">
            <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblDbGroupId" runat="server" Text='<%# Eval("DBGroupId") %>' /> <asp:Label ID="lblDbName" runat="server" Text='<%# Eval("DBName") %>' /> <input type="checkbox" id="chkIsLocked" runat="server" value='<%# Eval("IsDBLockedEnabled") %>' /> txtDbLockEffDate <asp:TextBox ID="txtDbLockEffDate" runat="server" Text='<%# Eval("DBLockEffDate", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:HiddenField ID="hfUserId" runat="server" />
        <asp:HiddenField ID="hfDbGroupId" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeUserSearch" runat="server" TargetControlID="btnFakeUserSearch" PopupControlID="pnlUserSearch" />
        <asp:Panel ID="pnlUserSearch" runat="server" />
        <asp:Label ID="lblUserSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetUserNo" runat="server" />
        <asp:Button ID="btnFakeUserSearch" runat="server" Text="btnFakeUserSearch" />
</asp:Content>
