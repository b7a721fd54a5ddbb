<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OTReport.aspx.cs" Inherits="Lorrerex.velteRia.briroFen.Customization.SolraLor.OTReport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>OTReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a id="menu_otsetup" runat="server">menu_otsetup</a>
        <a id="menu_dataentry" runat="server">menu_dataentry</a>
        <a id="menu_process" runat="server">menu_process</a>
        <a id="menu_report" runat="server">menu_report</a>
        <asp:HiddenField ID="hfSelectQuery" runat="server" />
        <asp:CheckBox ID="chkDetailedReport" runat="server" Text="chkDetailedReport" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
        ddlFromEmpCode <cdd:briroFenDropDown ID="ddlFromEmpCode" runat="server" />
        ddlToEmpCode <cdd:briroFenDropDown ID="ddlToEmpCode" runat="server" />
        ddlFromDept <cdd:briroFenDropDown ID="ddlFromDept" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        ddlToDept <cdd:briroFenDropDown ID="ddlToDept" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    </form>
</body>
</html>
