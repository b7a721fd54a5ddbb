<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CostCenterAllocationReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.CostCenterAllocationReport" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CostCenterAllocationReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnShowDialog" runat="server" Text="btnShowDialog" OnClick="btnShowDialog_Click" />
        <div id="divMain" runat="server">
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        ddlDepartmentFrom <asp:DropDownList ID="ddlDepartmentFrom" runat="server" />
        ddlDepartmentTo <asp:DropDownList ID="ddlDepartmentTo" runat="server" />
        ddlCostCentreFrom <asp:DropDownList ID="ddlCostCentreFrom" runat="server" />
        ddlCostCentreTo <asp:DropDownList ID="ddlCostCentreTo" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">Special Period</asp:ListItem><asp:ListItem Value="B">Bonus Period</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">Week 1</asp:ListItem><asp:ListItem Value="2">Week 2</asp:ListItem><asp:ListItem Value="3">Week 3</asp:ListItem><asp:ListItem Value="4">Week 4</asp:ListItem><asp:ListItem Value="5">Week 5</asp:ListItem></asp:CheckBoxList>
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem Value="EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="EMP_NAME">EMP_NAME</asp:ListItem></asp:DropDownList>
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server"><asp:ListItem Value="D">Detail</asp:ListItem><asp:ListItem Value="S">Summary</asp:ListItem></asp:DropDownList>
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server" />
        <asp:CheckBox ID="chkExcludeZero" runat="server" Text="chkExcludeZero" />
        <asp:CheckBox ID="chkExcludeAD" runat="server" Text="chkExcludeAD" />
        <asp:CheckBox ID="chkCalculatedGrossWage" runat="server" Text="chkCalculatedGrossWage" />
        <asp:CheckBox ID="chkCompanyNewPage" runat="server" Text="chkCompanyNewPage" />
        <asp:CheckBox ID="chkboxGroup" runat="server" Text="chkboxGroup" />
        <asp:CheckBox ID="chkIncludeNonPayroll" runat="server" Text="chkIncludeNonPayroll" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcelExport_Click" />
        </div>
        <asp:Panel ID="pnlBlockUI" runat="server" />
    </form>
</body>
</html>
