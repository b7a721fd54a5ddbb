<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_Payroll.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_Payroll" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_Payroll</title>
</head>
<body>
    <form id="formElem" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="menuAll" runat="server"></div>
        <div id="menuProcess" runat="server"></div>
        <div id="menuRecord" runat="server"></div>
        <div id="liProcess" runat="server"></div>
        <div id="liBonusProcess" runat="server"></div>
        <div id="liSpecailProcess" runat="server"></div>
        <div id="liFestivalAdvance" runat="server"></div>
        <div id="liPayRecord" runat="server"></div>
        <div id="liBonusRecord" runat="server"></div>
        <div id="liSpecailRecord" runat="server"></div>
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
