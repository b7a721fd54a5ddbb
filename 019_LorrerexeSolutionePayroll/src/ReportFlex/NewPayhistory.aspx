<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NewPayhistory.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.NewPayHistoryIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>NewPayHistoryIndex</title>
</head>
<body>
    <form id="form1" runat="server">
        ddlPeriodFrom <asp:DropDownList ID="ddlPeriodFrom" runat="server" />
        ddlPeriodTo <asp:DropDownList ID="ddlPeriodTo" runat="server" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        ddlDepFrom <asp:DropDownList ID="ddlDepFrom" runat="server" />
        ddlDepTo <asp:DropDownList ID="ddlDepTo" runat="server" />
        ddlCostcentreFrom <asp:DropDownList ID="ddlCostcentreFrom" runat="server" />
        ddlCostcentreTo <asp:DropDownList ID="ddlCostcentreTo" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <asp:CheckBox ID="chkShowYTD" runat="server" Text="chkShowYTD" />
        <asp:CheckBox ID="chkIncRCB" runat="server" Text="chkIncRCB" />
        <asp:CheckBox ID="chkShowAllowCode" runat="server" Text="chkShowAllowCode" />
        <asp:CheckBox ID="chkIncErCPFAcc" runat="server" Text="chkIncErCPFAcc" />
    </form>
</body>
</html>
