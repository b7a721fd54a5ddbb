<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OvertimeAnalysisReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.OvertimeAnalysisReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>OvertimeAnalysisReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upOvertimeAnalysis" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
        <asp:Label ID="lblPeriodTo" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
        <asp:Label ID="lblReportType" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server"><asp:ListItem Value="OHA">Overtime Hours Analysis Report</asp:ListItem><asp:ListItem Value="OPA">Overtime Payment Analysis Report</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblPaycodeFrom" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label4" runat="server" />
    </form>
</body>
</html>
