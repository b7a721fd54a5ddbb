<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BatchReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.CompanySetup.BatchReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>BatchReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="pancelRpt" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" />
    </form>
</body>
</html>
