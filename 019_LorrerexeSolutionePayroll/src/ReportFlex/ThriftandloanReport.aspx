<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ThriftandloanReport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.ThriftandloanReport" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ThriftandloanReport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Panel ID="Panel3" runat="server" />
        <asp:Label ID="lblCompanyFrom" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlCompany" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlDepartment" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server" />
        <asp:CheckBox ID="chkGB1PageBrake" runat="server" Text="chkGB1PageBrake" />
        <asp:CheckBox ID="chkGB1SubTotal" runat="server" Text="chkGB1SubTotal" />
        <div id="div1" runat="server"></div>
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server" />
        <asp:CheckBox ID="chkGB2PageBrake" runat="server" Text="chkGB2PageBrake" />
        <asp:CheckBox ID="chkGB2SubTotal" runat="server" Text="chkGB2SubTotal" />
        <asp:Label ID="lblOrderby1" runat="server" />
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem Value="EMP_NO">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkGrandTotal" runat="server" Text="chkGrandTotal" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
    </form>
</body>
</html>
