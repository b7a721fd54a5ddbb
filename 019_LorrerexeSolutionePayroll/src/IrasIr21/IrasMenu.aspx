<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IrasMenu.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasMenu" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IrasMenu</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnCloseSelection" runat="server" Text="btnCloseSelection" OnClick="btnCloseSelection_Click" />
        <asp:UpdatePanel ID="pnlUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfIsMcoAll" runat="server" />
        txtProxyisUse <asp:TextBox ID="txtProxyisUse" runat="server" />
        <input type="hidden" id="hidIsValid" runat="server" />
        <asp:Label ID="lblIrasYear" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblAssementYear" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCompanyName" runat="server" />
        <asp:Label ID="lableUserID" runat="server" />
        <asp:Label ID="lblUserID" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblEmpCount" runat="server" />
        <asp:Label ID="lblRcb" runat="server" />
        <asp:Label ID="lblRcbNo" runat="server" />
        <asp:Label ID="lblCompany_Select" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="lblQuery_Selection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:Button ID="btnShowEmpCount" runat="server" Text="btnShowEmpCount" OnClick="btnShowEmpCount_Click" />
        <asp:Literal ID="litSetting" runat="server" />
        <asp:Literal ID="litProcess" runat="server" />
        <asp:Literal ID="litMenu" runat="server" />
        <asp:Literal ID="litMenuReport" runat="server" />
    </form>
</body>
</html>
