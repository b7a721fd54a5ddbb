<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayJournalReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PayJournalReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>PayJournalReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <div id="divMain" runat="server"></div>
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem></asp:DropDownList>
        <asp:HiddenField ID="hidSelectedCycle" runat="server" />
        <asp:CheckBox ID="chkShowEndCycleOnly" runat="server" Text="chkShowEndCycleOnly" />
        <asp:Label ID="Label1" runat="server" />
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
        <asp:Label ID="lblOrderby1" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlFirstGroup <asp:DropDownList ID="ddlFirstGroup" runat="server" />
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlSecondGroup <asp:DropDownList ID="ddlSecondGroup" runat="server" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblEmpSearch" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
