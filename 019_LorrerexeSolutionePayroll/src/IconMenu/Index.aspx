<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Index.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.TimesSolutionIconMenu" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="EO.Web" Namespace="EO.Web" TagPrefix="eo" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>e-Payroll Home</title>
    <link rel="stylesheet" href="/javascript/jquery-ui/themes/base/all.css" />
    <script src="/javascript/jquery/jquery.min.js"></script>
    <script src="/javascript/jquery-ui/jquery-ui.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <ul>
            <li><a href="IconMenu_Employee.aspx">Employee</a></li>
            <li><a href="IconMenu_Payroll.aspx">Payroll</a></li>
            <li><a href="IconMenu_Setup.aspx">Setup</a></li>
            <li><a href="IconMenu_InternalReport.aspx">Internal Reports</a></li>
            <li><a href="IconMenu_ExternalReport.aspx">External Reports</a></li>
            <li><a href="IconMenu_ManagementReport.aspx">Management Reports</a></li>
            <li><a href="IconMenu_OtherReport.aspx">Other Reports</a></li>
        </ul>
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="Load" OnClick="btnLoadAfterProcessed_Click" />
        <asp:HiddenField ID="hfIsRunScript" runat="server" />
        <asp:Repeater ID="repeaterValidate" runat="server"><ItemTemplate><div><%# DataBinder.Eval(Container.DataItem, "TableName") %></div></ItemTemplate></asp:Repeater>
        <asp:Label ID="lblPendingCount" runat="server" />
        <asp:Label ID="lblRejectedCount" runat="server" />
        <div id="SupportInfoPanel" runat="server"></div>
        <asp:Label ID="lblEmail" runat="server" />
        <asp:Label ID="lblPhone" runat="server" />
        <asp:Label ID="lblEPayrollVersion" runat="server" />
        <asp:Label ID="lblPayrollEngineVersion" runat="server" />
        <asp:Label ID="lblIncomeTaxVersion" runat="server" />
        <asp:Label ID="lblDBScriptVersion" runat="server" />
        <asp:Label ID="lblCompanySelected" runat="server" />
        <asp:Label ID="lblQuerySelected" runat="server" />
        <asp:Label ID="lblSubscribedCount" runat="server" />
        <asp:Label ID="lblAvailableCount" runat="server" />
        <asp:Label ID="lblUserAcess" runat="server" />
        <asp:Label ID="lblHideWage" runat="server" />
        <asp:Label ID="lblEmpNo" runat="server" />
        <asp:Label ID="lblPasswordExpired" runat="server" />
        <asp:Label ID="lblTotalHeadCount" runat="server" />
        <div id="retention" runat="server"></div>
        <asp:Label ID="lblRetensionYear" runat="server" />
        <asp:Label ID="lblRetentionPeriodCount" runat="server" />
        <asp:LinkButton ID="linkNewHired" runat="server" Text="New Hired" />
        <asp:Label ID="lblHired" runat="server" />
        <asp:LinkButton ID="linkResigned" runat="server" Text="Resigned" />
        <asp:Label ID="lblTerminate" runat="server" />
        <asp:Label ID="lblGreeting" runat="server" />
        <div id="divNotification"><%= Notification %></div>
        <div id="span1" runat="server"></div>
        <asp:Label ID="lblLastAction" runat="server" />
        <asp:HiddenField ID="hfPopup" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="hfPopup" PopupControlID="pnlProgress" />
        <asp:Panel ID="pnlProgress" runat="server"></asp:Panel>
        <asp:Label ID="lblProgressBar" runat="server" />
        <asp:TextBox ID="txtStatus" runat="server" TextMode="MultiLine" Rows="10" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        <input type="button" id="btnUpdateScript" value="UPDATE SCRIPT" onclick="<%= Page.ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>" />
    </form>
</body>
</html>
