namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class MessageDialog
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divContent;

        protected global::System.Web.UI.WebControls.Button btnExportToText;

        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;

        protected global::AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;
    }
}
