namespace Lorrerex.eSolution.ePayroll.Utility
{

    public partial class InitializeNewYear
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Button btnAfterProcess;
        protected global::System.Web.UI.WebControls.Button btnDownloadMissingEmpNo;
        protected global::System.Web.UI.WebControls.HiddenField IsPressF10;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Label lblFooterMsg;
        protected global::System.Web.UI.WebControls.Label lblDatabaseYear;
        protected global::System.Web.UI.WebControls.TextBox txtDatabaseYear;
        protected global::System.Web.UI.WebControls.Label lblQuery;
        protected global::System.Web.UI.WebControls.Label lblCompnay;
        protected global::System.Web.UI.WebControls.Label lblRCFAL;
        protected global::System.Web.UI.WebControls.DropDownList ddlRoundCarry;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCarryForwardLeave;
        protected global::System.Web.UI.WebControls.Label lblPayGroup;
        protected global::System.Web.UI.WebControls.CheckBox chkIniPayGroup;
        protected global::System.Web.UI.WebControls.Label lblPayGroupMessage;
        protected global::System.Web.UI.WebControls.Label lblPayGroupError;
        protected global::System.Web.UI.WebControls.Label lblEmpCal;
        protected global::System.Web.UI.WebControls.CheckBox chkIniEmpCal;
        protected global::System.Web.UI.WebControls.Label lblEmpMessage;
        protected global::System.Web.UI.WebControls.Label lblCpfLevy;
        protected global::System.Web.UI.WebControls.CheckBox chkIniCpfLevy;
        protected global::System.Web.UI.WebControls.Label lblCPFLevyMessage;
        protected global::System.Web.UI.WebControls.Label lblAllowance;
        protected global::System.Web.UI.WebControls.CheckBox chkIniAllowance;
        protected global::System.Web.UI.WebControls.Label lblAllowanceMessage;
        protected global::System.Web.UI.WebControls.Label lblEmpCosCenter;
        protected global::System.Web.UI.WebControls.CheckBox chkIniEmpCosCenter;
        protected global::System.Web.UI.WebControls.Label lblEmpCostCenterAlloMessage;
        protected global::System.Web.UI.WebControls.Label lblMisc;
        protected global::System.Web.UI.WebControls.CheckBox chkMisc;
        protected global::System.Web.UI.WebControls.Label lblMiscMessage;
        protected global::System.Web.UI.WebControls.Label lblEmpServ;
        protected global::System.Web.UI.WebControls.CheckBox chkIniEmpServ;
        protected global::System.Web.UI.WebControls.Label lblEmpservMessage;
        protected global::System.Web.UI.WebControls.HiddenField hfPopup;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected global::System.Web.UI.WebControls.Panel pnlProgress;
        protected global::System.Web.UI.WebControls.Label lblMessgae;
        protected global::EO.Web.ProgressBar pbProgress;
        protected global::System.Web.UI.WebControls.Button btnCancelProcess;
        protected global::System.Web.UI.WebControls.Label lblMsgWait;
        protected global::System.Web.UI.WebControls.Button btnHiddenLoadData;
        protected global::System.Web.UI.WebControls.Label lblTotalTime;
    }
}
