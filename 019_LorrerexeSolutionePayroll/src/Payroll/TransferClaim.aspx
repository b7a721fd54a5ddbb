<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TransferClaim.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.TransferClaim" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>TransferClaim</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <input type="button" id="btnProcess" runat="server" value="btnProcess" onclick="RunProcess();" />
        <input type="button" id="btnStop" runat="server" value="btnStop" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="lblCycle" runat="server" />
        <asp:Label ID="lblCompanySelection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" />
        <div id="divPerformance" runat="server"></div>
        <asp:GridView ID="gvPerformance" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    </form>
</body>
</html>
