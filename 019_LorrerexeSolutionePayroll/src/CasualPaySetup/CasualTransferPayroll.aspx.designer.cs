namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualTransferPayroll
    {
        protected global::System.Web.UI.WebControls.HiddenField hfSelectQuery;
        protected global::System.Web.UI.UpdatePanel UpdatePanel;
        protected global::System.Web.UI.WebControls.Button btnProcess;
        protected global::System.Web.UI.WebControls.Label lblCompanySelect;
        protected global::System.Web.UI.WebControls.Label lblQuerySelect;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.Label lblCycle;
        protected global::System.Web.UI.WebControls.RadioButton rdoTransferFullTime;
        protected global::System.Web.UI.WebControls.Label lblFullTimeDB;
        protected global::System.Web.UI.WebControls.Label lblAllowanceCode;
        protected global::System.Web.UI.WebControls.TextBox txtMessage;
        protected global::System.Web.UI.WebControls.Button btnTransfer;
    }
}
