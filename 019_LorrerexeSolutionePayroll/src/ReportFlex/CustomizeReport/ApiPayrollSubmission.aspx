<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ApiPayrollSubmission.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport.ApiPayrollSubmission" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ApiPayrollSubmission</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:UpdatePanel ID="pnlUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnCallApi" runat="server" Text="btnCallApi" OnClick="btnCallApi_Click" />
        <asp:Label ID="lblDepartment" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <asp:Label ID="Label21" runat="server" />
        <asp:Label ID="Label22" runat="server" />
        <asp:Label ID="Label23" runat="server" />
        <asp:Label ID="Label24" runat="server" />
        <asp:Label ID="Label25" runat="server" />
        <asp:GridView ID="gvApiLog" runat="server" />
        <asp:GridView ID="gvDetails" runat="server" />
        <asp:Label ID="lblMessageError" runat="server" />
        <asp:Label ID="lblSuccessMessage" runat="server" />
    </form>
</body>
</html>
