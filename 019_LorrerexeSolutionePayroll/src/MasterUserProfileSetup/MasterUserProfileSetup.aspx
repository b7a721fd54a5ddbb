<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="MasterUserProfileSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterUserProfileSetup.MasterUserProfileSetup"  MasterPageFile="~/MasterUserProfileSetup/MasterUserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
        <asp:HiddenField ID="hfNew" runat="server" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvUserSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="USERID" OnRowDataBound="gvUserSetup_RowDataBound" OnSelectedIndexChanged="gvUserSetup_SelectedIndexChanged">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblUserId" runat="server" Text='<%# Eval("USERID") %>' /> <asp:Button ID="btnImgView" runat="server" Text="btnImgView" /></ItemTemplate></asp:TemplateField><asp:BoundField DataField="USER_NAME" /></Columns>
    </asp:GridView>
        ddlProfile <asp:DropDownList ID="ddlProfile" runat="server" DataTextField="PROFILE_ID" DataValueField="PROFILE_ID" OnSelectedIndexChanged="ddlProfile_SelectedIndexChanged" AutoPostBack="true" />
        ddlDbGroup <asp:DropDownList ID="ddlDbGroup" runat="server" DataTextField="GroupName" DataValueField="GroupId" OnSelectedIndexChanged="ddlDbGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvUserDbAssignment" runat="server" AutoGenerateColumns="false">
            <Columns><asp:TemplateField><ItemTemplate><input type="checkbox" id="chkIsDbAssigned" runat="server" /> <asp:Label ID="lblDbName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:HiddenField ID="hfEmpNo" runat="server" />
        <asp:HiddenField ID="hfUserID" runat="server" />
        <asp:HiddenField ID="hfErrorCount" runat="server" />
</asp:Content>
