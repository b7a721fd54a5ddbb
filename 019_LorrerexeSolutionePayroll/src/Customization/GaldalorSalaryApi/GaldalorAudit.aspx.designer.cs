namespace Lorrerex.eSolution.ePayroll.Customization.GaldalorSalaryApi
{
    public partial class GaldalorAudit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_salary;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_audit;

        protected global::System.Web.UI.WebControls.DropDownList ddlAuditPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlAuditCategory;

        protected global::System.Web.UI.WebControls.GridView gvAuditLog;
    }
}
