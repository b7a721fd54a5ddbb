namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class LeaveBalanceSummaryReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.UpdatePanel upLeaveBalanceSummary;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel FTPanel;
        protected global::System.Web.UI.WebControls.Label lblFromEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.Label lblDeparmentFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartmentFrom;
        protected global::System.Web.UI.WebControls.Label lblCostCentreFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCentreFrom;
        protected global::System.Web.UI.WebControls.Label lblToEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.Label lblDepartmentTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartmentTo;
        protected global::System.Web.UI.WebControls.Label lblCostCentreTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCentreTo;
        protected global::System.Web.UI.WebControls.Panel PBPanel;
        protected global::System.Web.UI.WebControls.Label lblGroupby1;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupby1;
        protected global::System.Web.UI.WebControls.Label lblGroupby2;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupby2;
        protected global::System.Web.UI.WebControls.Panel OBPanel;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoOrderBy;
        protected global::System.Web.UI.WebControls.Panel chkOptionPanel;
        protected global::System.Web.UI.WebControls.CheckBox chkIncludedTerminatedStaff;
        protected global::System.Web.UI.WebControls.CheckBox chkPrintGrandTotal;
        protected global::System.Web.UI.WebControls.CheckBox chkPrintSubtotal;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel_Async;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblEmpSearch;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.HiddenField hfGetEmpNo;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::EO.Web.ProgressBar ProgressBar1;
        protected global::System.Web.UI.WebControls.Button btnHiddenLoadReport;
        protected global::System.Web.UI.WebControls.TextBox textEOTaskType;
    }
}
