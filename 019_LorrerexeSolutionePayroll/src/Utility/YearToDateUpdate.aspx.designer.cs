namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class YearToDateUpdate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
