<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Customize_Payroll_Summary_Report.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Customize_Payroll_Summary_Report" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>Customize_Payroll_Summary_Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <div id="divmain" runat="server"></div>
        <table id="ReportTitleTable" runat="server"><tr><td></td></tr></table>
        <table id="TableOrderBy" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="Label1" runat="server" />
        ddlFromEmployee <cdd:ePayrollDropDown ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        ddlToEmployee <cdd:ePayrollDropDown ID="ddlToEmployee" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsCycle" runat="server" />
        <asp:Label ID="lblGroupby1" runat="server" />
        ddlGroupby1 <asp:DropDownList ID="ddlGroupby1" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEPARTMENT">DEPARTMENT</asp:ListItem><asp:ListItem Value="SECTION">SECTION</asp:ListItem><asp:ListItem Value="CATEGORY">CATEGORY</asp:ListItem><asp:ListItem Value="OCCUPATION">OCCUPATION</asp:ListItem><asp:ListItem Value="GRADE">GRADE</asp:ListItem><asp:ListItem Value="DIVISION">DIVISION</asp:ListItem></asp:DropDownList>
        <asp:Label ID="lblGroupby2" runat="server" />
        ddlGroupby2 <asp:DropDownList ID="ddlGroupby2" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="DEPARTMENT">DEPARTMENT</asp:ListItem><asp:ListItem Value="SECTION">SECTION</asp:ListItem><asp:ListItem Value="CATEGORY">CATEGORY</asp:ListItem><asp:ListItem Value="OCCUPATION">OCCUPATION</asp:ListItem><asp:ListItem Value="GRADE">GRADE</asp:ListItem><asp:ListItem Value="DIVISION">DIVISION</asp:ListItem></asp:DropDownList>
        ddlOrderBy <asp:DropDownList ID="ddlOrderBy" runat="server"><asp:ListItem Value="EMPLOYEE.EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="EMPLOYEE.EMP_NAME">EMP_NAME</asp:ListItem></asp:DropDownList>
        <div id="DivButtonPreview" runat="server"></div>
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
    </form>
</body>
</html>
