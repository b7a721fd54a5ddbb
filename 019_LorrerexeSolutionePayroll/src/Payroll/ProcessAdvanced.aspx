<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProcessAdvanced.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.ProcessAdvanced" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ProcessAdvanced</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <input type="hidden" id="hidCallerID" runat="server" />
        <input type="hidden" id="hidLastTab" runat="server" />
        <asp:GridView ID="gvDepartment" runat="server" />
        <asp:GridView ID="gvCostCentre" runat="server" />
        <asp:GridView ID="gvTenureService" runat="server" />
        <asp:Button ID="btnLoadEmployee" runat="server" Text="btnLoadEmployee" OnClick="btnLoadEmployee_Click" />
        <asp:GridView ID="gvEmployee" runat="server" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <input type="button" id="btnProcess" runat="server" value="btnProcess" onclick="RunProcess();" />
        <input type="button" id="btnStop" runat="server" value="btnStop" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="lblCycle" runat="server" />
        <asp:Label ID="lblCompanySelection" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        txtAdvancedCode <asp:TextBox ID="txtAdvancedCode" runat="server" />
        txtAmount <asp:TextBox ID="txtAmount" runat="server" />
        txtDeductionCode1 <asp:TextBox ID="txtDeductionCode1" runat="server" />
        txtDeductionCode2 <asp:TextBox ID="txtDeductionCode2" runat="server" />
        txtDeductionCode3 <asp:TextBox ID="txtDeductionCode3" runat="server" />
        txtDeductionCode4 <asp:TextBox ID="txtDeductionCode4" runat="server" />
        txtDeductionCode5 <asp:TextBox ID="txtDeductionCode5" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    </form>
</body>
</html>
