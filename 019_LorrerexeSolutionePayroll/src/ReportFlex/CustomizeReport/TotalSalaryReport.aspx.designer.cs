namespace Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport
{
    public partial class TotalSalaryReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.UpdatePanel upTotalSalary;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Label lblReportType;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportType;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label4;
    }
}
