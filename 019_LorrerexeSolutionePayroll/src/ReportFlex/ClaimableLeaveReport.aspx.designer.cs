namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class ClaimableLeaveReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor ReportParam;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor LeaveMapping;
        protected global::System.Web.UI.UpdatePanel upLeaveCost;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.DropDownList ddlLeave;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblPaycodeFrom;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlDepartment;
        protected global::System.Web.UI.WebControls.Panel pnlOption;
        protected global::System.Web.UI.WebControls.MultiView mvFilter;
        protected global::System.Web.UI.WebControls.View vDate;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblDate;
        protected global::System.Web.UI.WebControls.TextBox txtStartDate;
        protected global::System.Web.UI.WebControls.Button btnStartDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.Button btnEndDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator1;
        protected global::System.Web.UI.WebControls.Panel pnlSortBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy1;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy2;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label4;
    }
}
