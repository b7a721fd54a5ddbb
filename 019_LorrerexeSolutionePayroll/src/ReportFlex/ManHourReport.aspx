<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ManHourReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.ManHourReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ManHourReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:ValidationSummary ID="vsCaree" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        txtFromDate <asp:TextBox ID="txtFromDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtFromDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtFromDate" ErrorMessage="RequiredFieldValidator4" />
        <asp:Label ID="Label9" runat="server" />
        txtToDate <asp:TextBox ID="txtToDate" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtToDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtToDate" ErrorMessage="RequiredFieldValidator1" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtToDate" ErrorMessage="CompareValidator1" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server" />
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server" />
        <asp:Label ID="lblOrderby1" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server"><asp:ListItem Value="D">Detail</asp:ListItem><asp:ListItem Value="S">Summary</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkboxGroup" runat="server" Text="chkboxGroup" />
        <asp:Label ID="lblNewPage2" runat="server" />
        <asp:CheckBox ID="chkExcludeOTHour" runat="server" Text="chkExcludeOTHour" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeTarget" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmployee" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" />
        <div id="Div2" runat="server"></div>
        <asp:Label ID="Label4" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
        <asp:Label ID="lblFoundRecord" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <asp:Button ID="btnFakeCancel" runat="server" Text="btnFakeCancel" />
        <asp:Button ID="btnFakeTarget" runat="server" Text="btnFakeTarget" />
    </form>
</body>
</html>
