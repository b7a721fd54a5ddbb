namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class BonusPayoutReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
