<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ZAKATBankSubmission.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.ZAKATBankSubmission" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ZAKATBankSubmission</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:MultiSelectDropDownList ID="mtsddlCycle" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        ddlBank <cdd:ePayrollDropDown ID="ddlBank" runat="server" DataTextField="DESC" DataValueField="CODE" OnSelectedIndexChanged="ddlBank_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="labDate1" runat="server" />
        txtDate1 <asp:TextBox ID="txtDate1" runat="server" />
        <asp:Label ID="lblEmpBank" runat="server" />
        ddlEmployerBank <asp:DropDownList ID="ddlEmployerBank" runat="server" />
        txtEmpBankAcc <input type="text" id="txtEmpBankAcc" runat="server" />
        <input type="hidden" id="hfEmpBank" runat="server" />
        <input type="hidden" id="hfEBankMark" runat="server" />
        <asp:Label ID="labddl1" runat="server" />
        ddl1 <asp:DropDownList ID="ddl1" runat="server" />
        <asp:Label ID="labText1" runat="server" />
        txtText1 <input type="text" id="txtText1" runat="server" />
        <asp:Label ID="labText2" runat="server" />
        txtText2 <input type="text" id="txtText2" runat="server" />
        <asp:Label ID="labText3" runat="server" />
        txtText3 <input type="text" id="txtText3" runat="server" />
        <asp:Label ID="labddl2" runat="server" />
        ddl2 <asp:DropDownList ID="ddl2" runat="server" />
        <asp:Label ID="labText4" runat="server" />
        txtText4 <input type="text" id="txtText4" runat="server" />
        <asp:Label ID="lblTxtMBB" runat="server" />
        <asp:Label ID="labPayCycle" runat="server" />
        ddlZakatCode <asp:DropDownList ID="ddlZakatCode" runat="server" DataTextField="DESC" DataValueField="ALLOW_CODE" />
        <asp:CheckBox ID="chkSendForTesting" runat="server" Text="chkSendForTesting" />
        txtCompanyAccountNumber <input type="text" id="txtCompanyAccountNumber" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
