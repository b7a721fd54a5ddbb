namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class TMSProjectCostingReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Panel Panel3;

        protected global::System.Web.UI.WebControls.TextBox txtStartDate;

        protected global::System.Web.UI.WebControls.Button btnStartDate;

        protected global::AjaxControlToolkit.CalendarExtender ceStartDate;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;

        protected global::System.Web.UI.WebControls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.Button btnEndDate;

        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;

        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator1;

        protected global::System.Web.UI.WebControls.Panel PanelOption;

        protected global::System.Web.UI.WebControls.Label lblReportType;

        protected global::System.Web.UI.WebControls.DropDownList ddlOption;

        protected global::System.Web.UI.WebControls.CheckBox chkMHours;

        protected global::System.Web.UI.WebControls.CheckBox chkExcludeFreeFieldTicked;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;

        protected global::System.Web.UI.WebControls.Button btnExportFreeFieldEmpList;

        protected global::System.Web.UI.WebControls.TextBox txtLogMessageBox;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;

        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Button btnLoad;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
