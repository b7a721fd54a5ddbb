<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ePayroll.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.ePayroll"  MasterPageFile="~/PayrollSetup/PayItemMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEpayroll" runat="server">
        <asp:UpdatePanel ID="UpdatePanelPayGroup" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
        <asp:HiddenField ID="hfXQUERY" runat="server" />
        <asp:HiddenField ID="hfUQuery" runat="server" />
        <asp:HiddenField ID="hfStartDate" runat="server" />
        <asp:HiddenField ID="hfEndDate" runat="server" />
        <asp:HiddenField ID="hfLoginYear" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:HiddenField ID="hfEmpName" runat="server" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        <asp:Label ID="lblHeaderName" runat="server" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
        <asp:Label ID="lbHeaderPayGroup" runat="server" />
        <asp:Label ID="lblEmpPayGroup" runat="server" />
        <asp:ValidationSummary ID="vsEPayRoll" runat="server" />
        <asp:Label ID="lblePayRollMsg" runat="server" />
        <asp:Label ID="lblErrorMsg" runat="server" />
        txtPayGroup <asp:TextBox ID="txtPayGroup" runat="server" />
        ddlPayType <asp:DropDownList ID="ddlPayType" runat="server" />
        <asp:Button ID="btnBrowsePayType" runat="server" Text="btnBrowsePayType" />
        <table><tr id="rowWorkerType" runat="server"><td></td></tr></table>
        ddlWorkerType <asp:DropDownList ID="ddlWorkerType" runat="server" />
        txtMidMonthPayPercent <asp:TextBox ID="txtMidMonthPayPercent" runat="server" />
        <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtMidMonthPayPercent" ErrorMessage="RangeValidator1" />
        txtMidMonthPayAmt <asp:TextBox ID="txtMidMonthPayAmt" runat="server" />
        txtBasicSalary <asp:TextBox ID="txtBasicSalary" runat="server" />
        txtBonusFactor <asp:TextBox ID="txtBonusFactor" runat="server" />
        <asp:CheckBox ID="chkSemiMonth" runat="server" Text="chkSemiMonth" />
        txtIncrement <asp:TextBox ID="txtIncrement" runat="server" />
        ddlDailyRateFormula <asp:DropDownList ID="ddlDailyRateFormula" runat="server"><asp:ListItem Value="12" Text="12" /></asp:DropDownList>
        <asp:Button ID="btnBrowseDailyRateFormula" runat="server" Text="btnBrowseDailyRateFormula" />
        txtNewSalary <asp:TextBox ID="txtNewSalary" runat="server" />
        ddlNPLDailyFormula <asp:DropDownList ID="ddlNPLDailyFormula" runat="server"><asp:ListItem Value="12" Text="12" /></asp:DropDownList>
        <asp:Button ID="btnBrowseNPLDailyFormula" runat="server" Text="btnBrowseNPLDailyFormula" />
        txtDailyRate <asp:TextBox ID="txtDailyRate" runat="server" />
        ddlBatchGroup <asp:DropDownList ID="ddlBatchGroup" runat="server" />
        txtHourlyRate <asp:TextBox ID="txtHourlyRate" runat="server" />
        txtPayslipMsg1 <asp:TextBox ID="txtPayslipMsg1" runat="server" />
        txtHrWorkYr <asp:TextBox ID="txtHrWorkYr" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtHrWorkYr" ErrorMessage="RequiredFieldValidator1" />
        txtPayslipMsg2 <asp:TextBox ID="txtPayslipMsg2" runat="server" />
        txtDayWorkWk <asp:TextBox ID="txtDayWorkWk" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtDayWorkWk" ErrorMessage="RequiredFieldValidator2" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtDayWorkWk" ValidationExpression="\d+(\.\d+)?" ErrorMessage="RegularExpressionValidator1" />
        txtRemark1 <asp:TextBox ID="txtRemark1" runat="server" />
        txtRemark2 <asp:TextBox ID="txtRemark2" runat="server" />
        <asp:CheckBox ID="chkChangeCPFFWLSDF" runat="server" Text="chkChangeCPFFWLSDF" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Panel ID="pnlPayRollConfirmChange" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Button ID="btnYesEpayRollChange" runat="server" Text="btnYesEpayRollChange" />
        <asp:Button ID="btnNoEPayRollChange" runat="server" Text="btnNoEPayRollChange" />
        <ajaxToolkit:ConfirmButtonExtender ID="ceEmpCalendar" runat="server" TargetControlID="btnNoEPayRollChange" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEpayRollConfirmChange" runat="server" TargetControlID="btnNoEPayRollChange" PopupControlID="pnlCodeSetup" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCodeSetup" runat="server" TargetControlID="btnNoEPayRollChange" PopupControlID="pnlCodeSetup" />
        <asp:Panel ID="pnlCodeSetup" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <div id="IFrameCodeSetup" runat="server"></div>
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        <asp:HiddenField ID="hfFakeOk" runat="server" />
        <asp:HiddenField ID="hfFakeClose" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnClose" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
</asp:Content>
