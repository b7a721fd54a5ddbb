namespace Lorrerex.eSolution.ePayroll.ReportFlex
{

    public partial class ProjectCostingReport
    {

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Panel pancelRpt;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;

        protected global::System.Web.UI.WebControls.Button btnExportPDF;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
    }
}
