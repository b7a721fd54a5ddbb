<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CommonLawReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.CommonLawReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>CommonLawReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblCompanyFrom" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlHeaderName <asp:DropDownList ID="ddlHeaderName" runat="server"><asp:ListItem>Common Law Report</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
    </form>
</body>
</html>
