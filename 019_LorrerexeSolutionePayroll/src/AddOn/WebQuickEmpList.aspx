<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebQuickEmpList.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.WebQuickEmpList" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<%@ Assembly Name="Lorrerex.eSolution.ePayroll.Adapter" %>
<%@ Register Src="~/UserControls/TrxParameters.ascx" TagPrefix="uc" TagName="TrxParameters" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebQuickEmpList</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divmain" runat="server"></div>
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMain2" runat="server"></div>
        <div id="DivReportSelection" runat="server"></div>
        DDLFrom <asp:DropDownList ID="DDLFrom" runat="server" />
        DDLTo <asp:DropDownList ID="DDLTo" runat="server" />
        DDLBy <asp:DropDownList ID="DDLBy" runat="server" OnSelectedIndexChanged="DDLBy_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="EMP_NO">Employee No</asp:ListItem>
            <asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="Label1" runat="server" />
        <div id="divButtonPreview" runat="server"></div>
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_onclick" />
        <asp:Button ID="btnParam" runat="server" Text="btnParam" OnClick="btnParam_Click" />
        <div id="divButtonPreviewRpt" runat="server"></div>
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_onclick" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewerEmpList" runat="server" />
        <div id="DivPreview" runat="server"></div>
        <table id="TableReportPreview" runat="server"><tr><td></td></tr></table>
        <table><tr><td id="TableView" runat="server"></td></tr></table>
        <div id="DivParam" runat="server"></div>
        <uc:TrxParameters ID="TrxParameters1" runat="server" />
        <asp:Button ID="btnParameterClose" runat="server" Text="btnParameterClose" OnClick="btnParameterClose_Click" />
    </form>
</body>
</html>
