namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class N_CostcentreSetupReport
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.ScriptManager ScriptManager1;

        protected System.Web.UI.HtmlControls.HtmlGenericControl divContent;

        protected System.Web.UI.WebControls.Button btnExportExcel;

        protected System.Web.UI.WebControls.Button btnExportPDF;

        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;

        protected AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;
    }
}
