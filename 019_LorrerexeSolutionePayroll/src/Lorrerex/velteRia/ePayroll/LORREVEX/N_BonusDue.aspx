<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_BonusDue.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_BonusDue" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_BonusDue</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="button" id="btnGenerate" runat="server" value="btnGenerate" onclick="RunProcess();" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" />
        <asp:Button ID="btnGenerateReport" runat="server" Text="btnGenerateReport" OnClick="btnGenerateReport_Click" />
        ddlViewRecordFrom <asp:DropDownList ID="ddlViewRecordFrom" runat="server" OnSelectedIndexChanged="ddlViewRecordFrom_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        ddlEmploymentType <asp:DropDownList ID="ddlEmploymentType" runat="server" OnSelectedIndexChanged="ddlEmploymentType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="IC" Text="IC" /><asp:ListItem Value="HR" Text="HR" /><asp:ListItem Value="ME" Text="ME" /><asp:ListItem Value="SE" Text="SE" /><asp:ListItem Value="ML" Text="ML" /></asp:DropDownList>
        txtAllowanceCode <asp:TextBox ID="txtAllowanceCode" runat="server" />
        txtRetentionBonus <asp:TextBox ID="txtRetentionBonus" runat="server" />
        <input type="button" id="btnMappingSetup" runat="server" value="btnMappingSetup" />
        <asp:HiddenField ID="hfRetentionCode" runat="server" />
        <table><tr id="trIcrw" runat="server"><td></td></tr></table>
        txtAmount <asp:TextBox ID="txtAmount" runat="server" />
        <asp:CheckBox ID="chkUnconfirmedStaff" runat="server" Text="chkUnconfirmedStaff" />
        <asp:CheckBox ID="chkHiredAfter" runat="server" Text="chkHiredAfter" />
        txtHiredAfter <asp:TextBox ID="txtHiredAfter" runat="server" />
        <asp:CheckBox ID="chkResignedAfter" runat="server" Text="chkResignedAfter" />
        txtResignedAfter <asp:TextBox ID="txtResignedAfter" runat="server" />
        <div id="tdCheckWdith" runat="server"></div>
        <table><tr><td id="tdCheckPay" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkPaymentAll" runat="server" Text="chkPaymentAll" />
        <asp:GridView ID="gvWageSetup" runat="server" DataKeyNames="IS_PAYMENT,AUTOID,AWS_DATE,NEXT_AWS_DATE,EMP_NO,CAREERID">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkIsPayment" runat="server" /><asp:HiddenField ID="hfBonusDueAmt" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:HiddenField ID="hfPopup" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="btnMappingSetup" PopupControlID="pnlProgress" />
        <asp:Panel ID="pnlProgress" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtBonusAmount <asp:TextBox ID="txtBonusAmount" runat="server" />
        txtTotalWage <asp:TextBox ID="txtTotalWage" runat="server" />
        txtEmploymentType <asp:TextBox ID="txtEmploymentType" runat="server" />
        txtNationality <asp:TextBox ID="txtNationality" runat="server" />
        txtWorkPayPeriod <asp:TextBox ID="txtWorkPayPeriod" runat="server" />
        txtPerformanceBonus <asp:TextBox ID="txtPerformanceBonus" runat="server" />
        txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
        txtBonusDue <asp:TextBox ID="txtBonusDue" runat="server" />
        txtConfirmation <asp:TextBox ID="txtConfirmation" runat="server" />
        txtOccupation <asp:TextBox ID="txtOccupation" runat="server" />
        txtEducation <asp:TextBox ID="txtEducation" runat="server" />
        txtJobGrade <asp:TextBox ID="txtJobGrade" runat="server" />
        txtDepartment <asp:TextBox ID="txtDepartment" runat="server" />
        txtAllowCode1 <asp:TextBox ID="txtAllowCode1" runat="server" />
        txtAllowCode2 <asp:TextBox ID="txtAllowCode2" runat="server" />
        txtAllowCode3 <asp:TextBox ID="txtAllowCode3" runat="server" />
        txtAllowCode4 <asp:TextBox ID="txtAllowCode4" runat="server" />
        txtAllowCode5 <asp:TextBox ID="txtAllowCode5" runat="server" />
        <asp:Button ID="btnLoadBonuCodeByEmpType" runat="server" Text="btnLoadBonuCodeByEmpType" OnClick="btnLoadBonuCodeByEmpType_Click" />
    </form>
</body>
</html>
