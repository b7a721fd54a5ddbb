<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmsApprovalSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EmsApprovalSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EmsApprovalSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        listboxCompany <asp:ListBox ID="listboxCompany" runat="server" OnSelectedIndexChanged="listboxCompany_SelectedIndexChanged" AutoPostBack="true" />
        listUserID <asp:ListBox ID="listUserID" runat="server" />
        <asp:GridView ID="gvDeparmentMapping" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtApprover1" runat="server" /><asp:TextBox ID="txtApprover2" runat="server" /><asp:TextBox ID="txtApprover3" runat="server" /><asp:TextBox ID="txtApprover4" runat="server" /><asp:Label ID="lblDepartmentCode" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    </form>
</body>
</html>
