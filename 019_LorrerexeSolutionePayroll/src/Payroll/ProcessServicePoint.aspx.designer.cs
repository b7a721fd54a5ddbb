namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class ProcessServicePoint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel upUpdatePanel;
        protected global::System.Web.UI.WebControls.HiddenField hfPeriod;
        protected global::System.Web.UI.WebControls.HiddenField hfPeriodProcessed;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::System.Web.UI.WebControls.Button btnCalculate;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnProcess;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnStop;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Button btnGenerateReport;
        protected global::System.Web.UI.WebControls.Label lblCompanySelection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.WebControls.TextBox txtServicePointCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlCalcuationMethod;
        protected global::System.Web.UI.WebControls.TextBox txtCalculation;
        protected global::System.Web.UI.WebControls.DropDownList ddlProrateServicePoint;
        protected global::System.Web.UI.WebControls.TextBox txtWorkingDay;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoPayCycle;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
        protected global::System.Web.UI.WebControls.GridView gvEmployees;
        protected global::System.Web.UI.WebControls.Label lblEmployeeCount;
        protected global::System.Web.UI.WebControls.Label lblServiceCount;
    }
}
