namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class LeaveCostingReport_Landscape
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.UpdatePanel upLeaveCost;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Panel pnlPrintBy;

        protected global::System.Web.UI.WebControls.Label lblFirstGroup;

        protected global::System.Web.UI.WebControls.DropDownList ddlFirstGroup;

        protected global::System.Web.UI.WebControls.Label lblSecondGroup;

        protected global::System.Web.UI.WebControls.DropDownList ddlSecondGroup;

        protected global::System.Web.UI.WebControls.Label lblOrderBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlOrderBy;

        protected global::System.Web.UI.WebControls.Label lblReportFormat;

        protected global::System.Web.UI.WebControls.DropDownList ddlReportFormat;

        protected global::System.Web.UI.WebControls.Panel pnlOption;

        protected global::System.Web.UI.WebControls.CheckBox chkIncludeBFLeave;

        protected global::System.Web.UI.WebControls.CheckBox chkIncludeServicePoint;

        protected global::System.Web.UI.WebControls.CheckBox chkIncludeOffInLieu;

        protected global::System.Web.UI.WebControls.CheckBox chkExcludeResignedStaff;

        protected global::System.Web.UI.WebControls.Button btnExportPDF;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;

        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;

        protected global::System.Web.UI.WebControls.Label Label4;
    }
}
