<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="DatabaseGroupSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterUserProfileSetup.DatabaseGroupSetup"  MasterPageFile="~/MasterUserProfileSetup/MasterUserProfileMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphUserSetup" runat="server">
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="IsAddNew" runat="server" />
        <asp:HiddenField ID="hfNew" runat="server" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:GridView ID="gvDbGroup" runat="server" DataKeyNames="ID,GroupId,GroupName" OnRowDataBound="gvDbGroup_RowDataBound" OnSelectedIndexChanged="gvDbGroup_SelectedIndexChanged" />
        txtGroupId <asp:TextBox ID="txtGroupId" runat="server" />
        txtGroupName <asp:TextBox ID="txtGroupName" runat="server" />
        <asp:HiddenField ID="hfGroupId" runat="server" />
</asp:Content>
