<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebRptBankList.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.WebRptBankList" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebRptBankList</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlBank" runat="server" TextFieldName="Show" ValueFieldName="Bank_ID" />
        <input type="hidden" id="TokenValue" runat="server" />
        <div id="divmain" runat="server"></div>
        <table id="TableReportSelection" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
