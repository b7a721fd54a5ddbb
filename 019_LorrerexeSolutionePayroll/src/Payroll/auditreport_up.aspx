<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="auditreport_up.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.auditreport_up" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>auditreport_up</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scm1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Label ID="lblTlePersonalDetail" runat="server" />
        <table id="tblContent" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblFromUserID" runat="server" />
        ddlFromUserID <asp:DropDownList ID="ddlFromUserID" runat="server" />
        <asp:CheckBox ID="chkExcludeView" runat="server" Text="chkExcludeView" />
        <asp:Label ID="lblToUserID" runat="server" />
        ddlToUserID <asp:DropDownList ID="ddlToUserID" runat="server" />
        <asp:Label ID="lblStartDate" runat="server" />
        txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
        <asp:RegularExpressionValidator ID="revStartDate1" runat="server" ControlToValidate="txtStartDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revStartDate1" />
        <asp:Label ID="lblEndDate" runat="server" />
        txtEndDate <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:RegularExpressionValidator ID="revEndDate1" runat="server" ControlToValidate="txtEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revEndDate1" />
        <asp:Label ID="lblFromEmployee" runat="server" />
        ddlFromEmployees <asp:DropDownList ID="ddlFromEmployees" runat="server" />
        <asp:Label ID="lblToEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" />
        <asp:Button ID="btnExcelExport" runat="server" Text="btnExcelExport" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnReset" runat="server" Text="btnReset" OnClick="btnReset_Click" />
        <asp:HiddenField ID="hfBox" runat="server" />
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <asp:HiddenField ID="hfCycle" runat="server" />
        <asp:HiddenField ID="hfTrial" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
    </form>
</body>
</html>
