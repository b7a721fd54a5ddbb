namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class N_InitializeNewYear
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.Label lblDatabaseYear;
        protected global::System.Web.UI.WebControls.TextBox txtDatabaseYear;
        protected global::System.Web.UI.WebControls.Label lblRCFAL;
        protected global::System.Web.UI.WebControls.DropDownList ddlRoundCarry;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCarryForwardLeave;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.CheckBox chkIniPayGroup;
        protected global::System.Web.UI.WebControls.Label lblPayGroupMessage;
        protected global::System.Web.UI.WebControls.Label lblPayGroupError;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.CheckBox chkIniEmpCal;
        protected global::System.Web.UI.WebControls.Label lblEmpMessage;
        protected global::System.Web.UI.WebControls.Label lblCpfLevy;
        protected global::System.Web.UI.WebControls.CheckBox chkIniCpfLevy;
        protected global::System.Web.UI.WebControls.Label lblCPFLevyMessage;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.CheckBox chkIniAllowance;
        protected global::System.Web.UI.WebControls.Label lblAllowanceMessage;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.CheckBox chkIniEmpCosCenter;
        protected global::System.Web.UI.WebControls.Label lblEmpCostCenterAlloMessage;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.CheckBox chkMisc;
        protected global::System.Web.UI.WebControls.Label lblMisc;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.CheckBox chkIniEmpServ;
        protected global::System.Web.UI.WebControls.Label lblEmpserv;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Label lblFooterMsg;
        protected global::System.Web.UI.WebControls.Panel pnlProgress;
        protected global::System.Web.UI.WebControls.Label lblMessgae;
        protected global::System.Web.UI.WebControls.Button btnCancelProcess;
        protected global::System.Web.UI.WebControls.Label lblMsgWait;
        protected global::System.Web.UI.WebControls.Button btnHiddenLoadData;
        protected global::System.Web.UI.WebControls.Label lblTotalTime;
    }
}
