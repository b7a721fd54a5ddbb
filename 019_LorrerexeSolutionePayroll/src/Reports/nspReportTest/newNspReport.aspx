<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="newNspReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.nspReportTest.newNspReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>newNspReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" />
        <asp:UpdatePanel ID="upNSP" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="lblEmp" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
    </form>
</body>
</html>
