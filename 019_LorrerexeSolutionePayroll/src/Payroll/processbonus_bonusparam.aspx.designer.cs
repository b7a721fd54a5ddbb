//------------------------------------------------------------------------------
// Controls of the bonus processing page (processbonus_bonusparam.aspx), declared as the page's
// code uses them.
//------------------------------------------------------------------------------

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam
    {
        protected global::System.Web.UI.WebControls.Label lblProcessStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatchGroup;
        protected global::System.Web.UI.WebControls.TextBox txtBonusCode;
        protected global::System.Web.UI.WebControls.Label lblBonusCodeCPF;
        protected global::System.Web.UI.WebControls.TextBox txtBonusFactor;
        protected global::System.Web.UI.WebControls.TextBox txtBonusAmount;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodBonusPay;
        protected global::System.Web.UI.WebControls.DropDownList ddlBonusMethod;
        protected global::System.Web.UI.WebControls.DropDownList ddlBonusPaymentBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlBonusCalculation;
        protected global::System.Web.UI.WebControls.DropDownList ddlBonusReportOrder;
        protected global::System.Web.UI.WebControls.DropDownList ddlByPayPeriod;
        protected global::System.Web.UI.WebControls.TextBox txtStartMonth;
        protected global::System.Web.UI.WebControls.TextBox txtStartYear;
        protected global::System.Web.UI.WebControls.TextBox txtEndMonth;
        protected global::System.Web.UI.WebControls.TextBox txtEndYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlServiceMonthCut;
        protected global::System.Web.UI.WebControls.DropDownList ddlIncludeNPVP;
        protected global::System.Web.UI.WebControls.DropDownList ddlCPFRate;
        protected global::System.Web.UI.WebControls.Label lblContributeFunds;
        protected global::System.Web.UI.WebControls.DropDownList ddlContributeFunds;
        protected global::System.Web.UI.WebControls.DropDownList ddlBonusCustomised;
        protected global::System.Web.UI.WebControls.DropDownList ddlRoundingFormula;
        protected global::System.Web.UI.WebControls.CheckBox chkBonusCPFMax;
        protected global::System.Web.UI.WebControls.CheckBox chkBonusCondition;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeNPL;
        protected global::System.Web.UI.WebControls.TextBox txtExcludeNPLDays;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeSick;
        protected global::System.Web.UI.WebControls.TextBox txtExludeSickLeave;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAnnual;
        protected global::System.Web.UI.WebControls.TextBox txtExlucdeAnnual;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAbsent;
        protected global::System.Web.UI.WebControls.TextBox txtExcludeAbsent;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeHospital;
        protected global::System.Web.UI.WebControls.TextBox txtExcludeHospital;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeResigned;
        protected global::System.Web.UI.WebControls.TextBox txtExcludeResigned;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeHiredAfter;
        protected global::System.Web.UI.WebControls.TextBox txtExcludeHiredAfter;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeZeroPayBonus;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow row_awscheckbox;
        protected global::System.Web.UI.WebControls.CheckBox chkAwsIndicator;
        protected global::System.Web.UI.WebControls.CheckBox chkAutoRelese;
        protected global::System.Web.UI.WebControls.Panel pnlUnionSetting;
        protected global::System.Web.UI.WebControls.CheckBox chkSeparateUnion;
        protected global::System.Web.UI.WebControls.TextBox txtUnionCode;
        protected global::System.Web.UI.WebControls.Label lblUnionCPF;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnTrialRun;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBonusProcess;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnStop;
        protected global::System.Web.UI.WebControls.Button btnClearRecord;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::EO.Web.ProgressBar pbProcessTrial;
        protected global::System.Web.UI.WebControls.HiddenField hfCycle;
        protected global::System.Web.UI.WebControls.HiddenField hfLockedPeriod;
        protected global::System.Web.UI.WebControls.Panel pnlAllowanceCodes;
        protected global::AjaxControlToolkit.ModalPopupExtender MPE;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchAllwType;
        protected global::System.Web.UI.WebControls.TextBox txtBonusCloseCode1;
        protected global::System.Web.UI.WebControls.Button btnBonusCloseCode1;
        protected global::System.Web.UI.WebControls.Label lblBonusSummaryCodeText;
        protected global::System.Web.UI.WebControls.GridView gvAllowanceCodes;
        protected global::System.Web.UI.WebControls.Panel pnlUnionCode;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeUnionCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlUnionSearch;
        protected global::System.Web.UI.WebControls.TextBox txtUnionSearch;
        protected global::System.Web.UI.WebControls.Button btnUnionSearch;
        protected global::System.Web.UI.WebControls.Label lblSearchUnion;
        protected global::System.Web.UI.WebControls.GridView gvUnion;
    }
}
