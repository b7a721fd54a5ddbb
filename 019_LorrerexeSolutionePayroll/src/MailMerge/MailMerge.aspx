<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="MailMerge.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.MailMerge.NewMailMerge" %>
<%-- Event validation is off: under Mono the list boxes' posted choice fails validation (ListBox.LoadPostData) though they rendered it. --%>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>NewMailMerge</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        txtDescr <asp:TextBox ID="txtDescr" runat="server" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" />
        listRptName <asp:ListBox ID="listRptName" runat="server" DataTextField="REPORTNAME" DataValueField="REPORTID" OnSelectedIndexChanged="listRptName_SelectedIndexChanged" AutoPostBack="true" />
        listMergeFile <asp:ListBox ID="listMergeFile" runat="server" DataTextField="RPTNAME" DataValueField="REPORTID" OnSelectedIndexChanged="listMergeFile_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblSelectedTemplate" runat="server" />
        <asp:Button ID="btnDownload" runat="server" Text="btnDownload" OnClick="btnDownload_Click" />
        <asp:Button ID="btnDownloadTemplate" runat="server" Text="btnDownloadTemplate" Onclick="btnDownloadTemplate_click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        FileSave <asp:FileUpload ID="FileSave" runat="server" />
        <asp:Button ID="btnUpload" runat="server" Text="btnUpload" OnClick="btnUpload_Click" />
        ddlDocumnetUploaded <asp:DropDownList ID="ddlDocumnetUploaded" runat="server" />
        <asp:Button ID="btnDeleteDocument" runat="server" Text="btnDeleteDocument" OnClick="btnDeleteDocument_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <asp:Button ID="btnSend" runat="server" Text="btnSend" OnClick="btnSend_Click" />
        <asp:CheckBox ID="chkTerminateStuff" runat="server" Text="chkTerminateStuff" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnPrivious" runat="server" Text="btnPrivious" OnClick="btnPrivious_Click" />
        <asp:Button ID="btnNextEmployee" runat="server" Text="btnNextEmployee" OnClick="btnNextEmployee_Click" />
        <asp:CheckBox ID="chkPublishToTimes" runat="server" Text="chkPublishToTimes" />
        <div id="lblDocType" runat="server"></div>
        ddlDocTypeSave <asp:DropDownList ID="ddlDocTypeSave" runat="server" />
        <asp:Button ID="btnTimesPublish" runat="server" Text="btnTimesPublish" OnClick="btnTimesPublish_Click" />
        <asp:HiddenField ID="HiddenFieldEmployee" runat="server" />
    </form>
</body>
</html>
