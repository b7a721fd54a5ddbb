<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_InternalReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_InternalReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_InternalReport</title>
</head>
<body>
    <form id="formElem" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="menuAll" runat="server"></div>
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
