namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class ExportImportMasterPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_350001_350002;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_350001_350003;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_350001_350004;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_350001_350005;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_350001_350006;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_350001_350007;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_350001_350008;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder cpEI;
    }
}
