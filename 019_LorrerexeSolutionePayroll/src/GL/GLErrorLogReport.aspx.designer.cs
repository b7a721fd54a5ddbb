namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLErrorLogReport
    {
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden RedirectFromPage;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.WebControls.Button btnDownloadGLReport;
    }
}
