<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ClaimCodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.ClaimCodeMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ClaimCodeMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <div id="divGrid" runat="server"></div>
        <asp:GridView ID="gvClaimCodeMapping" runat="server" OnRowCreated="gvClaimCodeMapping_RowCreated" OnPreRender="gvClaimCodeMapping_PreRender" />
    </form>
</body>
</html>
