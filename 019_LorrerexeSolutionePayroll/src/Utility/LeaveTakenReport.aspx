<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveTakenReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.LeaveTakenReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LeaveTakenReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:ValidationSummary ID="vsLeaveTakenRpt" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlReportTemplate <asp:DropDownList ID="ddlReportTemplate" runat="server" />
        ddlLeaveCodeFrom <asp:DropDownList ID="ddlLeaveCodeFrom" runat="server" />
        ddlLaeveCodeTo <asp:DropDownList ID="ddlLaeveCodeTo" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        ddlFromDepartment <asp:DropDownList ID="ddlFromDepartment" runat="server" />
        ddlToDepartment <asp:DropDownList ID="ddlToDepartment" runat="server" />
        txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
        <asp:Button ID="btnStartDate" runat="server" Text="btnStartDate" />
        <ajaxToolkit:CalendarExtender ID="ceStartDate" runat="server" TargetControlID="txtStartDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtStartDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtEndDate <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnEndDate" runat="server" Text="btnEndDate" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtEndDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtEndDate" ErrorMessage="CompareValidator1" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:CheckBox ID="chkAll" runat="server" Text="chkAll" OnCheckedChanged="chkAll_CheckedChanged" AutoPostBack="true" />
        chkReportType <asp:CheckBoxList ID="chkReportType" runat="server">
            <asp:ListItem Value="P">Pending</asp:ListItem>
            <asp:ListItem Value="R">Recommended</asp:ListItem>
            <asp:ListItem Value="V">Verify</asp:ListItem>
            <asp:ListItem Value="A">Approved</asp:ListItem>
        </asp:CheckBoxList>
        <asp:Panel ID="Panel3" runat="server" />
        ddlSort <asp:DropDownList ID="ddlSort" runat="server">
            <asp:ListItem Value="EMPCODE">EMPCODE</asp:ListItem>
            <asp:ListItem Value="LEAVE_CODE">LEAVE_CODE</asp:ListItem>
            <asp:ListItem Value="START_DATE">START_DATE</asp:ListItem>
        </asp:DropDownList>
        <asp:Button ID="btnReport" runat="server" Text="btnReport" OnClick="btnReport_Click" />
        <asp:Label ID="lblFooterMsg" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeTemplatePopup" runat="server" TargetControlID="btnFake" PopupControlID="pnlTemplate" />
        <asp:Panel ID="pnlTemplate" runat="server" />
        <asp:Label ID="lblTemplate" runat="server" />
        <asp:Button ID="btnFake" runat="server" Text="btnFake" />
    </form>
</body>
</html>
