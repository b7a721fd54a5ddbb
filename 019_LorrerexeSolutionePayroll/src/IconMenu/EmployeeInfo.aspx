<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmployeeInfo.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.EmployeeInfo" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Employee Information</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="div1" runat="server">
            <asp:Label ID="Label3" runat="server" /> <asp:Label ID="Label4" runat="server" />
            <asp:Label ID="lblCodeTax" runat="server" /> <asp:Label ID="lblCodeCPF" runat="server" /> <asp:Label ID="lblCodeOT" runat="server" />
            <asp:GridView ID="gvEmployeeInfo" runat="server" />
        </div>
        <div id="div2" runat="server">
            <asp:Label ID="Label1" runat="server" /> <asp:Label ID="Label2" runat="server" /> <asp:Label ID="Label5" runat="server" />
            <asp:Label ID="Label6" runat="server" /> <asp:Label ID="Label7" runat="server" />
            <asp:GridView ID="gvAutoPrompot" runat="server" />
        </div>
    </form>
</body>
</html>
