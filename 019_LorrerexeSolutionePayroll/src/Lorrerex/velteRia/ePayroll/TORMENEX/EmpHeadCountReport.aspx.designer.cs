namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class EmpHeadCountReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.WebControls.Panel pancelRpt;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
    }
}
