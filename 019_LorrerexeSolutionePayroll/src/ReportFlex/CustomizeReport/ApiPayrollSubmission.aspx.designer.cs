namespace Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport
{
    public partial class ApiPayrollSubmission
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.UpdatePanel pnlUpdate;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.Button btnCallApi;
        protected global::System.Web.UI.WebControls.Label lblDepartment;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlDepartment;
        protected global::System.Web.UI.WebControls.Label Label21;
        protected global::System.Web.UI.WebControls.Label Label22;
        protected global::System.Web.UI.WebControls.Label Label23;
        protected global::System.Web.UI.WebControls.Label Label24;
        protected global::System.Web.UI.WebControls.Label Label25;
        protected global::System.Web.UI.WebControls.GridView gvApiLog;
        protected global::System.Web.UI.WebControls.GridView gvDetails;
        protected global::System.Web.UI.WebControls.Label lblMessageError;
        protected global::System.Web.UI.WebControls.Label lblSuccessMessage;
    }
}
