<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProcessIras.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.ProcessIras" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ProcessIras</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptmanger1" runat="server" />
        <asp:HiddenField ID="hfSelectQuery" runat="server" />
        <asp:Button ID="btnReloadButton" runat="server" Text="btnReloadButton" OnClick="btnReloadButton_Click" />
        rblist1 <asp:RadioButtonList ID="rblist1" runat="server">
            <asp:ListItem Value="0" Selected="True">All employees</asp:ListItem>
            <asp:ListItem Value="1">Changed employees</asp:ListItem>
            <asp:ListItem Value="2">Unprocessed employees</asp:ListItem>
        </asp:RadioButtonList>
        <asp:Button ID="btnProcessIRAS" runat="server" Text="btnProcessIRAS" OnClick="btnProcessIRAS_Click" OnClientClick="RunProcess(); return false;" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:Label ID="lblTotalProcessedCount" runat="server" />
        <asp:Label ID="lblSelectQuery" runat="server" />
        <asp:Label ID="lblIsDirty" runat="server" />
        <asp:Label ID="lblDirtyCount" runat="server" />
        <asp:Button ID="btnHiddenReload" runat="server" Text="btnHiddenReload" OnClick="btnHiddenReload_Click" />
    </form>
</body>
</html>
