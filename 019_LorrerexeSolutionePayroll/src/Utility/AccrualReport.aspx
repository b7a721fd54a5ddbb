<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AccrualReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.AccrualReport" %>
<%@ Register Assembly="CrystalDecisions" Namespace="CrystalDecisions.Web" TagPrefix="cr" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>AccrualReport</title>
</head>
<body>
    <form id="form1" runat="server">

        <cr:CrystalReportViewer ID="crvAccrualReport" runat="server" />
    </form>
</body>
</html>
