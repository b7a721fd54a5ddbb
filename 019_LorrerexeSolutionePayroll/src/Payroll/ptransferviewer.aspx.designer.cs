namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class ptransferviewer
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
