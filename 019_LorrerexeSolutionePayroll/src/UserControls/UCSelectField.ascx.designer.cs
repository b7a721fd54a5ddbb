namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public partial class UCSelectField
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divmainform;

        protected global::System.Web.UI.WebControls.Label txtHeader;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.GridView GridFieldSelection;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Label lblStatus;

        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
