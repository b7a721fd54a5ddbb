<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="filerestore.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.filerestore" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>filerestore</title>
</head>
<body>
    <form id="fmFileRestore" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblFileRestoreHeader" runat="server" />
        <asp:Label ID="lblFileRestore" runat="server" />
        <input type="file" id="fileUploadDatabase" runat="server" />
        <asp:Label ID="lblProcessStatus" runat="server" />
        <input type="button" id="btnRestoreData" runat="server" value="btnRestoreData" />
        <a id="lnkProcessRestore" runat="server">lnkProcessRestore</a>
        <ajaxToolkit:ModalPopupExtender ID="mpeProcessRestore" runat="server" TargetControlID="btnRestoreData" PopupControlID="pnlProcessRestore" />
        <asp:Panel ID="pnlProcessRestore" runat="server" />
        <asp:Label ID="lblMessageRestore" runat="server" />
        <eo:ProgressBar ID="ProgressBar1" runat="server" />
        <asp:Button ID="btnCancelProcessRestore" runat="server" Text="btnCancelProcessRestore" />
        <asp:Label ID="lblProcessRestore" runat="server" />
    </form>
</body>
</html>
