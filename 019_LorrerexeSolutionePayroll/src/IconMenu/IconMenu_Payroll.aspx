<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_Payroll.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_Payroll" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_Payroll</title>
</head>
<body>
    <form id="formElem" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ul id="menuAll" runat="server">
            <li id="menuProcess" runat="server">Processing<ul>
                <li id="liProcess" runat="server"><a href="../Payroll/process.aspx">Payroll Process</a></li>
                <li id="liBonusProcess" runat="server"><a href="../Payroll/process.aspx">Bonus Process</a></li>
                <li id="liSpecailProcess" runat="server"><a href="../Payroll/process.aspx">Special Process</a></li>
                <li id="liFestivalAdvance" runat="server"><a href="../Utility/MidMonthAdvance.aspx">Festival Advance</a></li>
            </ul></li>
            <li id="menuRecord" runat="server">Records<ul>
                <li id="liPayRecord" runat="server"><a href="../Payroll/N_ModifyPayrecord.aspx">Payroll Records</a></li>
                <li id="liBonusRecord" runat="server"><a href="../Payroll/N_ModifyPayrecord.aspx">Bonus Records</a></li>
                <li id="liSpecailRecord" runat="server"><a href="../Payroll/N_ModifyPayrecord.aspx">Special Records</a></li>
            </ul></li>
        </ul>
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
