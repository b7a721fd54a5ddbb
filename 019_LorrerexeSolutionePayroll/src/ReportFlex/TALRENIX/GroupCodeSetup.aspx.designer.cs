namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    public partial class GroupCodeSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlGroupCode;

        protected global::System.Web.UI.WebControls.GridView gvGroupCodeSetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divChild1;

        protected global::System.Web.UI.WebControls.Button btnAddMapping;

        protected global::System.Web.UI.WebControls.Button btnUpdateMapping;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Button btnDeleteMapping;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.ListBox lstCode;
    }
}
