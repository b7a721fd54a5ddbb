namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class VariableServicePointSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLastTab;
        protected global::System.Web.UI.WebControls.HiddenField hfServiceYearID;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.ListBox listboxCompany;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.Label lblPercent;
        protected global::System.Web.UI.WebControls.Label lblModifyDate;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.GridView gvSvsPeriod;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
