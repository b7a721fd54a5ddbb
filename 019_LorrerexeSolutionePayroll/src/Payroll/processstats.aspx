<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="processstats.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.processtats" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>processtats</title>
</head>
<body>
    <form id="frmProcessStats" runat="server">
        <asp:Panel ID="pnlProcessStats" runat="server" />
        <asp:GridView ID="gvProContent" runat="server" OnRowDataBound="gvProContent_RowDataBound" />
        <asp:Label ID="lblFooterTitle" runat="server" />
        <asp:Label ID="lblFooterMsg" runat="server" />
    </form>
</body>
</html>
