<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MasterUserProfileSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterUserProfileSetup.MasterUserProfileSetup"  MasterPageFile="~/MasterUserProfileSetup/MasterUserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
        <asp:HiddenField ID="hfNew" runat="server" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvUserSetup" runat="server" DataKeyNames="USERID" OnRowDataBound="gvUserSetup_RowDataBound" OnSelectedIndexChanged="gvUserSetup_SelectedIndexChanged">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblUserId" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        ddlProfile <asp:DropDownList ID="ddlProfile" runat="server" OnSelectedIndexChanged="ddlProfile_SelectedIndexChanged" AutoPostBack="true" />
        ddlDbGroup <asp:DropDownList ID="ddlDbGroup" runat="server" OnSelectedIndexChanged="ddlDbGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvUserDbAssignment" runat="server" />
        <asp:HiddenField ID="hfEmpNo" runat="server" />
        <asp:HiddenField ID="hfUserID" runat="server" />
        <asp:HiddenField ID="hfErrorCount" runat="server" />
</asp:Content>
