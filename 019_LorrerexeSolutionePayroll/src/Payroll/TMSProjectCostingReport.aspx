<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TMSProjectCostingReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.TMSProjectCostingReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>TMSProjectCostingReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
        <asp:Button ID="btnStartDate" runat="server" Text="btnStartDate" />
        <ajaxToolkit:CalendarExtender ID="ceStartDate" runat="server" TargetControlID="txtStartDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtStartDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        txtEndDate <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnEndDate" runat="server" Text="btnEndDate" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtEndDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtEndDate" ErrorMessage="CompareValidator1" />
        <asp:Panel ID="PanelOption" runat="server" />
        <asp:Label ID="lblReportType" runat="server" />
        ddlOption <asp:DropDownList ID="ddlOption" runat="server" />
        <asp:CheckBox ID="chkMHours" runat="server" Text="chkMHours" />
        <asp:CheckBox ID="chkExcludeFreeFieldTicked" runat="server" Text="chkExcludeFreeFieldTicked" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" />
        <asp:Button ID="btnExportFreeFieldEmpList" runat="server" Text="btnExportFreeFieldEmpList" OnClick="btnExportFreeFieldEmpList_Click" />
        txtLogMessageBox <asp:TextBox ID="txtLogMessageBox" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Button ID="btnLoad" runat="server" Text="btnLoad" OnClick="btnLoad_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
