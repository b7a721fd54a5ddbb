<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmailMerge.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.EmailMerge.EmailMerge" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>EmailMerge</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        FileSave <asp:FileUpload ID="FileSave" runat="server" />
        <asp:HiddenField ID="HiddenFieldEmployee" runat="server" />
        <asp:Button ID="btnFakeModalPopupExtenderReport" runat="server" Text="btnFakeModalPopupExtenderReport" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderReport" runat="server" TargetControlID="btnFakeModalPopupExtenderReport" PopupControlID="" />
        <asp:Button ID="btnNextEmployee" runat="server" Text="btnNextEmployee" OnClick="btnNextEmployee_Click" />
        <asp:Button ID="btnPrivious" runat="server" Text="btnPrivious" OnClick="btnPreviousEmployee_Click" />
        <asp:CheckBox ID="chkTerminateStuff" runat="server" Text="chkTerminateStuff" />
        ddlMergeFile <asp:DropDownList ID="ddlMergeFile" runat="server" DataTextField="RPTNAME" DataValueField="REPORTID" />
        ddlRptName <asp:DropDownList ID="ddlRptName" runat="server" DataTextField="REPORTNAME" DataValueField="REPORTID" />
        <asp:LinkButton ID="linkbtnDelete" runat="server" Text="linkbtnDelete" OnClick="linkbtnDelete_Click" />
        txtDescr <asp:TextBox ID="txtDescr" runat="server" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnSend" runat="server" Text="btnSend" OnClick="btnSend_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnUpload" runat="server" Text="btnUpload" OnClick="btnUpload_Click" />
        <asp:LinkButton ID="linkbtnDownloadTemplate" runat="server" Text="linkbtnDownloadTemplate" OnClick="linkbtnDownloadTemplate_Click" />
        <asp:LinkButton ID="linkbtnUploadTemplate" runat="server" Text="linkbtnUploadTemplate" OnClick="linkbtnUploadTemplate_Click" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" OnClick="btnClose_Click" />
    </form>
</body>
</html>
