namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebCPFPatPopupForm
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
