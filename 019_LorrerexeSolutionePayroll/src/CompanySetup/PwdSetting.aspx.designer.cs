namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class PwdSetting
    {
        protected global::System.Web.UI.UpdatePanel upEmsDetails;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfileCode;
        protected global::System.Web.UI.WebControls.TextBox txtProfileName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Label lblSuccessMsg;
        protected global::System.Web.UI.WebControls.Label lblErrMsg;
        protected global::System.Web.UI.WebControls.CheckBox chkIsComplexPwd;
        protected global::System.Web.UI.WebControls.CheckBoxList chkComplexItems;
        protected global::System.Web.UI.WebControls.Label lblNoOfTries;
        protected global::System.Web.UI.WebControls.TextBox txtNoOfTries;
        protected global::System.Web.UI.WebControls.Label lblMinPwChar;
        protected global::System.Web.UI.WebControls.TextBox txtMinPwChar;
        protected global::System.Web.UI.WebControls.Label lblReUsePwdCycle;
        protected global::System.Web.UI.WebControls.TextBox txtReUsePwdCycle;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
    }
}
