namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class TimeCardReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.ValidationSummary vsLeaveTakenRpt;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;

        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;

        protected global::System.Web.UI.WebControls.DropDownList ddlDepFrom;

        protected global::System.Web.UI.WebControls.DropDownList ddlDepTo;

        protected global::System.Web.UI.WebControls.TextBox txtStartDate;

        protected global::System.Web.UI.WebControls.Button btnStartDate;

        protected global::AjaxControlToolkit.CalendarExtender ceStartDate;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.Button btnEndDate;

        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;

        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator1;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlGroup;

        protected global::System.Web.UI.WebControls.DropDownList ddlReport;

        protected global::System.Web.UI.WebControls.DropDownList ddlFilter;

        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;

        protected global::System.Web.UI.WebControls.Button btnReport;

        protected global::System.Web.UI.WebControls.Button btnExportPDF;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;

        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;

        protected global::System.Web.UI.WebControls.Label lblEmpSearch;

        protected global::System.Web.UI.WebControls.Button Button2;

        protected global::System.Web.UI.WebControls.HiddenField hfGetEmpNo;

        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
    }
}
