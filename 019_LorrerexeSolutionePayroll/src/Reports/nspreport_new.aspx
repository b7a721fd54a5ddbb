<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="nspreport_new.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.nspreport_New" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>nspreport_New</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" TextFieldName="Show" ValueFieldName="EMP_NO" />
        <asp:HiddenField ID="hfIsDirtyCodeTable" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upNSP" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="hidselect" runat="server" />
        <a id="f" runat="server">f</a>
        <a id="u" runat="server">u</a>
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblEmp" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="lblMethod" runat="server" />
        ddlMethod <asp:DropDownList ID="ddlMethod" runat="server" />
        <asp:Label ID="lblInput" runat="server" />
        txtInputDay <asp:TextBox ID="txtInputDay" runat="server" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblEMPRCode" runat="server" />
        ddlEmployerCPFAc <asp:DropDownList ID="ddlEmployerCPFAc" runat="server" />
        <asp:GridView ID="dlNSPESubmission" runat="server" />
        <asp:Button ID="btnESubmit" runat="server" Text="btnESubmit" OnClick="btnESUBMIT_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
