<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LORREVEX_TimeSheetExceptionRpt.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.LORREVEX_TimeSheetExceptionRpt" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>LORREVEX_TimeSheetExceptionRpt</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblRptType" runat="server" />
        ddlRptType <asp:DropDownList ID="ddlRptType" runat="server"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblFromDate" runat="server" />
        txtFromDate <asp:TextBox ID="txtFromDate" runat="server" />
        ddlFromDate <asp:DropDownList ID="ddlFromDate" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        txtToDate <asp:TextBox ID="txtToDate" runat="server" />
        ddlToDate <asp:DropDownList ID="ddlToDate" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCostCentre" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDivision" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlSection" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCategory" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlOccupation" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
