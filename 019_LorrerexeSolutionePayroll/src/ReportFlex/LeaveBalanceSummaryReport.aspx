<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveBalanceSummaryReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.LeaveBalanceSummaryReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LeaveBalanceSummaryReport</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(ProgressBar1, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upLeaveBalanceSummary" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="FTPanel" runat="server" />
        <asp:Label ID="lblFromEmployee" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="lblDeparmentFrom" runat="server" />
        ddlDepartmentFrom <asp:DropDownList ID="ddlDepartmentFrom" runat="server" />
        <asp:Label ID="lblCostCentreFrom" runat="server" />
        ddlCostCentreFrom <asp:DropDownList ID="ddlCostCentreFrom" runat="server" />
        <asp:Label ID="lblToEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Label ID="lblDepartmentTo" runat="server" />
        ddlDepartmentTo <asp:DropDownList ID="ddlDepartmentTo" runat="server" />
        <asp:Label ID="lblCostCentreTo" runat="server" />
        ddlCostCentreTo <asp:DropDownList ID="ddlCostCentreTo" runat="server" />
        <asp:Panel ID="PBPanel" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEPARTMENT">DEPARTMENT</asp:ListItem><asp:ListItem Value="COSTCENTRE">COST CENTRE</asp:ListItem><asp:ListItem Value="SECTION">SECTION</asp:ListItem><asp:ListItem Value="COMPANY">COMPANY</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEPARTMENT">DEPARTMENT</asp:ListItem><asp:ListItem Value="COSTCENTRE">COST CENTRE</asp:ListItem><asp:ListItem Value="SECTION">SECTION</asp:ListItem><asp:ListItem Value="COMPANY">COMPANY</asp:ListItem></asp:DropDownList>
        <asp:Panel ID="OBPanel" runat="server" />
        rdoOrderBy <asp:RadioButtonList ID="rdoOrderBy" runat="server"><asp:ListItem Value="EMP_NO" Selected="True">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem></asp:RadioButtonList>
        <asp:Panel ID="chkOptionPanel" runat="server" />
        <asp:CheckBox ID="chkIncludedTerminatedStaff" runat="server" Text="chkIncludedTerminatedStaff" />
        <asp:CheckBox ID="chkPrintGrandTotal" runat="server" Text="chkPrintGrandTotal" />
        <asp:CheckBox ID="chkPrintSubtotal" runat="server" Text="chkPrintSubtotal" />
        <asp:Button ID="btnExportToExcel" runat="server" Text="btnExportToExcel" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportToExcel_Async" runat="server" Text="btnExportToExcel_Async" OnClientClick="RunProcess(); return false;" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnExportToExcel_Async" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <eo:ProgressBar ID="ProgressBar1" runat="server" OnRunTask="ProgressBar1_RunTask" />
        <asp:Button ID="btnHiddenLoadReport" runat="server" Text="btnHiddenLoadReport" OnClick="btnHiddenLoadReport_Click" />
        textEOTaskType <asp:TextBox ID="textEOTaskType" runat="server" />
    </form>
</body>
</html>
