<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WELLERIAPayHistoryIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.CustomizeReport.WELLERIAPayHistoryIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WELLERIAPayHistoryIndex</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(ProgressBar1, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upPayHistory" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="Label9" runat="server" />
        <div id="fieldReportType" runat="server"></div>
        rdoReportType <asp:RadioButtonList ID="rdoReportType" runat="server" OnSelectedIndexChanged="rdoReportType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblCompany" runat="server" />
        ddlCompany <cdd:ePayrollDropDown ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodFrom_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPeriodTo" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodTo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <table><tr id="extra1" runat="server"><td></td></tr></table>
        <asp:Label ID="Label5" runat="server" />
        txtPayDate <asp:TextBox ID="txtPayDate" runat="server" />
        <table><tr id="payCycle" runat="server"><td></td></tr></table>
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <asp:Button ID="btnGenerateAllType" runat="server" Text="btnGenerateAllType" OnClick="btnGenerateAllType_Click" />
        <asp:Button ID="btnGenerateAsync" runat="server" Text="btnGenerateAsync" OnClientClick="RunProcess(); return false;" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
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
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
    </form>
</body>
</html>
