namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class ErrorPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::System.Web.UI.WebControls.Panel pnlGeneralError;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMsgTitle;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr1;

        protected global::System.Web.UI.WebControls.Label lblUrl;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr2;

        protected global::System.Web.UI.WebControls.Label lblSource;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr3;

        protected global::System.Web.UI.WebControls.Label lblHelpLink;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr4;

        protected global::System.Web.UI.WebControls.Label lblErrDetail;

        protected global::System.Web.UI.WebControls.Panel pnlAccessDenied;

        protected global::System.Web.UI.WebControls.Label lblAccessDeginied;
    }
}
