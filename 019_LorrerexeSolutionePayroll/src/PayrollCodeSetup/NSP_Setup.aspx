<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NSP_Setup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.NSPSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>NSPSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:CheckBox ID="chkOvertime" runat="server" Text="chkOvertime" />
        <asp:CheckBox ID="chkShift" runat="server" Text="chkShift" />
        <asp:CheckBox ID="chkRestDay" runat="server" Text="chkRestDay" />
        <asp:Label ID="lblFormula" runat="server" />
        ddlFormula <asp:DropDownList ID="ddlFormula" runat="server"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:GridView ID="gvNsp" runat="server" DataKeyNames="ID">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsNSP" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
    </form>
</body>
</html>
