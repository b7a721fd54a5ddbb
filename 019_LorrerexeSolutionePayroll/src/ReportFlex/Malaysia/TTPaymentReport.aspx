<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TTPaymentReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.TTPaymentReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>TTPaymentReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:MultiSelectDropDownList ID="mtsddlCycle" runat="server" />
        <asp:Label ID="labCompanyAndEPF" runat="server" />
        ddlCompanyAndEPF <asp:DropDownList ID="ddlCompanyAndEPF" runat="server" OnSelectedIndexChanged="ddlCompanyAndEPF_SelectedIndexChanged" AutoPostBack="true" />
        <asp:RequiredFieldValidator ID="rfvCompanyAndEPF" runat="server" ControlToValidate="ddlCompanyAndEPF" ErrorMessage="rfvCompanyAndEPF" />
        ddlSettlementBankName <asp:DropDownList ID="ddlSettlementBankName" runat="server" />
        <asp:CheckBox ID="chkAllBank" runat="server" Text="chkAllBank" />
        txtPayDate <asp:TextBox ID="txtPayDate" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="EMP_NAME">EMP_NAME</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
