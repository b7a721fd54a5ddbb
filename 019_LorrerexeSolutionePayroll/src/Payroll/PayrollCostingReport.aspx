<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayrollCostingReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.PayrollCostingReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>PayrollCostingReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="lblEmpFrom" runat="server" />
        ddlEmpFrom <asp:DropDownList ID="ddlEmpFrom" runat="server" />
        <asp:Label ID="lblEmpTo" runat="server" />
        ddlEmpTo <asp:DropDownList ID="ddlEmpTo" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" />
        txtLogMessageBox <asp:TextBox ID="txtLogMessageBox" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnExportExcel" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Button ID="btnLoad" runat="server" Text="btnLoad" OnClick="btnLoad_Click" />
    </form>
</body>
</html>
