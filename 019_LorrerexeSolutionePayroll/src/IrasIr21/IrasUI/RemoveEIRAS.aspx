<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RemoveEIRAS.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.RemoveEIRAS" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>RemoveEIRAS</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        chkIras <asp:CheckBoxList ID="chkIras" runat="server" />
        <asp:Button ID="btnOk" runat="server" Text="btnOk" OnClick="btnOk_Click" />
    </form>
</body>
</html>
