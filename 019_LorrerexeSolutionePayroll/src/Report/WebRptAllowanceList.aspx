<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebRptAllowanceList.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.WebRptAllowDeductList" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebRptAllowDeductList</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer_AllowRpt" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlAllowance" runat="server" TextFieldName="Show" ValueFieldName="ALLOW_CODE" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upAllowCode" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divmain" runat="server"></div>
        <table id="ReportTitleTable" runat="server"><tr><td></td></tr></table>
        <table id="TableOrderBy" runat="server"><tr><td></td></tr></table>
        DDLOrderBy <asp:DropDownList ID="DDLOrderBy" runat="server" OnSelectedIndexChanged="DDLOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="ALLOW_CODE">ALLOW_CODE</asp:ListItem><asp:ListItem Value="ALLOW_DESC">ALLOW_DESC</asp:ListItem></asp:DropDownList>
        ddlReportOption <asp:DropDownList ID="ddlReportOption" runat="server" OnSelectedIndexChanged="ddlReportOption_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1">List</asp:ListItem><asp:ListItem Value="2">Detail</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkExInactive" runat="server" Text="chkExInactive" />
        <div id="DivButtonPreview" runat="server"></div>
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_onclick" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <div id="DivButtonPreviewRpt" runat="server"></div>
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_onclick" />
        <table id="TableReportPreview" runat="server"><tr><td></td></tr></table>
        <table><tr><td id="TableView" runat="server"></td></tr></table>
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
