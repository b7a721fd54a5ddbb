<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayrollTransferByQuery.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.PayrollTrasferByQuery" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>PayrollTrasferByQuery</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="formPayrollTransfer" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:HiddenField ID="hfSelectQuery" runat="server" />
        <asp:Button ID="btnHiddenPostBack" runat="server" Text="btnHiddenPostBack" OnClick="btnHiddenPostBack_Click" />
        <input type="button" id="btnPayrollTransferProcess" runat="server" value="btnPayrollTransferProcess" onclick="RunProcess();" />
        <asp:Button ID="btnCheckSum" runat="server" Text="btnCheckSum" OnClick="btnCheckSum_Click" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        ddlBatchGroup <asp:DropDownList ID="ddlBatchGroup" runat="server" />
        <asp:CheckBox ID="chkTransferCPFMax" runat="server" Text="chkTransferCPFMax" />
        <asp:Label ID="lblPeirod" runat="server" />
        ddlPeriod1 <asp:DropDownList ID="ddlPeriod1" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTranferEmp" runat="server" />
        <asp:Label ID="lblExcludeEmp" runat="server" />
        <asp:Label ID="lblQuery" runat="server" />
        <asp:Button ID="btnExportToPDF" runat="server" Text="btnExportToPDF" OnClick="btnExportToPDF_Click" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <div id="divPerformance" runat="server"></div>
        <asp:GridView ID="gvPerformance" runat="server" />
        <asp:GridView ID="gvErrorLog" runat="server" />
        txtProcessMessage <asp:TextBox ID="txtProcessMessage" runat="server" />
        <asp:UpdatePanel ID="upSumCheck" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnExportToClear" runat="server" Text="btnExportToClear" OnClick="btnExportToClear_Click" />
        <asp:Label ID="lblTotalEmployeeCount" runat="server" />
        <asp:Button ID="btnExportToExcelCheckSum" runat="server" Text="btnExportToExcelCheckSum" OnClick="btnExportToExcelCheckSum_Click" />
        <asp:Label ID="lbPeriod" runat="server" />
        <asp:GridView ID="gvCheckSum" runat="server" />
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <asp:HiddenField ID="hfCycle" runat="server" />
    </form>
</body>
</html>
