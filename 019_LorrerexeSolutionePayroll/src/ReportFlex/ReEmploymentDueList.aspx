<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReEmploymentDueList.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.ReEmploymentDueList" %>
<%@ Register Src="~/MultiSelectDropDownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>ReEmploymentDueList</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCostCentre" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDivision" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlSection" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCategory" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlOccupation" runat="server" />
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="hideCalendar" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        rdoType <asp:RadioButtonList ID="rdoType" runat="server"><asp:ListItem Value="D" Selected="True">Due</asp:ListItem><asp:ListItem Value="C">Completion</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="lblPeriod" runat="server" />
        txtFromDate <asp:TextBox ID="txtFromDate" runat="server" />
        txtToDate <asp:TextBox ID="txtToDate" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
    </form>
</body>
</html>
