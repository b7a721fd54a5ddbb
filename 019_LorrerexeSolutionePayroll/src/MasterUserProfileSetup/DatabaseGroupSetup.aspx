<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DatabaseGroupSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MasterUserProfileSetup.DatabaseGroupSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>DatabaseGroupSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="IsAddNew" runat="server" />
        <asp:HiddenField ID="hfNew" runat="server" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:GridView ID="gvDbGroup" runat="server" OnRowDataBound="gvDbGroup_RowDataBound" OnSelectedIndexChanged="gvDbGroup_SelectedIndexChanged" />
        txtGroupId <asp:TextBox ID="txtGroupId" runat="server" />
        txtGroupName <asp:TextBox ID="txtGroupName" runat="server" />
        <asp:HiddenField ID="hfGroupId" runat="server" />
    </form>
</body>
</html>
