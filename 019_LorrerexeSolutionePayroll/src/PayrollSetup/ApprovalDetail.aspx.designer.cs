namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    // The page's controls, as its code uses them (its markup did not come with it).
    public partial class ApprovalDetail
    {
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.DropDownList ddlFormEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.GridView gvApprovalDetail;
        protected global::System.Web.UI.WebControls.HiddenField hidApprovalStatus;
        protected global::System.Web.UI.WebControls.HiddenField hidIsLoginApproval;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoApproval;
    }
}
