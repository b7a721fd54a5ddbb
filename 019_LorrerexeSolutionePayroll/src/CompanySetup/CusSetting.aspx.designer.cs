namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    // The page's controls, as its code uses them (its markup did not come with it).
    public partial class CusSetting
    {
        protected global::System.Web.UI.WebControls.MultiView MultiView1;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow10;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow11;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow12;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow3;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow4;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow5;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow6;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow7;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow8;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAllow9;
        protected global::System.Web.UI.WebControls.CheckBox chkIsEnableCrossMonth;
        protected global::System.Web.UI.WebControls.CheckBox chkSemiMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlDefaultCompanyCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayType;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfileCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlShitWorker;
        protected global::System.Web.UI.WebControls.DropDownList ddlTenureOfService;
        protected global::System.Web.UI.WebControls.GridView gvIsMVC;
        protected global::System.Web.UI.WebControls.GridView gvMvcAmount;
        protected global::System.Web.UI.WebControls.Label lblErrMsg;
        protected global::System.Web.UI.WebControls.Label lblSuccessMsg;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeConfirmChageMVC;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoSelection;
        protected global::System.Web.UI.WebControls.TextBox txtALlowAnnualLEDesc;
        protected global::System.Web.UI.WebControls.TextBox txtAllow10;
        protected global::System.Web.UI.WebControls.TextBox txtAllow11;
        protected global::System.Web.UI.WebControls.TextBox txtAllow12;
        protected global::System.Web.UI.WebControls.TextBox txtAllow3;
        protected global::System.Web.UI.WebControls.TextBox txtAllow4;
        protected global::System.Web.UI.WebControls.TextBox txtAllow5;
        protected global::System.Web.UI.WebControls.TextBox txtAllow6;
        protected global::System.Web.UI.WebControls.TextBox txtAllow7;
        protected global::System.Web.UI.WebControls.TextBox txtAllow8;
        protected global::System.Web.UI.WebControls.TextBox txtAllow9;
        protected global::System.Web.UI.WebControls.TextBox txtAllowAnnualLeaveEnchashment;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc10;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc11;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc12;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc3;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc4;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc5;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc6;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc7;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc8;
        protected global::System.Web.UI.WebControls.TextBox txtAllowDesc9;
        protected global::System.Web.UI.WebControls.TextBox txtAllowHoliday;
        protected global::System.Web.UI.WebControls.TextBox txtAllowHolidayDesc;
        protected global::System.Web.UI.WebControls.TextBox txtProfileName;
    }
}
