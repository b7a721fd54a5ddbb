<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ProcessIndividualCustomization.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.N_ProcessIndividualCustomization" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_ProcessIndividualCustomization</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; } function RunProcess2() { <%= ClientScript.GetPostBackEventReference(pbProcessClear, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="upBonusIndividual" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <input type="hidden" id="hidCallerID" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnProcessBonus" runat="server" Text="btnProcessBonus" OnClick="btnProcessBonus_Click" OnClientClick="RunProcess(); return false;" />
        <asp:Button ID="btnBonusClear" runat="server" Text="btnBonusClear" OnClick="btnBonusClear_Click" OnClientClick="RunProcess2(); return false;" />
        ddlBonusMethod <asp:DropDownList ID="ddlBonusMethod" runat="server" OnSelectedIndexChanged="ddlBonusMethod_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTargetBonus" runat="server" />
        txtTargetBonusCode <asp:TextBox ID="txtTargetBonusCode" runat="server" />
        <asp:Label ID="lblRecordCount" runat="server" />
        ddlByPayPeriod <asp:DropDownList ID="ddlByPayPeriod" runat="server" />
        txtStartMonth <asp:TextBox ID="txtStartMonth" runat="server" />
        txtStartYear <asp:TextBox ID="txtStartYear" runat="server" />
        <asp:Label ID="lblTo" runat="server" />
        txtEndMonth <asp:TextBox ID="txtEndMonth" runat="server" />
        txtEndYear <asp:TextBox ID="txtEndYear" runat="server" />
        <asp:Label ID="lblExtraBonusCode" runat="server" />
        txtExtraBonusCode <asp:TextBox ID="txtExtraBonusCode" runat="server" />
        <asp:Label ID="lblQuerySelection" runat="server" />
        ddlPayCycle <asp:DropDownList ID="ddlPayCycle" runat="server" />
        <asp:GridView ID="gvEmployee" runat="server" />
        <asp:HiddenField ID="hfPopup" runat="server" />
        <asp:Button ID="btnFakeModalPopupExtender1" runat="server" Text="btnFakeModalPopupExtender1" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="btnFakeModalPopupExtender1" PopupControlID="pnlProgress" />
        <asp:Panel ID="pnlProgress" runat="server" />
        <asp:Label ID="lblProgressBar" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <eo:ProgressBar ID="pbProcessClear" runat="server" OnRunTask="pbProcessClear_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    </form>
</body>
</html>
