<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaySlipMc.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.PaySlipMc" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>PaySlipMc</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblCompany" runat="server" />
        ddlFromEmpNo <cdd:ePayrollDropDown ID="ddlFromEmpNo" runat="server" />
        ddlToEmpNo <cdd:ePayrollDropDown ID="ddlToEmpNo" runat="server" />
        txtPayDate <asp:TextBox ID="txtPayDate" runat="server" />
        <asp:RequiredFieldValidator ID="rfvPayDate" runat="server" ControlToValidate="txtPayDate" ErrorMessage="rfvPayDate" />
        <table><tr id="trPayViewDate" runat="server"><td></td></tr></table>
        txtPayViewDate <asp:TextBox ID="txtPayViewDate" runat="server" />
        rdoCycle <asp:RadioButtonList ID="rdoCycle" runat="server"><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="E" Selected="True">E</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem><asp:ListItem Value="B">B</asp:ListItem><asp:ListItem Value="F">F</asp:ListItem></asp:RadioButtonList>
        chkBonusSpecial <asp:CheckBoxList ID="chkBonusSpecial" runat="server"><asp:ListItem Value="B">B</asp:ListItem><asp:ListItem Value="S">S</asp:ListItem></asp:CheckBoxList>
        rdoPayslipMsg <asp:RadioButtonList ID="rdoPayslipMsg" runat="server"><asp:ListItem Value="None" Selected="True">None</asp:ListItem><asp:ListItem Value="Employee">Employee</asp:ListItem><asp:ListItem Value="Global">Global</asp:ListItem></asp:RadioButtonList>
        <asp:Label ID="Label7" runat="server" />
        ddlSortBy1 <asp:DropDownList ID="ddlSortBy1" runat="server"><asp:ListItem Value="">NONE</asp:ListItem><asp:ListItem Value="COMPANYCODE">COMPANY</asp:ListItem><asp:ListItem Value="DEPARTMENT" Selected="True">DEPARTMENT</asp:ListItem><asp:ListItem Value="COSTCENTER">COST CENTRE</asp:ListItem><asp:ListItem Value="CATEGORY">CATEGORY</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label8" runat="server" />
        ddlSortBy2 <asp:DropDownList ID="ddlSortBy2" runat="server"><asp:ListItem Value="">NONE</asp:ListItem><asp:ListItem Value="COMPANYCODE">COMPANY</asp:ListItem><asp:ListItem Value="DEPARTMENT">DEPARTMENT</asp:ListItem><asp:ListItem Value="COSTCENTER">COST CENTRE</asp:ListItem><asp:ListItem Value="CATEGORY">CATEGORY</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label9" runat="server" />
        ddlSortBy3 <asp:DropDownList ID="ddlSortBy3" runat="server"><asp:ListItem Value="OCCUPATION">OCCUPATION</asp:ListItem><asp:ListItem Value="CATEGORY">CATEGORY</asp:ListItem><asp:ListItem Value="COSTCENTER">COST CENTRE</asp:ListItem></asp:DropDownList>
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblempCount" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lblXQuery" runat="server" />
        ddlLogoPos <asp:DropDownList ID="ddlLogoPos" runat="server"><asp:ListItem Value="L">L</asp:ListItem><asp:ListItem Value="M">M</asp:ListItem><asp:ListItem Value="R">R</asp:ListItem></asp:DropDownList>
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
        <asp:CheckBox ID="chkHideOT" runat="server" Text="chkHideOT" />
        <asp:CheckBox ID="chkSDFHRD" runat="server" Text="chkSDFHRD" />
        <asp:CheckBox ID="chkAnnual" runat="server" Text="chkAnnual" />
        <asp:CheckBox ID="chkBankAMt" runat="server" Text="chkBankAMt" />
        <div id="liEmpNo" runat="server"></div>
        <asp:CheckBox ID="chkEmpNo" runat="server" Text="chkEmpNo" />
        <asp:CheckBox ID="chkOccupation" runat="server" Text="chkOccupation" />
        <asp:CheckBox ID="chkSumAllow" runat="server" Text="chkSumAllow" />
        <asp:CheckBox ID="chkCertify" runat="server" Text="chkCertify" />
        <asp:CheckBox ID="chkYTD" runat="server" Text="chkYTD" />
        <asp:CheckBox ID="chkItemLine" runat="server" Text="chkItemLine" />
        <asp:CheckBox ID="chkNRIC" runat="server" Text="chkNRIC" />
        <asp:CheckBox ID="chkMaskNRIC" runat="server" Text="chkMaskNRIC" />
        <asp:CheckBox ID="chkApprovedReceivedBy" runat="server" Text="chkApprovedReceivedBy" />
        <asp:CheckBox ID="chkPrintSGD" runat="server" Text="chkPrintSGD" />
        <asp:CheckBox ID="chkPrintLocal" runat="server" Text="chkPrintLocal" />
        <asp:CheckBox ID="chkRate" runat="server" Text="chkRate" />
        <asp:CheckBox ID="chkFWL" runat="server" Text="chkFWL" />
        <asp:CheckBox ID="chkSick" runat="server" Text="chkSick" />
        <asp:CheckBox ID="chkAddress" runat="server" Text="chkAddress" OnCheckedChanged="showAddress_SelectedIndexChanged" AutoPostBack="true" />
        <div id="liEmpDep" runat="server"></div>
        <asp:CheckBox ID="chkEmpDep" runat="server" Text="chkEmpDep" />
        <asp:CheckBox ID="chkCostCenter" runat="server" Text="chkCostCenter" />
        <asp:CheckBox ID="chkCategory" runat="server" Text="chkCategory" />
        <asp:CheckBox ID="chkSalaryInfo" runat="server" Text="chkSalaryInfo" />
        <asp:CheckBox ID="chkNonPayrollItem" runat="server" Text="chkNonPayrollItem" />
        <asp:CheckBox ID="chkZeroPay" runat="server" Text="chkZeroPay" />
        <asp:CheckBox ID="chkMonthlyWorkDay" runat="server" Text="chkMonthlyWorkDay" />
        <asp:CheckBox ID="chkMSO" runat="server" Text="chkMSO" />
        <asp:CheckBox ID="chkCPFTYPE" runat="server" Text="chkCPFTYPE" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <input type="button" id="btnPayslipPass" runat="server" value="btnPayslipPass" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnView" runat="server" Text="btnView" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <input type="hidden" id="TokenValue" runat="server" />
        <input type="hidden" id="hdnCycle" runat="server" />
        <input type="hidden" id="hdnSortBy" runat="server" />
    </form>
</body>
</html>
