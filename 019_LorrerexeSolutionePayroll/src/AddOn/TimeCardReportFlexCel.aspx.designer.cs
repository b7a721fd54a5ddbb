namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class TimeCardReportFlexCel
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;
        protected global::System.Web.UI.WebControls.Panel PanelRpt;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
    }
}
