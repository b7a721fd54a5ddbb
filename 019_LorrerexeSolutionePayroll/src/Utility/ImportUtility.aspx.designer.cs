namespace Lorrerex.eSolution.ePayroll.Utility
{

    public partial class ImportUtility
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
