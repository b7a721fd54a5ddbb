namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualImportData
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel;
        protected global::System.Web.UI.WebControls.Button btnImport;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.Label lblCycle;
        protected global::System.Web.UI.WebControls.TextBox txtStartDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.DropDownList ddlOption;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeNormal;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeCasual;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeContractStaff;
        protected global::System.Web.UI.WebControls.TextBox txtMessage;
    }
}
