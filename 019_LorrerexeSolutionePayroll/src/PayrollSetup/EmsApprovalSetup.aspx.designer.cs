namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    // The page's controls, as its code uses them (its markup did not come with it).
    public partial class EmsApprovalSetup
    {
        protected global::System.Web.UI.WebControls.ListBox listboxCompany;
        protected global::System.Web.UI.WebControls.ListBox listUserID;
        protected global::System.Web.UI.WebControls.GridView gvDeparmentMapping;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
