namespace Lorrerex.eSolution.ePayroll.Utility
{

    public partial class HideWageTurnOn
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMsgTitle;
    }
}
