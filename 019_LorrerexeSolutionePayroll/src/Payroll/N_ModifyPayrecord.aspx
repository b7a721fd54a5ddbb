<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ModifyPayrecord.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.N_ModifyPayrecord" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_ModifyPayrecord</title>
</head>
<body>
    <form id="form1" runat="server">
        txtallowexchange <asp:TextBox ID="txtallowexchange" runat="server" />
        txtAmt <asp:TextBox ID="txtAmt" runat="server" />
        <asp:ScriptManager ID="scriptmanager" runat="server" />
        <asp:UpdatePanel ID="updateModify" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfIsRecalculate" runat="server" />
        <input type="hidden" id="hfIsChangefund" runat="server" />
        <input type="hidden" id="hidden_input_autoId" runat="server" />
        <input type="hidden" id="hfRateRound" runat="server" />
        <asp:HiddenField ID="hfFieldValue" runat="server" />
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <asp:HiddenField ID="hfCycle" runat="server" />
        <asp:HiddenField ID="hfTrial" runat="server" />
        <asp:HiddenField ID="hfBatchCode" runat="server" />
        <asp:Button ID="btnAddNewRow" runat="server" Text="btnAddNewRow" OnClick="btnAddNewRow_Click" />
        <asp:Button ID="btnDeleteRow" runat="server" Text="btnDeleteRow" OnClick="btnDeleteRow_Click" />
        <asp:Button ID="btnLoadEmployee" runat="server" Text="btnLoadEmployee" OnClick="btnLoadEmployee_Click" />
        <asp:Button ID="btnChangeFund" runat="server" Text="btnChangeFund" OnClick="btnChangeFund_Click" />
        <input type="hidden" id="hfLocalCur" runat="server" />
        <input type="hidden" id="hfContractCur" runat="server" />
        <input type="hidden" id="hfCpfReference" runat="server" />
        <asp:HiddenField ID="hfFundCode1" runat="server" />
        <asp:HiddenField ID="hfFundCode2" runat="server" />
        <asp:HiddenField ID="hfHideWage" runat="server" />
        <asp:HiddenField ID="IsHasChangeFundCode" runat="server" />
        <asp:HiddenField ID="hfVolCpfEe" runat="server" />
        <asp:HiddenField ID="hfVolCpfEr" runat="server" />
        ddlProcessedEmpNo <asp:DropDownList ID="ddlProcessedEmpNo" runat="server" />
        <asp:HiddenField ID="hfIsLock" runat="server" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" OnCommand="Paginate" CommandArgument="first" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" OnCommand="Paginate" CommandArgument="prev" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnCommand="Paginate" CommandArgument="next" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" OnCommand="Paginate" CommandArgument="last" />
        txtsrno <asp:TextBox ID="txtsrno" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Label ID="lblTotalRecordCount" runat="server" />
        <asp:Button ID="btnReCalculate" runat="server" Text="btnReCalculate" OnClick="btnReCalculate_Click" />
        <asp:Button ID="btnProRate" runat="server" Text="btnProRate" OnClick="btnProRate_Click" />
        <asp:Button ID="btnTrialConvert" runat="server" Text="btnTrialConvert" OnClick="btnTrialConvert_Click" />
        <asp:Button ID="btnBank" runat="server" Text="btnBank" OnClick="btnBank_Click" />
        <asp:Button ID="btnGenerateCalcText" runat="server" Text="btnGenerateCalcText" OnClick="btnGenerateCalcText_Click" />
        <asp:Button ID="btnPopupMessage" runat="server" Text="btnPopupMessage" />
        ddlEmpNo <cdd:ePayrollDropDown ID="ddlEmpNo" runat="server" />
        txtName <asp:TextBox ID="txtName" runat="server" />
        <asp:Button ID="btnEmpPopupSearch" runat="server" Text="btnEmpPopupSearch" />
        txtDepartment <asp:TextBox ID="txtDepartment" runat="server" />
        txtHireDate <asp:TextBox ID="txtHireDate" runat="server" />
        <asp:Label ID="lblFundLevy" runat="server" />
        txtAge <asp:TextBox ID="txtAge" runat="server" />
        txtFundLevy <asp:TextBox ID="txtFundLevy" runat="server" />
        txtTerminationDate <asp:TextBox ID="txtTerminationDate" runat="server" />
        txtPaid <asp:TextBox ID="txtPaid" runat="server" />
        txtLastPaymentDate <asp:TextBox ID="txtLastPaymentDate" runat="server" />
        txtBasicSalary <asp:TextBox ID="txtBasicSalary" runat="server" />
        txtDailyRate <asp:TextBox ID="txtDailyRate" runat="server" />
        txtHourlyRate <asp:TextBox ID="txtHourlyRate" runat="server" />
        txtPaygroup <asp:TextBox ID="txtPaygroup" runat="server" />
        txtType <asp:TextBox ID="txtType" runat="server" />
        ddlPeriod1 <asp:DropDownList ID="ddlPeriod1" runat="server" OnSelectedIndexChanged="ddlPeriod1_SelectedIndexChanged" AutoPostBack="true" />
        txtPeriod2 <asp:TextBox ID="txtPeriod2" runat="server" />
        txtCycleRun <asp:TextBox ID="txtCycleRun" runat="server" />
        ddlTrialMode <asp:DropDownList ID="ddlTrialMode" runat="server" OnSelectedIndexChanged="ddlTrialMode_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>F</asp:ListItem><asp:ListItem>T</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkIsAdjustBasic" runat="server" Text="chkIsAdjustBasic" />
        <asp:CheckBox ID="chkAdjustIncome" runat="server" Text="chkAdjustIncome" />
        ddlEmpNoMy <cdd:ePayrollDropDown ID="ddlEmpNoMy" runat="server" />
        txtNameMy <asp:TextBox ID="txtNameMy" runat="server" />
        <asp:Button ID="btnEmpPopupSearchMy" runat="server" Text="btnEmpPopupSearchMy" />
        txtEPFClass <asp:TextBox ID="txtEPFClass" runat="server" />
        txtDepartmentMy <asp:TextBox ID="txtDepartmentMy" runat="server" />
        txtHireDateMy <asp:TextBox ID="txtHireDateMy" runat="server" />
        txtSOCSOClass <asp:TextBox ID="txtSOCSOClass" runat="server" />
        txtAgeMy <asp:TextBox ID="txtAgeMy" runat="server" />
        txtDpChild <asp:TextBox ID="txtDpChild" runat="server" />
        txtTerminationDateMy <asp:TextBox ID="txtTerminationDateMy" runat="server" />
        txtEISClass <asp:TextBox ID="txtEISClass" runat="server" />
        txtPaidMy <asp:TextBox ID="txtPaidMy" runat="server" />
        txtLastPaymentDateMy <asp:TextBox ID="txtLastPaymentDateMy" runat="server" />
        txtTaxCategory <asp:TextBox ID="txtTaxCategory" runat="server" />
        txtBasicSalaryMy <asp:TextBox ID="txtBasicSalaryMy" runat="server" />
        txtDailyRateMy <asp:TextBox ID="txtDailyRateMy" runat="server" />
        txtHourlyRateMy <asp:TextBox ID="txtHourlyRateMy" runat="server" />
        txtPaygroupMy <asp:TextBox ID="txtPaygroupMy" runat="server" />
        txtTypeMy <asp:TextBox ID="txtTypeMy" runat="server" />
        ddlPeriod1My <asp:DropDownList ID="ddlPeriod1My" runat="server" OnSelectedIndexChanged="ddlPeriod1My_SelectedIndexChanged" AutoPostBack="true" />
        txtPeriod2My <asp:TextBox ID="txtPeriod2My" runat="server" />
        txtCycleRunMy <asp:TextBox ID="txtCycleRunMy" runat="server" />
        ddlTrialModeMy <asp:DropDownList ID="ddlTrialModeMy" runat="server" OnSelectedIndexChanged="ddlTrialModeMy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>F</asp:ListItem><asp:ListItem>T</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="chkIsAdjustBasicMy" runat="server" Text="chkIsAdjustBasicMy" />
        <div id="divLeaveOTShiftRestDay" runat="server"></div>
        txtTotalNplAbsent <asp:TextBox ID="txtTotalNplAbsent" runat="server" />
        <asp:Button ID="btnPopupNPLAbsent" runat="server" Text="btnPopupNPLAbsent" />
        txtTotalOverTime <asp:TextBox ID="txtTotalOverTime" runat="server" />
        <asp:Button ID="btnPopupOverTime" runat="server" Text="btnPopupOverTime" />
        txtTotalRestDay <asp:TextBox ID="txtTotalRestDay" runat="server" />
        <asp:Button ID="btnPopupTotalRestDay" runat="server" Text="btnPopupTotalRestDay" />
        txtTotalShift <asp:TextBox ID="txtTotalShift" runat="server" />
        <asp:Button ID="btnPopupTotalShift" runat="server" Text="btnPopupTotalShift" />
        <div id="divMultiCurrWithTaxLine" runat="server"></div>
        <asp:Label ID="lblSocoMulti" runat="server" />
        <asp:Label ID="lblCpfTypeMulti" runat="server" />
        <asp:Label ID="lblTaxLineMulti" runat="server" />
        <div id="divMultiCurrencyAdHocHeader" runat="server"></div>
        <div id="divSingleCurWithTaxLine" runat="server"></div>
        <asp:Label ID="lblEis" runat="server" />
        <asp:Label ID="lblIsSocso" runat="server" />
        <asp:Label ID="lblCpfType" runat="server" />
        <asp:Label ID="lblIsTax" runat="server" />
        <table><tr><td id="tdAmount" runat="server"></td></tr></table>
        <div id="divSingleCurrencyAdHocHeader" runat="server"></div>
        <table><tr><td id="tdAmount2" runat="server"></td></tr></table>
        <asp:GridView ID="gvAdhocAllowance" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,NO,PAYCODE,AMT_EE,IS_PRORATE,IS_FORMULA">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" /> <asp:HiddenField ID="hfGvRowState" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("PAYCODE") %>' /> <asp:Button ID="btnPopupAllowance" runat="server" Text="btnPopupAllowance" /> <asp:HiddenField ID="hfIsDeduction" runat="server" Value='<%# Eval("IS_DEDUCTION") %>' /> <asp:TextBox ID="txtDescription" runat="server" Text='<%# Eval("ALLOW_DESC") %>' /> <asp:Button ID="btnUemsPopup" runat="server" Text="btnUemsPopup" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblSocso" runat="server" Text='<%# Eval("IS_SOCSO") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblEis" runat="server" Text='<%# Eval("IS_EIS") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblCPF" runat="server" Text='<%# Eval("IS_FUND") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblTax" runat="server" Text='<%# Eval("IS_TAX") %>' ToolTip='<%# Eval("TAX_DESC") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtTransactCur" runat="server" Text='<%# Eval("SCURR_CODE") %>' /> <asp:Button ID="btnTransactCur" runat="server" Text="btnTransactCur" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtallowexchange" runat="server" Text='<%# Eval("EXCHANGE_RATE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSplitAmt" runat="server" Checked='<%# Eval("SPLIT_AMT").ToString() == "T" %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFrequency" runat="server" Text='<%# Eval("FREQUENCY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtContractAmt" runat="server" Text='<%# Eval("FAMOUNT_EE") %>' /> <asp:TextBox ID="txtLocalAmount" runat="server" Text='<%# Eval("AMT_EE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtallowamount" runat="server" Text='<%# Eval("AMT_EE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <div id="Span6" runat="server"></div>
        <asp:Panel ID="pnlSingaporeWages" runat="server" />
        <div id="divIndonsiaJKN" runat="server"></div>
        txtJknEmployee <asp:TextBox ID="txtJknEmployee" runat="server" />
        txtJknEmployer <asp:TextBox ID="txtJknEmployer" runat="server" />
        txtPensionEe <asp:TextBox ID="txtPensionEe" runat="server" />
        txtPensionEr <asp:TextBox ID="txtPensionEr" runat="server" />
        <div id="divCpfWagesForLocalCurrency" runat="server"></div>
        <div id="local_contribution" runat="server"></div>
        txtCPFWage1 <asp:TextBox ID="txtCPFWage1" runat="server" />
        txtCPFEmployee1 <asp:TextBox ID="txtCPFEmployee1" runat="server" />
        txtCPFEmployer1 <asp:TextBox ID="txtCPFEmployer1" runat="server" />
        <asp:Label ID="lblMsoSummary1" runat="server" />
        txtSDFSummary1 <asp:TextBox ID="txtSDFSummary1" runat="server" />
        txtFWLSummary1 <asp:TextBox ID="txtFWLSummary1" runat="server" />
        txtMSOSummary1 <asp:TextBox ID="txtMSOSummary1" runat="server" />
        <div id="contract_totalWages" runat="server"></div>
        <input type="button" id="btnPopupVol" runat="server" value="btnPopupVol" />
        <asp:Label ID="lblCPFWage3" runat="server" />
        txtCPFWage <asp:TextBox ID="txtCPFWage" runat="server" />
        <asp:Label ID="lblCPFEmployee2" runat="server" />
        txtCPFEmployee2 <asp:TextBox ID="txtCPFEmployee2" runat="server" />
        <asp:Label ID="lblCPFEmployer2" runat="server" />
        txtCPFEmployer2 <asp:TextBox ID="txtCPFEmployer2" runat="server" />
        <asp:Label ID="lblSDF2" runat="server" />
        <asp:Label ID="lblFWL" runat="server" />
        <asp:Label ID="lblMso" runat="server" />
        txtSDF2 <asp:TextBox ID="txtSDF2" runat="server" />
        txtFWL2 <asp:TextBox ID="txtFWL2" runat="server" />
        txtMSO2 <asp:TextBox ID="txtMSO2" runat="server" />
        <div id="contract_contribution" runat="server"></div>
        txtTotalAllowance <asp:TextBox ID="txtTotalAllowance" runat="server" />
        txtTotalDeduction <asp:TextBox ID="txtTotalDeduction" runat="server" />
        txtJKK <asp:TextBox ID="txtJKK" runat="server" />
        txtJKM <asp:TextBox ID="txtJKM" runat="server" />
        <asp:Label ID="tdContractCurrency" runat="server" />
        txtContractCurrency <asp:TextBox ID="txtContractCurrency" runat="server" />
        txtGrossWage <asp:TextBox ID="txtGrossWage" runat="server" />
        txtNettWage <asp:TextBox ID="txtNettWage" runat="server" />
        <asp:Panel ID="pnlMalaysiaWages" runat="server" />
        <div id="id_EisContribution" runat="server"></div>
        txtEisWages <asp:TextBox ID="txtEisWages" runat="server" />
        txtEisEE <asp:TextBox ID="txtEisEE" runat="server" />
        txtEisEr <asp:TextBox ID="txtEisEr" runat="server" />
        <div id="id_SocsoContribution" runat="server"></div>
        txtSocsoWages <asp:TextBox ID="txtSocsoWages" runat="server" />
        txtSocsoEE <asp:TextBox ID="txtSocsoEE" runat="server" />
        txtSocsoER <asp:TextBox ID="txtSocsoER" runat="server" />
        <div id="id_HrdEpfVolContribution" runat="server"></div>
        txtHRD <asp:TextBox ID="txtHRD" runat="server" />
        txtMyVolEE <asp:TextBox ID="txtMyVolEE" runat="server" />
        txtMyVolER <asp:TextBox ID="txtMyVolER" runat="server" />
        <div id="id_EpfContribution" runat="server"></div>
        txtEPFWages <asp:TextBox ID="txtEPFWages" runat="server" />
        txtEPfEe <asp:TextBox ID="txtEPfEe" runat="server" />
        txtEpfEr <asp:TextBox ID="txtEpfEr" runat="server" />
        <div id="Id_MyTotalWages" runat="server"></div>
        txtMyTotalAllow <asp:TextBox ID="txtMyTotalAllow" runat="server" />
        txtMyTotalDeduct <asp:TextBox ID="txtMyTotalDeduct" runat="server" />
        txtMyGrossWage <asp:TextBox ID="txtMyGrossWage" runat="server" />
        txtMyNetWages <asp:TextBox ID="txtMyNetWages" runat="server" />
        txtTotalTaxableWage <asp:TextBox ID="txtTotalTaxableWage" runat="server" />
        txtTaxableWageY1 <asp:TextBox ID="txtTaxableWageY1" runat="server" />
        txtTaxableWageYT <asp:TextBox ID="txtTaxableWageYT" runat="server" />
        <asp:Panel ID="pnlMalaysiaWagesMultiCurrency" runat="server" />
        <div id="legendForeignEpfSocso" runat="server"></div>
        txtForeignEpfEr <asp:TextBox ID="txtForeignEpfEr" runat="server" />
        txtForeignEpfEe <asp:TextBox ID="txtForeignEpfEe" runat="server" />
        txtForeignVolEr <asp:TextBox ID="txtForeignVolEr" runat="server" />
        txtForeignVolEe <asp:TextBox ID="txtForeignVolEe" runat="server" />
        txtForeignSocsoEr <asp:TextBox ID="txtForeignSocsoEr" runat="server" />
        txtForeignSocEe <asp:TextBox ID="txtForeignSocEe" runat="server" />
        txtForeignnEisEr <asp:TextBox ID="txtForeignnEisEr" runat="server" />
        txtForeignEisEe <asp:TextBox ID="txtForeignEisEe" runat="server" />
        txtForeignHrd <asp:TextBox ID="txtForeignHrd" runat="server" />
        <div id="legendLocalEpfSocso" runat="server"></div>
        txtLocalEpfEr <asp:TextBox ID="txtLocalEpfEr" runat="server" />
        txtLocalEpfEe <asp:TextBox ID="txtLocalEpfEe" runat="server" />
        txtLocalVolEr <asp:TextBox ID="txtLocalVolEr" runat="server" />
        txtLocalVolEe <asp:TextBox ID="txtLocalVolEe" runat="server" />
        txtLocalSoscoEr <asp:TextBox ID="txtLocalSoscoEr" runat="server" />
        txtLocalSoscoEe <asp:TextBox ID="txtLocalSoscoEe" runat="server" />
        txtLocalEisEr <asp:TextBox ID="txtLocalEisEr" runat="server" />
        txtLocalEisEe <asp:TextBox ID="txtLocalEisEe" runat="server" />
        txtLocalHrd <asp:TextBox ID="txtLocalHrd" runat="server" />
        <div id="legendLocalTotalWages" runat="server"></div>
        txtMultiMyTotalAllowance <asp:TextBox ID="txtMultiMyTotalAllowance" runat="server" />
        txtMultiMyTotalDeduction <asp:TextBox ID="txtMultiMyTotalDeduction" runat="server" />
        txtMultiMyEpfWage <asp:TextBox ID="txtMultiMyEpfWage" runat="server" />
        txtMultiMySocsoWage <asp:TextBox ID="txtMultiMySocsoWage" runat="server" />
        txtMultiMyEisWage <asp:TextBox ID="txtMultiMyEisWage" runat="server" />
        txtMultiMyTotalTaxableWage <asp:TextBox ID="txtMultiMyTotalTaxableWage" runat="server" />
        txtMultiMyTaxableWageY1 <asp:TextBox ID="txtMultiMyTaxableWageY1" runat="server" />
        txtMultiMyTaxalbeWageYT <asp:TextBox ID="txtMultiMyTaxalbeWageYT" runat="server" />
        <div id="legendForeignTotalWages" runat="server"></div>
        txtMultiMyGrossWage <asp:TextBox ID="txtMultiMyGrossWage" runat="server" />
        txtMultiMyNettWage <asp:TextBox ID="txtMultiMyNettWage" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="Label13" runat="server" />
        <asp:GridView ID="gvNplAbsent" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,NO,PAYCODE,TRANSTYPE">
            <Columns>
                <asp:BoundField DataField="PAYCODE" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFrequency" runat="server" Text='<%# Eval("FREQUENCY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblTotalNpl" runat="server" Text='<%# Eval("AMT_EE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label14" runat="server" />
        <asp:Label ID="Label15" runat="server" />
        <asp:Label ID="Label16" runat="server" />
        <asp:GridView ID="gvOverTime" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,NO,OT_TYPE,DESCR,PAYCODE,TRANSTYPE">
            <Columns>
                <asp:BoundField DataField="PAYCODE" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFrequency" runat="server" Text='<%# Eval("FREQUENCY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblTotalOT" runat="server" Text='<%# Eval("AMT_EE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="Label17" runat="server" />
        <asp:Label ID="Label18" runat="server" />
        <asp:Label ID="Label19" runat="server" />
        <asp:Label ID="Label20" runat="server" />
        <asp:GridView ID="gvRestDay" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,NO,PAYCODE,TRANSTYPE">
            <Columns>
                <asp:BoundField DataField="PAYCODE" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFrequency" runat="server" Text='<%# Eval("FREQUENCY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblTotalRd" runat="server" Text='<%# Eval("AMT_EE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="Label21" runat="server" />
        <asp:Label ID="Label22" runat="server" />
        <asp:Label ID="Label23" runat="server" />
        <asp:Label ID="Label24" runat="server" />
        <asp:GridView ID="gvShift" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,NO,PAYCODE,TRANSTYPE">
            <Columns>
                <asp:BoundField DataField="PAYCODE" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblRate" runat="server" Text='<%# Eval("RATE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFrequency" runat="server" Text='<%# Eval("FREQUENCY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblTotalSF" runat="server" Text='<%# Eval("AMT_EE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        txtRecalCpfWage <asp:TextBox ID="txtRecalCpfWage" runat="server" />
        txtRecalCPFEE <asp:TextBox ID="txtRecalCPFEE" runat="server" />
        txtRecalCPFER <asp:TextBox ID="txtRecalCPFER" runat="server" />
        txtRecalCpfOW <asp:TextBox ID="txtRecalCpfOW" runat="server" />
        txtRecalCpfAW <asp:TextBox ID="txtRecalCpfAW" runat="server" />
        <asp:Label ID="lblRecalMso" runat="server" />
        txtRecalSDF <asp:TextBox ID="txtRecalSDF" runat="server" />
        txtRecalFWL <asp:TextBox ID="txtRecalFWL" runat="server" />
        txtRecalMSO <asp:TextBox ID="txtRecalMSO" runat="server" />
        txtChangeEisWage <asp:TextBox ID="txtChangeEisWage" runat="server" />
        txtChangeSocsoWage <asp:TextBox ID="txtChangeSocsoWage" runat="server" />
        txtChangeHrd <asp:TextBox ID="txtChangeHrd" runat="server" />
        txtChangeEpfWage <asp:TextBox ID="txtChangeEpfWage" runat="server" />
        txtChangeEisEE <asp:TextBox ID="txtChangeEisEE" runat="server" />
        txtChangeSocsoEE <asp:TextBox ID="txtChangeSocsoEE" runat="server" />
        txtChangeVolEE <asp:TextBox ID="txtChangeVolEE" runat="server" />
        txtChangeEpfEE <asp:TextBox ID="txtChangeEpfEE" runat="server" />
        txtChangeEisER <asp:TextBox ID="txtChangeEisER" runat="server" />
        txtChangeSocSoER <asp:TextBox ID="txtChangeSocSoER" runat="server" />
        txtChangeVolER <asp:TextBox ID="txtChangeVolER" runat="server" />
        txtChangeEpfEr <asp:TextBox ID="txtChangeEpfEr" runat="server" />
        txtIndoRecalJKNEE <asp:TextBox ID="txtIndoRecalJKNEE" runat="server" />
        txtIndoRecalJNKER <asp:TextBox ID="txtIndoRecalJNKER" runat="server" />
        txtIndoRecalJPEE <asp:TextBox ID="txtIndoRecalJPEE" runat="server" />
        txtIndoRecalJPER <asp:TextBox ID="txtIndoRecalJPER" runat="server" />
        txtIndoRecalCpfWage <asp:TextBox ID="txtIndoRecalCpfWage" runat="server" />
        txtIndoRecalEE <asp:TextBox ID="txtIndoRecalEE" runat="server" />
        txtIndoRecalER <asp:TextBox ID="txtIndoRecalER" runat="server" />
        txtIndoRecalJst <asp:TextBox ID="txtIndoRecalJst" runat="server" />
        txtIndoRecalFunction <asp:TextBox ID="txtIndoRecalFunction" runat="server" />
        <asp:CheckBox ID="chkComputeInco" runat="server" Text="chkComputeInco" />
        <input type="hidden" id="hfCpfID" runat="server" />
        <input type="hidden" id="hfSdfId" runat="server" />
        <input type="hidden" id="hfFwlId" runat="server" />
        <input type="hidden" id="hfNetWage" runat="server" />
        <input type="hidden" id="hfTotalCPF" runat="server" />
        <input type="hidden" id="hfRecalCpfEEId" runat="server" />
        <input type="hidden" id="hfRecalCpfErId" runat="server" />
        <input type="hidden" id="hfRecalSdfId" runat="server" />
        <input type="hidden" id="hfRecalFwlId" runat="server" />
        <input type="hidden" id="hfRecalMsoID" runat="server" />
        <input type="hidden" id="hfEpfID" runat="server" />
        <input type="hidden" id="hfHrdID" runat="server" />
        <input type="hidden" id="hfSocsoID" runat="server" />
        <input type="hidden" id="hfVolID" runat="server" />
        <input type="hidden" id="hfMsoID" runat="server" />
        <input type="hidden" id="hfEisID" runat="server" />
        <input type="hidden" id="hfRecalEpfEEId" runat="server" />
        <input type="hidden" id="hfRecalEpfERId" runat="server" />
        <input type="hidden" id="hfRecalEpfVolEEId" runat="server" />
        <input type="hidden" id="hfRecalEpfVolERId" runat="server" />
        <input type="hidden" id="hfRecalSocEpfEEId" runat="server" />
        <input type="hidden" id="hfRecalSocEpfERId" runat="server" />
        <input type="hidden" id="hfRecalHRDId" runat="server" />
        <input type="hidden" id="hfOTRounding" runat="server" />
        <input type="hidden" id="hfRDRounding" runat="server" />
        <input type="hidden" id="hfRoundingRate" runat="server" />
        <input type="hidden" id="hfRecalEisErId" runat="server" />
        <input type="hidden" id="hfRecalEisEeId" runat="server" />
        <input type="hidden" id="hfGrpRound" runat="server" />
        <input type="hidden" id="hfJknID" runat="server" />
        <input type="hidden" id="hfJpID" runat="server" />
        <input type="hidden" id="hfRecalJknEeId" runat="server" />
        <input type="hidden" id="hfRecalJknErId" runat="server" />
        <input type="hidden" id="hfRecalJpEeId" runat="server" />
        <input type="hidden" id="hfRecalJpErId" runat="server" />
        <input type="hidden" id="hfEmpNo" runat="server" />
        <asp:RadioButton ID="rdoRemoveOnly" runat="server" Text="rdoRemoveOnly" />
        <asp:RadioButton ID="rdoRemoveAndSave" runat="server" Text="rdoRemoveAndSave" />
        <iframe id="IFrameEmpSearch" runat="server"></iframe>
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:GridView ID="gvCodeSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="CODE">
            <Columns>
                <asp:BoundField DataField="CATEGORY" />
                <asp:BoundField DataField="CODE" />
                <asp:BoundField DataField="DESC_CODE" />
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnClearByEmpNo" runat="server" Text="btnClearByEmpNo" OnClick="btnClearByEmpNo_Click" />
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <div id="divGrid" runat="server"></div>
        <asp:GridView ID="gvIncorrect" runat="server" AutoGenerateColumns="false" DataKeyNames="EMP_NO,PERIOD,CYCLE,NOPAY" OnRowCreated="gvIncorrect_RowCreated" OnPreRender="gvIncorrect_PreRender">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="EMP_NO" />
                <asp:BoundField DataField="EMP_NAME" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblHiredDate" runat="server" Text='<%# Eval("HIRED_DATE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblLastPaymentDate" runat="server" Text='<%# Eval("LAST_PAYMENT_DATE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="lblCodeTax" runat="server" />
        <asp:Label ID="lblCodeCPF" runat="server" />
        <asp:Label ID="lblCodeOT" runat="server" />
        <asp:Label ID="lblCodeNPL" runat="server" />
        <asp:Label ID="lblCodeGRP" runat="server" />
        <asp:Label ID="Label25" runat="server" />
        <asp:Label ID="Label26" runat="server" />
        <asp:Label ID="Label41" runat="server" />
        <asp:Label ID="Label33" runat="server" />
        <asp:Label ID="Label34" runat="server" />
        <asp:Label ID="Label28" runat="server" />
        <asp:Label ID="Label27" runat="server" />
        <asp:Label ID="Label35" runat="server" />
        <asp:Label ID="Label36" runat="server" />
        <asp:Label ID="Label37" runat="server" />
        <asp:Label ID="Label38" runat="server" />
        <asp:Label ID="Label32" runat="server" />
        <asp:Label ID="Label39" runat="server" />
        <asp:Label ID="Label29" runat="server" />
        <asp:Label ID="Label40" runat="server" />
        <asp:Label ID="Label31" runat="server" />
        <asp:Label ID="Label30" runat="server" />
        <asp:GridView ID="gvAllowDeducPopup" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,IS_ACTIVE,IS_DEDUCTION">
            <Columns>
                <asp:BoundField DataField="ID" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblAllowCode" runat="server" Text='<%# Eval("ALLOW_CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="DESC" />
                <asp:BoundField DataField="IS_DEDUCTION" />
                <asp:BoundField DataField="IS_OT" />
                <asp:BoundField DataField="IS_RD" />
                <asp:BoundField DataField="IS_NPL" />
                <asp:BoundField DataField="IS_GRP" />
                <asp:BoundField DataField="IS_PRORATE" />
                <asp:BoundField DataField="IS_TAX" />
                <asp:BoundField DataField="IS_FUND" />
            </Columns>
        </asp:GridView>
        <asp:GridView ID="gvAllowDeducPopupMY" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,IS_ACTIVE,IS_DEDUCTION">
            <Columns>
                <asp:BoundField DataField="ID" />
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblAllowCode" runat="server" Text='<%# Eval("ALLOW_CODE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="DESC" />
                <asp:BoundField DataField="IS_DEDUCTION" />
                <asp:BoundField DataField="IS_EIS" />
                <asp:BoundField DataField="IS_SOCSO" />
                <asp:BoundField DataField="IS_VOL" />
                <asp:BoundField DataField="IS_PCB" />
                <asp:BoundField DataField="IS_PCB_FREQ" />
                <asp:BoundField DataField="IS_ADDEPF" />
                <asp:BoundField DataField="IS_BONUS" />
                <asp:BoundField DataField="IS_HRD" />
                <asp:BoundField DataField="IS_ZAKAT" />
                <asp:BoundField DataField="IS_OT" />
                <asp:BoundField DataField="IS_RD" />
                <asp:BoundField DataField="IS_GRP" />
                <asp:BoundField DataField="IS_NPL" />
                <asp:BoundField DataField="IS_PRORATE" />
                <asp:BoundField DataField="IS_TAX" />
                <asp:BoundField DataField="IS_EPF" />
            </Columns>
        </asp:GridView>
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        txtMessage1 <asp:TextBox ID="txtMessage1" runat="server" />
        txtMessage2 <asp:TextBox ID="txtMessage2" runat="server" />
        <asp:Button ID="btnSaveRemark" runat="server" Text="btnSaveRemark" OnClick="btnSaveRemark_Click" />
        txtcpfEe <asp:TextBox ID="txtcpfEe" runat="server" />
        txtcpfEr <asp:TextBox ID="txtcpfEr" runat="server" />
        txtvolcpfee <asp:TextBox ID="txtvolcpfee" runat="server" />
        txtvolcpfer <asp:TextBox ID="txtvolcpfer" runat="server" />
        <asp:Button ID="btnAdjustVol" runat="server" Text="btnAdjustVol" OnClick="btnAdjustVol_Click" />
        txtUemsRemark <asp:TextBox ID="txtUemsRemark" runat="server" />
        <asp:Button ID="btnUemsRemark" runat="server" Text="btnUemsRemark" OnClick="btnUemsRemark_Click" />
    </form>
</body>
</html>
