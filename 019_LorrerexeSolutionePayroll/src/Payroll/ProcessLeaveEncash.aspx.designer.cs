namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class ProcessLeaveEncash
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager scriptManager;

        protected global::System.Web.UI.WebControls.HiddenField hfPeriod;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLastTab;

        protected global::System.Web.UI.WebControls.Button btnLoadReport;

        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnProcess;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnStop;

        protected global::System.Web.UI.WebControls.Button btnClear;

        protected global::System.Web.UI.WebControls.Label lblPeriod;

        protected global::System.Web.UI.WebControls.Label lblCycle;

        protected global::System.Web.UI.WebControls.Label lblCompanySelection;

        protected global::System.Web.UI.WebControls.Label lblQuerySelection;

        protected global::System.Web.UI.WebControls.TextBox txtAllowanceCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlEncashmentMethodBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlIncludeServicePoint;

        protected global::System.Web.UI.WebControls.DropDownList ddlPaymentMode;

        protected global::System.Web.UI.WebControls.DropDownList ddlEncashMethod;

        protected global::System.Web.UI.WebControls.TextBox txtNumberOfEncashment;

        protected global::System.Web.UI.WebControls.DropDownList ddlCutoffPeriod;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPerformance;

        protected global::System.Web.UI.WebControls.GridView gvPerformance;

        protected global::EO.Web.ProgressBar pbProcessStatus;

        protected global::System.Web.UI.WebControls.TextBox txtStatus;

        protected global::System.Web.UI.UpdatePanel gvUpdatePanel;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Hide_EmpNo;

        protected global::System.Web.UI.WebControls.Button btnLoadEmployee;

        protected global::System.Web.UI.WebControls.GridView gvEmployee;
    }
}
