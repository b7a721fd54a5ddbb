namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class TemplateTableSetup
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlTemplate;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;

        protected global::System.Web.UI.WebControls.GridView gvTHeader;

        protected global::System.Web.UI.WebControls.CheckBox chkSelectedtable;

        protected global::System.Web.UI.WebControls.GridView gvSelectedTable;

        protected global::System.Web.UI.WebControls.TextBox txtLog;
    }
}
