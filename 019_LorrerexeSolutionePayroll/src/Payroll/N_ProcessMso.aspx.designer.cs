namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ProcessMso
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel upBonusIndividual;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.RadioButton rdoPDF;
        protected global::System.Web.UI.WebControls.RadioButton rdoExcel;
        protected global::System.Web.UI.WebControls.RadioButton rdoExcelSummary;
        protected global::System.Web.UI.WebControls.Label lblFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCallerID;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.Button btnReport;
        protected global::System.Web.UI.WebControls.Button btnPALMSO;
        protected global::System.Web.UI.WebControls.Button btnPATMSO;
        protected global::System.Web.UI.WebControls.Button btnSummaryReport;
        protected global::System.Web.UI.WebControls.TextBox txtEntitlement;
        protected global::System.Web.UI.WebControls.DropDownList ddlClassification;
        protected global::System.Web.UI.WebControls.Label lblRecordCount;
        protected global::System.Web.UI.WebControls.TextBox txtAllowanceCode1;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilterBy;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.WebControls.TextBox txtAllowanceCode2;
        protected global::System.Web.UI.WebControls.DropDownList ddlRoundMethod;
        protected global::System.Web.UI.WebControls.TextBox txtAllowanceCode3;
        protected global::System.Web.UI.WebControls.TextBox txtFromDate;
        protected global::System.Web.UI.WebControls.TextBox txtToDate;
        protected global::System.Web.UI.WebControls.Label lblMedisaveMaxAmount;
        protected global::System.Web.UI.WebControls.TextBox txtMaxAmount;
        protected global::System.Web.UI.WebControls.GridView gvEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlCpfAccount;
        protected global::System.Web.UI.WebControls.TextBox txtInterestFWL;
        protected global::System.Web.UI.WebControls.TextBox txtInterestCpf;
        protected global::System.Web.UI.WebControls.TextBox txtAddFwl;
        protected global::System.Web.UI.WebControls.TextBox txtComchest;
        protected global::System.Web.UI.WebControls.TextBox txtAdiceCode;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeFWL;
        protected global::System.Web.UI.WebControls.DropDownList ddlMsoAccount;
        protected global::System.Web.UI.WebControls.TextBox txtCpfLatePaymentInterestRate;
        protected global::System.Web.UI.WebControls.TextBox txtFWLLatePaymentInerestRate;
        protected global::System.Web.UI.WebControls.TextBox txtAddFWL2;
        protected global::System.Web.UI.WebControls.TextBox txtAdviceCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlDateIdentifier;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeFWLPayment2;
        protected global::System.Web.UI.WebControls.Button btnGenerateCpfPal;
        protected global::System.Web.UI.WebControls.Button btnGenerateCpfPat;
    }
}
