<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CostCenterErrorLogReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.CostCenterErrorLogReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CostCenterErrorLogReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" />
    </form>
</body>
</html>
