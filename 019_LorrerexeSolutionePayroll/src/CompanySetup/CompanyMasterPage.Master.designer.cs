namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class ComapnyMasterPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_5001020_500010;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_5001020_500011;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_5001020_500012;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_5001020_500013;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder cpCompany;
    }
}
