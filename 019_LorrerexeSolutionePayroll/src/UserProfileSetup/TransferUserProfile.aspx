<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TransferUserProfile.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserProfileSetup.TransferUserProfile" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>TransferUserProfile</title>
</head>
<body>
    <form id="form1" runat="server">
        chkTargetDatabase <asp:CheckBoxList ID="chkTargetDatabase" runat="server" />
        chkUserName <asp:CheckBoxList ID="chkUserName" runat="server" />
        CheckBoxList1 <asp:CheckBoxList ID="CheckBoxList1" runat="server" />
        <asp:Button ID="btnTranfer" runat="server" Text="btnTranfer" />
    </form>
</body>
</html>
