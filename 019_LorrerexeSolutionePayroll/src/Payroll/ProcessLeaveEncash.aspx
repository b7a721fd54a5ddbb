<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProcessLeaveEncash.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.ProcessLeaveEncash" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ProcessLeaveEncash</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <input type="hidden" id="hidLastTab" runat="server" />
        <asp:Button ID="btnLoadReport" runat="server" Text="btnLoadReport" OnClick="btnLoadReport_Click" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <input type="button" id="btnProcess" runat="server" value="btnProcess" onclick="RunProcess();" />
        <input type="button" id="btnStop" runat="server" value="btnStop" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="lblCycle" runat="server" />
        <asp:Label ID="lblCompanySelection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        txtAllowanceCode <asp:TextBox ID="txtAllowanceCode" runat="server" />
        ddlEncashmentMethodBy <asp:DropDownList ID="ddlEncashmentMethodBy" runat="server" />
        ddlIncludeServicePoint <asp:DropDownList ID="ddlIncludeServicePoint" runat="server" />
        ddlPaymentMode <asp:DropDownList ID="ddlPaymentMode" runat="server" />
        ddlEncashMethod <asp:DropDownList ID="ddlEncashMethod" runat="server" />
        txtNumberOfEncashment <asp:TextBox ID="txtNumberOfEncashment" runat="server" />
        ddlCutoffPeriod <asp:DropDownList ID="ddlCutoffPeriod" runat="server" />
        <div id="divPerformance" runat="server"></div>
        <asp:GridView ID="gvPerformance" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <asp:UpdatePanel ID="gvUpdatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <input type="hidden" id="Hide_EmpNo" runat="server" />
        <asp:Button ID="btnLoadEmployee" runat="server" Text="btnLoadEmployee" OnClick="btnLoadEmployee_Click" />
        <asp:GridView ID="gvEmployee" runat="server" />
    </form>
</body>
</html>
