namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public partial class N_BatchDeleteEmpNo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel updatepanel;

        protected global::System.Web.UI.WebControls.Label lblQuery;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::System.Web.UI.WebControls.Button btnLoad;

        protected global::System.Web.UI.WebControls.Label lblLastPaymentDate;

        protected global::System.Web.UI.WebControls.Label lblvalidate;

        protected global::System.Web.UI.WebControls.TextBox txtStartDate;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.Button btnDeleteEmployee;

        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;

        protected global::System.Web.UI.WebControls.GridView gvMain;

        protected global::EO.Web.ProgressBar pbProgress;

        protected global::System.Web.UI.WebControls.Label lblProcessStatus;

        protected global::System.Web.UI.WebControls.TextBox txtStatus;

        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcess;
    }
}
