namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class LeaveTakenReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.ValidationSummary vsLeaveTakenRpt;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.DropDownList ddlReportTemplate;

        protected global::System.Web.UI.WebControls.DropDownList ddlLeaveCodeFrom;

        protected global::System.Web.UI.WebControls.DropDownList ddlLaeveCodeTo;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;

        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromDepartment;

        protected global::System.Web.UI.WebControls.DropDownList ddlToDepartment;

        protected global::System.Web.UI.WebControls.TextBox txtStartDate;

        protected global::System.Web.UI.WebControls.Button btnStartDate;

        protected global::AjaxControlToolkit.CalendarExtender ceStartDate;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;

        protected global::System.Web.UI.WebControls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.Button btnEndDate;

        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;

        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator1;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.CheckBox chkAll;

        protected global::System.Web.UI.WebControls.CheckBoxList chkReportType;

        protected global::System.Web.UI.WebControls.Panel Panel3;

        protected global::System.Web.UI.WebControls.DropDownList ddlSort;

        protected global::System.Web.UI.WebControls.Button btnReport;

        protected global::System.Web.UI.WebControls.Label lblFooterMsg;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeTemplatePopup;

        protected global::System.Web.UI.WebControls.Panel pnlTemplate;

        protected global::System.Web.UI.WebControls.Label lblTemplate;

        protected global::System.Web.UI.WebControls.Button btnFake;
    }
}
