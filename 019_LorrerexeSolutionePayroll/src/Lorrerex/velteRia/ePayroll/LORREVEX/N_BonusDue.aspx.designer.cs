namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_BonusDue
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnGenerate;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Button btnProcess;
        protected global::System.Web.UI.WebControls.Button btnGenerateReport;
        protected global::System.Web.UI.WebControls.DropDownList ddlViewRecordFrom;
        protected global::CustomDropDown.ePayrollDropDown ddlDepartment;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymentType;
        protected global::System.Web.UI.WebControls.TextBox txtAllowanceCode;
        protected global::System.Web.UI.WebControls.TextBox txtRetentionBonus;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnMappingSetup;
        protected global::System.Web.UI.WebControls.HiddenField hfRetentionCode;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trIcrw;
        protected global::System.Web.UI.WebControls.TextBox txtAmount;
        protected global::System.Web.UI.WebControls.CheckBox chkUnconfirmedStaff;
        protected global::System.Web.UI.WebControls.CheckBox chkHiredAfter;
        protected global::System.Web.UI.WebControls.TextBox txtHiredAfter;
        protected global::System.Web.UI.WebControls.CheckBox chkResignedAfter;
        protected global::System.Web.UI.WebControls.TextBox txtResignedAfter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tdCheckWdith;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdCheckPay;
        protected global::System.Web.UI.WebControls.CheckBox chkPaymentAll;
        protected global::System.Web.UI.WebControls.GridView gvWageSetup;
        protected global::System.Web.UI.WebControls.HiddenField hfPopup;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected global::System.Web.UI.WebControls.Panel pnlProgress;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtBonusAmount;
        protected global::System.Web.UI.WebControls.TextBox txtTotalWage;
        protected global::System.Web.UI.WebControls.TextBox txtEmploymentType;
        protected global::System.Web.UI.WebControls.TextBox txtNationality;
        protected global::System.Web.UI.WebControls.TextBox txtWorkPayPeriod;
        protected global::System.Web.UI.WebControls.TextBox txtPerformanceBonus;
        protected global::System.Web.UI.WebControls.TextBox txtHiredDate;
        protected global::System.Web.UI.WebControls.TextBox txtBonusDue;
        protected global::System.Web.UI.WebControls.TextBox txtConfirmation;
        protected global::System.Web.UI.WebControls.TextBox txtOccupation;
        protected global::System.Web.UI.WebControls.TextBox txtEducation;
        protected global::System.Web.UI.WebControls.TextBox txtJobGrade;
        protected global::System.Web.UI.WebControls.TextBox txtDepartment;
        protected global::System.Web.UI.WebControls.TextBox txtAllowCode1;
        protected global::System.Web.UI.WebControls.TextBox txtAllowCode2;
        protected global::System.Web.UI.WebControls.TextBox txtAllowCode3;
        protected global::System.Web.UI.WebControls.TextBox txtAllowCode4;
        protected global::System.Web.UI.WebControls.TextBox txtAllowCode5;
        protected global::System.Web.UI.WebControls.Button btnLoadBonuCodeByEmpType;
    }
}
