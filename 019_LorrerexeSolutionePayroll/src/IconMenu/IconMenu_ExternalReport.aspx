<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_ExternalReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_ExternalReport" %>
<%@ Assembly Name="Lorrerex.eSolution.ePayroll.Adapter" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_ExternalReport</title>
</head>
<body>
    <form id="formElem" runat="server">
        <ul>
            <li><a href="../Report/ApiSubmissionOED_ePayroll_.aspx">OED Submission</a></li>
            <li><a href="../Report/WebRptLabourSurvey.aspx">Labour Survey</a></li>
            <li><a href="../Report/New_WebRptLabourSurvey.aspx">Labour Market Survey (format 2)</a></li>
            <li><a href="../Report/DataItems.aspx">Data Items Mapping and OED Export</a></li>
            <li><a href="../ReportFlex/ApiPayHistory.aspx">Pay History to the Customer's API</a></li>
            <li><a href="../ReportFlex/CustomizeReport/ApiPayrollSubmission.aspx">Payroll Submission to the Customer's API</a></li>
        </ul>
    </form>
</body>
</html>
