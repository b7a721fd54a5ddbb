namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;

        protected global::System.Web.UI.WebControls.Button btnExportPDF;

        protected global::System.Web.UI.WebControls.Button btnExportTxt;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::System.Web.UI.WebControls.GridView gv;
    }
}
