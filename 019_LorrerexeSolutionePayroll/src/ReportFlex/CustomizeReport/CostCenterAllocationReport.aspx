<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CostCenterAllocationReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport.CostCenterAllocationReport" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>CostCenterAllocationReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnShowDialog" runat="server" Text="btnShowDialog" OnClick="btnShowDialog_Click" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <div id="divMain" runat="server">
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlDepartmentFrom <asp:DropDownList ID="ddlDepartmentFrom" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        ddlDepartmentTo <asp:DropDownList ID="ddlDepartmentTo" runat="server" />
        <asp:Label ID="lblCostCentreFrom" runat="server" />
        ddlCostCentreFrom <asp:DropDownList ID="ddlCostCentreFrom" runat="server" />
        <asp:Label ID="lblCostCentreTo" runat="server" />
        ddlCostCentreTo <asp:DropDownList ID="ddlCostCentreTo" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">Special Period</asp:ListItem><asp:ListItem Value="B">Bonus Period</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">Week 1</asp:ListItem><asp:ListItem Value="2">Week 2</asp:ListItem><asp:ListItem Value="3">Week 3</asp:ListItem><asp:ListItem Value="4">Week 4</asp:ListItem><asp:ListItem Value="5">Week 5</asp:ListItem></asp:CheckBoxList>
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server" />
        <asp:Label ID="lblOrderby1" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem Value="EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="EMP_NAME">EMP_NAME</asp:ListItem></asp:DropDownList>
        <div id="divTemp" runat="server"></div>
        <asp:Label ID="lblReportType" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server"><asp:ListItem Value="D">Detail</asp:ListItem><asp:ListItem Value="S">Summary</asp:ListItem></asp:DropDownList>
        <div id="div2" runat="server"></div>
        <asp:Label ID="Label5" runat="server" />
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server" />
        <asp:CheckBox ID="chkExcludeZero" runat="server" Text="chkExcludeZero" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcelExport_Click" />
        </div>
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
