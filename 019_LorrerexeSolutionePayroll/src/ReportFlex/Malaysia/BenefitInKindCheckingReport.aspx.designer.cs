namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class BenefitInKindCheckingReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
