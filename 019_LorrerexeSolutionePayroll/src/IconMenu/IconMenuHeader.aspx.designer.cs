namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class IconMenuHeader
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;
    }
}
