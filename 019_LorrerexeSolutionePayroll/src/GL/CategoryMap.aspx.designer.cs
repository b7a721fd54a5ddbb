namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class CategoryMap
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblErrorMessage;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Panel pnlCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlSourceCategory;
        protected global::System.Web.UI.WebControls.DropDownList ddlTargetCategory;
        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
