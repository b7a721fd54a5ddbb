namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class SalaryAutoCappingReports
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
