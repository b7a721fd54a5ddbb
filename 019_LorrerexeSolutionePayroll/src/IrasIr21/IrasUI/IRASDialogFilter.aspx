<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IRASDialogFilter.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Iras.IrasUI.IRASDialogFilter" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>IRASDialogFilter</title>
</head>
<body>
    <form id="form1" runat="server">
        ddlEmployeeFrom <cdd:ePayrollDropDown ID="ddlEmployeeFrom" runat="server" />
        ddlEmployeeTo <cdd:ePayrollDropDown ID="ddlEmployeeTo" runat="server" />
        <asp:CheckBox ID="chkBonusIn2010" runat="server" Text="chkBonusIn2010" />
        <asp:CheckBox ID="chkInlucdeCPFNextYear" runat="server" Text="chkInlucdeCPFNextYear" />
        <asp:CheckBox ID="chkInlucdeCPFCurrentYear" runat="server" Text="chkInlucdeCPFCurrentYear" />
        <asp:CheckBox ID="chkShowNRIC" runat="server" Text="chkShowNRIC" />
        <asp:CheckBox ID="chkNonPayItem" runat="server" Text="chkNonPayItem" />
        <asp:CheckBox ID="chkExclude21" runat="server" Text="chkExclude21" />
        ddlBatchIndi <asp:DropDownList ID="ddlBatchIndi" runat="server" ><asp:ListItem Value="O" /><asp:ListItem Value="A" /></asp:DropDownList>
        txtPrintDate <asp:TextBox ID="txtPrintDate" runat="server" />
        <asp:Label ID="lblIR8AoriginalCount" runat="server" />
        <asp:Label ID="lblIR8AAdjustmentOriginal" runat="server" />
        <asp:Label ID="lblIR8AAmendment" runat="server" />
        <asp:Label ID="lblIR21Count" runat="server" />
        <asp:Label ID="lblPayHistoryEmployeeCount" runat="server" />
        <asp:Label ID="lblZeroPayEmployeeCount" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnChangeOk" runat="server" Text="btnChangeOk" />
        <asp:Button ID="btnChangeCancel" runat="server" Text="btnChangeCancel" />
        <asp:UpdatePanel ID="updatepanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        hfIsGenEIrs <input type="text" id="hfIsGenEIrs" runat="server" />
        <input type="hidden" id="hfIsDarwinAPICalled" runat="server" />
        <asp:CheckBox ID="chkEIras" runat="server" Text="chkEIras" />
        <asp:Panel ID="pnlMainDialog" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <ajaxToolkit:TabContainer ID="tabDialog" runat="server">
            <ajaxToolkit:TabPanel ID="tabEmployee" runat="server" HeaderText="tabEmployee"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="tabDepartment" runat="server" HeaderText="tabDepartment"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="tabCostCentre" runat="server" HeaderText="tabCostCentre"><ContentTemplate></ContentTemplate></ajaxToolkit:TabPanel>
        </ajaxToolkit:TabContainer>
        <asp:RadioButton ID="rdoEmployee" runat="server" Text="rdoEmployee" OnCheckedChanged="rdoEmployee_CheckedChanged" AutoPostBack="true" />
        <asp:Label ID="lblEmployee" runat="server" />
        <asp:RadioButton ID="rdoCompany" runat="server" Text="rdoCompany" OnCheckedChanged="rdoCompany_CheckedChanged" AutoPostBack="true" />
        <asp:Label ID="lblCompany" runat="server" />
        <asp:Label ID="lblSortBy" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="EMP_NO">Employee No</asp:ListItem><asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem></asp:DropDownList>
        <asp:Panel ID="pnlFilter" runat="server" />
        <div id="fbonus" runat="server"></div>
        <asp:Label ID="lbl4CurrentYear" runat="server" />
        <asp:Label ID="lbl4NextYear" runat="server" />
        <table><tr id="contrinbutcpf1" runat="server"><td></td></tr></table>
        <asp:Label ID="lblIncludeCpfNextYear" runat="server" />
        <table><tr id="contrinbutcpf2" runat="server"><td></td></tr></table>
        <asp:Label ID="lblIncludeCpfCurrentYear" runat="server" />
        <div id="Fieldset1" runat="server"></div>
        <asp:CheckBox ID="chkIncRCB" runat="server" Text="chkIncRCB" />
        <asp:CheckBox ID="chkIncErCPFAcc" runat="server" Text="chkIncErCPFAcc" />
        <asp:Label ID="lbl4PayHisCurrentYear" runat="server" />
        <asp:Label ID="lbl4PayHisNextYear" runat="server" />
        <asp:CheckBox ID="chkPayHisBonusIn2010" runat="server" Text="chkPayHisBonusIn2010" />
        <div id="divFinalFieldset" runat="server"></div>
        <asp:Label ID="lblShowZeroSalary" runat="server" />
        <asp:CheckBox ID="chkShowZeroSalary" runat="server" Text="chkShowZeroSalary" />
        <asp:Label ID="lblToPrintIR8EHeading" runat="server" />
        <asp:CheckBox ID="chkToPrintIR8EHeading" runat="server" Text="chkToPrintIR8EHeading" />
        <asp:Label ID="lblPrintEmpNo" runat="server" />
        <asp:CheckBox ID="chkPrintEmpNo" runat="server" Text="chkPrintEmpNo" />
        <table><tr id="recalExcessVolEr" runat="server"><td></td></tr></table>
        <asp:Label ID="lblRecalculateExcessOfCpfer" runat="server" />
        <asp:CheckBox ID="chkRecalcuateExcessVol" runat="server" Text="chkRecalcuateExcessVol" />
        <asp:Label ID="lblPeriodSelection" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="lblDoNotRoundFund" runat="server" />
        <asp:CheckBox ID="chkDoNotRoundFund" runat="server" Text="chkDoNotRoundFund" />
        <asp:Label ID="lblShowRoundDown" runat="server" />
        <asp:CheckBox ID="chkShowRoundDown" runat="server" Text="chkShowRoundDown" />
        <asp:Label ID="lblExcludeIR21" runat="server" />
        <asp:Label ID="lblAESNRIC" runat="server" />
        <asp:CheckBox ID="chkAESNRIC" runat="server" Text="chkAESNRIC" />
        <table id="tblCpf" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblNameOfCPF" runat="server" />
        ddlNameofCpf <asp:DropDownList ID="ddlNameofCpf" runat="server" ><asp:ListItem Value="0" Text="CENTRAL PROVIDENT FUND" /></asp:DropDownList>
        <table id="tblBatchInd" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblBatchIndicator" runat="server" />
        <asp:Label ID="lblRevision" runat="server" />
        ddlRevision <asp:DropDownList ID="ddlRevision" runat="server" />
        <table id="tblPrintDate" runat="server"><tr><td></td></tr></table>
        <table id="tblTotalCount" runat="server"><tr><td></td></tr></table>
        <table id="tblTotalZeroPayCount" runat="server"><tr><td></td></tr></table>
        <asp:Panel ID="pnlApp8B" runat="server" />
        <asp:Label ID="lblPrintEmpNoA8B" runat="server" />
        <asp:CheckBox ID="chkPrintEmpNoA8B" runat="server" Text="chkPrintEmpNoA8B" />
        <asp:Label ID="lblPrintForm8E" runat="server" />
        <asp:CheckBox ID="chkPrintForm8E" runat="server" Text="chkPrintForm8E" />
        <asp:Label ID="lblRevisedCopy" runat="server" />
        <asp:CheckBox ID="chkPrintRevisedCopy" runat="server" Text="chkPrintRevisedCopy" />
        <asp:Label ID="lblOrderByName" runat="server" />
        <asp:CheckBox ID="chkOrderByName" runat="server" Text="chkOrderByName" />
        <div id="div1" runat="server"></div>
        <asp:GridView ID="gvDepartment" runat="server" DataKeyNames="DEPARTMENT_CODE" OnRowCreated="gvDepartment_RowCreated" OnPreRender="gvDepartment_PreRender">
            <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectedDepartment" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <div id="div2" runat="server"></div>
        <asp:GridView ID="gvCostCentre" runat="server" DataKeyNames="COST_CENTRE_CODE" OnRowCreated="gvCostCentre_RowCreated" OnPreRender="gvCostCentre_PreRender">
            <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectedCostCentre" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Button ID="btnDiagnostic" runat="server" Text="btnDiagnostic" />
        <asp:Button ID="btnPrint" runat="server" Text="btnPrint" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnEXCEL" runat="server" Text="btnEXCEL" />
        <asp:Button ID="btnGenerateEIras" runat="server" Text="btnGenerateEIras" />
        <asp:Button ID="btnPopupApiStatus" runat="server" Text="btnPopupApiStatus" />
        <asp:Button ID="btnPDFBYEMPNO" runat="server" Text="btnPDFBYEMPNO" />
        <asp:Button ID="btnGetTotalCount" runat="server" Text="btnGetTotalCount" OnClick="btnGetTotalCount_Click" />
        <asp:Label ID="Label21" runat="server" />
        <asp:Label ID="Label22" runat="server" />
        <asp:Label ID="Label23" runat="server" />
        <asp:Label ID="Label24" runat="server" />
        <asp:Label ID="Label25" runat="server" />
        <asp:GridView ID="gvApiStatus" runat="server" />
        <script>
            function GenerateEIras(e) { document.getElementById('hfIsGenEIrs').value = 'T'; document.getElementById('btnPDF').click(); document.getElementById('hfIsGenEIrs').value = ''; }
            function ConfirmSendAPI(e) { if (confirm('Generate E-IRAS and send it to the IRAS API?')) GenerateEIras(e); }
        </script>
    </form>
</body>
</html>
