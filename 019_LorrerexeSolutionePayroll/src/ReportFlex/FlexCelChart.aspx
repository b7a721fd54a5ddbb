<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FlexCelChart.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.FlexCelChart" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>FlexCelChart</title>
</head>
<body>
    <form id="form1" runat="server">
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
    </form>
</body>
</html>
