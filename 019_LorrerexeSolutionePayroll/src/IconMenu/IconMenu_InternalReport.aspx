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
        </ul>
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
