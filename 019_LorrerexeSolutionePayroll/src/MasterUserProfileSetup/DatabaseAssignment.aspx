<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DatabaseAssignment.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterUserProfileSetup.DatabaseAssignment"  MasterPageFile="~/MasterUserProfileSetup/MasterUserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfNew" runat="server" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        ddlDbGroup <asp:DropDownList ID="ddlDbGroup" runat="server" DataTextField="GroupName" DataValueField="GroupId" OnSelectedIndexChanged="ddlDbGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvDbAssignment" runat="server" AutoGenerateColumns="false">
            <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsDbInGroup" runat="server" /> <asp:Label ID="lblDatabase" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:HiddenField ID="hfGroupId" runat="server" />
</asp:Content>
