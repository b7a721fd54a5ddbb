<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Payroll_Customize_Report.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Payroll_Customize_Report" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>Payroll_Customize_Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:ValidationSummary ID="vsCaree" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" DataTextField="CompanyName" DataValueField="COMPANYCODE" />
        <asp:Label ID="Label1" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsPayType" runat="server" TextFieldName="Desc" ValueFieldName="Code" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server"><asp:ListItem Value="E">End Month</asp:ListItem><asp:ListItem Value="M">Mid Month</asp:ListItem><asp:ListItem Value="S">Special Period</asp:ListItem><asp:ListItem Value="B">Bonus Period</asp:ListItem></asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server"><asp:ListItem Value="1">Week 1</asp:ListItem><asp:ListItem Value="2">Week 2</asp:ListItem><asp:ListItem Value="3">Week 3</asp:ListItem><asp:ListItem Value="4">Week 4</asp:ListItem><asp:ListItem Value="5">Week 5</asp:ListItem></asp:CheckBoxList>
        <asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExcel_Click" />
    </form>
</body>
</html>
