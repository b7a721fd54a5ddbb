<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="New_PayJournalReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.New_PayJournalReport" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>New_PayJournalReport</title>
    <script type="text/javascript">function RunProcess() { <%= ClientScript.GetPostBackEventReference(pbProcessStatus, "") %>; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCostCentre" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDivision" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlSection" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCategory" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlOccupation" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" />
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" />
        <asp:HiddenField ID="hidSelectedCycle" runat="server" />
        <asp:CheckBox ID="chkShowEndCycleOnly" runat="server" Text="chkShowEndCycleOnly" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblOrderby1" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" OnClientClick="RunProcess(); return false;" />
        <asp:Button ID="btnHiddenLoadReport" runat="server" Text="btnHiddenLoadReport" OnClick="btnHiddenLoadReport_Click" />
        <asp:HiddenField ID="hfPopup" runat="server" />
        <asp:Button ID="btnFakeModalPopupExtender1" runat="server" Text="btnFakeModalPopupExtender1" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="btnFakeModalPopupExtender1" PopupControlID="pnlProgress" />
        <asp:Panel ID="pnlProgress" runat="server" />
        <asp:Label ID="lblProgressBar" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    </form>
</body>
</html>
