<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_InitializeNewYear.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.N_InitializeNewYear" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_InitializeNewYear</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblDatabaseYear" runat="server" />
        txtDatabaseYear <asp:TextBox ID="txtDatabaseYear" runat="server" />
        <asp:Label ID="lblRCFAL" runat="server" />
        ddlRoundCarry <asp:DropDownList ID="ddlRoundCarry" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlCarryForwardLeave <asp:DropDownList ID="ddlCarryForwardLeave" runat="server" />
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:CheckBox ID="chkIniPayGroup" runat="server" Text="chkIniPayGroup" />
        <asp:Label ID="lblPayGroupMessage" runat="server" />
        <asp:Label ID="lblPayGroupError" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:CheckBox ID="chkIniEmpCal" runat="server" Text="chkIniEmpCal" />
        <asp:Label ID="lblEmpMessage" runat="server" />
        <asp:Label ID="lblCpfLevy" runat="server" />
        <asp:CheckBox ID="chkIniCpfLevy" runat="server" Text="chkIniCpfLevy" />
        <asp:Label ID="lblCPFLevyMessage" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:CheckBox ID="chkIniAllowance" runat="server" Text="chkIniAllowance" />
        <asp:Label ID="lblAllowanceMessage" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:CheckBox ID="chkIniEmpCosCenter" runat="server" Text="chkIniEmpCosCenter" />
        <asp:Label ID="lblEmpCostCenterAlloMessage" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:CheckBox ID="chkMisc" runat="server" Text="chkMisc" />
        <asp:Label ID="lblMisc" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:CheckBox ID="chkIniEmpServ" runat="server" Text="chkIniEmpServ" />
        <asp:Label ID="lblEmpserv" runat="server" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" OnClick="btnOK_Click" />
        <asp:Label ID="lblFooterMsg" runat="server" />
        <asp:Panel ID="pnlProgress" runat="server" />
        <asp:Label ID="lblMessgae" runat="server" />
        <asp:Button ID="btnCancelProcess" runat="server" Text="btnCancelProcess" OnClick="btnCancelProcess_Click" />
        <asp:Label ID="lblMsgWait" runat="server" />
        <asp:Button ID="btnHiddenLoadData" runat="server" Text="btnHiddenLoadData" />
        <asp:Label ID="lblTotalTime" runat="server" />
    </form>
</body>
</html>
