<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="paydetailspecial.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Payroll.paydetailspecial" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>paydetailspecial</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblAllowForeign" runat="server" />
        txtCode <asp:TextBox ID="txtCode" runat="server" />
        txtFrequency <asp:TextBox ID="txtFrequency" runat="server" />
        txtRate <asp:TextBox ID="txtRate" runat="server" />
        txtAllowAmount <asp:TextBox ID="txtAllowAmount" runat="server" />
        textboxforeign <asp:TextBox ID="textboxforeign" runat="server" />
        txtAllowance_Hidden <asp:TextBox ID="txtAllowance_Hidden" runat="server" />
        <asp:CheckBox ID="chkSplitAmt" runat="server" Text="chkSplitAmt" />
        <asp:GridView ID="gvSelected" runat="server" />
        <asp:ScriptManager ID="smPaydetail" runat="server" />
        <asp:UpdatePanel ID="upMainPanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlHeaders" runat="server" />
        <asp:Label ID="lblEmployee1" runat="server" />
        txtEmployee1 <asp:TextBox ID="txtEmployee1" runat="server" />
        <asp:Label ID="lblEmployeeName" runat="server" />
        txtName <input type="text" id="txtName" runat="server" />
        <asp:Label ID="lblPeriod1" runat="server" />
        ddlPeriod1 <asp:DropDownList ID="ddlPeriod1" runat="server" OnSelectedIndexChanged="ddlPeriod1_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblTrialMode" runat="server" />
        ddlTrialMode <asp:DropDownList ID="ddlTrialMode" runat="server" OnSelectedIndexChanged="ddlTrialMode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPayGroup2" runat="server" />
        txtPaygroup <asp:TextBox ID="txtPaygroup" runat="server" />
        <asp:Label ID="lblPaid" runat="server" />
        txtPaid <asp:TextBox ID="txtPaid" runat="server" />
        <asp:Label ID="lblPeriod2" runat="server" />
        txtPeriod2 <asp:TextBox ID="txtPeriod2" runat="server" />
        <asp:Label ID="lblFundLevy" runat="server" />
        txtFundLevy <asp:TextBox ID="txtFundLevy" runat="server" />
        <asp:Label ID="lblCycleRun" runat="server" />
        txtCycleRun <asp:TextBox ID="txtCycleRun" runat="server" />
        <asp:Label ID="lblAge" runat="server" />
        txtAge <asp:TextBox ID="txtAge" runat="server" />
        txtBatch <asp:TextBox ID="txtBatch" runat="server" />
        txtHireDate <asp:TextBox ID="txtHireDate" runat="server" />
        <asp:Label ID="lblType" runat="server" />
        txtType <asp:TextBox ID="txtType" runat="server" />
        <asp:Label ID="lblDailyRate" runat="server" />
        txtDailyRate <asp:TextBox ID="txtDailyRate" runat="server" />
        <asp:Label ID="lblHourlyRate" runat="server" />
        txtHourlyRate <asp:TextBox ID="txtHourlyRate" runat="server" />
        <asp:Label ID="lblDeptCode" runat="server" />
        txtDepartment <asp:TextBox ID="txtDepartment" runat="server" />
        <asp:Label ID="lblTerminationDate" runat="server" />
        txtTerminationDate <asp:TextBox ID="txtTerminationDate" runat="server" />
        <asp:Label ID="lblLastPaymentDate" runat="server" />
        txtLastPaymentDate <asp:TextBox ID="txtLastPaymentDate" runat="server" />
        <asp:Panel ID="pnlNPLMain" runat="server" />
        <asp:Label ID="lblNPL" runat="server" />
        <asp:Label ID="lblAbsent" runat="server" />
        txtTotalNPLABS <asp:TextBox ID="txtTotalNPLABS" runat="server" />
        <asp:Button ID="btnNPLABS" runat="server" Text="btnNPLABS" />
        <asp:Panel ID="pnlNPL" runat="server" />
        <asp:Panel ID="pnlNPLHeader" runat="server" />
        <asp:GridView ID="gridviewnpl" runat="server" />
        <asp:Panel ID="pnlNPLFooter" runat="server" />
        <asp:Button ID="btnCancelNPL" runat="server" Text="btnCancelNPL" OnClick="btnCancelNPL_Click" />
        <asp:Button ID="btnSaveNPL" runat="server" Text="btnSaveNPL" OnClick="btnSaveNPL_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeNPLABS" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlOvertimeMain" />
        <a id="NA1" runat="server">NA1</a>
        <asp:Panel ID="pnlOvertimeMain" runat="server" />
        <asp:Label ID="lblTotalOT1" runat="server" />
        txtTotalOT1 <asp:TextBox ID="txtTotalOT1" runat="server" />
        <asp:Button ID="btnOvertime" runat="server" Text="btnOvertime" />
        <asp:Panel ID="pnlOvertime" runat="server" />
        <asp:Label ID="lblOTCalcX" runat="server" />
        <asp:Panel ID="pnlOTHeader" runat="server" />
        <asp:GridView ID="gridviewovertime" runat="server" OnRowEditing="gridviewovertime_RowEditing" OnRowCommand="gridviewovertime_RowCommand" OnRowDataBound="gridviewovertime_RowDataBound" />
        <asp:Panel ID="pnlovertimefooter" runat="server" />
        <asp:Label ID="lblTotalOTFooter" runat="server" />
        <asp:Label ID="lblTotalOT" runat="server" />
        <asp:Button ID="btnCancelOT" runat="server" Text="btnCancelOT" OnClick="btnCancelOT_Click" />
        <asp:Button ID="btnSaveOT" runat="server" Text="btnSaveOT" OnClick="btnSaveOT_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpeOT" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlRestdayMain" />
        <a id="O1" runat="server">O1</a>
        <a id="O2" runat="server">O2</a>
        <table><tr><td id="celRestday" runat="server"></td></tr></table>
        <asp:Panel ID="pnlRestdayMain" runat="server" />
        <asp:Label ID="lblTotalRestday1" runat="server" />
        txtTotalRestday1 <asp:TextBox ID="txtTotalRestday1" runat="server" />
        <asp:Button ID="btnRestday" runat="server" Text="btnRestday" />
        <asp:Panel ID="pnlRestday" runat="server" />
        <asp:Label ID="lblRestdayCalculation" runat="server" />
        <asp:Panel ID="pnlRestdayHdr" runat="server" />
        <asp:GridView ID="gridviewrestday" runat="server" />
        <asp:Panel ID="pnlRestdayFtr" runat="server" />
        <asp:Label ID="lblTotalRestdayFooter" runat="server" />
        txtRestdayTotal <asp:TextBox ID="txtRestdayTotal" runat="server" />
        <asp:Button ID="btnRestdayCancel" runat="server" Text="btnRestdayCancel" />
        <asp:Button ID="btnRestdayOK" runat="server" Text="btnRestdayOK" />
        <ajaxToolkit:ModalPopupExtender ID="mpRestday" runat="server" TargetControlID="btnRestdayOK" PopupControlID="pnlShiftMain" />
        <a id="dmyRestdayOK" runat="server">dmyRestdayOK</a>
        <a id="dmyRestdayCancel" runat="server">dmyRestdayCancel</a>
        <table><tr><td id="celShift" runat="server"></td></tr></table>
        <asp:Panel ID="pnlShiftMain" runat="server" />
        <asp:Label ID="lblTotalShift1" runat="server" />
        txtTotalShift1 <asp:TextBox ID="txtTotalShift1" runat="server" />
        <asp:Button ID="btnShift" runat="server" Text="btnShift" />
        <asp:Panel ID="pnlShiftPopup" runat="server" />
        <asp:Label ID="lblShiftCalc" runat="server" />
        <asp:Panel ID="pnlShift" runat="server" />
        <asp:GridView ID="gridviewshift" runat="server" OnRowEditing="gridviewshift_RowEditing" OnRowDataBound="gridviewshift_RowDataBound" OnRowCommand="gridviewshift_RowCommand" />
        <asp:Panel ID="pnlShiftFtr" runat="server" />
        <table id="tblShiftFtr" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblShiftFooterID" runat="server" />
        txtShiftTotal <asp:TextBox ID="txtShiftTotal" runat="server" />
        <asp:Button ID="btnShiftCancel" runat="server" Text="btnShiftCancel" />
        <asp:Button ID="btnShiftOK" runat="server" Text="btnShiftOK" />
        <ajaxToolkit:ModalPopupExtender ID="mpShift" runat="server" TargetControlID="btnShiftOK" PopupControlID="pnlAllowanceCodePopup" />
        <a id="dmyShiftCancel" runat="server">dmyShiftCancel</a>
        <a id="dmyShiftOK" runat="server">dmyShiftOK</a>
        <div id="divAllowMCurrencyTitle" runat="server"></div>
        <asp:Label ID="hAllowanceCode" runat="server" />
        <asp:Label ID="hDescription" runat="server" />
        <asp:Label ID="hCPFType" runat="server" />
        <asp:Label ID="lblSplitAmt" runat="server" />
        <asp:Label ID="hForeignCurrency" runat="server" />
        <asp:Label ID="hExchangeRate" runat="server" />
        <asp:Label ID="hFreq" runat="server" />
        <asp:Label ID="hRate" runat="server" />
        <asp:Label ID="hForeign" runat="server" />
        <asp:Label ID="hContracted" runat="server" />
        <asp:Button ID="btnNewAllow" runat="server" Text="btnNewAllow" OnClick="btnNewAllow_Click" />
        <div id="divAllowSCurrencyTitle" runat="server"></div>
        <asp:Label ID="lblAllowSCurAllowCode" runat="server" />
        <asp:Label ID="lblAllowSCurDescription" runat="server" />
        <asp:Label ID="lblAllowSCurCPFType" runat="server" />
        <asp:Label ID="lblAllowSCurFrequency" runat="server" />
        <asp:Label ID="lblAllowSCurRate" runat="server" />
        <asp:Label ID="lblAllowSCurForeignAmt" runat="server" />
        <asp:Button ID="btnSCurAddAllow" runat="server" Text="btnSCurAddAllow" />
        <asp:Panel ID="pnlAllowanceCodePopup" runat="server" />
        <asp:Label ID="lblAllowanceLookup" runat="server" />
        ddlSearchAllwType <asp:DropDownList ID="ddlSearchAllwType" runat="server" />
        txtCloseCode1 <asp:TextBox ID="txtCloseCode1" runat="server" />
        <asp:Button ID="btnCloseCode1" runat="server" Text="btnCloseCode1" />
        <asp:Label ID="Label17" runat="server" />
        <asp:Label ID="lblCode1" runat="server" />
        <asp:Label ID="lblCodeDesc" runat="server" />
        <asp:Label ID="lblCodeTax" runat="server" />
        <asp:Label ID="lblCodeCPF" runat="server" />
        <asp:Label ID="lblCodeOT" runat="server" />
        <asp:Label ID="lblCodeNPL" runat="server" />
        <asp:Label ID="lblCodeGRP" runat="server" />
        <div id="gvdiv" runat="server"></div>
        <asp:GridView ID="gvAllowanceCodes" runat="server" OnRowDataBound="gvAllowanceCodes_RowDataBound" />
        <asp:Button ID="btnCancelCode1" runat="server" Text="btnCancelCode1" />
        <asp:Label ID="lblSummaryCodeText" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <a id="dummyLink" runat="server">dummyLink</a>
        <ajaxToolkit:ModalPopupExtender ID="MPE" runat="server" TargetControlID="btnCancelCode1" PopupControlID="pnlForeign" />
        <asp:Panel ID="pnlForeign" runat="server" />
        <asp:Label ID="lblForeignCode1" runat="server" />
        ddlForeignCodeSelect <asp:DropDownList ID="ddlForeignCodeSelect" runat="server" />
        txtForeignCodeSelect <asp:TextBox ID="txtForeignCodeSelect" runat="server" />
        <asp:Button ID="btnForeignCodeSelect" runat="server" Text="btnForeignCodeSelect" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:GridView ID="gvForeignCodes" runat="server" OnSelectedIndexChanged="gvForeignCodes_SelectedIndexChanged" OnRowDataBound="gvForeignCodes_RowDataBound" AutoPostBack="true" />
        <asp:Button ID="btnCancelForeignCode1" runat="server" Text="btnCancelForeignCode1" />
        <asp:Label ID="lblSummaryForeignText" runat="server" />
        <a id="dummyLinkForeign" runat="server">dummyLinkForeign</a>
        <ajaxToolkit:ModalPopupExtender ID="mpeForeign" runat="server" TargetControlID="btnCancelForeignCode1" PopupControlID="pnlDeleteAllowance" />
        <div id="allowdiv" runat="server"></div>
        <asp:GridView ID="gridviewallow" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,NO" OnRowCommand="gridviewallow_RowCommand" OnRowCancelingEdit="gridviewallow_RowCancelingEdit" OnRowEditing="gridviewallow_RowEditing" OnRowDeleting="gridviewallow_RowDeleting" OnRowDataBound="gridviewallow_RowDataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("PAYCODE") %>' /> <asp:Button ID="btnCode" runat="server" Text="btnCode" /> <asp:Label ID="lblAllowanceCode1" runat="server" Text='<%# Eval("PAYCODE") %>' Visible="false" /> <asp:CheckBox ID="chkSplitAmt" runat="server" Checked='<%# Eval("SPLIT_AMT").ToString() == "T" %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="DESC" />
                <asp:BoundField DataField="IS_FUND" />
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtForeign" runat="server" Text='<%# Eval("SCURR_CODE") %>' /> <asp:Button ID="btnForeign" runat="server" Text="btnForeign" /> <asp:Label ID="lblForeign1" runat="server" Text='<%# Eval("SCURR_CODE") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtallowexchange" runat="server" Text='<%# Eval("EXCHANGE_RATE") %>' /> <asp:Label ID="lblallowexchange1" runat="server" Text='<%# Eval("EXCHANGE_RATE") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFrequency" runat="server" Text='<%# Eval("FREQUENCY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRate" runat="server" Text='<%# Eval("RATE") %>' /> <asp:Label ID="lblRate1" runat="server" Text='<%# Eval("RATE") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtallowamount" runat="server" Text='<%# Eval("AMT_EE") %>' /> <asp:Label ID="lblallowamount1" runat="server" Text='<%# Eval("AMT_EE") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblallowforeign" runat="server" Text='<%# Eval("FAMOUNT_EE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnDeleteAllowCode" runat="server" Text="btnDeleteAllowCode" CommandName="Delete" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:GridView ID="gridviewallowsingle" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,NO" OnRowDataBound="gridviewallowsingle_RowDataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("PAYCODE") %>' /> <asp:Button ID="btnCode" runat="server" Text="btnCode" /> <asp:Label ID="lblAllowanceCode1" runat="server" Text='<%# Eval("PAYCODE") %>' Visible="false" /> <asp:CheckBox ID="chkSplitAmt" runat="server" Checked='<%# Eval("SPLIT_AMT").ToString() == "T" %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="DESC" />
                <asp:BoundField DataField="IS_FUND" />
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtForeign" runat="server" Text='<%# Eval("SCURR_CODE") %>' /> <asp:Button ID="btnForeign" runat="server" Text="btnForeign" /> <asp:Label ID="lblForeign1" runat="server" Text='<%# Eval("SCURR_CODE") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtallowexchange" runat="server" Text='<%# Eval("EXCHANGE_RATE") %>' /> <asp:Label ID="lblallowexchange1" runat="server" Text='<%# Eval("EXCHANGE_RATE") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFrequency" runat="server" Text='<%# Eval("FREQUENCY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtRate" runat="server" Text='<%# Eval("RATE") %>' /> <asp:Label ID="lblRate1" runat="server" Text='<%# Eval("RATE") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtallowamount" runat="server" Text='<%# Eval("AMT_EE") %>' /> <asp:Label ID="lblallowamount1" runat="server" Text='<%# Eval("AMT_EE") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Label ID="lblallowforeign" runat="server" Text='<%# Eval("FAMOUNT_EE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:Button ID="btnDeleteAllowCode" runat="server" Text="btnDeleteAllowCode" CommandName="Delete" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:GridView ID="gvCodes" runat="server" OnSelectedIndexChanged="gvCodes_SelectedIndexChanged" />
        <asp:Panel ID="pnlDeleteAllowance" runat="server" />
        <asp:Button ID="btnDeleteOK" runat="server" Text="btnDeleteOK" />
        <asp:Button ID="btnDeleteCancel" runat="server" Text="btnDeleteCancel" />
        <asp:Label ID="lblCPFContribution" runat="server" />
        <asp:Label ID="lblTotalWages" runat="server" />
        <asp:Button ID="btnHelpAllInfo" runat="server" Text="btnHelpAllInfo" />
        <asp:Label ID="lblCPFWage1" runat="server" />
        txtCPFWage1 <asp:TextBox ID="txtCPFWage1" runat="server" />
        <asp:Label ID="lblCPFEmployee1" runat="server" />
        txtCPFEmployee1 <asp:TextBox ID="txtCPFEmployee1" runat="server" />
        <asp:Label ID="lblCPFEmployer1" runat="server" />
        txtCPFEmployer1 <asp:TextBox ID="txtCPFEmployer1" runat="server" />
        <asp:Label ID="lblSDFFWL" runat="server" />
        txtSDFSummary1 <asp:TextBox ID="txtSDFSummary1" runat="server" />
        txtFWLSummary1 <asp:TextBox ID="txtFWLSummary1" runat="server" />
        txtMSOSummary1 <asp:TextBox ID="txtMSOSummary1" runat="server" />
        <table id="tblJKN" runat="server"><tr><td></td></tr></table>
        txtJknEmployer <asp:TextBox ID="txtJknEmployer" runat="server" />
        txtJknEmployee <asp:TextBox ID="txtJknEmployee" runat="server" />
        txtPensionEr <asp:TextBox ID="txtPensionEr" runat="server" />
        txtPensionEe <asp:TextBox ID="txtPensionEe" runat="server" />
        <asp:Label ID="lblCPFEmployer2" runat="server" />
        txtCPFEmployer2 <asp:TextBox ID="txtCPFEmployer2" runat="server" />
        <asp:Label ID="lblCPFEmployee2" runat="server" />
        txtCPFEmployee2 <asp:TextBox ID="txtCPFEmployee2" runat="server" />
        <asp:Label ID="lblSDF2" runat="server" />
        txtSDF2 <asp:TextBox ID="txtSDF2" runat="server" />
        <asp:Label ID="lblFWL" runat="server" />
        txtFWL2 <asp:TextBox ID="txtFWL2" runat="server" />
        txtMSO2 <asp:TextBox ID="txtMSO2" runat="server" />
        <asp:Label ID="lblTotalAllowance" runat="server" />
        txtTotalAllowance <asp:TextBox ID="txtTotalAllowance" runat="server" />
        <asp:Label ID="lblTotalDeduction" runat="server" />
        txtTotalDeduction <asp:TextBox ID="txtTotalDeduction" runat="server" />
        <asp:Label ID="lblContractedCurrency" runat="server" />
        txtContractCurrency <asp:TextBox ID="txtContractCurrency" runat="server" />
        <asp:Label ID="lblCPFWage3" runat="server" />
        txtCPFWage <asp:TextBox ID="txtCPFWage" runat="server" />
        <asp:Label ID="lblGrossWage" runat="server" />
        txtGrossWage <asp:TextBox ID="txtGrossWage" runat="server" />
        <asp:Label ID="lblNettWage" runat="server" />
        txtNettWage <asp:TextBox ID="txtNettWage" runat="server" />
        <asp:Button ID="btnBank1" runat="server" Text="btnBank1" />
        <asp:Button ID="btnProrate" runat="server" Text="btnProrate" OnClick="btnProrate_Click" />
        <asp:Button ID="btnTrialConvert" runat="server" Text="btnTrialConvert" OnClick="btnTrialConvert_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopupDetail" />
        <ajaxToolkit:ConfirmButtonExtender ID="confirmTrialConvert" runat="server" TargetControlID="btnTrialConvert" />
        <asp:Panel ID="pnlPopupDetail" runat="server" />
        <asp:Label ID="lblConfirmTrial" runat="server" />
        <asp:Label ID="lblDetailConfirmMessage" runat="server" />
        <asp:Button ID="btnTrialConvertOK" runat="server" Text="btnTrialConvertOK" />
        <asp:Button ID="btnTrialConvertCancel" runat="server" Text="btnTrialConvertCancel" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" OnClick="btnOK_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnRecalculate" runat="server" Text="btnRecalculate" />
        <asp:Label ID="lblMessages" runat="server" />
        <asp:Button ID="btnPopupMessage" runat="server" Text="btnPopupMessage" />
        <asp:Button ID="btnMoveFirst" runat="server" Text="btnMoveFirst" OnClick="btnMoveFirst_Click" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" OnClick="btnPrevious_Click" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnClick="btnNext_Click" />
        <asp:Button ID="btnMoveLast" runat="server" Text="btnMoveLast" OnClick="btnMoveLast_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblProgressTxt" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupChangeFund" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="PanelChangeFundList" />
        <a id="lnkChangeFundList" runat="server">lnkChangeFundList</a>
        <a id="lnkChangeFundClose" runat="server">lnkChangeFundClose</a>
        <asp:Panel ID="PanelChangeFundList" runat="server" />
        <asp:Label ID="lblChangeFundTitle" runat="server" />
        <asp:Label ID="lblChangeFundSDF" runat="server" />
        txtChangeFundSDF <asp:TextBox ID="txtChangeFundSDF" runat="server" />
        <asp:Label ID="lblChangeFundFWL" runat="server" />
        txtChangeFundFWL <asp:TextBox ID="txtChangeFundFWL" runat="server" />
        <asp:Label ID="lblChangeFundCPFEE" runat="server" />
        txtChangeFundCPFEE <asp:TextBox ID="txtChangeFundCPFEE" runat="server" />
        <asp:Label ID="lblChangeFundCPFER" runat="server" />
        txtChangeFundCPFER <asp:TextBox ID="txtChangeFundCPFER" runat="server" />
        <asp:HiddenField ID="hfChangeFundSDF" runat="server" />
        <asp:HiddenField ID="hfChangeFundFWL" runat="server" />
        <asp:HiddenField ID="hfChangeFundCpfEE" runat="server" />
        <asp:HiddenField ID="hfChagneFundCpfER" runat="server" />
        <table id="tblChangeFundJKN" runat="server"><tr><td></td></tr></table>
        txtJKNEmployerChangeFund <asp:TextBox ID="txtJKNEmployerChangeFund" runat="server" />
        <asp:HiddenField ID="hfJKNEmployerChangeFund" runat="server" />
        txtJKNEmployeeChangeFund <asp:TextBox ID="txtJKNEmployeeChangeFund" runat="server" />
        <asp:HiddenField ID="hfJKNEmployeeChangeFund" runat="server" />
        txtJPEmployerChangeFund <asp:TextBox ID="txtJPEmployerChangeFund" runat="server" />
        <asp:HiddenField ID="hfJPEmployerChangeFund" runat="server" />
        txtJPEmployeeChangeFund <asp:TextBox ID="txtJPEmployeeChangeFund" runat="server" />
        <asp:HiddenField ID="hfJPEmployeeChnageFund" runat="server" />
        <asp:CheckBox ID="chkComputeInco" runat="server" Text="chkComputeInco" />
        <asp:Button ID="btnChangeFundReset" runat="server" Text="btnChangeFundReset" OnClick="btnChangeFundReset_Click" />
        <asp:Button ID="btnChangeFundSave" runat="server" Text="btnChangeFundSave" OnClick="btnChangeFundSave_Click" />
        <asp:Button ID="btnChangeFundClose" runat="server" Text="btnChangeFundClose" />
        <asp:HiddenField ID="hfOriginalValueEE" runat="server" />
        <asp:HiddenField ID="hfOriginalValueER" runat="server" />
        <asp:HiddenField ID="hfOriginalValueFWL" runat="server" />
        <asp:HiddenField ID="hfOriginalValueSDF" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeMessage" runat="server" TargetControlID="btnChangeFundClose" PopupControlID="pnlMessage" />
        <asp:Panel ID="pnlMessage" runat="server" />
        <asp:Label ID="Label18" runat="server" />
        txtMessage1 <asp:TextBox ID="txtMessage1" runat="server" />
        txtMessage2 <asp:TextBox ID="txtMessage2" runat="server" />
        <asp:Button ID="btnSaveRemark" runat="server" Text="btnSaveRemark" OnClick="btnSaveRemark_Click" />
        <asp:HiddenField ID="hfSelectAllowRow" runat="server" />
        <asp:HiddenField ID="hfPeriod" runat="server" />
        <asp:HiddenField ID="hfCycle" runat="server" />
        <asp:HiddenField ID="hfTrial" runat="server" />
        <asp:HiddenField ID="hfQuery" runat="server" />
        <asp:HiddenField ID="hfWageQuery" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <div id="IFrameEmpSearch" runat="server"></div>
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <a id="EmpLnk1" runat="server">EmpLnk1</a>
        <a id="EmpLnk2" runat="server">EmpLnk2</a>
        <ajaxToolkit:ModalPopupExtender ID="mpePopupDeleteEmployeeTrx" runat="server" TargetControlID="Button2" PopupControlID="pnlPopupDetailEmployeeDelete" />
        <asp:Panel ID="pnlPopupDetailEmployeeDelete" runat="server" />
        <asp:Label ID="lblConfirmDeleteEmployee" runat="server" />
        <asp:Label ID="lblDetailConfirmMessageEmployee1" runat="server" />
        <asp:Button ID="btnDeleteEmployeeOK" runat="server" Text="btnDeleteEmployeeOK" OnClick="btnDeleteEmployeeOK_Click" />
        <asp:Button ID="btnDeleteEmployeeCancel" runat="server" Text="btnDeleteEmployeeCancel" />
        <asp:HiddenField ID="hfLabelClearEmployee" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
    </form>
</body>
</html>
