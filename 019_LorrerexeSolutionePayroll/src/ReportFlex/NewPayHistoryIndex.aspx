<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NewPayHistoryIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.NewPayHistoryIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>NewPayHistoryIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Label ID="lblFontSize" runat="server" />
        ddlFontSize <asp:DropDownList ID="ddlFontSize" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        ddlCurrency <asp:DropDownList ID="ddlCurrency" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" />
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server" />
        rdoReportType <asp:RadioButtonList ID="rdoReportType" runat="server" OnSelectedIndexChanged="rdoReportType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:RadioButton ID="RadioBtnEmployee" runat="server" Text="RadioBtnEmployee" />
        <asp:RadioButton ID="RadioBtnDepartment" runat="server" Text="RadioBtnDepartment" />
        <asp:RadioButton ID="RadioBtnDepartmentDetailed" runat="server" Text="RadioBtnDepartmentDetailed" />
        <asp:RadioButton ID="RadioBtnCompany" runat="server" Text="RadioBtnCompany" />
        <asp:RadioButton ID="RadioBtnCostCentre" runat="server" Text="RadioBtnCostCentre" />
        <asp:RadioButton ID="RadioBtnCostCentreDetailed" runat="server" Text="RadioBtnCostCentreDetailed" />
        <asp:RadioButton ID="RadioButtonPrintAll" runat="server" Text="RadioButtonPrintAll" />
        <asp:CheckBox ID="chkboxGroup" runat="server" Text="chkboxGroup" />
        <asp:CheckBox ID="chkInclGrandTotal" runat="server" Text="chkInclGrandTotal" />
        <asp:CheckBox ID="chkExcludeIR21" runat="server" Text="chkExcludeIR21" />
        <asp:CheckBox ID="chkShowNRIC" runat="server" Text="chkShowNRIC" />
        <asp:CheckBox ID="chkExcludeLeave" runat="server" Text="chkExcludeLeave" />
        <asp:CheckBox ID="chkShowDesc" runat="server" Text="chkShowDesc" />
        <asp:CheckBox ID="chkPrintRemark" runat="server" Text="chkPrintRemark" />
        <div id="f3" runat="server"></div>
        <asp:Button ID="btnGenerateAllType" runat="server" Text="btnGenerateAllType" OnClick="btnGenerateAllType_Click" />
    </form>
</body>
</html>
