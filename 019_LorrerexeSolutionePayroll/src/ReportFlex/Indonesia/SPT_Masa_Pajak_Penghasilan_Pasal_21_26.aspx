<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SPT_Masa_Pajak_Penghasilan_Pasal_21_26.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia.SPT_Masa_Pajak_Penghasilan_Pasal_21_26" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SPT_Masa_Pajak_Penghasilan_Pasal_21_26</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <div id="DivReportSelection" runat="server"></div>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblCompanySelect" runat="server" />
        <asp:Label ID="lblXQuery" runat="server" />
        <asp:Button ID="btnGeneratePDF" runat="server" Text="btnGeneratePDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnGenerateExcel" runat="server" Text="btnGenerateExcel" OnClick="btnExportExcel_onclick" />
        <asp:Label ID="lblFooterMsg" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    </form>
</body>
</html>
