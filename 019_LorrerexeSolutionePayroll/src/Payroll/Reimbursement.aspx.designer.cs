namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class Reimbursement
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel up;
        protected global::System.Web.UI.WebControls.HiddenField hfPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnProcess;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnStop;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Button btnReport;
        protected global::System.Web.UI.WebControls.Button btnCallApi;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.Label lblCycle;
        protected global::System.Web.UI.WebControls.Label lblCompanySelection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatchGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::System.Web.UI.WebControls.TextBox txtProcessingComments;
        protected global::System.Web.UI.WebControls.TextBox txtFromDate;
        protected global::System.Web.UI.WebControls.TextBox txtToDate;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.Button btnPopupApiStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilterBy;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
        protected global::System.Web.UI.WebControls.GridView gvMain;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlToPeriod;
        protected global::System.Web.UI.WebControls.Button btnGeneratePDF;
        protected global::System.Web.UI.WebControls.Button btnGenerateExcel;
        protected global::System.Web.UI.WebControls.Label Label21;
        protected global::System.Web.UI.WebControls.Label Label22;
        protected global::System.Web.UI.WebControls.Label Label23;
        protected global::System.Web.UI.WebControls.Label Label24;
        protected global::System.Web.UI.WebControls.Label Label25;
        protected global::System.Web.UI.WebControls.GridView gvApiStatus;
    }
}
