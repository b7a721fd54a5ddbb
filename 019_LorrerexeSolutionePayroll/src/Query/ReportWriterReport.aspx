<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportWriterReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.ReportWriterReport" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>ReportWriterReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnSaveText" runat="server" Text="btnSaveText" OnClick="btnSaveText_Click" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderRptList" runat="server" TargetControlID="btnHidden" PopupControlID="PanelReportList" />
        <asp:Panel ID="PanelReportList" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        txtName <asp:TextBox ID="txtName" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        txtDescr <asp:TextBox ID="txtDescr" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        txtRemark <asp:TextBox ID="txtRemark" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        ddlFormat <asp:DropDownList ID="ddlFormat" runat="server" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnRptCancel" runat="server" Text="btnRptCancel" />
    </form>
</body>
</html>

