<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="QuickEmployeeListingIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.QuickEmployeeListingIndex" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>QuickEmployeeListingIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        mtsddlEmployee <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" TextFieldName="Show" ValueFieldName="EMP_NO" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="lblMethod" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server" DataTextField="textvalue" DataValueField="valuevalue" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDFExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcelExport_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="Label1" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server"><asp:Label ID="Label1" runat="server" /></asp:Panel>
    </form>
</body>
</html>
