<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="rptPayslip_MY.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Reports.rptPayslip_MY" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>rptPayslip_MY</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlFromEmployee <cdd:ePayrollDropDown ID="ddlFromEmployee" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        ddlToEmployee <cdd:ePayrollDropDown ID="ddlToEmployee" runat="server" />
        <table><tr id="trPayDate" runat="server"><td></td></tr></table>
        <asp:Label ID="Label5" runat="server" />
        txtPayDate <asp:TextBox ID="txtPayDate" runat="server" />
        <table><tr id="trPayViewDate" runat="server"><td></td></tr></table>
        <asp:Label ID="Label13" runat="server" />
        txtPayViewDate <asp:TextBox ID="txtPayViewDate" runat="server" />
        <table><tr id="trFromPeriod" runat="server"><td></td></tr></table>
        <asp:Label ID="lblFromPeriod" runat="server" />
        ddlFromPeriod <asp:DropDownList ID="ddlFromPeriod" runat="server" />
        <table><tr id="trToPeriod" runat="server"><td></td></tr></table>
        <asp:Label ID="lbltoPeriod" runat="server" />
        ddlToPeriod <asp:DropDownList ID="ddlToPeriod" runat="server" />
        rdoCycle <asp:RadioButtonList ID="rdoCycle" runat="server"><asp:ListItem Value="E" Selected="True">E</asp:ListItem><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="F">F</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5">5</asp:ListItem></asp:RadioButtonList>
        chkBonusSpecial <asp:CheckBoxList ID="chkBonusSpecial" runat="server"><asp:ListItem Value="B">B</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem></asp:CheckBoxList>
        rdoMessage <asp:RadioButtonList ID="rdoMessage" runat="server"><asp:ListItem Value="None" Selected="True">None</asp:ListItem><asp:ListItem Value="Employee">Employee</asp:ListItem><asp:ListItem Value="Global">Global</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="Label7" runat="server" />
        ddlSortBy1 <asp:DropDownList ID="ddlSortBy1" runat="server" DataTextField="Desc" DataValueField="Value" />
        <asp:Label ID="Label8" runat="server" />
        ddlSortBy2 <asp:DropDownList ID="ddlSortBy2" runat="server" DataTextField="Desc" DataValueField="Value" />
        <asp:Label ID="Label9" runat="server" />
        ddlSortBy3 <asp:DropDownList ID="ddlSortBy3" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="lblempCount" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="lblXQuery" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        ddlMVC <asp:DropDownList ID="ddlMVC" runat="server"><asp:ListItem Value="0">NONE</asp:ListItem><asp:ListItem Value="MVC">MVC</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label11" runat="server" />
        ddlSize <asp:DropDownList ID="ddlSize" runat="server"><asp:ListItem Value="A4">A4</asp:ListItem><asp:ListItem Value="A4_V2">A4_V2</asp:ListItem><asp:ListItem Value="5.5">5.5</asp:ListItem><asp:ListItem Value="4.0">4.0</asp:ListItem></asp:DropDownList>
        <div id="tdLogoPos" runat="server"></div>
        <asp:Label ID="Label4" runat="server" />
        ddlLogoPos <asp:DropDownList ID="ddlLogoPos" runat="server"><asp:ListItem Value="L">L</asp:ListItem><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="R">R</asp:ListItem></asp:DropDownList>
        ddlLogoPosAdrs <asp:DropDownList ID="ddlLogoPosAdrs" runat="server"><asp:ListItem Value="L">L</asp:ListItem><asp:ListItem Value="R">R</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkSDF" runat="server" Text="chkSDF" />
        <asp:CheckBox ID="chkFWL" runat="server" Text="chkFWL" />
        <asp:CheckBox ID="chkAnnu" runat="server" Text="chkAnnu" />
        <asp:CheckBox ID="chkSick" runat="server" Text="chkSick" />
        <asp:CheckBox ID="chkBankAMt" runat="server" Text="chkBankAMt" />
        <asp:CheckBox ID="chkAddress" runat="server" Text="chkAddress" />
        <asp:CheckBox ID="chkOcu" runat="server" Text="chkOcu" />
        <asp:CheckBox ID="chkCat" runat="server" Text="chkCat" />
        <asp:CheckBox ID="chkRate" runat="server" Text="chkRate" />
        <asp:CheckBox ID="chkYTD" runat="server" Text="chkYTD" />
        <asp:CheckBox ID="chkSumAllow" runat="server" Text="chkSumAllow" />
        <asp:CheckBox ID="chkNRIC" runat="server" Text="chkNRIC" />
        <asp:CheckBox ID="chkCertify" runat="server" Text="chkCertify" />
        <asp:CheckBox ID="chkBenefit" runat="server" Text="chkBenefit" />
        <asp:CheckBox ID="chkZeroPay" runat="server" Text="chkZeroPay" />
        <div id="tdPayDate" runat="server"></div>
        <asp:CheckBox ID="chkPayDate" runat="server" Text="chkPayDate" />
        <asp:CheckBox ID="chkHRD" runat="server" Text="chkHRD" />
        <div id="tdROC" runat="server"></div>
        <asp:CheckBox ID="chkROC" runat="server" Text="chkROC" />
        <div id="tdPHoliday" runat="server"></div>
        <asp:CheckBox ID="chkPHoliday" runat="server" Text="chkPHoliday" />
        <div id="tdEmployerVoluntary" runat="server"></div>
        <asp:CheckBox ID="chkEmployerVoluntary" runat="server" Text="chkEmployerVoluntary" />
        <div id="tdBahasaMelayu" runat="server"></div>
        <asp:CheckBox ID="chkBMelayu" runat="server" Text="chkBMelayu" />
        <asp:CheckBox ID="chkMonthlyWorkDay" runat="server" Text="chkMonthlyWorkDay" />
        <asp:CheckBox ID="chkCPFTYPE" runat="server" Text="chkCPFTYPE" />
        <asp:CheckBox ID="chkPrintLine" runat="server" Text="chkPrintLine" />
        <div id="tdPrintStatutory" runat="server"></div>
        <asp:CheckBox ID="chkPrintStatuNum" runat="server" Text="chkPrintStatuNum" />
        <div id="tdPrintDepartment" runat="server"></div>
        <asp:CheckBox ID="chkPrintDepartment" runat="server" Text="chkPrintDepartment" />
        <div id="tdMultiplePeriod" runat="server"></div>
        <asp:CheckBox ID="chkMultiplePeriod" runat="server" Text="chkMultiplePeriod" />
        <asp:Button ID="btnExportToPDF" runat="server" Text="btnExportToPDF" OnClick="btnExportToPDF_Click" />
        <asp:Button ID="btnPayslipPass" runat="server" Text="btnPayslipPass" />
        <asp:Button ID="btnGeneratePayslip" runat="server" Text="btnGeneratePayslip" OnClick="btnGeneratePayslip_Click" />
        <asp:Button ID="btnEmpPopup" runat="server" Text="btnEmpPopup" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hdPayDate" runat="server" />
        <input type="hidden" id="hdInvDate" runat="server" />
    </form>
</body>
</html>
