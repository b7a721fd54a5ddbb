namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualMaster
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_casualentry;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_import;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_process;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_allow;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_batch;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_transfer;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
