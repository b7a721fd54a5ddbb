<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebRptEmployeeDataRec.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.WebRptEmployeeDataRec" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<%@ Register Src="~/UserControls/TrxParameters.ascx" TagPrefix="uc" TagName="TrxParameters" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebRptEmployeeDataRec</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewerEmpDataRec" runat="server" />
        <div id="divMain" runat="server"></div>
        <div id="divHeader" runat="server"></div>
        <table id="TableReportSelection" runat="server"><tr><td></td></tr></table>
        DDLEMP_NO1 <asp:DropDownList ID="DDLEMP_NO1" runat="server" />
        DDLEMP_NO2 <asp:DropDownList ID="DDLEMP_NO2" runat="server" />
        <asp:CheckBox ID="chkAll" runat="server" Text="chkAll" />
        <table id="TableCodeRange" runat="server"><tr><td></td></tr></table>
        DDLCode1 <asp:DropDownList ID="DDLCode1" runat="server" />
        DDLCode2 <asp:DropDownList ID="DDLCode2" runat="server" />
        <table id="TableOrderBy" runat="server"><tr><td></td></tr></table>
        DDLGROUPBy1 <asp:DropDownList ID="DDLGROUPBy1" runat="server"><asp:ListItem>None</asp:ListItem><asp:ListItem>Department</asp:ListItem><asp:ListItem>Cost Centre</asp:ListItem><asp:ListItem>Company</asp:ListItem></asp:DropDownList>
        DDLGROUPBy2 <asp:DropDownList ID="DDLGROUPBy2" runat="server"><asp:ListItem>Employee No</asp:ListItem><asp:ListItem>Employee Name</asp:ListItem></asp:DropDownList>
        <div id="DivPreviewButton" runat="server"></div>
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_onclick" />
        <asp:Button ID="btnParam" runat="server" Text="btnParam" OnClick="btnParam_Click" />
        <div id="DivPreviewButtonRpt" runat="server"></div>
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_onclick" />
        <table id="TableReportPreview" runat="server"><tr><td></td></tr></table>
        <table><tr><td id="TableView" runat="server"></td></tr></table>
        <div id="DivParam" runat="server"></div>
        <uc:TrxParameters ID="TrxParameters1" runat="server" />
        <asp:Button ID="btnParameterClose" runat="server" Text="btnParameterClose" OnClick="btnParameterClose_Click" />
    </form>
</body>
</html>
