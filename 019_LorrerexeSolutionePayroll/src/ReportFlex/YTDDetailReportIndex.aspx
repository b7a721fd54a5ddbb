<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YTDReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.YTDDetailReportIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>YTDDetailReportIndex</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(ProgressBar1, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <table><tr id="fstr" runat="server"><td></td></tr></table>
        <asp:Label ID="lblFontSize" runat="server" />
        ddlFontSize <asp:DropDownList ID="ddlFontSize" runat="server"><asp:ListItem Value="S">Small</asp:ListItem><asp:ListItem Value="M">Medium</asp:ListItem><asp:ListItem Value="L">Large</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodFrom_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label2" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodTo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Label ID="lblDepartmentFrom" runat="server" />
        ddlDepartmentFrom <asp:DropDownList ID="ddlDepartmentFrom" runat="server" />
        <asp:Label ID="lblDepartmentTo" runat="server" />
        ddlDepartmentTo <asp:DropDownList ID="ddlDepartmentTo" runat="server" />
        <asp:Label ID="lblCostCentreFrom" runat="server" />
        ddlCostCentreFrom <asp:DropDownList ID="ddlCostCentreFrom" runat="server" />
        <asp:Label ID="lblCostCentreTo" runat="server" />
        ddlCostCentreTo <asp:DropDownList ID="ddlCostCentreTo" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">Special Period</asp:ListItem><asp:ListItem Value="B">Bonus Period</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">Week 1</asp:ListItem><asp:ListItem Value="2">Week 2</asp:ListItem><asp:ListItem Value="3">Week 3</asp:ListItem><asp:ListItem Value="4">Week 4</asp:ListItem><asp:ListItem Value="5">Week 5</asp:ListItem></asp:CheckBoxList>
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEPARTMENT">DEPARTMENT</asp:ListItem><asp:ListItem Value="COSTCENTRE">COST CENTRE</asp:ListItem><asp:ListItem Value="CATEGORY">CATEGORY</asp:ListItem><asp:ListItem Value="COMPANY">COMPANY</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEPARTMENT">DEPARTMENT</asp:ListItem><asp:ListItem Value="COSTCENTRE">COST CENTRE</asp:ListItem><asp:ListItem Value="CATEGORY">CATEGORY</asp:ListItem><asp:ListItem Value="COMPANY">COMPANY</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblOrderby1" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem Value="EMP_NO">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkboxGroup" runat="server" Text="chkboxGroup" />
        <asp:Label ID="lblNewPage2" runat="server" />
        <asp:CheckBox ID="chkIncludeNonPayroll" runat="server" Text="chkIncludeNonPayroll" />
        <asp:Label ID="lblIncludeNonPayroll" runat="server" />
        <asp:Button ID="btnExportToPDF" runat="server" Text="btnExportToPDF" OnClick="btnExportToPDF_Click" />
        <asp:Button ID="btnExportToExcel" runat="server" Text="btnExportToExcel" OnClick="btnExportToExcel_Click" />
        <asp:Button ID="btnExportToPDFAsync" runat="server" Text="btnExportToPDFAsync" OnClientClick="document.getElementById('textEOTaskType').value='PDF'; RunProcess(); return false;" />
        <asp:Button ID="btnExportToExcelAsync" runat="server" Text="btnExportToExcelAsync" OnClientClick="document.getElementById('textEOTaskType').value='EXCEL'; RunProcess(); return false;" />
        <asp:Button ID="btnZENRIRIO" runat="server" Text="btnZENRIRIO" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="Label1" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <eo:ProgressBar ID="ProgressBar1" runat="server" OnRunTask="ProgressBar1_RunTask" />
        <asp:Button ID="btnHiddenLoadReport" runat="server" Text="btnHiddenLoadReport" OnClick="btnHiddenLoadReport_Click" />
        textEOTaskType <asp:TextBox ID="textEOTaskType" runat="server" />
    </form>
</body>
</html>

