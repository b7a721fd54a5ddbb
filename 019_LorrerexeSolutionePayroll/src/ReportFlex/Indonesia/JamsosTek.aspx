<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="JamsosTek.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia.JamsosTek" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>JamsosTek</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblTitle" runat="server" />
        <asp:RadioButton ID="report1" runat="server" Text="report1" OnCheckedChanged="report1_CheckedChanged" AutoPostBack="true" />
        <asp:RadioButton ID="report2" runat="server" Text="report2" OnCheckedChanged="report2_CheckedChanged" AutoPostBack="true" />
        <asp:RadioButton ID="report3" runat="server" Text="report3" OnCheckedChanged="report3_CheckedChanged" AutoPostBack="true" />
        <asp:RadioButton ID="report4" runat="server" Text="report4" OnCheckedChanged="report4_CheckedChanged" AutoPostBack="true" />
        <asp:RadioButton ID="report5" runat="server" Text="report5" OnCheckedChanged="report5_CheckedChanged" AutoPostBack="true" />
        <iframe id="iframeJomsosTek" runat="server"></iframe>
    </form>
</body>
</html>
