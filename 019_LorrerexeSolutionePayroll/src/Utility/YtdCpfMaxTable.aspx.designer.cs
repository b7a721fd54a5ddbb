namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class YtdCpfMaxTable
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
