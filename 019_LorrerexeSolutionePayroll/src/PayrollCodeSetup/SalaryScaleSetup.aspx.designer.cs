namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class SalaryScaleSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLastTab;

        protected global::System.Web.UI.WebControls.HiddenField hfServiceYearID;

        protected global::System.Web.UI.WebControls.HiddenField hfNewYearSetup;

        protected global::System.Web.UI.WebControls.Button btnNewYearSetup;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.ListBox listBoxAllow;

        protected global::System.Web.UI.WebControls.Label lblFromYear;

        protected global::System.Web.UI.WebControls.Label lblToYear;

        protected global::System.Web.UI.WebControls.GridView gvSalaryScale;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
