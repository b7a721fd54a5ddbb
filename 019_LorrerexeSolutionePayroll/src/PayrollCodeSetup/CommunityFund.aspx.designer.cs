namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class CommunityFund
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel updatepanel1;
        protected global::AjaxControlToolkit.TabContainer TabContainer1;
        protected global::AjaxControlToolkit.TabPanel TabPanel1;
        protected global::System.Web.UI.WebControls.GridView gvCDACFund;
        protected global::System.Web.UI.WebControls.GridView gvSINDAFund;
        protected global::System.Web.UI.WebControls.GridView gvEUCFFund;
        protected global::System.Web.UI.WebControls.GridView gvMOSQFund;
        protected global::System.Web.UI.WebControls.TextBox txtSDFPercent;
        protected global::System.Web.UI.WebControls.TextBox txtMaxSalary;
        protected global::System.Web.UI.WebControls.TextBox txtMinimumContribution;
        protected global::System.Web.UI.WebControls.HiddenField hfSDFId;
        protected global::AjaxControlToolkit.TabPanel TabPanel2;
        protected global::System.Web.UI.WebControls.GridView gvUnion;
        protected global::AjaxControlToolkit.TabPanel TabPanel3;
        protected global::System.Web.UI.WebControls.GridView gvUni;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected global::AjaxControlToolkit.ConfirmButtonExtender confirmDeleteExt;
        protected global::System.Web.UI.WebControls.Panel pnlPopupConfirm;
        protected global::System.Web.UI.WebControls.Label lblMsg;
        protected global::System.Web.UI.WebControls.Label lblConfirmMsg;
        protected global::System.Web.UI.WebControls.Button btnPopupOk;
        protected global::System.Web.UI.WebControls.Button btnPopupCancel;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
    }
}
