namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class DatabaseAssignment
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.HiddenField hfNew;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblModify;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.DropDownList ddlDbGroup;

        protected global::System.Web.UI.UpdatePanel UpdatePanel2;

        protected global::System.Web.UI.WebControls.GridView gvDbAssignment;

        protected global::System.Web.UI.WebControls.HiddenField hfGroupId;
    }
}
