<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SettlementBankSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.SettlementBankSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>SettlementBankSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="header" runat="server"></div>
        ddlCountry <asp:DropDownList ID="ddlCountry" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCountry" runat="server" ControlToValidate="ddlCountry" ErrorMessage="rfvCountry" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        txtBankCode <input type="text" id="txtBankCode" runat="server" />
        <input type="button" id="btnBankMasterBrowse2" runat="server" value="btnBankMasterBrowse2" />
        <asp:RequiredFieldValidator ID="rfvBankCode" runat="server" ControlToValidate="txtBankCode" ErrorMessage="rfvBankCode" />
        ddlCurrencyCode <asp:DropDownList ID="ddlCurrencyCode" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCurrencyCode" runat="server" ControlToValidate="ddlCurrencyCode" ErrorMessage="rfvCurrencyCode" />
        <input type="button" id="btnClose" runat="server" value="btnClose" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hdnAccessRight" runat="server" />
    </form>
</body>
</html>
