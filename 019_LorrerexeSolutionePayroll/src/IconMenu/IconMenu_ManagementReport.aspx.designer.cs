namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class IconMenu_ManagementReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm formElem;
    }
}
