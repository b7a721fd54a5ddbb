<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ProcessMso.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.N_ProcessMso" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_ProcessMso</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="upBonusIndividual" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:RadioButton ID="rdoPDF" runat="server" Text="rdoPDF" />
        <asp:RadioButton ID="rdoExcel" runat="server" Text="rdoExcel" />
        <asp:RadioButton ID="rdoExcelSummary" runat="server" Text="rdoExcelSummary" />
        <asp:Label ID="lblFrom" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        <input type="hidden" id="hidCallerID" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnUpdate" runat="server" Text="btnUpdate" OnClick="btnUpdate_Click" />
        <asp:Button ID="btnReport" runat="server" Text="btnReport" OnClick="btnReport_Click" />
        <asp:Button ID="btnPALMSO" runat="server" Text="btnPALMSO" />
        <asp:Button ID="btnPATMSO" runat="server" Text="btnPATMSO" />
        <asp:Button ID="btnSummaryReport" runat="server" Text="btnSummaryReport" OnClick="btnSummaryReport_Click" />
        txtEntitlement <asp:TextBox ID="txtEntitlement" runat="server" />
        ddlClassification <asp:DropDownList ID="ddlClassification" runat="server" />
        <asp:Label ID="lblRecordCount" runat="server" />
        txtAllowanceCode1 <asp:TextBox ID="txtAllowanceCode1" runat="server" />
        ddlFilterBy <asp:DropDownList ID="ddlFilterBy" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        txtAllowanceCode2 <asp:TextBox ID="txtAllowanceCode2" runat="server" />
        ddlRoundMethod <asp:DropDownList ID="ddlRoundMethod" runat="server" />
        txtAllowanceCode3 <asp:TextBox ID="txtAllowanceCode3" runat="server" />
        txtFromDate <asp:TextBox ID="txtFromDate" runat="server" />
        txtToDate <asp:TextBox ID="txtToDate" runat="server" />
        <asp:Label ID="lblMedisaveMaxAmount" runat="server" />
        txtMaxAmount <asp:TextBox ID="txtMaxAmount" runat="server" />
        <asp:GridView ID="gvEmployee" runat="server" />
        ddlCpfAccount <asp:DropDownList ID="ddlCpfAccount" runat="server" />
        txtInterestFWL <asp:TextBox ID="txtInterestFWL" runat="server" />
        txtInterestCpf <asp:TextBox ID="txtInterestCpf" runat="server" />
        txtAddFwl <asp:TextBox ID="txtAddFwl" runat="server" />
        txtComchest <asp:TextBox ID="txtComchest" runat="server" />
        txtAdiceCode <asp:TextBox ID="txtAdiceCode" runat="server" />
        <asp:CheckBox ID="chkExcludeFWL" runat="server" Text="chkExcludeFWL" />
        ddlMsoAccount <asp:DropDownList ID="ddlMsoAccount" runat="server" />
        txtCpfLatePaymentInterestRate <asp:TextBox ID="txtCpfLatePaymentInterestRate" runat="server" />
        txtFWLLatePaymentInerestRate <asp:TextBox ID="txtFWLLatePaymentInerestRate" runat="server" />
        txtAddFWL2 <asp:TextBox ID="txtAddFWL2" runat="server" />
        txtAdviceCode <asp:TextBox ID="txtAdviceCode" runat="server" />
        ddlDateIdentifier <asp:DropDownList ID="ddlDateIdentifier" runat="server" />
        <asp:CheckBox ID="chkExcludeFWLPayment2" runat="server" Text="chkExcludeFWLPayment2" />
        <asp:Button ID="btnGenerateCpfPal" runat="server" Text="btnGenerateCpfPal" OnClick="btnGenerateCpfPal_Click" />
        <asp:Button ID="btnGenerateCpfPat" runat="server" Text="btnGenerateCpfPat" OnClick="btnGenerateCpfPat_Click" />
    </form>
</body>
</html>
