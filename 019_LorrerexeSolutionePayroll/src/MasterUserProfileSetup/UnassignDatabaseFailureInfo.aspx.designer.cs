namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class UnassignDatabaseFailureInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label lblErrMsg;
        protected global::System.Web.UI.WebControls.TextBox txtFailMsg;
        protected global::System.Web.UI.WebControls.Label lblDatabase;
        protected global::System.Web.UI.WebControls.TextBox txtDatabase;
        protected global::System.Web.UI.WebControls.Label lblSource;
        protected global::System.Web.UI.WebControls.TextBox txtSource;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUserList;
        protected global::System.Web.UI.WebControls.GridView gvUserList;
        protected global::System.Web.UI.WebControls.HiddenField hfValue;
    }
}
