<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IncomeTax.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia.IncomeTax" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IncomeTax</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblReport" runat="server" />
        ddlReportS <asp:DropDownList ID="ddlReportS" runat="server" AutoPostBack="true"><asp:ListItem Value="0">SPT Masa PPh 21/26 (Form 1721)</asp:ListItem><asp:ListItem Value="1">Daftar Bukti Pemotongan PPh 21/26</asp:ListItem><asp:ListItem Value="2">Form 1721-II</asp:ListItem><asp:ListItem Value="3">Form 1721-A1</asp:ListItem><asp:ListItem Value="4">Form 1721-A2</asp:ListItem><asp:ListItem Value="5">Form 1721-T</asp:ListItem><asp:ListItem Value="6">Form PPh 21/26 Final</asp:ListItem><asp:ListItem Value="7">Form PPh 21 Final</asp:ListItem><asp:ListItem Value="8">Daftar Bukti Pemotongan PPh 21/26 (2022)</asp:ListItem><asp:ListItem Value="9">Formulir Surat Setoran Pajak (SSP)</asp:ListItem></asp:DropDownList>
        <div id="dvEmp" runat="server"></div>
        <asp:Label ID="lblEmp" runat="server" />
        <div id="dvddlEmp" runat="server"></div>
        ddlEmployee <asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="EmpName" DataValueField="No" />
        <div id="dvlblTanggal" runat="server"></div>
        <asp:Label ID="lblTanggal" runat="server" />
        <div id="dvDateTanggal" runat="server"></div>
        txtTanggal <asp:TextBox ID="txtTanggal" runat="server" />
        <asp:Button ID="btnTanggalDate" runat="server" Text="btnTanggalDate" />
        <asp:Label ID="dateTanggal" runat="server" />
        <asp:Label ID="lblCompanySelect" runat="server" />
        <asp:Label ID="lblXQuery" runat="server" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Button ID="btnExcelFormat1721A1" runat="server" Text="btnExcelFormat1721A1" OnClick="btnExcelFormat1721A1_Click" />
        <asp:Button ID="btnForm1721A2" runat="server" Text="btnForm1721A2" />
        <asp:Button ID="btnForm1721A1" runat="server" Text="btnForm1721A1" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>

