namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class ProcessAdvanced
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager scriptManager;
        protected global::System.Web.UI.WebControls.HiddenField hfPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCallerID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLastTab;
        protected global::System.Web.UI.WebControls.GridView gvDepartment;
        protected global::System.Web.UI.WebControls.GridView gvCostCentre;
        protected global::System.Web.UI.WebControls.GridView gvTenureService;
        protected global::System.Web.UI.WebControls.Button btnLoadEmployee;
        protected global::System.Web.UI.WebControls.GridView gvEmployee;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnProcess;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnStop;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.Label lblCycle;
        protected global::System.Web.UI.WebControls.Label lblCompanySelection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.WebControls.TextBox txtAdvancedCode;
        protected global::System.Web.UI.WebControls.TextBox txtAmount;
        protected global::System.Web.UI.WebControls.TextBox txtDeductionCode1;
        protected global::System.Web.UI.WebControls.TextBox txtDeductionCode2;
        protected global::System.Web.UI.WebControls.TextBox txtDeductionCode3;
        protected global::System.Web.UI.WebControls.TextBox txtDeductionCode4;
        protected global::System.Web.UI.WebControls.TextBox txtDeductionCode5;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
    }
}
