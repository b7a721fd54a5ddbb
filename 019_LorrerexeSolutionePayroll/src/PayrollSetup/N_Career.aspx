<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="EMSCareer.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EMSCareer" MasterPageFile="~/PayrollSetup/EMSMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEMS" runat="server">
        <asp:UpdatePanel ID="updatePanelCareer" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfIncrement" runat="server" />
        <asp:HiddenField ID="hfNewSalary" runat="server" />
        <asp:HiddenField ID="hfProgressDate" runat="server" />
        <asp:HiddenField ID="hfPayEffDate" runat="server" />
        <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
        <asp:HiddenField ID="hfXQUERY" runat="server" />
        <asp:HiddenField ID="hfUQuery" runat="server" />
        <asp:HiddenField ID="hfStartDate" runat="server" />
        <asp:HiddenField ID="hfEndDate" runat="server" />
        <asp:HiddenField ID="hfLoginYear" runat="server" />
        <input type="hidden" id="hidCompany" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:ValidationSummary ID="vsCaree" runat="server" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" />
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        <asp:Label ID="lblHeaderName" runat="server" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" />
        txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
        <asp:Label ID="lbHeaderPayGroup" runat="server" />
        <asp:Label ID="lblEmpPayGroup" runat="server" />
        <asp:Label ID="lblProgressionDataHead" runat="server" />
        <asp:Label ID="lblCareerMessage" runat="server" />
        <asp:Label ID="lblCarrerMessageError" runat="server" />
        <asp:Label ID="lblIncrementEffectiveDate" runat="server" />
        dtpIncreEffDate <asp:TextBox ID="dtpIncreEffDate" runat="server" />
        <asp:Button ID="btnIncreEffDate" runat="server" Text="btnIncreEffDate" />
        <asp:Label ID="Label7" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CEIncreEffDate" runat="server" TargetControlID="dtpIncreEffDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="dtpIncreEffDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator3" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="dtpIncreEffDate" ErrorMessage="RequiredFieldValidator4" />
        inputGenerateHiredDate <input type="checkbox" id="inputGenerateHiredDate" runat="server" />
        <asp:Label ID="lblOldSalary" runat="server" />
        txtOldSalary <input type="text" id="txtOldSalary" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtOldSalary" ErrorMessage="RequiredFieldValidator1" />
        <asp:Label ID="lblIncrePaidDate" runat="server" />
        dtpIncrePaidDate <asp:TextBox ID="dtpIncrePaidDate" runat="server" />
        <asp:Button ID="btnIncrePaidDate" runat="server" Text="btnIncrePaidDate" />
        <asp:Label ID="Label1" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CEIncrePaidDate" runat="server" TargetControlID="dtpIncrePaidDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="dtpIncrePaidDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="dtpIncrePaidDate" ErrorMessage="RequiredFieldValidator5" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="dtpIncrePaidDate" Operator="DataTypeCheck" Type="Date" ErrorMessage="CompareValidator1" />
        <asp:Label ID="lblIncrement" runat="server" />
        txtIncrement <input type="text" id="txtIncrement" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtIncrement" ErrorMessage="RequiredFieldValidator2" />
        <asp:Label ID="lblIncReviewDate" runat="server" />
        dtpIncreRevDate <asp:TextBox ID="dtpIncreRevDate" runat="server" />
        <asp:Button ID="btnIncRevDate" runat="server" Text="btnIncRevDate" />
        <asp:Label ID="Label4" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CEIncRevDate" runat="server" TargetControlID="dtpIncreRevDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="dtpIncreRevDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        <asp:Label ID="lblNewSalary" runat="server" />
        txtNewSalary <input type="text" id="txtNewSalary" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtNewSalary" ErrorMessage="RequiredFieldValidator3" />
        <div id="spanGrossRate" runat="server"></div>
        <asp:Label ID="lblGrossRate" runat="server" />
        txtGrossRate <input type="text" id="txtGrossRate" runat="server" />
        <asp:Button ID="btnGrossRate" runat="server" Text="btnGrossRate" />
        <asp:Label ID="lblTransProrevDate" runat="server" />
        dtpTransferPromotionRev <asp:TextBox ID="dtpTransferPromotionRev" runat="server" />
        <asp:Button ID="btnTraProRev" runat="server" Text="btnTraProRev" />
        <asp:Label ID="Label5" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CETraProRev" runat="server" TargetControlID="dtpTransferPromotionRev" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="dtpTransferPromotionRev" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator4" />
        <asp:Label ID="lblSalaryType" runat="server" />
        ddlSalaryType <asp:DropDownList ID="ddlSalaryType" runat="server" />
        <asp:Label ID="lblSalaryPercent" runat="server" />
        txtSalaryTypePercent <asp:TextBox ID="txtSalaryTypePercent" runat="server" />
        <asp:Label ID="lblProgressionCode" runat="server" />
        ddlProgressionCode <asp:DropDownList ID="ddlProgressionCode" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="ddlProgressionCode" ErrorMessage="RequiredFieldValidator6" />
        <asp:Label ID="lblSalaryRangeScale" runat="server" />
        ddlSalaryRange <asp:DropDownList ID="ddlSalaryRange" runat="server" />
        <asp:Label ID="lblDepartment" runat="server" />
        ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator9" runat="server" ControlToValidate="ddlDepartment" ErrorMessage="RequiredFieldValidator9" />
        <asp:Label ID="lblSection" runat="server" />
        ddlSection <asp:DropDownList ID="ddlSection" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator10" runat="server" ControlToValidate="ddlSection" ErrorMessage="RequiredFieldValidator10" />
        <asp:Label ID="lblCategory" runat="server" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator11" runat="server" ControlToValidate="ddlCategory" ErrorMessage="RequiredFieldValidator11" />
        <asp:Label ID="lblJobGrade" runat="server" />
        ddlJobGrade <asp:DropDownList ID="ddlJobGrade" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator12" runat="server" ControlToValidate="ddlJobGrade" ErrorMessage="RequiredFieldValidator12" />
        <asp:Label ID="lblOccupation" runat="server" />
        ddlOccupation <asp:DropDownList ID="ddlOccupation" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator13" runat="server" ControlToValidate="ddlOccupation" ErrorMessage="RequiredFieldValidator13" />
        <asp:Label ID="lblAppraisalGrade" runat="server" />
        ddlAppraisalGrade <asp:DropDownList ID="ddlAppraisalGrade" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator14" runat="server" ControlToValidate="ddlAppraisalGrade" ErrorMessage="RequiredFieldValidator14" />
        <asp:Label ID="lblCostCenter" runat="server" />
        ddlCostCenter <asp:DropDownList ID="ddlCostCenter" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator15" runat="server" ControlToValidate="ddlCostCenter" ErrorMessage="RequiredFieldValidator15" />
        <asp:Label ID="lblClassification" runat="server" />
        ddlClassification <asp:DropDownList ID="ddlClassification" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator16" runat="server" ControlToValidate="ddlClassification" ErrorMessage="RequiredFieldValidator16" />
        <asp:Label ID="lblCompany" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator7" runat="server" ControlToValidate="ddlCompany" ErrorMessage="RequiredFieldValidator7" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator8" runat="server" ControlToValidate="ddlCompany" ErrorMessage="RequiredFieldValidator8" />
        <asp:Label ID="lblDivision" runat="server" />
        ddlDivisionCode <asp:DropDownList ID="ddlDivisionCode" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator17" runat="server" ControlToValidate="ddlDivisionCode" ErrorMessage="RequiredFieldValidator17" />
        <asp:Label ID="lblReason" runat="server" />
        txtReason <asp:TextBox ID="txtReason" runat="server" />
        <asp:Label ID="lblPayGroupByCategory" runat="server" />
        txtPayGroupByCategory <asp:TextBox ID="txtPayGroupByCategory" runat="server" />
        <asp:Label ID="lblRemark" runat="server" />
        txtRemark <asp:TextBox ID="txtRemark" runat="server" />
        <div id="pnlMVC" runat="server"></div>
        <asp:Label ID="lblMVC" runat="server" />
        <table id="tblMVC" runat="server"><tr><td></td></tr></table>
        <asp:Label ID="lblAIncrePercent" runat="server" />
        textAIncrePercent <input type="text" id="textAIncrePercent" runat="server" />
        <asp:Label ID="lblAIncAmt" runat="server" />
        textAIncrementAmount <input type="text" id="textAIncrementAmount" runat="server" />
        <asp:Label ID="lblMvcIcPer" runat="server" />
        textMVCIncrePercent <input type="text" id="textMVCIncrePercent" runat="server" />
        <asp:Label ID="lblMvcIncAmt" runat="server" />
        textMvcIncrementAmount <input type="text" id="textMvcIncrementAmount" runat="server" />
        <asp:Label ID="lblMvcAccuPer" runat="server" />
        textMVCAccumPercent <input type="text" id="textMVCAccumPercent" runat="server" />
        <asp:Label ID="lblMvcAccAmt" runat="server" />
        textMVCAccumAmount <input type="text" id="textMVCAccumAmount" runat="server" />
        <input type="hidden" id="hfMvcMethod" runat="server" />
        <input type="hidden" id="hfMvcScheme" runat="server" />
        <input type="hidden" id="hfMvcRound" runat="server" />
        <input type="hidden" id="hfMgtMvc" runat="server" />
        <input type="hidden" id="hfNMgtMvc" runat="server" />
        <input type="hidden" id="hfIsCustApp" runat="server" />
        <input type="hidden" id="hfMvcIncPercent" runat="server" />
        <input type="hidden" id="hfMvcAccumPercent" runat="server" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" CausesValidation="false" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" CausesValidation="false" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" CausesValidation="false" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" OnClick="btnFirst_Click" CausesValidation="false" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" OnClick="btnPrevious_Click" CausesValidation="false" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" OnClick="btnNext_Click" CausesValidation="false" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" OnClick="btnLast_Click" CausesValidation="false" />
        <asp:GridView ID="gvEmpUpdateCareer" runat="server" AutoGenerateColumns="false" DataKeyNames="CAREERID" OnRowDataBound="gvEmpUpdateCareer_RowDataBound" OnSelectedIndexChanged="gvEmpUpdateCareer_SelectedIndexChanged">
            <Columns>
                <asp:CommandField ShowSelectButton="true" />
                <asp:BoundField DataField="CODE" HeaderText="CODE" />
                <asp:BoundField DataField="PROGRESSION_DATE" HeaderText="PROGRESSION_DATE" DataFormatString="{0:dd/MM/yyyy}" />
                <asp:BoundField DataField="PAY_EFFECTIVE_DATE" HeaderText="PAY_EFFECTIVE_DATE" DataFormatString="{0:dd/MM/yyyy}" />
                <asp:TemplateField HeaderText="OLD_SALARY"><ItemTemplate><asp:Label ID="lblOldSalary" runat="server" Text='<%# Eval("OLD_SALARY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="INCREMENT_AMT"><ItemTemplate><asp:Label ID="lblIncrementAmt" runat="server" Text='<%# Eval("INCREMENT_AMT") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="NEW_SALARY"><ItemTemplate><asp:Label ID="lblNewSalary" runat="server" Text='<%# Eval("NEW_SALARY") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="GROSS_PAY"><ItemTemplate><asp:Label ID="lblGrossRate" runat="server" Text='<%# Eval("GROSS_PAY") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:HiddenField ID="hfCarrerID" runat="server" />
        <input type="hidden" id="hidResignationCreateDate" runat="server" />
        <input type="hidden" id="isCodeSetupAdded" runat="server" />
        <input type="hidden" id="hfProCode" runat="server" />
        <input type="hidden" id="hfProCodeOld" runat="server" />
        <input type="hidden" id="hfEffectiveDate" runat="server" />
        <input type="hidden" id="hfDept_Cost_Change" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlPopupDelete" />
        <ajaxToolkit:ConfirmButtonExtender ID="confirmDeleteExt" runat="server" TargetControlID="btnDelete" ConfirmText="confirmDeleteExt" />
        <asp:Panel ID="pnlPopupDelete" runat="server" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Label ID="lblConfirmMsg" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCodeSetup" runat="server" TargetControlID="btnClose" PopupControlID="pnlCodeSetup" />
        <asp:Panel ID="pnlCodeSetup" runat="server" />
        <asp:Label ID="lblCodeSetuplookup" runat="server" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        <asp:Button ID="btnFakeTargetControl" runat="server" Text="btnFakeTargetControl" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCostCenter" runat="server" TargetControlID="btnFakeCostCtr" PopupControlID="pnlCostCtr" />
        <asp:Panel ID="pnlCostCtr" runat="server" />
        <div id="IFrameCostCenterAllocation" runat="server"></div>
        <asp:Button ID="btnFakeCostCtr" runat="server" Text="btnFakeCostCtr" />
        <asp:HiddenField ID="hfFakeOk" runat="server" />
        <asp:HiddenField ID="hfFakeClose" runat="server" />
        <asp:HiddenField ID="hfHiredDate" runat="server" />
        <asp:HiddenField ID="hfCostCtr" runat="server" />
        <asp:HiddenField ID="hfCostCtrValue" runat="server" />
        <asp:HiddenField ID="isHideWage" runat="server" />
        <asp:HiddenField ID="hfCategory" runat="server" />
        <asp:HiddenField ID="hfDepartment" runat="server" />
        <asp:HiddenField ID="hfCompany" runat="server" />
        <asp:Panel ID="pnlConfirmLastPaydate" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="lblMessageConfirm" runat="server" />
        <asp:Button ID="btnYesproceed" runat="server" Text="btnYesproceed" OnClick="btnYesproceed_Click" />
        <asp:Button ID="btnNoProcess" runat="server" Text="btnNoProcess" />
        <ajaxToolkit:ModalPopupExtender ID="mpeConfirmLastPaydate" runat="server" TargetControlID="btnNoProcess" PopupControlID="pnlConfirmLastPaydate" />
        <input type="hidden" id="idfake" runat="server" />
        <asp:Panel ID="pnlGrossRate" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lblGrNewSal" runat="server" />
        txtNewSalaryGr <input type="text" id="txtNewSalaryGr" runat="server" />
        <asp:Label ID="lblHE" runat="server" />
        txtHolidayEncashment <input type="text" id="txtHolidayEncashment" runat="server" />
        <asp:Label ID="lblALE" runat="server" />
        txtAnnualLeaveEncashment <input type="text" id="txtAnnualLeaveEncashment" runat="server" />
        <asp:Label ID="lblAllow3" runat="server" />
        txtAllow3 <input type="text" id="txtAllow3" runat="server" />
        <asp:Label ID="lblAllow8" runat="server" />
        txtAllow8 <input type="text" id="txtAllow8" runat="server" />
        <asp:Label ID="lblAllow4" runat="server" />
        txtAllow4 <input type="text" id="txtAllow4" runat="server" />
        <asp:Label ID="lblAllow9" runat="server" />
        txtAllow9 <input type="text" id="txtAllow9" runat="server" />
        <asp:Label ID="lblAllow5" runat="server" />
        txtAllow5 <input type="text" id="txtAllow5" runat="server" />
        <asp:Label ID="lblAllow10" runat="server" />
        txtAllow10 <input type="text" id="txtAllow10" runat="server" />
        <asp:Label ID="lblAllow6" runat="server" />
        txtAllow6 <input type="text" id="txtAllow6" runat="server" />
        <asp:Label ID="lblAllow11" runat="server" />
        txtAllow11 <input type="text" id="txtAllow11" runat="server" />
        <asp:Label ID="lblAllow7" runat="server" />
        txtAllow7 <input type="text" id="txtAllow7" runat="server" />
        <asp:Label ID="lblAllow12" runat="server" />
        txtAllow12 <input type="text" id="txtAllow12" runat="server" />
        <asp:Button ID="btnCalculateGrossRate" runat="server" Text="btnCalculateGrossRate" />
        <asp:Label ID="lblTotal" runat="server" />
        txtTotal <input type="text" id="txtTotal" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeGrossRatte" runat="server" TargetControlID="btnGrossRate" PopupControlID="pnlGrossRate" />
        <asp:HiddenField ID="hfGrOk" runat="server" />
        <asp:HiddenField ID="hfGrCancel" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeConfirmPayGroup" runat="server" TargetControlID="btnFakeAutoPrompt" PopupControlID="pnlConfirmPayGroup" />
        <ajaxToolkit:ConfirmButtonExtender ID="cbeAutoPrompt" runat="server" TargetControlID="btnFakeAutoPrompt" ConfirmText="cbeAutoPrompt" />
        <asp:Panel ID="pnlConfirmPayGroup" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblMsgPayGroup" runat="server" />
        <asp:Button ID="btnGeneratePayGroupYes" runat="server" Text="btnGeneratePayGroupYes" OnClick="btnGeneratePayGroupYes_Click" />
        <asp:Button ID="btnGeneratePayGroupNo" runat="server" Text="btnGeneratePayGroupNo" />
        <ajaxToolkit:ModalPopupExtender ID="mpeSalaryRangePopup" runat="server" TargetControlID="btnNoSalaryRange" PopupControlID="pnlSalaryRange" />
        <ajaxToolkit:ConfirmButtonExtender ID="cbeSalaryRangePopup" runat="server" TargetControlID="btnNoSalaryRange" ConfirmText="cbeSalaryRangePopup" />
        <asp:Panel ID="pnlSalaryRange" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="lblSalExceedMsg" runat="server" />
        <asp:Button ID="btnYesSalaryRnage" runat="server" Text="btnYesSalaryRnage" OnClick="btnYesSalaryRnage_Click" />
        <asp:Button ID="btnNoSalaryRange" runat="server" Text="btnNoSalaryRange" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <ajaxToolkit:ModalPopupExtender ID="mpeReCalculateCode" runat="server" TargetControlID="Button2" PopupControlID="pnlRecalculateCode" />
        <ajaxToolkit:ConfirmButtonExtender ID="cbeReCalculateCode" runat="server" TargetControlID="Button2" ConfirmText="cbeReCalculateCode" />
        <asp:Panel ID="pnlRecalculateCode" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="Label13" runat="server" />
        <asp:Button ID="btnRecalculateYes" runat="server" Text="btnRecalculateYes" OnClick="btnRecalculateYes_Click" />
        <asp:Button ID="btnRecalculateNo" runat="server" Text="btnRecalculateNo" OnClick="btnRecalculateNo_Click" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
        <asp:HiddenField ID="hfEmpName" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Button ID="btnFakeAutoPrompt" runat="server" Text="btnFakeAutoPrompt" />
</asp:Content>
