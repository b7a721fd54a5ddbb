namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class CPFMaxReportNew
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Panel pancelRpt;

        protected global::AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;

        protected global::System.Web.UI.WebControls.Button btnExportPDF;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;

        protected global::System.Web.UI.WebControls.Label labMessage;
    }
}
