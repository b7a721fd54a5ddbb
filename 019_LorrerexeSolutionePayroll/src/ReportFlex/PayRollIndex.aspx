<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayRollIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PayRollIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>PayRollIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <table><tr id="trRptExcel" runat="server"><td></td></tr></table>
        <asp:Label ID="Label7" runat="server" />
        rdoReportFormatList <asp:RadioButtonList ID="rdoReportFormatList" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <table><tr><td id="lblFS" runat="server"></td></tr></table>
        <asp:Label ID="lblFontSize" runat="server" />
        <table><tr><td id="ddlFS" runat="server"></td></tr></table>
        ddlFontSize <asp:DropDownList ID="ddlFontSize" runat="server"><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="L">L</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <table><tr id="trDept" runat="server"><td></td></tr></table>
        <asp:Label ID="Label1" runat="server" />
        ddlDepartmentFrom <asp:DropDownList ID="ddlDepartmentFrom" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        ddlDepartmentTo <asp:DropDownList ID="ddlDepartmentTo" runat="server" />
        <table><tr id="trCst" runat="server"><td></td></tr></table>
        <asp:Label ID="Label8" runat="server" />
        ddlCostCentreFrom <asp:DropDownList ID="ddlCostCentreFrom" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        ddlCostCentreTo <asp:DropDownList ID="ddlCostCentreTo" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">E</asp:ListItem><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5">5</asp:ListItem></asp:CheckBoxList>
        <asp:Panel ID="Panel2" runat="server" />
        <table><tr id="trGroupBy1" runat="server"><td></td></tr></table>
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEPARTMENT">DEPARTMENT</asp:ListItem><asp:ListItem Value="COSTCENTRE">COSTCENTRE</asp:ListItem><asp:ListItem Value="CATEGORY">CATEGORY</asp:ListItem><asp:ListItem Value="COMPANY">COMPANY</asp:ListItem></asp:DropDownList>
        <div id="div1" runat="server"></div>
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEPARTMENT">DEPARTMENT</asp:ListItem><asp:ListItem Value="COSTCENTRE">COSTCENTRE</asp:ListItem><asp:ListItem Value="CATEGORY">CATEGORY</asp:ListItem><asp:ListItem Value="COMPANY">COMPANY</asp:ListItem></asp:DropDownList>
        <table><tr id="trGroupBy2" runat="server"><td></td></tr></table>
        <asp:Label ID="lblOrderby1" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem Value="EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="EMP_NAME">EMP_NAME</asp:ListItem></asp:DropDownList>
        <table><tr id="trGroupBy3" runat="server"><td></td></tr></table>
        <asp:Label ID="lblReportType" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="setReportFormatItem"><asp:ListItem Value="D">DETAIL</asp:ListItem><asp:ListItem Value="S">SUMMARY</asp:ListItem></asp:DropDownList>
        <table><tr id="ddlPBRptFormat" runat="server"><td></td></tr></table>
        <asp:Label ID="Label5" runat="server" />
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server" />
        <table><tr id="trCurrencyType" runat="server"><td></td></tr></table>
        <asp:Label ID="Label10" runat="server" />
        ddlCurrencyType <asp:DropDownList ID="ddlCurrencyType" runat="server"><asp:ListItem Value="L">Local</asp:ListItem><asp:ListItem Value="S">Source</asp:ListItem></asp:DropDownList>
        <table><tr id="rdoPrintBy" runat="server"><td></td></tr></table>
        radioBLPrintBy <asp:RadioButtonList ID="radioBLPrintBy" runat="server" />
        <asp:CheckBox ID="chkSummary" runat="server" Text="chkSummary" />
        <table><tr id="trPChkbox" runat="server"><td></td></tr></table>
        <asp:CheckBox ID="chkboxGroup" runat="server" Text="chkboxGroup" />
        <asp:CheckBox ID="chkCompanyNewPage" runat="server" Text="chkCompanyNewPage" />
        <asp:CheckBox ID="chkExcludeZero" runat="server" Text="chkExcludeZero" />
        <asp:CheckBox ID="chkIncludeNonPayroll" runat="server" Text="chkIncludeNonPayroll" />
        <asp:CheckBox ID="chkgroupby2AllowShow" runat="server" Text="chkgroupby2AllowShow" />
        <table><tr><td id="IDPrintCalculatedGrossPay" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkPrintCalculatedGrossPay" runat="server" Text="chkPrintCalculatedGrossPay" />
        <table><tr id="trPChkbox1" runat="server"><td></td></tr></table>
        <table><tr><td id="IDPrintAllowanceFrequency" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkPrintAllowanceFrequency" runat="server" Text="chkPrintAllowanceFrequency" />
        <table><tr><td id="IDExcludeAllowanceDeduction" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkExcludeAllowanceDeduction" runat="server" Text="chkExcludeAllowanceDeduction" />
        <asp:Button ID="btnPDFExport" runat="server" Text="btnPDFExport" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExcelExport" runat="server" Text="btnExcelExport" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" />
        <asp:Button ID="btnExport" runat="server" Text="btnExport" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="Button2" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
