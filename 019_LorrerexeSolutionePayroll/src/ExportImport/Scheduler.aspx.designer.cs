namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class Scheduler
    {
        protected global::System.Web.UI.WebControls.GridView gvPHeader;

        protected global::System.Web.UI.WebControls.Button btnAddPH;

        protected global::System.Web.UI.WebControls.Button btnUpdatePH;

        protected global::System.Web.UI.WebControls.Button btnCancelPH;

        protected global::System.Web.UI.WebControls.Button btnDeletePH;

        protected global::System.Web.UI.WebControls.GridView gvPdetail;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFooter;

        protected global::System.Web.UI.WebControls.Button btnAddPD;

        protected global::System.Web.UI.WebControls.Button btnUpdatePD;

        protected global::System.Web.UI.WebControls.Button btnCancelPD;

        protected global::System.Web.UI.WebControls.Button btnDeletePD;
    }
}
