<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="rptCrystalViewer.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.rptCrystalViewer" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>rptCrystalViewer</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
