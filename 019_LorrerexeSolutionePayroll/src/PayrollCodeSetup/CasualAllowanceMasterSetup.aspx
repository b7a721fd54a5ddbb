<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CasualAllowanceMasterSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.CasualAllowanceMasterSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CasualAllowanceMasterSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <table id="tbltitle" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="gvblbCPF" runat="server" />
        <asp:GridView ID="gvAllowDeducCode" runat="server" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsUsed" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    </form>
</body>
</html>
