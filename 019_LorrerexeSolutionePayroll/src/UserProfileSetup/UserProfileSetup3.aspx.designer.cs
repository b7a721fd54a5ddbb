namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class UserProfileSetup3
    {
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.WebControls.Button btnShowAll;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortyBy;
        protected global::System.Web.UI.WebControls.Label lblErrUserProfileSetup;
        protected global::System.Web.UI.WebControls.Label lblMsgUserProfileSetup;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfile;
        protected global::System.Web.UI.WebControls.GridView gvUserProfileSetup;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnGpSetupCancel;
        protected global::System.Web.UI.WebControls.Label lblFooter;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeGroupPopup;
        protected global::System.Web.UI.WebControls.Panel pnlFilter;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblGroupDescription;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
        protected global::System.Web.UI.WebControls.Button fakeOk;
        protected global::System.Web.UI.WebControls.Button btnOk;
        protected global::System.Web.UI.WebControls.Button btnCancelPopup;
        protected global::AjaxControlToolkit.ModalPopupExtender mdpModuleAdmin;
        protected global::System.Web.UI.WebControls.Panel pnlModuleAdmin;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.CheckBoxList chkModuleList;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divLorrevexHr;
        protected global::System.Web.UI.WebControls.CheckBox chkLocalHr;
        protected global::System.Web.UI.WebControls.CheckBox chkGlobalHr;
        protected global::System.Web.UI.WebControls.Label lblErrorMoudleAdim;
        protected global::System.Web.UI.WebControls.Button btnSelectModule;
        protected global::System.Web.UI.WebControls.Button btnCloseMoudle;
    }
}
