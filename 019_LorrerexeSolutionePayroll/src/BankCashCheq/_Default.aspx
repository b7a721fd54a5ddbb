<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_Default.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.BankCashCheq._Default" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>_Default</title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="chkcountry" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:UpdatePanel ID="upEmsDetails" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblPeriodText" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="lblReportType" runat="server" />
        DropDownList1 <asp:DropDownList ID="DropDownList1" runat="server" EnableViewState="false" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1SelectedIndexChanged">
            <asp:ListItem Value="BANK">Bank Listing</asp:ListItem>
            <asp:ListItem Value="CASH">Cash Listing</asp:ListItem>
            <asp:ListItem Value="CHEQ">Cheq Listing</asp:ListItem>
            <asp:ListItem Value="TT">TT Listing</asp:ListItem>
            <asp:ListItem Value="ALL">Bank, Cash, Cheq Listing</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="Label1" runat="server" />
        ddlSort <asp:DropDownList ID="ddlSort" runat="server">
            <asp:ListItem Value="BANK_AC_NO">Bank Account No</asp:ListItem>
            <asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem>
            <asp:ListItem Value="EMPCODE">Employee Code</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="lblbankCharges" runat="server" />
        txtbankCharges <asp:TextBox ID="txtbankCharges" runat="server" />
        gbCycle <asp:RadioButtonList ID="gbCycle" runat="server">
            <asp:ListItem Value="0">Mid Month</asp:ListItem>
            <asp:ListItem Value="1">End Month</asp:ListItem>
            <asp:ListItem Value="2">Mid and End Month</asp:ListItem>
            <asp:ListItem Value="3">Special Period</asp:ListItem>
            <asp:ListItem Value="4">Bonus Period</asp:ListItem>
            <asp:ListItem Value="5">Full Month</asp:ListItem>
            <asp:ListItem Value="6">Week 1</asp:ListItem>
            <asp:ListItem Value="7">Week 2</asp:ListItem>
            <asp:ListItem Value="8">Week 3</asp:ListItem>
            <asp:ListItem Value="9">Week 4</asp:ListItem>
            <asp:ListItem Value="10">Week 5</asp:ListItem>
        </asp:RadioButtonList>
        <asp:CheckBox ID="bonusBox" runat="server" Text="bonusBox" />
        <asp:CheckBox ID="specBox" runat="server" Text="specBox" />
        <asp:Panel ID="pnlBank" runat="server" />
        <asp:CheckBox ID="chkHideSignature" runat="server" Text="chkHideSignature" />
        <asp:CheckBox ID="chkPrintBankSubTotal" runat="server" Text="chkPrintBankSubTotal" />
        <asp:CheckBox ID="chkIncludeHold" runat="server" Text="chkIncludeHold" />
        <asp:CheckBox ID="chkPrintBranchSubTotal" runat="server" Text="chkPrintBranchSubTotal" />
        <asp:CheckBox ID="chkHideSignature2" runat="server" Text="chkHideSignature2" />
        <asp:CheckBox ID="chkGrandTotal" runat="server" Text="chkGrandTotal" />
        <asp:CheckBox ID="chkPrintEtc" runat="server" Text="chkPrintEtc" />
        <asp:CheckBox ID="chkMaskNRIC" runat="server" Text="chkMaskNRIC" />
        <div id="pnlGroup" runat="server"></div>
        <asp:Label ID="Label2" runat="server" />
        ddlStGroupField <asp:DropDownList ID="ddlStGroupField" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlNdGroupField <asp:DropDownList ID="ddlNdGroupField" runat="server" />
        <asp:CheckBox ID="chkGroup1NewPage" runat="server" Text="chkGroup1NewPage" />
        <asp:CheckBox ID="chkGroup2NewPage" runat="server" Text="chkGroup2NewPage" />
        <asp:CheckBox ID="chkGroup1Subtotal" runat="server" Text="chkGroup1Subtotal" />
        <asp:CheckBox ID="chkGroup2Subtotal" runat="server" Text="chkGroup2Subtotal" />
        <asp:CheckBox ID="chkExcludeZeroNettWage" runat="server" Text="chkExcludeZeroNettWage" />
        <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1Click" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label5" runat="server" />
    </form>
</body>
</html>
