<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="filebackup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.filebackup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>filebackup</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessBackup, "") %>; }</script>
</head>
<body>
    <form id="fmFileBackup" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblFileBackupHeader" runat="server" />
        <asp:Label ID="lblFileBackup" runat="server" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        <input type="button" id="btnBackupData" runat="server" value="btnBackupData" onclick="RunProcess();" />
        <a id="lnkProcessBackup" runat="server">lnkProcessBackup</a>
        <asp:Button ID="btnFakeProcessBackup" runat="server" Text="btnFakeProcessBackup" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeProcessBackup" runat="server" TargetControlID="btnFakeProcessBackup" PopupControlID="pnlProcessBackup" />
        <asp:Panel ID="pnlProcessBackup" runat="server" />
        <asp:Label ID="lblMessageBackup" runat="server" />
        <eo:ProgressBar ID="pbProcessBackup" runat="server" OnRunTask="pbProcessBackup_RunTask" />
        <asp:Button ID="btnCancelProcessBackup" runat="server" Text="btnCancelProcessBackup" />
        <asp:Label ID="lblProcessBackup" runat="server" />
    </form>
</body>
</html>
