namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_StaffDiscount
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager scriptManager;

        protected global::System.Web.UI.WebControls.HiddenField hfPeriod;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnProcess;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnStop;

        protected global::System.Web.UI.WebControls.Button btnClear;

        protected global::System.Web.UI.WebControls.Button btnReport;

        protected global::System.Web.UI.WebControls.Label lblPeriod;

        protected global::System.Web.UI.WebControls.Label lblCycle;

        protected global::System.Web.UI.WebControls.Label lblCompanySelection;

        protected global::System.Web.UI.WebControls.Label lblQuerySelection;

        protected global::System.Web.UI.WebControls.TextBox txtAllowanceCode;

        protected global::System.Web.UI.WebControls.TextBox txtFromPeriod;

        protected global::System.Web.UI.WebControls.TextBox txtToPeriod;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPerformance;

        protected global::System.Web.UI.WebControls.GridView gvPerformance;

        protected global::EO.Web.ProgressBar pbProcessStatus;

        protected global::System.Web.UI.WebControls.TextBox txtStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlToPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;

        protected global::System.Web.UI.WebControls.Button btnGeneratePDF;

        protected global::System.Web.UI.WebControls.Button btnGenerateExcel;
    }
}
