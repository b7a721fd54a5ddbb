namespace Lorrerex.eSolution.ePayroll.Iras.UserControls
{
    public partial class ucDefaultSelection
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager scriptManager;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAssessmentYear;

        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlChangePeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompanySelect;

        protected global::System.Web.UI.WebControls.DropDownList ddlQuerySelect;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
