namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class FlexCelChart
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
    }
}
