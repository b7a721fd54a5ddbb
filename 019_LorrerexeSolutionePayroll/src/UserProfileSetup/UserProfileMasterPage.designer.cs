namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class UserProfileMasterPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_1001040_100010;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_1001040_100011;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_1001040_100012;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_1001040_100013;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor new_user;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor new_menu;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor new_access;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphUserSetup;
    }
}
