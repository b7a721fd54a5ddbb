<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRAS_HiredDateAdjustment.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.IRAS_HiredDateAdjustment" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRAS_HiredDateAdjustment</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCacel" runat="server" Text="btnCacel" OnClick="btnCacel_Click" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:CheckBox ID="chkOriginal" runat="server" Text="chkOriginal" />
        <div id="divGrid" runat="server"></div>
        <asp:GridView ID="gvHiredDate" runat="server" />
    </form>
</body>
</html>
