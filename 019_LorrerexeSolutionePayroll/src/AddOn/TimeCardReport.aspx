<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TimeCardReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.TimeCardReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>TimeCardReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:ValidationSummary ID="vsLeaveTakenRpt" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        ddlDepFrom <asp:DropDownList ID="ddlDepFrom" runat="server" />
        ddlDepTo <asp:DropDownList ID="ddlDepTo" runat="server" />
        txtStartDate <asp:TextBox ID="txtStartDate" runat="server" />
        <asp:Button ID="btnStartDate" runat="server" Text="btnStartDate" />
        <ajaxToolkit:CalendarExtender ID="ceStartDate" runat="server" TargetControlID="txtStartDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtStartDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtStartDate" ErrorMessage="RequiredFieldValidator1" />
        txtEndDate <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnEndDate" runat="server" Text="btnEndDate" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtEndDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtEndDate" ControlToCompare="txtStartDate" Operator="GreaterThanEqual" Type="Date" ErrorMessage="CompareValidator1" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtEndDate" ErrorMessage="RequiredFieldValidator2" />
        <asp:Panel ID="Panel1" runat="server" />
        ddlGroup <asp:DropDownList ID="ddlGroup" runat="server">
            <asp:ListItem Value="DEP" Text="Department" />
            <asp:ListItem Value="SEC" Text="Section" />
            <asp:ListItem Value="DIV" Text="Division" />
        </asp:DropDownList>
        ddlReport <asp:DropDownList ID="ddlReport" runat="server">
            <asp:ListItem Value="DAILY" Text="Daily" />
            <asp:ListItem Value="SUMMARY" Text="Summary" />
        </asp:DropDownList>
        ddlFilter <asp:DropDownList ID="ddlFilter" runat="server">
            <asp:ListItem Value="ALL" Text="All" />
        </asp:DropDownList>
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server">
            <asp:ListItem Value="EMPLOYEENO" Text="Employee No" />
            <asp:ListItem Value="EMP_NAME" Text="Employee Name" />
        </asp:DropDownList>
        <asp:Button ID="btnReport" runat="server" Text="btnReport" OnClick="btnReport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
    </form>
</body>
</html>
