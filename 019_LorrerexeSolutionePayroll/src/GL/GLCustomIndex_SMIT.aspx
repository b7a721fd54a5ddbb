<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLCustomIndex_SMIT.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLCustomIndex_SMIT" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>GLCustomIndex_SMIT</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblReportType" runat="server" />
        ddlReportType <asp:DropDownList ID="ddlReportType" runat="server" OnSelectedIndexChanged="ddlReportType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblCompnay" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:Label ID="lblCostCentre" runat="server" />
        ddlCostCentre <asp:DropDownList ID="ddlCostCentre" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Label ID="lblDim2" runat="server" />
        ddlDIM2 <asp:DropDownList ID="ddlDIM2" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <asp:Label ID="lblPeriodFrom" runat="server" />
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodFrom_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPeriodTo" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriodTo_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblQuery" runat="server" />
        <asp:Label ID="lblQuerySelect" runat="server" />
        <asp:Panel ID="pancelCycle" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExport_Click" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
    </form>
</body>
</html>
