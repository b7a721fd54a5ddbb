<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_OtherReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_OtherReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_OtherReport</title>
</head>
<body>
    <form id="formElem" runat="server">
        <ul>
            <li><a href="../MailMerge/MailMerge.aspx">Mail Merge</a></li>
            <li><a href="../EmailMerge/EmailMerge.aspx">E-mail Merge</a></li>
            <li><a href="../Query/BackPay.aspx">Back Pay</a></li>
            <li><a href="../ReportFlex/CustomizeReport/CostCenterAllocationReport.aspx">Cost Centre Allocation (customised)</a></li>
            <li><a href="../ReportFlex/CustomizeReport/PayVarianceIndex_Customize.aspx">Pay Variance (customised)</a></li>
            <li><a href="../ReportFlex/Malaysia/CustomizeReport/PayVarianceIndex_Customize.aspx">Pay Variance (customised, Malaysia)</a></li>
            <li><a href="../ReportFlex/CustomizeReport/PayrollDepartmentRptMGMT.aspx">Department Report (customised)</a></li>
            <li><a href="../ReportFlex/CustomizeReport/TotalSalaryReport.aspx">Total Salary</a></li>
            <li><a href="../ReportFlex/EmployeeResignationReport_NTL.aspx">Resignation Clearance Form</a></li>
            <li><a href="../ReportFlex/LeaveAccrualReportSelsaRix.aspx">Leave and Bonus Accrual (SelsaRix)</a></li>
            <li><a href="../ReportFlex/FTEReport_MELRARA.aspx">FTE Report</a></li>
            <li><a href="../ReportFlex/CPFMaxIndex_NTL.aspx">CPF Max (NTL)</a></li>
            <li><a href="../ReportFlex/NPLShiftOTAbsentReport_NTL.aspx">NPL, Shift, OT and Absent</a></li>
            <li><a href="../ReportFlex/TALRENIX/GroupCodeSetup.aspx">TALRENIX Group Code Setup</a></li>
            <li><a href="../ReportFlex/TALRENIX/PayrollCostingReport.aspx">TALRENIX Payroll Costing</a></li>
            <li><a href="../ReportFlex/TALRENIX/BudgetReport.aspx">TALRENIX Budget</a></li>
            <li><a href="../ReportFlex/TALRENIX/IndividualProjectListingReport.aspx">TALRENIX Project Listing</a></li>
            <li><a href="../ReportFlex/TALRENIX/MonthlyProjectReport.aspx">TALRENIX Monthly Project</a></li>
            <li><a href="../ReportFlex/TALRENIX/MonthlyWagesReport.aspx">TALRENIX Monthly Wages</a></li>
            <li><a href="../ReportFlex/TALRENIX/WagesLevy.aspx">TALRENIX Wages and Levy</a></li>
            <li><a href="../ReportFlex/TALRENIX/CertifiedWorkerReport.aspx">TALRENIX Certified Workers</a></li>
            <li><a href="../ReportFlex/TALRENIX/WorkersQuarterMovement.aspx">TALRENIX Workers' Quarter Movement</a></li>
            <li><a href="../ReportFlex/FlexCelChart.aspx">FlexCel Chart Sample</a></li>
            <li><a href="../ReportFlex/FlexCelPaging.aspx">FlexCel Paging Sample</a></li>
            <li><a href="../TORMENEX/BankModeCheckingIndex.aspx">TORMENEX Bank Mode Check</a></li>
            <li><a href="../TORMENEX/StaffMovementReport.aspx">TORMENEX Staff Movement</a></li>
            <li><a href="../TORMENEX/SuspenseSalaryIndex.aspx">TORMENEX Suspense Salary</a></li>
            <li><a href="../TORMENEX/CostCentreAllocation.aspx">TORMENEX Cost Centre Allocation</a></li>
            <li><a href="../Lorrerex/velteRia/ePayroll/TORMENEX/EmpHeadCountIndex.aspx">TORMENEX Head Count</a></li>
            <li><a href="../Lorrerex/velteRia/ePayroll/TORMENEX/PayhistoryExceptionIndex.aspx">TORMENEX Pay History Exception</a></li>
        </ul>
    </form>
</body>
</html>
