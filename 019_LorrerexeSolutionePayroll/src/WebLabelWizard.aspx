<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebLabelWizard.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.WebLabelWizard" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebLabelWizard</title>
</head>
<body>
    <form id="form1" runat="server">
        <table id="tblselection" runat="server"><tr><td>
        ddlTemplateSelection <asp:DropDownList ID="ddlTemplateSelection" runat="server" OnSelectedIndexChanged="ddlTemplateSelection_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="LblPaperSize" runat="server" />
        WebNumericCopy <lc:WebNumericEdit ID="WebNumericCopy" runat="server" />
        </td></tr></table>
        <div id="DivButtonPreview" runat="server">
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_onclick" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_onclick" />
        </div>
        <div id="TableReportPreview" runat="server">
        <flx:FlexCelAspViewer ID="FlexCelAspViewerEmployee" runat="server" />
        </div>
    </form>
</body>
</html>
