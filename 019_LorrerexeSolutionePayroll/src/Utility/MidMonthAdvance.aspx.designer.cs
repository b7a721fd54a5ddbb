namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class MidMonthAdvance
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
