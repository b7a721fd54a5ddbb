namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class ZeroEmployeeReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divContent;

        protected global::System.Web.UI.WebControls.Button btnExportToText;

        protected global::AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;
    }
}
