<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OTSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.SolraLor.OTSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>OTSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <a id="menu_otsetup" runat="server">menu_otsetup</a>
        <a id="menu_dataentry" runat="server">menu_dataentry</a>
        <a id="menu_process" runat="server">menu_process</a>
        <a id="menu_report" runat="server">menu_report</a>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        txtFixOT1 <asp:TextBox ID="txtFixOT1" runat="server" />
        txtRate1 <asp:TextBox ID="txtRate1" runat="server" />
        <asp:Label ID="lblDesc1" runat="server" />
        txtFixOT2 <asp:TextBox ID="txtFixOT2" runat="server" />
        txtRate2 <asp:TextBox ID="txtRate2" runat="server" />
        <asp:Label ID="lblDesc2" runat="server" />
        txtFixOT3 <asp:TextBox ID="txtFixOT3" runat="server" />
        txtRate3 <asp:TextBox ID="txtRate3" runat="server" />
        <asp:Label ID="lblDesc3" runat="server" />
        txtFixOT4 <asp:TextBox ID="txtFixOT4" runat="server" />
        txtRate4 <asp:TextBox ID="txtRate4" runat="server" />
        <asp:Label ID="lblDesc4" runat="server" />
        txtFixOT5 <asp:TextBox ID="txtFixOT5" runat="server" />
        txtRate5 <asp:TextBox ID="txtRate5" runat="server" />
        <asp:Label ID="lblDesc5" runat="server" />
        txtFixOT6 <asp:TextBox ID="txtFixOT6" runat="server" />
        txtRate6 <asp:TextBox ID="txtRate6" runat="server" />
        <asp:Label ID="lblDesc6" runat="server" />
        txtFixOT7 <asp:TextBox ID="txtFixOT7" runat="server" />
        txtRate7 <asp:TextBox ID="txtRate7" runat="server" />
        <asp:Label ID="lblDesc7" runat="server" />
        txtFixOT8 <asp:TextBox ID="txtFixOT8" runat="server" />
        txtRate8 <asp:TextBox ID="txtRate8" runat="server" />
        <asp:Label ID="lblDesc8" runat="server" />
        txtFixOT9 <asp:TextBox ID="txtFixOT9" runat="server" />
        txtRate9 <asp:TextBox ID="txtRate9" runat="server" />
        <asp:Label ID="lblDesc9" runat="server" />
        txtFixOT10 <asp:TextBox ID="txtFixOT10" runat="server" />
        txtRate10 <asp:TextBox ID="txtRate10" runat="server" />
        <asp:Label ID="lblDesc10" runat="server" />
    </form>
</body>
</html>
