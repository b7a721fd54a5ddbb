<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EffectiveDate.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.EffectiveDate" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EffectiveDate</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnSaveEffDate" runat="server" Text="btnSaveEffDate" OnClick="btnSaveEffDate_Click" />
        <asp:Label ID="lblSuccess" runat="server" />
        <asp:GridView ID="gvOtherCodePayEffective" runat="server" DataKeyNames="ISUSED">
        <Columns><asp:TemplateField><ItemTemplate><asp:TextBox ID="txtDate" runat="server" /><asp:Label ID="lblOtherCode" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
    </form>
</body>
</html>
