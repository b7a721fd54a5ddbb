<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebRptCodeFlex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.WebRptCodeFlex" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebRptCodeFlex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer_CodeRpt" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upWebRptCode" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divmain" runat="server"></div>
        <div id="div1" runat="server"></div>
        <table id="ReportTitleTable" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="Label3" runat="server" />
        <table id="TreeTable" runat="server"><tr><td></td></tr></table>
        <asp:TreeView ID="TreeRptOption" runat="server" />
        <asp:CheckBox ID="chkExInactive" runat="server" Text="chkExInactive" />
        <asp:Label ID="Label1" runat="server" />
        <div id="DivButtonPreview" runat="server"></div>
        <asp:Button ID="btnSelectAll" runat="server" Text="btnSelectAll" OnClick="btnSelectAll_onclick" />
        <asp:Button ID="btnClearAll" runat="server" Text="btnClearAll" OnClick="btnClearAll_onclick" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_onclick" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <div id="DivButtonPreviewRpt" runat="server"></div>
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_onclick" />
        <table id="TablePreview" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
