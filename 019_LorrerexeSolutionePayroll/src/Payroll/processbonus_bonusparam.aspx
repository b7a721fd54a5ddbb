<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="processbonus_bonusparam.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.processbonus_bonusparam" MasterPageFile="~/Payroll/processbonusmasterpage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphProcessBonus" runat="server">
    <script type="text/javascript">function RunProcess() { <%= Page.ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; } function RunTrial() { <%= Page.ClientScript.GetPostBackEventReference(pbProcessTrial, "") %>; }</script>
    <asp:Label ID="lblProcessStatus" runat="server" />
    ddlBatchGroup <asp:DropDownList ID="ddlBatchGroup" runat="server" />
    txtBonusCode <asp:TextBox ID="txtBonusCode" runat="server" />
    <asp:Label ID="lblBonusCodeCPF" runat="server" />
    txtBonusFactor <asp:TextBox ID="txtBonusFactor" runat="server" />
    txtBonusAmount <asp:TextBox ID="txtBonusAmount" runat="server" />
    ddlPeriodBonusPay <asp:DropDownList ID="ddlPeriodBonusPay" runat="server" OnSelectedIndexChanged="ddlPeriodBonusPay_SelectedIndexChanged" AutoPostBack="true" />
    ddlBonusMethod <asp:DropDownList ID="ddlBonusMethod" runat="server" />
    ddlBonusPaymentBy <asp:DropDownList ID="ddlBonusPaymentBy" runat="server" />
    ddlBonusCalculation <asp:DropDownList ID="ddlBonusCalculation" runat="server" />
    ddlBonusReportOrder <asp:DropDownList ID="ddlBonusReportOrder" runat="server" />
    ddlByPayPeriod <asp:DropDownList ID="ddlByPayPeriod" runat="server" />
    txtStartMonth <asp:TextBox ID="txtStartMonth" runat="server" />
    txtStartYear <asp:TextBox ID="txtStartYear" runat="server" />
    txtEndMonth <asp:TextBox ID="txtEndMonth" runat="server" />
    txtEndYear <asp:TextBox ID="txtEndYear" runat="server" />
    ddlServiceMonthCut <asp:DropDownList ID="ddlServiceMonthCut" runat="server" />
    ddlIncludeNPVP <asp:DropDownList ID="ddlIncludeNPVP" runat="server" />
    ddlCPFRate <asp:DropDownList ID="ddlCPFRate" runat="server" />
    <asp:Label ID="lblContributeFunds" runat="server" />
    ddlContributeFunds <asp:DropDownList ID="ddlContributeFunds" runat="server" />
    ddlBonusCustomised <asp:DropDownList ID="ddlBonusCustomised" runat="server" />
    ddlRoundingFormula <asp:DropDownList ID="ddlRoundingFormula" runat="server" />
    <asp:CheckBox ID="chkBonusCPFMax" runat="server" Text="chkBonusCPFMax" />
    <asp:CheckBox ID="chkBonusCondition" runat="server" Text="chkBonusCondition" />
    <asp:CheckBox ID="chkExcludeNPL" runat="server" Text="chkExcludeNPL" />
    txtExcludeNPLDays <asp:TextBox ID="txtExcludeNPLDays" runat="server" />
    <asp:CheckBox ID="chkExcludeSick" runat="server" Text="chkExcludeSick" />
    txtExludeSickLeave <asp:TextBox ID="txtExludeSickLeave" runat="server" />
    <asp:CheckBox ID="chkExcludeAnnual" runat="server" Text="chkExcludeAnnual" />
    txtExlucdeAnnual <asp:TextBox ID="txtExlucdeAnnual" runat="server" />
    <asp:CheckBox ID="chkExcludeAbsent" runat="server" Text="chkExcludeAbsent" />
    txtExcludeAbsent <asp:TextBox ID="txtExcludeAbsent" runat="server" />
    <asp:CheckBox ID="chkExcludeHospital" runat="server" Text="chkExcludeHospital" />
    txtExcludeHospital <asp:TextBox ID="txtExcludeHospital" runat="server" />
    <asp:CheckBox ID="chkExcludeResigned" runat="server" Text="chkExcludeResigned" />
    txtExcludeResigned <asp:TextBox ID="txtExcludeResigned" runat="server" />
    <asp:CheckBox ID="chkExcludeHiredAfter" runat="server" Text="chkExcludeHiredAfter" />
    txtExcludeHiredAfter <asp:TextBox ID="txtExcludeHiredAfter" runat="server" />
    <asp:CheckBox ID="chkExcludeZeroPayBonus" runat="server" Text="chkExcludeZeroPayBonus" />
    <table><tr id="row_awscheckbox" runat="server"><td><asp:CheckBox ID="chkAwsIndicator" runat="server" Text="chkAwsIndicator" /></td></tr></table>
    <asp:CheckBox ID="chkAutoRelese" runat="server" Text="chkAutoRelese" />
    <asp:Panel ID="pnlUnionSetting" runat="server">
    <asp:CheckBox ID="chkSeparateUnion" runat="server" Text="chkSeparateUnion" />
    txtUnionCode <asp:TextBox ID="txtUnionCode" runat="server" />
    <asp:Label ID="lblUnionCPF" runat="server" />
    </asp:Panel>
    <input type="button" id="btnTrialRun" runat="server" value="btnTrialRun" />
    <input type="button" id="btnBonusProcess" runat="server" value="btnBonusProcess" />
    <input type="button" id="btnStop" runat="server" value="btnStop" />
    <asp:Button ID="btnClearRecord" runat="server" Text="btnClearRecord" OnClick="btnClearRecord_Click" />
    <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
    <eo:ProgressBar ID="pbProcessTrial" runat="server" OnRunTask="pbProcessTrial_RunTask" />
    <asp:HiddenField ID="hfCycle" runat="server" />
    <asp:HiddenField ID="hfLockedPeriod" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="MPE" runat="server" TargetControlID="txtBonusCode" PopupControlID="pnlAllowanceCodes" />
    <asp:Panel ID="pnlAllowanceCodes" runat="server">
    ddlSearchAllwType <asp:DropDownList ID="ddlSearchAllwType" runat="server" />
    txtBonusCloseCode1 <asp:TextBox ID="txtBonusCloseCode1" runat="server" />
    <asp:Button ID="btnBonusCloseCode1" runat="server" Text="btnBonusCloseCode1" OnClick="btnBonusCloseCode1_Click" />
    <asp:Label ID="lblBonusSummaryCodeText" runat="server" />
    <asp:GridView ID="gvAllowanceCodes" runat="server" OnRowDataBound="gvAllowanceCodes_RowDataBound" />
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="mpeUnionCode" runat="server" TargetControlID="txtUnionCode" PopupControlID="pnlUnionCode" />
    <asp:Panel ID="pnlUnionCode" runat="server">
    ddlUnionSearch <asp:DropDownList ID="ddlUnionSearch" runat="server" />
    txtUnionSearch <asp:TextBox ID="txtUnionSearch" runat="server" />
    <asp:Button ID="btnUnionSearch" runat="server" Text="btnUnionSearch" OnClick="btnUnionSearch_Click" />
    <asp:Label ID="lblSearchUnion" runat="server" />
    <asp:GridView ID="gvUnion" runat="server" OnRowDataBound="gvUnion_RowDataBound" />
    </asp:Panel>
</asp:Content>
