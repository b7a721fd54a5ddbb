<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.CodeMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CodeMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divCodeMapping" runat="server"></div>
        <asp:GridView ID="gvCodeMapping" runat="server" />
        <asp:HiddenField ID="hfValue" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    </form>
</body>
</html>
