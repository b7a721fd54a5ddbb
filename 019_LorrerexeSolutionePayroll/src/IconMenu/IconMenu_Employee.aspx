<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_Employee.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_Employee" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IconMenu_Employee</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <ul><li><a href="<%= GetEMS_UrlByAccessRight() %>">Employee Master</a></li></ul>
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="" PopupControlID="" />
        <div id="SupportInfoPanel" runat="server"></div>
        <asp:HiddenField ID="hfIsRunScript" runat="server" />
        <asp:Button ID="btnLoadAfterProcessed" runat="server" Text="btnLoadAfterProcessed" OnClick="btnLoadAfterProcessed_Click" />
        <asp:Button ID="ShowConfirmation" runat="server" Text="ShowConfirmation" OnClick="ShowConfirmation_Click" />
        <asp:Label ID="lblAvailableCount" runat="server" />
        <asp:Label ID="lblCompanySelected" runat="server" />
        <asp:Label ID="lblDBScriptVersion" runat="server" />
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
        <asp:Label ID="lblUserAcess" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    </form>
</body>
</html>
