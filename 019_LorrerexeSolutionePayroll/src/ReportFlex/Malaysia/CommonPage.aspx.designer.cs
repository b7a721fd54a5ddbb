namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class CommonPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
