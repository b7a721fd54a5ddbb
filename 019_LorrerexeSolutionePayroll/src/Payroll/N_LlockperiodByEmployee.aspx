<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_LlockperiodByEmployee.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.N_LlockperiodByEmployee" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_LlockperiodByEmployee</title>
</head>
<body>
    <form id="frmLockPeriod" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:HiddenField ID="div_position" runat="server" />
        <table id="tblModify" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnSaveLock" runat="server" Text="btnSaveLock" OnClick="btnSaveLock_Click" />
        <asp:Button ID="btnCancelLock" runat="server" Text="btnCancelLock" OnClick="btnCancelLock_Click" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Label ID="lblProcessedCycle" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" OnSelectedIndexChanged="ddlCycle_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkPaymentAll" runat="server" Text="chkPaymentAll" />
        <asp:GridView ID="gvMain" runat="server" />
        <asp:Button ID="btnFakePopup" runat="server" Text="btnFakePopup" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
    </form>
</body>
</html>
