<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Reimbursement.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.Reimbursement" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Reimbursement</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="up" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <input type="button" id="btnProcess" runat="server" value="btnProcess" onclick="RunProcess();" />
        <input type="button" id="btnStop" runat="server" value="btnStop" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnReport" runat="server" Text="btnReport" />
        <asp:Button ID="btnCallApi" runat="server" Text="btnCallApi" OnClick="btnCallApi_Click" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="lblCycle" runat="server" />
        <asp:Label ID="lblCompanySelection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        ddlBatchGroup <asp:DropDownList ID="ddlBatchGroup" runat="server" />
        ddlPeriod1 <asp:DropDownList ID="ddlPeriod1" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" />
        txtProcessingComments <asp:TextBox ID="txtProcessingComments" runat="server" />
        txtFromDate <asp:TextBox ID="txtFromDate" runat="server" />
        txtToDate <asp:TextBox ID="txtToDate" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="btnQuery" OnClick="btnQuery_Click" />
        <asp:Button ID="btnPopupApiStatus" runat="server" Text="btnPopupApiStatus" />
        ddlFilterBy <asp:DropDownList ID="ddlFilterBy" runat="server" OnSelectedIndexChanged="ddlFilterBy_SelectedIndexChanged" AutoPostBack="true" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <asp:GridView ID="gvMain" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" />
        <asp:Button ID="btnGeneratePDF" runat="server" Text="btnGeneratePDF" OnClick="btnGeneratePDF_Click" />
        <asp:Button ID="btnGenerateExcel" runat="server" Text="btnGenerateExcel" OnClick="btnGenerateExcel_Click" />
        <asp:Label ID="Label21" runat="server" />
        <asp:Label ID="Label22" runat="server" />
        <asp:Label ID="Label23" runat="server" />
        <asp:Label ID="Label24" runat="server" />
        <asp:Label ID="Label25" runat="server" />
        <asp:GridView ID="gvApiStatus" runat="server" />
    </form>
</body>
</html>
