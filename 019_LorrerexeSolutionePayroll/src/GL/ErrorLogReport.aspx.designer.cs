namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class ErrorLogReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
    }
}
