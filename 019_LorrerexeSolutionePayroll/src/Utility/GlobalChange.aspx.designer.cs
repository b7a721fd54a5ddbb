namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class GlobalChange
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
