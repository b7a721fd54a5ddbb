<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserAccessReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserProfileSetup.UserAccessReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>UserAccessReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:UpdatePanel ID="upSalaryRecon" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblProfileID" runat="server" />
        ddlProfileID <asp:DropDownList ID="ddlProfileID" runat="server" DataTextField="PROFILE_NAME" DataValueField="PROFILE_ID" OnSelectedIndexChanged="ddlProfileID_SelectedIndexedChanged" AutoPostBack="true" />
        <asp:Label ID="lblUserID" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlUser" runat="server" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnReport_Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
