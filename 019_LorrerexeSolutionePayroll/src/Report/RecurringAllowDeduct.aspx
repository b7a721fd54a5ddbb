<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RecurringAllowDeduct.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.RecurringAllowDeduct" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>RecurringAllowDeduct</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Label ID="lblPaycodeFrom" runat="server" />
        ddlPaycodeFrom <asp:DropDownList ID="ddlPaycodeFrom" runat="server" />
        <asp:Label ID="lblPayCodeTo" runat="server" />
        ddlPaycodeTo <asp:DropDownList ID="ddlPaycodeTo" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server"><asp:ListItem>None</asp:ListItem><asp:ListItem>Department</asp:ListItem><asp:ListItem>Cost Centre</asp:ListItem><asp:ListItem>Company</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkexcludeRecord" runat="server" Text="chkexcludeRecord" />
        <asp:Label ID="lblOrderby1" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem>Employee No</asp:ListItem><asp:ListItem>Employee Name</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkAll" runat="server" Text="chkAll" />
        <asp:Label ID="lblReportFormat" runat="server" />
        ddlReportFormat <asp:DropDownList ID="ddlReportFormat" runat="server"><asp:ListItem Value="PORTRAIT">Portrait</asp:ListItem><asp:ListItem Value="LANDSCAPE">Landscape</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
