namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class DatabaseGroupSetup
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden IsAddNew;

        protected global::System.Web.UI.WebControls.HiddenField hfNew;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblModify;

        protected global::System.Web.UI.WebControls.Button btnNew;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.GridView gvDbGroup;

        protected global::System.Web.UI.WebControls.TextBox txtGroupId;

        protected global::System.Web.UI.WebControls.TextBox txtGroupName;

        protected global::System.Web.UI.WebControls.HiddenField hfGroupId;
    }
}
