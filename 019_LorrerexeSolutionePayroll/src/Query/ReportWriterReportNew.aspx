<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportWriterReportNew.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.ReportWriterReportNew" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>ReportWriterReportNew</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <ajaxToolkit:AlwaysVisibleControlExtender ID="AlwaysVisibleControlExtender1" runat="server" TargetControlID="Panel1" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnSaveText" runat="server" Text="btnSaveText" OnClick="btnSaveText_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        txtMessage <asp:TextBox ID="txtMessage" runat="server" />
    </form>
</body>
</html>

