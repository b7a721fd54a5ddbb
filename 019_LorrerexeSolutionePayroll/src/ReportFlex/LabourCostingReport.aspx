<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LabourCostingReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.LabourCostingReport" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LabourCostingReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" />
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upLabourCostingReport" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        txtFromDate <asp:TextBox ID="txtFromDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtFromDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtFromDate" ErrorMessage="RequiredFieldValidator4" />
        <asp:Label ID="Label2" runat="server" />
        txtToDate <asp:TextBox ID="txtToDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtToDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtToDate" ErrorMessage="RequiredFieldValidator1" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtToDate" ErrorMessage="CompareValidator1" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
        <asp:Button ID="btnExportText" runat="server" Text="btnExportText" OnClick="btnExportText_Click" />
    </form>
</body>
</html>
