namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class Global
    {
        protected global::System.Web.UI.WebControls.GridView gvGlobal;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divChild1;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnUpdateGlobal;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Button btnDeleteGlobal;
    }
}
