<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="../Lorrerex/velteRia/ePayroll/PayrollSetup/E_Payroll.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.N_E_Payroll" MasterPageFile="~/PayrollSetup/N_PAYITEM.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphEMS" runat="server">
    <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
    <asp:HiddenField ID="hfXQUERY" runat="server" />
    <asp:HiddenField ID="hfUQuery" runat="server" />
    <asp:HiddenField ID="hfStartDate" runat="server" />
    <asp:HiddenField ID="hfEndDate" runat="server" />
    <asp:HiddenField ID="hfLoginYear" runat="server" />
    <asp:HiddenField ID="hfEmpName" runat="server" />
    <asp:HiddenField ID="hfEmpID" runat="server" />
    <asp:HiddenField ID="hfTenureService" runat="server" />
    <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
    <asp:ValidationSummary ID="vsEPayRoll" runat="server" />
    <div id="divTender" runat="server"></div>
    txtPayGroup <asp:TextBox ID="txtPayGroup" runat="server" />
    <asp:Label ID="lblBatch" runat="server" />
    ddlBatchGroup <asp:DropDownList ID="ddlBatchGroup" runat="server" DataTextField="DESCRIPTION" DataValueField="BATCH_GROUP" />
    <asp:Label ID="lblPayType" runat="server" />
    ddlPayType <asp:DropDownList ID="ddlPayType" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    <asp:Button ID="btnBrowsePayType" runat="server" Text="btnBrowsePayType" />
    <asp:Label ID="lblMidMonthPay" runat="server" />
    <asp:CheckBox ID="chkSemiMonth" runat="server" Text="chkSemiMonth" />
    txtMidMonthPayPercent <asp:TextBox ID="txtMidMonthPayPercent" runat="server" />
    <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtMidMonthPayPercent" ErrorMessage="RangeValidator1" />
    txtMidMonthPayAmt <asp:TextBox ID="txtMidMonthPayAmt" runat="server" />
    <table><tr id="trMidMthDeductEPF" runat="server"><td></td></tr></table>
    ddlMidMthDetEPF <asp:DropDownList ID="ddlMidMthDetEPF" runat="server"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="T" Text="T" /></asp:DropDownList>
    ddlMidMthDetSOCSO <asp:DropDownList ID="ddlMidMthDetSOCSO" runat="server"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="T" Text="T" /></asp:DropDownList>
    <asp:Label ID="lblBonusFactor" runat="server" />
    txtBonusFactor <asp:TextBox ID="txtBonusFactor" runat="server" />
    <asp:Label ID="lblMidMonthDeductEis" runat="server" />
    ddlMidMonthDedEis <asp:DropDownList ID="ddlMidMonthDedEis" runat="server"><asp:ListItem Value="F" Text="F" /><asp:ListItem Value="T" Text="T" /></asp:DropDownList>
    <asp:Label ID="lblDailyRateFormula" runat="server" />
    ddlDailyRateFormula <asp:DropDownList ID="ddlDailyRateFormula" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    <asp:Label ID="Label1" runat="server" />
    ddlNPLDailyFormula <asp:DropDownList ID="ddlNPLDailyFormula" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="" Text=" " /></asp:DropDownList>
    <asp:Label ID="Label2" runat="server" />
    ddlSRFestivalAdvanced <asp:DropDownList ID="ddlSRFestivalAdvanced" runat="server" DataTextField="DESC_CODE" DataValueField="CODE"><asp:ListItem Value="N" Text="N" /></asp:DropDownList>
    <asp:Label ID="Label3" runat="server" />
    txtHrWorkYr <asp:TextBox ID="txtHrWorkYr" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtHrWorkYr" ErrorMessage="RequiredFieldValidator1" />
    <asp:Label ID="Label4" runat="server" />
    txtSRWorkingCode <asp:TextBox ID="txtSRWorkingCode" runat="server" />
    <asp:HiddenField ID="hfSRWorkingCode" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    txtDayWorkWk <asp:TextBox ID="txtDayWorkWk" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtDayWorkWk" ErrorMessage="RequiredFieldValidator2" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtDayWorkWk" ValidationExpression="\d+(\.\d+)?" ErrorMessage="RegularExpressionValidator1" />
    <asp:Label ID="Label6" runat="server" />
    txtSRWorkingCodeSalaryMonth <asp:TextBox ID="txtSRWorkingCodeSalaryMonth" runat="server" />
    <div id="div4" runat="server"></div>
    <asp:Label ID="lblWorkerType" runat="server" />
    ddlWorkerType <asp:DropDownList ID="ddlWorkerType" runat="server" />
    <asp:CheckBox ID="chkAWSIndicator" runat="server" Text="chkAWSIndicator" />
    <asp:CheckBox ID="chkChangeCPFFWLSDF" runat="server" Text="chkChangeCPFFWLSDF" />
    <div id="div5" runat="server"></div>
    <asp:RadioButton ID="rdbtnChangeEPFSocsoYes" runat="server" GroupName="ChangeEPFSocso" Text="rdbtnChangeEPFSocsoYes" />
    <asp:RadioButton ID="rdbtnChangeEPFSocsoNo" runat="server" GroupName="ChangeEPFSocso" Checked="true" Text="rdbtnChangeEPFSocsoNo" />
    <asp:RadioButton ID="rdbtnCalHRDYes" runat="server" GroupName="CalHRD" Text="rdbtnCalHRDYes" />
    <asp:RadioButton ID="rdbtnCalHRDNo" runat="server" GroupName="CalHRD" Checked="true" Text="rdbtnCalHRDNo" />
    <asp:CheckBox ID="chkAwsIndicatorMAL" runat="server" Text="chkAwsIndicatorMAL" />
    <asp:RadioButton ID="rdbtnCalPCBYes" runat="server" GroupName="CalPCB" Text="rdbtnCalPCBYes" />
    <asp:RadioButton ID="rdbtnCalPCBNo" runat="server" GroupName="CalPCB" Checked="true" Text="rdbtnCalPCBNo" />
    <div id="div1" runat="server"></div>
    txtBasicSalary <asp:TextBox ID="txtBasicSalary" runat="server" />
    txtIncrement <asp:TextBox ID="txtIncrement" runat="server" />
    txtNewSalary <asp:TextBox ID="txtNewSalary" runat="server" />
    txtDailyRate <asp:TextBox ID="txtDailyRate" runat="server" />
    txtHourlyRate <asp:TextBox ID="txtHourlyRate" runat="server" />
    <asp:Label ID="Label7" runat="server" />
    txtPayslipMsg1 <asp:TextBox ID="txtPayslipMsg1" runat="server" />
    <asp:Label ID="Label8" runat="server" />
    txtPayslipMsg2 <asp:TextBox ID="txtPayslipMsg2" runat="server" />
    <table><tr id="Payslip_MSG3" runat="server"><td></td></tr></table>
    <asp:Label ID="Label9" runat="server" />
    txtPayslipMsg3 <asp:TextBox ID="txtPayslipMsg3" runat="server" />
    <table><tr id="Payslip_MSG4" runat="server"><td></td></tr></table>
    <asp:Label ID="Label10" runat="server" />
    txtPayslipMsg4 <asp:TextBox ID="txtPayslipMsg4" runat="server" />
    <table><tr id="Payslip_MSG5" runat="server"><td></td></tr></table>
    <asp:Label ID="Label11" runat="server" />
    txtPayslipMsg5 <asp:TextBox ID="txtPayslipMsg5" runat="server" />
    <asp:Label ID="Label12" runat="server" />
    txtRemark1 <asp:TextBox ID="txtRemark1" runat="server" />
    <asp:Label ID="Label13" runat="server" />
    txtRemark2 <asp:TextBox ID="txtRemark2" runat="server" />
    <asp:Label ID="Label14" runat="server" />
    <asp:Label ID="Label15" runat="server" />
    <asp:Label ID="lblDescription" runat="server" />
    <asp:Label ID="lblDays" runat="server" />
    <asp:GridView ID="gvWorkingCode" runat="server">
        <Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblCode" runat="server" /><asp:Label ID="lblDesc" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
</asp:Content>
