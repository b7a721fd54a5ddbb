namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_AnnualIncrement
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Button btnGenerate;

        protected global::System.Web.UI.WebControls.Button btnClear;

        protected global::System.Web.UI.WebControls.Button btnProcess;

        protected global::CustomDropDown.ePayrollDropDown ddlDepartment;

        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymentType;

        protected global::System.Web.UI.WebControls.CheckBox chkPaymentAll;

        protected global::System.Web.UI.WebControls.GridView gvWageSetup;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Label lblMessaeg;

        protected global::System.Web.UI.WebControls.DropDownList ddlPerformanceRating;

        protected global::System.Web.UI.WebControls.TextBox txtHiredDate;

        protected global::System.Web.UI.WebControls.TextBox txtProgressionDate;

        protected global::System.Web.UI.WebControls.TextBox txtAnnualIncrementDate;

        protected global::System.Web.UI.WebControls.TextBox txtEffectiveDate;

        protected global::System.Web.UI.WebControls.TextBox txtDepartment;

        protected global::System.Web.UI.WebControls.TextBox txtNewSalary;

        protected global::System.Web.UI.WebControls.TextBox txtScheme;

        protected global::System.Web.UI.WebControls.TextBox txtMinSalarywage;

        protected global::System.Web.UI.WebControls.TextBox txtMaxSalaryWage;

        protected global::System.Web.UI.WebControls.TextBox txtOccupation;

        protected global::System.Web.UI.WebControls.TextBox txtWageIncrementAmount;

        protected global::System.Web.UI.WebControls.TextBox txtEducation;

        protected global::System.Web.UI.WebControls.TextBox txtCurrentWage;

        protected global::System.Web.UI.WebControls.TextBox txtJobGrade;

        protected global::System.Web.UI.WebControls.TextBox txtComputedSalary;

        protected global::System.Web.UI.WebControls.TextBox txtLastIncrementDate;

        protected global::System.Web.UI.WebControls.TextBox txtPerformanceBonus;

        protected global::System.Web.UI.WebControls.HiddenField EmploymentCode;

        protected global::System.Web.UI.WebControls.HiddenField DepTier;

        protected global::System.Web.UI.WebControls.HiddenField SusetTier;

        protected global::System.Web.UI.WebControls.HiddenField Scheme;

        protected global::System.Web.UI.WebControls.HiddenField EmpNo;
    }
}
