namespace Lorrerex.eSolution.ePayroll.IrasIr21
{
    public partial class IR21_Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }

    public partial class IRAS_Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
