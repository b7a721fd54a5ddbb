<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IBG_Routing_Setup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.IBGRouting_Setup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IBGRouting_Setup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Label ID="lblEmployerBank" runat="server" />
        ddlBank <cdd:ePayrollDropDown ID="ddlBank" runat="server" OnSelectedIndexChanged="ddlBank_SelectedIndexChanged" AutoPostBack="true" />
        <input type="hidden" id="hfCode" runat="server" />
        <table id="divGridHeader" runat="server"><tr><td></td></tr></table>
        <div id="divGridView" runat="server"></div>
        <asp:GridView ID="gvCodeTable" runat="server">
        <Columns><asp:BoundField /></Columns>
    </asp:GridView>
    </form>
</body>
</html>
