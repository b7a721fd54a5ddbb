<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InitializeNewYear.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.InitializeNewYear" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>InitializeNewYear</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProgress, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnAfterProcess" runat="server" Text="btnAfterProcess" OnClick="btnAfterProcess_Click" />
        <asp:Button ID="btnDownloadMissingEmpNo" runat="server" Text="btnDownloadMissingEmpNo" OnClick="btnDownloadMissingEmpNo_Click" />
        <asp:HiddenField ID="IsPressF10" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" OnClick="btnOK_Click" OnClientClick="RunProcess(); return false;" />
        <asp:Label ID="lblFooterMsg" runat="server" />
        <asp:Label ID="lblDatabaseYear" runat="server" />
        txtDatabaseYear <asp:TextBox ID="txtDatabaseYear" runat="server" />
        <asp:Label ID="lblQuery" runat="server" />
        <asp:Label ID="lblCompnay" runat="server" />
        <asp:Label ID="lblRCFAL" runat="server" />
        ddlRoundCarry <asp:DropDownList ID="ddlRoundCarry" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlCarryForwardLeave <asp:DropDownList ID="ddlCarryForwardLeave" runat="server" />
        <asp:Label ID="lblPayGroup" runat="server" />
        <asp:CheckBox ID="chkIniPayGroup" runat="server" Text="chkIniPayGroup" />
        <asp:Label ID="lblPayGroupMessage" runat="server" />
        <asp:Label ID="lblPayGroupError" runat="server" />
        <asp:Label ID="lblEmpCal" runat="server" />
        <asp:CheckBox ID="chkIniEmpCal" runat="server" Text="chkIniEmpCal" />
        <asp:Label ID="lblEmpMessage" runat="server" />
        <asp:Label ID="lblCpfLevy" runat="server" />
        <asp:CheckBox ID="chkIniCpfLevy" runat="server" Text="chkIniCpfLevy" />
        <asp:Label ID="lblCPFLevyMessage" runat="server" />
        <asp:Label ID="lblAllowance" runat="server" />
        <asp:CheckBox ID="chkIniAllowance" runat="server" Text="chkIniAllowance" />
        <asp:Label ID="lblAllowanceMessage" runat="server" />
        <asp:Label ID="lblEmpCosCenter" runat="server" />
        <asp:CheckBox ID="chkIniEmpCosCenter" runat="server" Text="chkIniEmpCosCenter" />
        <asp:Label ID="lblEmpCostCenterAlloMessage" runat="server" />
        <asp:Label ID="lblMisc" runat="server" />
        <asp:CheckBox ID="chkMisc" runat="server" Text="chkMisc" />
        <asp:Label ID="lblMiscMessage" runat="server" />
        <asp:Label ID="lblEmpServ" runat="server" />
        <asp:CheckBox ID="chkIniEmpServ" runat="server" Text="chkIniEmpServ" />
        <asp:Label ID="lblEmpservMessage" runat="server" />
        <asp:HiddenField ID="hfPopup" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="btnHiddenLoadData" PopupControlID="pnlProgress" />
        <asp:Panel ID="pnlProgress" runat="server" />
        <asp:Label ID="lblMessgae" runat="server" />
        <eo:ProgressBar ID="pbProgress" runat="server" OnRunTask="pbProgress_RunTask" />
        <asp:Button ID="btnCancelProcess" runat="server" Text="btnCancelProcess" OnClick="btnCancelProcess_Click" />
        <asp:Label ID="lblMsgWait" runat="server" />
        <asp:Button ID="btnHiddenLoadData" runat="server" Text="btnHiddenLoadData" />
        <asp:Label ID="lblTotalTime" runat="server" />
    </form>
</body>
</html>
