<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TransferEmployeeRecord.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.TransferEmployeeRecord" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>TransferEmployeeRecord</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProgress, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnRefreshData" runat="server" Text="btnRefreshData" OnClick="btnRefreshData_Click" />
        <asp:Button ID="btnTransferEmp" runat="server" Text="btnTransferEmp" OnClick="btnTransferEmp_Click" OnClientClick="RunProcess(); return false;" />
        ddlTargetDatabase <asp:DropDownList ID="ddlTargetDatabase" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTargetDatabase_Changed" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:CheckBox ID="chkCareer" runat="server" Text="chkCareer" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="dtpEffectiveDate" ErrorMessage="RegularExpressionValidator2" />
        dtpEffectiveDate <asp:TextBox ID="dtpEffectiveDate" runat="server" />
        <asp:CheckBox ID="chkIsPayrollTrax" runat="server" Text="chkIsPayrollTrax" />
        <asp:CheckBox ID="chkLoan" runat="server" Text="chkLoan" />
        <asp:CheckBox ID="chkFamilyRecord" runat="server" Text="chkFamilyRecord" />
        <asp:CheckBox ID="chkFixedAllown" runat="server" Text="chkFixedAllown" />
        <asp:CheckBox ID="chkLeave" runat="server" Text="chkLeave" />
        <asp:CheckBox ID="chkTpayslip" runat="server" Text="chkTpayslip" />
        <asp:CheckBox ID="chkCostCentre" runat="server" Text="chkCostCentre" />
        <asp:CheckBox ID="chkClaim" runat="server" Text="chkClaim" />
        <asp:CheckBox ID="chkTimeSheet" runat="server" Text="chkTimeSheet" />
        <asp:CheckBox ID="chkEA" runat="server" Text="chkEA" />
        ddlEmpNo <asp:DropDownList ID="ddlEmpNo" runat="server" />
        txtTargetEmpNo <asp:TextBox ID="txtTargetEmpNo" runat="server" />
        <asp:CheckBox ID="chkMastTranfer" runat="server" Text="chkMastTranfer" />
        fuLoadData <asp:FileUpload ID="fuLoadData" runat="server" />
        <asp:Button ID="btnLoadData" runat="server" Text="btnLoadData" OnClick="btnLoadData_Click" />
        <asp:Label ID="lblColumnA" runat="server" />
        <asp:Label ID="lblColumB" runat="server" />
        <asp:GridView ID="gvMassEmpNo" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvMassEmpNo_RowDataBound"><Columns><asp:BoundField DataField="F1" /><asp:BoundField DataField="F2" /></Columns></asp:GridView>
        <eo:ProgressBar ID="pbProgress" runat="server" OnRunTask="pbProgress_RunTask" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    </form>
</body>
</html>
