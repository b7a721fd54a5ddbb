<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Rincian_Iuran_Tenaga_Kerja.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia.Rincian_Iuran_Tenaga_Kerja" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Rincian_Iuran_Tenaga_Kerja</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="DivReportSelection" runat="server"><input type="button" id="opener" value="Selection" /></div>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlDeparment <asp:DropDownList ID="ddlDeparment" runat="server" DataTextField="DESC" DataValueField="CODE" />
        <asp:Label ID="lblCompanySelect" runat="server" />
        <asp:Label ID="lblXQuery" runat="server" />
        <asp:Button ID="btnGeneratePDF" runat="server" Text="btnGeneratePDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnGenerateExcel" runat="server" Text="btnGenerateExcel" OnClick="btnExportExcel_onclick" />
        <asp:Label ID="lblFooterMsg" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    </form>
</body>
</html>
