namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class N_UserAccessTranfer
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.HiddenField hfParentID;

        protected global::System.Web.UI.WebControls.HiddenField hfHierarchy;

        protected global::System.Web.UI.WebControls.HiddenField hfProfileCode;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblModify;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCacel;

        protected global::System.Web.UI.WebControls.DropDownList ddlProfile;

        protected global::CustomDropDown.ePayrollDropDown ddlFromUser;

        protected global::System.Web.UI.WebControls.Label lblFromSupervisor;

        protected global::System.Web.UI.WebControls.Label lblRole;

        protected global::System.Web.UI.WebControls.RadioButtonList rdoChangeType;

        protected global::System.Web.UI.WebControls.DropDownList ddlProfileTo;

        protected global::CustomDropDown.ePayrollDropDown ddlSupervisor;

        protected global::System.Web.UI.WebControls.Label lblNewSupervisorRole;
    }
}
