<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LandingPage.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.LandingPage" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LandingPage</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="" PopupControlID="" />
        <asp:GridView ID="gvProcessed" runat="server" />
        <asp:HiddenField ID="hfIsRunScript" runat="server" />
        <asp:Label ID="lblAvailableCount" runat="server" />
        <asp:Label ID="lblCompanySelected" runat="server" />
        <asp:Label ID="lblEPayrollVersion" runat="server" />
        <asp:Label ID="lblEmail" runat="server" />
        <asp:Label ID="lblEmpNo" runat="server" />
        <asp:Label ID="lblGreeting" runat="server" />
        <asp:Label ID="lblHideWage" runat="server" />
        <asp:Label ID="lblHired" runat="server" />
        <asp:Label ID="lblIncomeTaxVersion" runat="server" />
        <asp:Label ID="lblLastAction" runat="server" />
        <asp:Label ID="lblPasswordExpired" runat="server" />
        <asp:Label ID="lblPayrollEngineVersion" runat="server" />
        <asp:Label ID="lblPhone" runat="server" />
        <asp:Label ID="lblQuerySelected" runat="server" />
        <asp:Label ID="lblSubscribedCount" runat="server" />
        <asp:Label ID="lblTerminate" runat="server" />
        <asp:Label ID="lblTotalHeadCount" runat="server" />
        <asp:Label ID="lblUserAcess" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <asp:Repeater ID="rptSystem" runat="server" />
        <asp:Repeater ID="rptThisMonth" runat="server" />
        <asp:Repeater ID="rptToday" runat="server" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    </form>
</body>
</html>
