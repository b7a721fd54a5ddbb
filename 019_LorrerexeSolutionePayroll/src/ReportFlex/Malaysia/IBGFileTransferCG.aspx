<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IBGFileTransferCG.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.IBGFileTransferCG" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IBGFileTransferCG</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:MultiSelectDropDownList ID="mtsddlCycle" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblErrUserProfileSetup" runat="server" />
        <asp:Label ID="lblMsgUserProfileSetup" runat="server" />
        <asp:Label ID="labErr" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" DataTextField="CompanyName" DataValueField="CompanyCode" />
        ddlEmployerBank <asp:DropDownList ID="ddlEmployerBank" runat="server" />
        ddlCycle <asp:DropDownList ID="ddlCycle" runat="server" />
        ddlBank <cdd:ePayrollDropDown ID="ddlBank" runat="server" DataTextField="DESC" DataValueField="CODE" />
        <asp:Label ID="labDate1" runat="server" />
        txtDate1 <asp:TextBox ID="txtDate1" runat="server" />
        <asp:Label ID="labDate2" runat="server" />
        txtDate2 <asp:TextBox ID="txtDate2" runat="server" />
        <asp:Label ID="labText1" runat="server" />
        txtText1 <asp:TextBox ID="txtText1" runat="server" />
        <asp:Label ID="lblINDICATORCheck" runat="server" />
        <asp:CheckBox ID="chkINDICATORCheck" runat="server" Text="chkINDICATORCheck" />
        <asp:Label ID="labText2" runat="server" />
        txtText2 <asp:TextBox ID="txtText2" runat="server" />
        <asp:Label ID="labText1a" runat="server" />
        txtText1a <asp:TextBox ID="txtText1a" runat="server" />
        <asp:Label ID="labText2a" runat="server" />
        txtText2a <asp:TextBox ID="txtText2a" runat="server" />
        <asp:Label ID="lblCorporateId" runat="server" />
        txtCorporateId <asp:TextBox ID="txtCorporateId" runat="server" />
        <asp:Label ID="lblCorporateName" runat="server" />
        txtCorporateName <asp:TextBox ID="txtCorporateName" runat="server" />
        <asp:Label ID="lblClientBatchId" runat="server" />
        txtClientBatchId <asp:TextBox ID="txtClientBatchId" runat="server" />
        <asp:Label ID="labText3" runat="server" />
        txtText3 <asp:TextBox ID="txtText3" runat="server" />
        <asp:Label ID="labText4" runat="server" />
        txtText4 <asp:TextBox ID="txtText4" runat="server" />
        <asp:Label ID="labText5" runat="server" />
        txtText5 <asp:TextBox ID="txtText5" runat="server" />
        <asp:Label ID="labText6" runat="server" />
        txtText6 <asp:TextBox ID="txtText6" runat="server" />
        <asp:Label ID="labDate3" runat="server" />
        txtDate3 <asp:TextBox ID="txtDate3" runat="server" />
        <asp:Label ID="lblIDCheck" runat="server" />
        <asp:CheckBox ID="chkIDCheck" runat="server" Text="chkIDCheck" />
        <asp:Label ID="lblIDValid" runat="server" />
        <asp:CheckBox ID="chkIDValid" runat="server" Text="chkIDValid" />
        ddlPaymentNotification <asp:DropDownList ID="ddlPaymentNotification" runat="server" />
        ddlTestProdIndicator <asp:DropDownList ID="ddlTestProdIndicator" runat="server" />
        <asp:CheckBox ID="chkSendForTesting" runat="server" Text="chkSendForTesting" />
        <asp:Label ID="labSendForTesting" runat="server" />
        <asp:CheckBox ID="chkConfidentialIndicator" runat="server" Text="chkConfidentialIndicator" />
        <asp:Label ID="labConfidentialIndicator" runat="server" />
        txtCompanyAccountNumber <input type="text" id="txtCompanyAccountNumber" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hdnDay" runat="server" />
        <input type="hidden" id="hdHHMMSS" runat="server" />
        <asp:Button ID="btnConfirmation" runat="server" Text="btnConfirmation" OnClick="btnConfirmation_Click" />
        <asp:Button ID="btnAutoPromtYes" runat="server" Text="btnAutoPromtYes" OnClick="btnAutoPromtYes_Click" />
        <asp:HiddenField ID="hdnDialog" runat="server" />
    </form>
</body>
</html>
