<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OverTimeProcess.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Customization.EllevexInternal.OverTimeProcess" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>OverTimeProcess</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="up" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <a id="menu_otsetup" runat="server" href="OverTimeSetup.aspx">menu_otsetup</a>
        <a id="menu_dataentry" runat="server" href="OverTimeDataEntry.aspx">menu_dataentry</a>
        <a id="menu_process" runat="server" href="OverTimeProcess.aspx">menu_process</a>
        <a id="menu_batch" runat="server" href="BatchSetup.aspx">menu_batch</a>
        <asp:HiddenField ID="hfSelectQuery" runat="server" />
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClientClick="RunProcess(); return false;" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="lblCycle" runat="server" />
        <asp:Label ID="lblCompanySelect" runat="server" />
        <asp:Label ID="lblQuerySelect" runat="server" />
        <asp:RadioButton ID="rdoProcess" runat="server" Text="rdoProcess" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
        <asp:GridView ID="gvProcessList" runat="server" />
        txtMessage <asp:TextBox ID="txtMessage" runat="server" />
        <table id="password_table_body" runat="server"><tr><td></td></tr></table>
        <table><tr id="row_password" runat="server"><td></td></tr></table>
        inputpassword <input type="password" id="inputpassword" runat="server" />
        <asp:CheckBox ID="chkTransferCPFMax" runat="server" Text="chkTransferCPFMax" />
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <asp:HiddenField ID="hfCycle" runat="server" />
        <asp:Button ID="fakeID" runat="server" Text="fakeID" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="fakeID" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
