<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_InternalReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_InternalReport" %>
<%@ Assembly Name="Lorrerex.WebUtil" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_InternalReport</title>
</head>
<body>
    <form id="formElem" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ul id="menuAll" runat="server">
            <li><a href="../Reports/rptPayslip.aspx">Payslip</a></li>
            <li><a href="../Reports/N_EmailPayslip.aspx?Email=<%= Server.UrlEncode(Lorrerex.WebUtil.CryptorEngine.Encrypt("P", true)) %>">E-mail Payslip</a></li>
            <li><a href="../Report/WebRptAllowanceList.aspx">Allowance and Deduction List</a></li>
            <li><a href="../Report/WebRptBankList.aspx">Bank List</a></li>
            <li><a href="../Report/WebRptCareerProg.aspx">Career Progression</a></li>
            <li><a href="../Report/WebRptCodeFlex.aspx">Code Listing</a></li>
            <li><a href="../Report/WebRptEmployeeDataRec.aspx">Employee Data Record</a></li>
            <li><a href="../Report/RecurringAllowDeduct.aspx">Recurring Allowance and Deduction</a></li>
            <li><a href="../Report/ShortfallsReportIndex.aspx">Shortfalls Report</a></li>
            <li><a href="../Report/KeyEmploymentTermsReport.aspx">Key Employment Terms</a></li>
            <li><a href="../ReportFlex/PayRollIndex.aspx">Payroll Report</a></li>
            <li><a href="../ReportFlex/PayHistoryIndex.aspx">Pay History</a></li>
            <li><a href="../ReportFlex/YTDDetailReportIndex.aspx">YTD Report</a></li>
            <li><a href="../ReportFlex/PaymentVarianceIndex.aspx">Payment Variance</a></li>
            <li><a href="../ReportFlex/PayJournalReport.aspx">Pay Journal</a></li>
            <li><a href="../ReportFlex/PayrollSummaryReport.aspx">Payroll Summary</a></li>
            <li><a href="../ReportFlex/SalaryReconciliationReport.aspx">Salary Reconciliation</a></li>
            <li><a href="../ReportFlex/ChecklistPayrollReport.aspx">Payroll Checklist</a></li>
            <li><a href="../ReportFlex/CommonLawReport.aspx">Common Law Report</a></li>
            <li><a href="../ReportFlex/LeaveCostingIndex.aspx">Leave Costing</a></li>
            <li><a href="../ReportFlex/Leave/LeaveCosting.aspx">Leave Costing (by leave)</a></li>
            <li><a href="../ReportFlex/Leave/LeaveCosting2.aspx">Annual Leave Costing</a></li>
            <li><a href="../ReportFlex/Leave/LeaveAttendance.aspx">Leave Attendance</a></li>
            <li><a href="../ReportFlex/Leave/Leavebalance.aspx">Leave Balance</a></li>
            <li><a href="../ReportFlex/LeaveBalanceSummaryReport.aspx">Leave Balance Summary</a></li>
            <li><a href="../ReportFlex/LeavAndBonuAccrualRpt.aspx">Leave and Bonus Accrual</a></li>
            <li><a href="../ReportFlex/CostCenterAllocationReport.aspx">Cost Centre Allocation Report</a></li>
            <li><a href="../ReportFlex/PivotTableReport.aspx">Pivot Table Report</a></li>
            <li><a href="../ReportFlex/RecurrentTransactionReport.aspx">Recurrent Transaction</a></li>
            <li><a href="../ReportFlex/WPRReport.aspx">WPR / PR Report</a></li>
            <li><a href="../ReportFlex/TimeSheetTransferReport.aspx">Timesheet Transfer</a></li>
            <li><a href="../ReportFlex/OTComparison.aspx">OT Comparison</a></li>
            <li><a href="../ReportFlex/ExceptionReport.aspx">Exception Report</a></li>
            <li><a href="../ReportFlex/CrewAccountabilityReport.aspx">Crew Accountability</a></li>
            <li><a href="../ReportFlex/GrpReport.aspx">Group Report</a></li>
            <li><a href="../ReportFlex/OvertimeAnalysisReport.aspx">Overtime Analysis</a></li>
            <li><a href="../ReportFlex/NegativeWorkHourReport.aspx">Negative Work Hours</a></li>
            <li><a href="../ReportFlex/ReEmploymentDueList.aspx">Re-employment Due List</a></li>
            <li><a href="../ReportFlex/staff_mvt_report.aspx">Staff Movement</a></li>
            <li><a href="../ReportFlex/ClaimableLeaveReport.aspx">Claimable Leave</a></li>
            <li><a href="../ReportFlex/LeaveCodeAndLeaveTypeMapping.aspx">Leave Code to Leave Type</a></li>
            <li><a href="../ReportFlex/ManHourReport.aspx">Man-Hour Report</a></li>
            <li><a href="../ReportFlex/ThriftandloanReport.aspx">Thrift and Loan</a></li>
            <li><a href="../ReportFlex/UnionListingReport.aspx">Union Listing</a></li>
            <li><a href="../ReportFlex/FixedAllowance.aspx">Fixed Allowance</a></li>
            <li><a href="../ReportFlex/BonusDueReport.aspx">Bonus Tracking</a></li>
            <li><a href="../ReportFlex/GuaranteedOTCheckingReport.aspx">Guaranteed OT Checking</a></li>
            <li><a href="../ReportFlex/Payroll_Customize_Report.aspx">Payroll by Pay Type</a></li>
            <li><a href="../ReportFlex/PayrollCostCentreCustomizationReport.aspx">Cost Centre Payroll CSV</a></li>
            <li><a href="../ReportFlex/CustomizePayrollCostingReport.aspx">Payroll Costing by Job</a></li>
            <li><a href="../ReportFlex/Customize_Payroll_Summary_Report.aspx">Payroll Summary (six columns)</a></li>
            <li><a href="../ReportFlex/CPFMaxIndex.aspx">CPF Max</a></li>
            <li><a href="../ReportFlex/CPFMaxReportIndex.aspx">CPF Max Report</a></li>
            <li><a href="../ReportFlex/TestimonialLetterReport.aspx">Testimonial Letter</a></li>
            <li><a href="../ReportFlex/EmsApprovalReport.aspx">EMS Approval Report</a></li>
            <li><a href="../ReportFlex/AutoPromptingIndex.aspx">Auto-Prompting Setup</a></li>
            <li><a href="../ReportFlex/AutoPromptingDialogue.aspx">Auto-Prompting Report</a></li>
            <li><a href="../ReportFlex/ReportQueryIndex.aspx">Report Query</a></li>
            <li><a href="../ReportFlex/Staff_Reimbursement_Payment_Advice_Report.aspx">Staff Reimbursement Payment Advice</a></li>
            <li><a href="../ReportFlex/ReportCode.aspx">Report Code Setup</a></li>
            <li><a href="../ReportFlex/PayItemSetup.aspx">Pay Item Setup</a></li>
            <li><a href="../ReportFlex/PayItemTemplateSetup.aspx">Pay Item Template Setup</a></li>
            <li><a href="../Payroll/salaryvariancereport.aspx">Salary Variance</a></li>
            <li><a href="../Utility/AccrualReportIndex.aspx">Accrual Report</a></li>
            <li><a href="../Utility/LeaveTakenReport.aspx">Leave Taken Report</a></li>
            <li><a href="../Utility/LeaveDeductionReport.aspx">Leave Deduction Report</a></li>
            <li><a href="../Utility/TerminationReport.aspx">Termination Report</a></li>
            <li><a href="../Report/WebRptEmployeeMainInfo.aspx">Employee Main Information</a></li>
            <li><a href="../ReportFlex/Malaysia/PaySlipMc.aspx">Multi-Currency Payslip</a></li>
            <li><a href="../ReportFlex/Malaysia/PivotTableReportMc.aspx">Multi-Currency Pivot Report</a></li>
        </ul>
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
