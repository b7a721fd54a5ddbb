namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processtats
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm frmProcessStats;

        protected global::System.Web.UI.WebControls.Panel pnlProcessStats;

        protected global::System.Web.UI.WebControls.GridView gvProContent;

        protected global::System.Web.UI.WebControls.Label lblFooterTitle;

        protected global::System.Web.UI.WebControls.Label lblFooterMsg;
    }
}
