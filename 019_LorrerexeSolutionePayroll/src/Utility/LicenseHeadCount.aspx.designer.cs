namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class LicenseHeadCount
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor H;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor L;

        protected global::System.Web.UI.WebControls.HiddenField hfheadcount;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fieldAdmin;

        protected global::System.Web.UI.WebControls.Label lblPeriod;

        protected global::System.Web.UI.WebControls.TextBox txtHeadCount;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtAdminPassword;

        protected global::System.Web.UI.WebControls.Label lblMaxSubscribe;

        protected global::System.Web.UI.WebControls.Label lblAppStartOn;

        protected global::System.Web.UI.WebControls.Label lblMemory;

        protected global::System.Web.UI.WebControls.GridView gvOnlineUser;
    }
}
