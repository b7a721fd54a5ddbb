namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class HourlyToMonthly
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor HRRT;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor HRMT;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor SEQS;

        protected global::System.Web.UI.UpdatePanel upBankMaster;

        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Label lblTotalCount;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymt;

        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::System.Web.UI.WebControls.DropDownList ddlScheme;

        protected global::System.Web.UI.WebControls.HiddenField hiddenWageTenureAdj;

        protected global::System.Web.UI.WebControls.Label lblTier1;

        protected global::System.Web.UI.WebControls.TextBox txtFirstTier;

        protected global::System.Web.UI.WebControls.Label lblTier2;

        protected global::System.Web.UI.WebControls.TextBox txtSecondTier;

        protected global::System.Web.UI.WebControls.Label lblTier3;

        protected global::System.Web.UI.WebControls.TextBox txtThirdTier;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTerAbsence;

        protected global::System.Web.UI.WebControls.GridView gvWageSetup;
    }
}
