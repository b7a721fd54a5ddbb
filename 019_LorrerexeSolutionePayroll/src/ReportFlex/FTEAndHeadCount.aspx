<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FTEAndHeadCount.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.FTEAndHeadCount_Report" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>FTEAndHeadCount_Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="LoginPeriod" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <table id="tableInfo" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblEmpFrom" runat="server" />
        ddlFromEmp <asp:DropDownList ID="ddlFromEmp" runat="server" />
        <asp:Label ID="lblEmpTo" runat="server" />
        ddlToEmp <asp:DropDownList ID="ddlToEmp" runat="server" />
        <asp:Label ID="lblDep" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <asp:Label ID="lblCategory" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCategory" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        rdoReportType <asp:RadioButtonList ID="rdoReportType" runat="server"><asp:ListItem Value="F" Selected="True">FTE</asp:ListItem><asp:ListItem Value="H">Head Count</asp:ListItem></asp:RadioButtonList>
        <asp:Panel ID="Panel3" runat="server" />
        rdoReportSort <asp:RadioButtonList ID="rdoReportSort" runat="server"><asp:ListItem Value="1" Selected="True">Employee</asp:ListItem><asp:ListItem Value="2">Department</asp:ListItem></asp:RadioButtonList>
        <div id="DivButtonPreview" runat="server"></div>
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    </form>
</body>
</html>
