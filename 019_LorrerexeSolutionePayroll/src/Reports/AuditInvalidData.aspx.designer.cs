namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class AuditInvalidData
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
