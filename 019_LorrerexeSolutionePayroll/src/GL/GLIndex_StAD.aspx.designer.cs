namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLIndex_StAD
    {
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCompany;

        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.WebControls.ValidationSummary vsCaree;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label lblPeriod;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label lblQuerySelect;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label lblCycleSelect;

        protected global::System.Web.UI.WebControls.Button btnStartPreview;

        protected global::System.Web.UI.WebControls.Button btnStandard;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;

        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
    }
}
