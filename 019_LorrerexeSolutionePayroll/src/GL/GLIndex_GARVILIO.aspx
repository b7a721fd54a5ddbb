<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLIndex_GARVILIO.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLIndex_GARVILIO" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>GLIndex_GARVILIO</title>
</head>
<body>
    <form id="form1" runat="server">
        mtsddlCompany <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" TextFieldName="CompanyName" ValueFieldName="CompanyCode" />
        mtsddlDepartment <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" TextFieldName="DESC" ValueFieldName="CODE" />
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:ValidationSummary ID="vsCaree" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblQuerySelect" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCycleSelect" runat="server" />
        <asp:Button ID="btnStart" runat="server" Text="btnStart" OnClick="btnBAPI_Click" />
        <asp:Button ID="btnStartPreview" runat="server" Text="btnStartPreview" OnClick="btnExcel_Click" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
    </form>
</body>
</html>
