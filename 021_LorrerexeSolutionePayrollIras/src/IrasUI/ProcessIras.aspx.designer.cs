namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class ProcessIras
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager scriptmanger1;

        protected global::System.Web.UI.WebControls.HiddenField hfSelectQuery;

        protected global::System.Web.UI.WebControls.Button btnReloadButton;

        protected global::System.Web.UI.WebControls.RadioButtonList rblist1;

        protected global::System.Web.UI.WebControls.Button btnProcessIRAS;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Label lblProcessStatus;

        protected global::EO.Web.ProgressBar pbProcessStatus;

        protected global::System.Web.UI.WebControls.Label lblTotalProcessedCount;

        protected global::System.Web.UI.WebControls.Label lblSelectQuery;

        protected global::System.Web.UI.WebControls.Label lblIsDirty;

        protected global::System.Web.UI.WebControls.Label lblDirtyCount;

        protected global::System.Web.UI.WebControls.Button btnHiddenReload;
    }
}
