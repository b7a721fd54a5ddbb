<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="rptPayslip_Cheers.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.rptPayslip_Cheers" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>rptPayslip_Cheers</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlFromEmployee <cdd:ePayrollDropDown ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        ddlToEmployee <cdd:ePayrollDropDown ID="ddlToEmployee" runat="server" />
        <asp:Label ID="lblPayDate" runat="server" />
        txtPayDate <asp:TextBox ID="txtPayDate" runat="server" />
        <asp:Button ID="btnPayDate" runat="server" Text="btnPayDate" />
        <table><tr id="trPayViewDate" runat="server"><td></td></tr></table>
        <asp:Label ID="Label5" runat="server" />
        txtPayViewDate <asp:TextBox ID="txtPayViewDate" runat="server" />
        <asp:Button ID="btnPayViewDate" runat="server" Text="btnPayViewDate" />
        rdoCycle <asp:RadioButtonList ID="rdoCycle" runat="server"><asp:ListItem Value="E" Selected="True">E</asp:ListItem><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="E,M">E,M</asp:ListItem><asp:ListItem Value="F">F</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem></asp:RadioButtonList>
        chkBonusSpecial <asp:CheckBoxList ID="chkBonusSpecial" runat="server"><asp:ListItem Value="B">B</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem></asp:CheckBoxList>
        <table><tr><td id="td1" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkHideOT" runat="server" Text="chkHideOT" />
        <table><tr><td id="td2" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkRate" runat="server" Text="chkRate" />
        <table><tr><td id="td7" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkSumAllow" runat="server" Text="chkSumAllow" />
        <asp:CheckBox ID="chkYTD" runat="server" Text="chkYTD" />
        <table><tr><td id="td8" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkBenefit" runat="server" Text="chkBenefit" />
        <table><tr><td id="td9" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkZeroPay" runat="server" Text="chkZeroPay" />
        <table><tr><td id="td12" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkItemLine" runat="server" Text="chkItemLine" />
        <table><tr><td id="td13" runat="server"></td></tr></table>
        <asp:Label ID="Label9" runat="server" />
        ddlSortBy1 <asp:DropDownList ID="ddlSortBy1" runat="server"><asp:ListItem Value="" Selected="True">-</asp:ListItem><asp:ListItem Value="EMPLOYEE.DEPARTMENT_CODE">EMPLOYEE.DEPARTMENT_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.CATEGORY_CODE">EMPLOYEE.CATEGORY_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.EMP_NO">EMPLOYEE.EMP_NO</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label4" runat="server" />
        ddlSortBy2 <asp:DropDownList ID="ddlSortBy2" runat="server"><asp:ListItem Value="">-</asp:ListItem><asp:ListItem Value="EMPLOYEE.DEPARTMENT_CODE">EMPLOYEE.DEPARTMENT_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.CATEGORY_CODE">EMPLOYEE.CATEGORY_CODE</asp:ListItem><asp:ListItem Value="EMPLOYEE.EMP_NO" Selected="True">EMPLOYEE.EMP_NO</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="lblempCount" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="lblXQuery" runat="server" />
        <asp:Button ID="btnExportToPDF" runat="server" Text="btnExportToPDF" OnClick="btnExportToPDF_Click" />
        <asp:Button ID="btnPrintPayslip" runat="server" Text="btnPrintPayslip" OnClick="btnPrintPayslip_Click" />
        <div id="Epayslip" runat="server"></div>
        <asp:Button ID="btnPayslipPass" runat="server" Text="btnPayslipPass" />
        <asp:Button ID="btnGeneratePayslip" runat="server" Text="btnGeneratePayslip" OnClick="btnGeneratePayslip_Click" />
        <asp:Button ID="btnEmpPopup" runat="server" Text="btnEmpPopup" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>

