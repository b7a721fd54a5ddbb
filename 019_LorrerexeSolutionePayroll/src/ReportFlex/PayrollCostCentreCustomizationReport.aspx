<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayrollCostCentreCustomizationReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.PayrollCostCentreCustomizationReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>PayrollCostCentreCustomizationReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" TextFieldName="CompanyName" ValueFieldName="CompanyCode" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblCompanyCode" runat="server" />
        txtCompanyID <asp:TextBox ID="txtCompanyID" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="lblPosting" runat="server" />
        txtPaymentDate <asp:TextBox ID="txtPaymentDate" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblQuerySelect" runat="server" />
        <asp:CheckBox ID="chkHeader" runat="server" Text="chkHeader" />
        <asp:Panel ID="pancelCycle" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server">
            <asp:ListItem Value="M">Mid Month</asp:ListItem>
            <asp:ListItem Value="E">End Month</asp:ListItem>
            <asp:ListItem Value="S">Special</asp:ListItem>
            <asp:ListItem Value="B">Bonus</asp:ListItem>
        </asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server">
            <asp:ListItem Value="1">Week 1</asp:ListItem>
            <asp:ListItem Value="2">Week 2</asp:ListItem>
            <asp:ListItem Value="3">Week 3</asp:ListItem>
            <asp:ListItem Value="4">Week 4</asp:ListItem>
            <asp:ListItem Value="5">Week 5</asp:ListItem>
        </asp:CheckBoxList>
        <asp:Button ID="btnExportCSV" runat="server" Text="btnExportCSV" OnClick="btnExportCSV_Click" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
    </form>
</body>
</html>
