namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class UserDBAccessControl
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblModify;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblUserId;
        protected global::System.Web.UI.WebControls.DropDownList ddlUser;
        protected global::System.Web.UI.WebControls.Label lblGroupId;
        protected global::System.Web.UI.WebControls.DropDownList ddlDbGroup;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkAreAllLocked;
        protected global::System.Web.UI.WebControls.TextBox txtHDbLockEffDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUserDBAccCtrl;
        protected global::System.Web.UI.WebControls.GridView gvUserDbAccCtrl;
        protected global::System.Web.UI.WebControls.HiddenField hfUserId;
        protected global::System.Web.UI.WebControls.HiddenField hfDbGroupId;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeUserSearch;
        protected global::System.Web.UI.WebControls.Panel pnlUserSearch;
        protected global::System.Web.UI.WebControls.Label lblUserSearch;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.HiddenField hfGetUserNo;
        protected global::System.Web.UI.WebControls.Button btnFakeUserSearch;
    }
}
