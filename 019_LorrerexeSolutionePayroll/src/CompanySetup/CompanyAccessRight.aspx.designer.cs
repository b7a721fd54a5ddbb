namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class CompanyAccessRight
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.RadioButtonList rdoSortBy;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.UpdatePanel upReportSelection;

        protected global::System.Web.UI.WebControls.GridView GridCompanyAccessRight;

        protected global::System.Web.UI.WebControls.Label lblSummaryCodeText;

        protected global::System.Web.UI.WebControls.TextBox txtCompanyDescr;
    }
}
