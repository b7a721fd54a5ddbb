<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaymentVarianceIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PaymentVarianceIndex" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>PaymentVarianceIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        ddlCompany <cdd:ePayrollDropDown ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodFrom_OnChange" AutoPostBack="true" />
        <asp:Label ID="Label2" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodTo_OnChange" AutoPostBack="true" />
        <asp:Label ID="Label3" runat="server" />
        mtsddlEmployee <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" />
        <table><tr><td id="lblFS" runat="server"></td></tr></table>
        <asp:Label ID="lblFontSize" runat="server" />
        <table><tr><td id="ddlFS" runat="server"></td></tr></table>
        ddlFontSize <asp:DropDownList ID="ddlFontSize" runat="server"><asp:ListItem Value="S">Small</asp:ListItem><asp:ListItem Value="M">Medium</asp:ListItem><asp:ListItem Value="L">Large</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblReportType" runat="server" />
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server"><asp:ListItem Value="L">Landscape</asp:ListItem><asp:ListItem Value="P">Portrait</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label5" runat="server" />
        mtsddlDepartment <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <asp:Label ID="lblCurrency" runat="server" />
        ddlCurrency <asp:DropDownList ID="ddlCurrency" runat="server"><asp:ListItem Value="S">Single</asp:ListItem><asp:ListItem Value="M">Multi</asp:ListItem></asp:DropDownList>
        <asp:Panel ID="Panel3" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="B">Bonus</asp:ListItem><asp:ListItem Value="S">Special</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">Week 1</asp:ListItem><asp:ListItem Value="2">Week 2</asp:ListItem><asp:ListItem Value="3">Week 3</asp:ListItem><asp:ListItem Value="4">Week 4</asp:ListItem><asp:ListItem Value="5">Week 5</asp:ListItem></asp:CheckBoxList>
        <asp:Panel ID="Panel1" runat="server" />
        radioBLPrintBy <asp:RadioButtonList ID="radioBLPrintBy" runat="server"><asp:ListItem Value="E" Selected="True">Employee</asp:ListItem><asp:ListItem Value="D">Summary By Department</asp:ListItem><asp:ListItem Value="C">Summary By Company</asp:ListItem><asp:ListItem Value="Y">Summary By Company With All Pay Codes</asp:ListItem><asp:ListItem Value="S">Summary By Salary</asp:ListItem><asp:ListItem Value="HC">Head Counts</asp:ListItem><asp:ListItem Value="A">Allowance</asp:ListItem></asp:RadioButtonList>
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="0">Employee No</asp:ListItem><asp:ListItem Value="1">Employee Name</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkZeroVari" runat="server" Text="chkZeroVari" />
        <asp:CheckBox ID="chkLeaveInfo" runat="server" Text="chkLeaveInfo" />
        <asp:CheckBox ID="chkShowTotal" runat="server" Text="chkShowTotal" />
        <asp:CheckBox ID="chkNewPageByEmp" runat="server" Text="chkNewPageByEmp" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnNewPDF" runat="server" Text="btnNewPDF" OnClick="btnNewPDF_Click" />
        <asp:Button ID="btnNewExcel" runat="server" Text="btnNewExcel" OnClick="btnNewExcel_Click" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
