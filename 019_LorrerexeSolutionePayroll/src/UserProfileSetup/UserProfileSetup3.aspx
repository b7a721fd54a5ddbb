<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserProfileSetup3.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserProfileSetup.UserProfileSetup3"  MasterPageFile="~/UserProfileSetup/UserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
        <asp:Label ID="Label2" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
        <asp:Button ID="btnShowAll" runat="server" Text="btnShowAll" OnClick="btnShowAll_Click" />
        <asp:Label ID="Label5" runat="server" />
        ddlSortyBy <asp:DropDownList ID="ddlSortyBy" runat="server" OnSelectedIndexChanged="ddlSortyBy_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        ddlProfile <asp:DropDownList ID="ddlProfile" runat="server" OnSelectedIndexChanged="ddlProfile_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvUserProfileSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,EMP_NO">
        <Columns>
            <asp:BoundField DataField="USERID" HeaderText="User ID" />
            <asp:BoundField DataField="USER_NAME" HeaderText="User Name" />
            <asp:TemplateField HeaderText="Role"><ItemTemplate><asp:TextBox ID="txtGroupID" runat="server" Text='<%# Eval("GROUP_ID") %>' /><asp:Label ID="lblGroupDesc" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Module Admin"><ItemTemplate><asp:TextBox ID="txtModuleAdmin" runat="server" Text='<%# Eval("MODULE_ADMIN") %>' /><input type="button" id="btnModuleAdmin" runat="server" value="..." /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnGpSetupCancel" runat="server" Text="btnGpSetupCancel" OnClick="btnGpSetupCancel_Click" />
        <asp:Label ID="lblFooter" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeGroupPopup" runat="server" TargetControlID="fakeOk" PopupControlID="pnlFilter" />
        <asp:Panel ID="pnlFilter" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblGroupDescription" runat="server" />
        ddlGroup <asp:DropDownList ID="ddlGroup" runat="server" />
        <asp:Button ID="fakeOk" runat="server" Text="fakeOk" />
        <asp:Button ID="btnOk" runat="server" Text="btnOk" />
        <asp:Button ID="btnCancelPopup" runat="server" Text="btnCancelPopup" />
        <ajaxToolkit:ModalPopupExtender ID="mdpModuleAdmin" runat="server" TargetControlID="btnCancelPopup" PopupControlID="pnlModuleAdmin" />
        <asp:Panel ID="pnlModuleAdmin" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        chkModuleList <asp:CheckBoxList ID="chkModuleList" runat="server" />
        <div id="divLorrevexHr" runat="server"></div>
        <asp:CheckBox ID="chkLocalHr" runat="server" Text="chkLocalHr" />
        <asp:CheckBox ID="chkGlobalHr" runat="server" Text="chkGlobalHr" />
        <asp:Label ID="lblErrorMoudleAdim" runat="server" />
        <asp:Button ID="btnSelectModule" runat="server" Text="btnSelectModule" />
        <asp:Button ID="btnCloseMoudle" runat="server" Text="btnCloseMoudle" />
</asp:Content>
