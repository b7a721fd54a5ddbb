namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class StaffMovementReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Button btnPreview;
    }
}
