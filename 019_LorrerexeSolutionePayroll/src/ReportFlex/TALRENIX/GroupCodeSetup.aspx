<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GroupCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX.GroupCodeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GroupCodeSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlGroupCode <asp:DropDownList ID="ddlGroupCode" runat="server" OnSelectedIndexChanged="ddlGroupCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvGroupCodeSetup" runat="server" />
        <div id="divChild1" runat="server"></div>
        <asp:Button ID="btnAddMapping" runat="server" Text="btnAddMapping" OnClick="btnAddMapping_Click" />
        <asp:Button ID="btnUpdateMapping" runat="server" Text="btnUpdateMapping" OnClick="btnUpdateMapping_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnDeleteMapping" runat="server" Text="btnDeleteMapping" OnClick="btnDeleteMapping_Click" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        lstCode <asp:ListBox ID="lstCode" runat="server" />
    </form>
</body>
</html>
