<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="mainrptframe2.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.mainrptframe2" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <iframe id="topframe" runat="server"></iframe>
        <iframe id="contentframe" runat="server" src="rptCrystalViewer.aspx" width="100%" height="800"></iframe>
    </form>
</body>
</html>
