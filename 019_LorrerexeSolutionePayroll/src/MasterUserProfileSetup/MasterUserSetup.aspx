<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="MasterUserSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterUserProfileSetup.MasterUserSetup" MasterPageFile="~/MasterUserProfileSetup/MasterUserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <script>
        function PostRole(method, data) {
            var x = new XMLHttpRequest();
            x.open("POST", "MasterUserSetup.aspx/" + method, false);
            x.setRequestHeader("Content-Type", "application/json; charset=utf-8");
            x.send(JSON.stringify(data));
            alert(x.status == 200 ? "Record saved successfully." : JSON.parse(x.responseText).Message);
            document.getElementById("<%= btnReloadRole.ClientID %>").click();
        }
        function AddRole() {
            PostRole("SaveRole", { param: { CODE: document.getElementById("<%= txtRoleID.ClientID %>").value, CODE_DESC: document.getElementById("<%= txtRoleDescription.ClientID %>").value, ID: "T", PROFILE: document.getElementById("<%= ddlProfile.ClientID %>").value } });
        }
        function MapRoles() {
            var roles = [], options = document.querySelectorAll("#<%= lbFrom.ClientID %> option:checked, #<%= lblTo.ClientID %> option:checked");
            for (var i = 0; i < options.length; i++) roles.push(options[i].value);
            PostRole("SaveMapping", { roles: roles, profileID: document.getElementById("<%= dllMapProfile.ClientID %>").value });
        }
    </script>
    <asp:HiddenField ID="hfParentID" runat="server" />
    <asp:HiddenField ID="hfNew" runat="server" />
    <table id="tblModify" runat="server"><tr><td></td></tr></table>
    <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnCacel" runat="server" Text="btnCacel" OnClick="btnCacel_Click" />
    <asp:GridView ID="gvUserSetup" runat="server" DataKeyNames="USERID" OnRowDataBound="gvUserSetup_RowDataBound" OnSelectedIndexChanged="gvUserSetup_SelectedIndexChanged">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblEmpCode" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    ddlProfile <asp:DropDownList ID="ddlProfile" runat="server" DataTextField="PROFILE_ID" DataValueField="PROFILE_ID" OnSelectedIndexChanged="ddlProfile_SelectedIndexChanged" AutoPostBack="true" />
    <input type="button" id="btnMappingRole" runat="server" value="btnMappingRole" onclick="MapRoles()" />
    <asp:Label ID="lblSupervisor" runat="server" />
    ddlSuperviosr <asp:DropDownList ID="ddlSuperviosr" runat="server" />
    ddlGroup <asp:DropDownList ID="ddlGroup" runat="server" DataTextField="GROUP_ID" DataValueField="GROUP_ID" />
    <input type="button" id="btnAddRole" runat="server" value="btnAddRole" onclick="AddRole()" />
    txtUserId <asp:TextBox ID="txtUserId" runat="server" />
    <asp:CheckBox ID="chkIsLockUser" runat="server" Text="chkIsLockUser" />
    txtUserName <asp:TextBox ID="txtUserName" runat="server" />
    txtPassword <asp:TextBox ID="txtPassword" runat="server" />
    txtConfirmPassword <asp:TextBox ID="txtConfirmPassword" runat="server" />
    <asp:CheckBox ID="chckRestPw" runat="server" Text="chckRestPw" />
    <asp:Label ID="lblPw" runat="server" />
    txtRenewCount <asp:TextBox ID="txtRenewCount" runat="server" />
    txtEffectiveDate <asp:TextBox ID="txtEffectiveDate" runat="server" />
    txtExpiryDate <asp:TextBox ID="txtExpiryDate" runat="server" />
    txtLastChange <asp:TextBox ID="txtLastChange" runat="server" />
    txtAccessDate <asp:TextBox ID="txtAccessDate" runat="server" />
    <asp:HiddenField ID="hfEmpNo" runat="server" />
    <asp:HiddenField ID="hfUserID" runat="server" />
    <asp:HiddenField ID="hfErrorCount" runat="server" />
    <asp:Button ID="btnReloadRole" runat="server" Text="btnReloadRole" OnClick="btnReloadRole_Click" />
    <asp:Button ID="btnCopyUserID" runat="server" Text="btnCopyUserID" OnClick="btnCopyUserID_Click" />
    <asp:HiddenField ID="hidCopyUserID" runat="server" />
    txtRoleID <asp:TextBox ID="txtRoleID" runat="server" />
    txtRoleDescription <asp:TextBox ID="txtRoleDescription" runat="server" />
    <asp:Label ID="lblMessaeg" runat="server" />
    <asp:Label ID="lblError" runat="server" />
    dllMapProfile <asp:DropDownList ID="dllMapProfile" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
    lbFrom <asp:ListBox ID="lbFrom" runat="server" SelectionMode="Multiple" DataTextField="DESCRIPTION" DataValueField="GROUP_ID" />
    lblTo <asp:ListBox ID="lblTo" runat="server" SelectionMode="Multiple" DataTextField="DESCRIPTION" DataValueField="GROUP_ID" />
    <asp:Label ID="lblMapSuccess" runat="server" />
    <asp:Label ID="lblMapError" runat="server" />
    ddlExistingUserID <cdd:ePayrollDropDown ID="ddlExistingUserID" runat="server" />
</asp:Content>
