namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class CodeMapping
    {
        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList DropDownList1;

        protected global::System.Web.UI.WebControls.GridView gvMapDetail;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divChild1;

        protected global::System.Web.UI.WebControls.Button btnAddMapping;

        protected global::System.Web.UI.WebControls.Button btnUpdateMapping;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Button btnDeleteMapping;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.ListBox lstCode;
    }
}
