namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterReport_NTL
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Button btnExcel;

        protected global::System.Web.UI.WebControls.Button btnPDF;

        protected global::System.Web.UI.WebControls.Button btnSaveText;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;

        protected global::System.Web.UI.WebControls.TextBox txtMessage;
    }
}
