namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class CompanySetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::AjaxControlToolkit.TabContainer containerTabCompanySetup;
        protected global::AjaxControlToolkit.TabPanel tabCompanySetup;
        protected global::System.Web.UI.WebControls.Label lblCompanySetupMesage;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegion;
        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;
        protected global::System.Web.UI.WebControls.TextBox txtCompRegistration;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupTelNo;
        protected global::System.Web.UI.WebControls.TextBox txtCompanyCode;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupFaxNo;
        protected global::System.Web.UI.WebControls.TextBox txtCompanyName;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupEmail;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupAddress1;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupURL;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupAddress2;
        protected global::System.Web.UI.WebControls.TextBox txtComSetupPostalCode;
        protected global::System.Web.UI.WebControls.TextBox txtContactPersonName;
        protected global::System.Web.UI.WebControls.TextBox txtContactPersonTelNo;
        protected global::System.Web.UI.WebControls.DropDownList ddlContactPersonDesignation;
        protected global::System.Web.UI.WebControls.TextBox txtContactPersonFaxNo;
        protected global::System.Web.UI.WebControls.TextBox txtContactPersonEmail;
        protected global::System.Web.UI.WebControls.CheckBox chkAutoConfirmationDueNotice;
        protected global::System.Web.UI.WebControls.CheckBox chkMasterIDAuditTrail;
        protected global::System.Web.UI.WebControls.Button btnCompSetupNext;
        protected global::AjaxControlToolkit.TabPanel tabSatuaryRequirement;
        protected global::System.Web.UI.WebControls.Label lblSaturaryReqMesg;
        protected global::System.Web.UI.WebControls.TextBox txtCPFAccountNo;
        protected global::System.Web.UI.WebControls.TextBox txtBankCode;
        protected global::System.Web.UI.WebControls.Button btnBankMasterPopup;
        protected global::System.Web.UI.WebControls.TextBox txtCPFVolAccount;
        protected global::System.Web.UI.WebControls.TextBox txtBranchNo;
        protected global::System.Web.UI.WebControls.TextBox txtIncomeAccount;
        protected global::System.Web.UI.WebControls.TextBox txtBankAccountNo;
        protected global::System.Web.UI.WebControls.TextBox txtCompanyROCNo;
        protected global::System.Web.UI.WebControls.DropDownList ddlCPFMaxFormula;
        protected global::System.Web.UI.WebControls.TextBox txtLinkLeaveToModify;
        protected global::System.Web.UI.WebControls.TextBox txtNSPCode;
        protected global::System.Web.UI.WebControls.TextBox txtLinkClaimToModify;
        protected global::System.Web.UI.WebControls.TextBox txtRetiredAge;
        protected global::System.Web.UI.WebControls.Button btnSaturarySetupPrevious;
        protected global::System.Web.UI.WebControls.Button btnSatuaryNext;
        protected global::System.Web.UI.WebControls.Panel pnlPopupBankMaster;
        protected global::System.Web.UI.WebControls.Label lblCareer;
        protected global::System.Web.UI.WebControls.GridView gvBankMaster;
        protected global::System.Web.UI.WebControls.Button btnCanceleBankMasetr;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBankMasterCompany;
        protected global::AjaxControlToolkit.TabPanel tabSystemSetting;
        protected global::System.Web.UI.WebControls.Button btnSatuaryPrevious;
        protected global::System.Web.UI.WebControls.Button btnCompSetupSave;
        protected global::System.Web.UI.WebControls.Button btnCompSetupCancel;
    }
}
