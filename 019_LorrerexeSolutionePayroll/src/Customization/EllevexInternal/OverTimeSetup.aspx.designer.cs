namespace Lorrerex.eSolution.ePayroll.Customization.EllevexInternal
{
    public partial class OverTimeSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_otsetup;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_dataentry;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_process;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_batch;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.TextBox txtFromPdate;

        protected global::System.Web.UI.WebControls.GridView gvEmployeeOT;

        protected global::System.Web.UI.WebControls.HiddenField hdnIsDirty;

        protected global::System.Web.UI.WebControls.Button btnCopy;
    }
}
