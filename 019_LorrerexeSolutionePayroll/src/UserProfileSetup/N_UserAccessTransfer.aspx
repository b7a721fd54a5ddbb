<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_UserAccessTransfer.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserProfileSetup.N_UserAccessTranfer"  MasterPageFile="~/UserProfileSetup/UserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfParentID" runat="server" />
        <asp:HiddenField ID="hfHierarchy" runat="server" />
        <asp:HiddenField ID="hfProfileCode" runat="server" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCacel" runat="server" Text="btnCacel" />
        ddlProfile <asp:DropDownList ID="ddlProfile" runat="server" DataTextField="PROFILE_ID" DataValueField="PROFILE_ID" OnSelectedIndexChanged="ddlProfile_SelectedIndexChanged" AutoPostBack="true" />
        ddlFromUser <cdd:ePayrollDropDown ID="ddlFromUser" runat="server" DataTextField="USER_DESC" DataValueField="USERID" OnSelectedIndexChanged="ddlFromUser_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblFromSupervisor" runat="server" />
        <asp:Label ID="lblRole" runat="server" />
        rdoChangeType <asp:RadioButtonList ID="rdoChangeType" runat="server"><asp:ListItem Value="C" Text="Change" /><asp:ListItem Value="T" Text="Transfer" /></asp:RadioButtonList>
        ddlProfileTo <asp:DropDownList ID="ddlProfileTo" runat="server" DataTextField="PROFILE_ID" DataValueField="PROFILE_ID" OnSelectedIndexChanged="ddlProfileTo_SelectedIndexChanged" AutoPostBack="true" />
        ddlSupervisor <cdd:ePayrollDropDown ID="ddlSupervisor" runat="server" DataTextField="USER_DESC" DataValueField="USERID" OnSelectedIndexChanged="ddlSupervisor_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblNewSupervisorRole" runat="server" />
</asp:Content>
