namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class ActivateEmployee
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.HiddenField hfHiredDate;

        protected global::System.Web.UI.WebControls.HiddenField hfTermonth;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;

        protected global::System.Web.UI.WebControls.TextBox txtEmployee;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnEmployeeSearch;

        protected global::System.Web.UI.WebControls.Label lblEffectiveDate;

        protected global::System.Web.UI.WebControls.TextBox txtEffectiveDate;

        protected global::System.Web.UI.WebControls.TextBox txtEmployeeName;

        protected global::System.Web.UI.WebControls.TextBox txtCode;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtResignReason;

        protected global::System.Web.UI.WebControls.Label lblReEmploye;

        protected global::System.Web.UI.WebControls.TextBox txtReEmploymentReason;

        protected global::System.Web.UI.WebControls.CheckBox chkActivate;

        protected global::System.Web.UI.WebControls.DropDownList ddlSRIR21Indicator;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden inputIr21Indi;

        protected global::System.Web.UI.WebControls.Button btnActivateResignEmp;
    }
}
