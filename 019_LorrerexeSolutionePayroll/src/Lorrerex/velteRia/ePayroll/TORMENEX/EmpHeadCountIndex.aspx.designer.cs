namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class EmpHeadCountIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.Label lblPeriodFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodFrom;
        protected global::System.Web.UI.WebControls.Label lblPeriodTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodTo;
        protected global::System.Web.UI.WebControls.Label lblDepFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepFrom;
        protected global::System.Web.UI.WebControls.Label lblDepTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepTo;
        protected global::System.Web.UI.WebControls.Button btnPreview;
    }
}
