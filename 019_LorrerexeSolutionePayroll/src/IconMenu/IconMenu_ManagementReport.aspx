<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="~/eSolution/ePayroll/IconMenu/IconMenu_ManagementReport.aspx.cs" Inherits="eSolution.ePayroll.IconMenu.IconMenu_ManagementReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_ManagementReport</title>
</head>
<body>
    <form id="formElem" runat="server">
        <ul>
            <li><a href="../MyReport/MyReports.aspx">My Reports</a></li>
            <li><a href="../Query/N_New_QueryExpert.aspx">Query Expert</a></li>
            <li><a href="../Query/QueryReport.aspx">Query Report</a></li>
            <li><a href="../ReportFlex/DemographicReport.aspx">Demographic Report</a></li>
            <li><a href="../ReportFlex/FTEAndHeadCount.aspx">Head Count Report</a></li>
            <li><a href="../ReportFlex/MatrixIndex.aspx">Matrix Report</a></li>
            <li><a href="../ReportFlex/LabourCostingReport.aspx">Labour Costing</a></li>
            <li><a href="../ReportFlex/WagePlanningReport.aspx">Wage Planning</a></li>
            <li><a href="../ReportFlex/Chart/GraphicalAnalysis.aspx">Graphical Analysis</a></li>
            <li><a href="../ReportFlex/Chart/AdvancedGraphic.aspx">Advanced Graphic</a></li>
            <li><a href="../ReportFlex/Chart/GraphicDesktop.aspx">Graphic Desktop</a></li>
        </ul>
    </form>
</body>
</html>
