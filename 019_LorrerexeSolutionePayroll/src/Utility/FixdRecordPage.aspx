<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FixdRecordPage.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.FixdRecordPage" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>FixdRecordPage</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; } function RunProcess2() { <%= ClientScript.GetPostBackEventReference(ProgressBar1, "") %>; } function RunProcess3() { <%= ClientScript.GetPostBackEventReference(pbProgress, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="sm" runat="server" />
        ddlEducation <cdd:ePayrollDropDown ID="ddlEducation" runat="server" />
        EPayrollDropDown1 <cdd:ePayrollDropDown ID="EPayrollDropDown1" runat="server" />
        dddd <asp:DropDownList ID="dddd" runat="server" />
        <asp:Button ID="btnGetData" runat="server" Text="btnGetData" />
        <asp:Button ID="btnTestCPF" runat="server" Text="btnTestCPF" OnClick="btnTestCPF_Click" />
        <asp:GridView ID="gvReport" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:Button ID="btnTest" runat="server" Text="btnTest" OnClientClick="RunProcess(); return false;" />
        <div id="divProgressBarCheck" runat="server"></div>
        <eo:ProgressBar ID="ProgressBar1" runat="server" OnRunTask="ProgressBar1_RunTask" />
        <asp:Button ID="Button1" runat="server" Text="Button1" OnClientClick="RunProcess2(); return false;" />
        <div id="divTPLCompany" runat="server"></div>
        <eo:ProgressBar ID="pbProgress" runat="server" OnRunTask="pbProgress_RunTask" />
        txtFromLastPaymentDate <asp:TextBox ID="txtFromLastPaymentDate" runat="server" />
        <asp:Button ID="btnPreviewData" runat="server" Text="btnPreviewData" OnClick="btnPreviewData_Click" />
        <asp:Button ID="btnDeleteData" runat="server" Text="btnDeleteData" OnClick="btnDeleteData_Click" OnClientClick="RunProcess3(); return false;" />
        <asp:GridView ID="gvDeleteEmp" runat="server" />
        <asp:Button ID="btnUpdateNric" runat="server" Text="btnUpdateNric" OnClick="btnUpdateNric_Click" />
        <asp:Button ID="btnSwapEffDateAndPaymentDate" runat="server" Text="btnSwapEffDateAndPaymentDate" OnClick="btnSwapEffDateAndPaymentDate_Click" />
        <asp:Button ID="btnNSFix" runat="server" Text="btnNSFix" OnClick="btnNSFix_Click" />
        <asp:Button ID="btnFixedAddress" runat="server" Text="btnFixedAddress" OnClick="btnFixedAddress_Click" />
        ddlTeryear <asp:DropDownList ID="ddlTeryear" runat="server" />
        <asp:Button ID="btnLoadCareer" runat="server" Text="btnLoadCareer" OnClick="btnLoadCareer_Click" />
        <asp:Button ID="btnFixedResignRecord" runat="server" Text="btnFixedResignRecord" OnClick="btnFixedResignRecord_Click" />
        ddlProbationBy <asp:DropDownList ID="ddlProbationBy" runat="server" />
        txtProbationPeriod <asp:TextBox ID="txtProbationPeriod" runat="server" />
        <asp:Button ID="btnLoadEmploymentMissing" runat="server" Text="btnLoadEmploymentMissing" OnClick="btnLoadEmploymentMissing_Click" />
        <asp:Button ID="btnFixedEmployment" runat="server" Text="btnFixedEmployment" OnClick="btnFixedEmployment_Click" />
        <asp:GridView ID="gvEmpEmployment" runat="server" />
        <asp:GridView ID="gvEmpNo" runat="server" />
        <asp:Button ID="btnFixedCalendar" runat="server" Text="btnFixedCalendar" OnClick="btnFixedCalendar_Click" />
        TextBox1 <asp:TextBox ID="TextBox1" runat="server" />
        <eo:ProgressBar ID="ProgressBar2" runat="server" />
    </form>
</body>
</html>
