namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_cost;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_trax_summary;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_trax;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_department;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_sum;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
