<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GraphicPrint.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Chart.GraphicPrint" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GraphicPrint</title>
</head>
<body>
    <form id="form1" runat="server">
        <igchart:UltraChart ID="WebChartControl1" runat="server" />
        ddlPrintOption <asp:DropDownList ID="ddlPrintOption" runat="server" />
        <asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExport_Click" />
        <asp:Button ID="ASPxButton2" runat="server" Text="ASPxButton2" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
    </form>
</body>
</html>
