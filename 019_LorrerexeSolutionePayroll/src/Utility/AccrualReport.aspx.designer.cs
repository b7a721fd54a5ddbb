namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class AccrualReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::CrystalDecisions.Web.CrystalReportViewer crvAccrualReport;
    }
}
