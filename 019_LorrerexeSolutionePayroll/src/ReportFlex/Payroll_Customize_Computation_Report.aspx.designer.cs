namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class Payroll_Customize_Computation_Report
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.UpdatePanel upEmsDetails;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::CustomDropDown.ePayrollDropDown ddlFromEmployee;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::CustomDropDown.ePayrollDropDown ddlToEmployee;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label lblSortby1;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortby1;
        protected global::System.Web.UI.WebControls.Label lblSortby2;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortby2;
        protected global::System.Web.UI.WebControls.Label lblSortby3;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortby3;
        protected global::System.Web.UI.WebControls.CheckBox chkboxGroup;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeZero;
        protected global::System.Web.UI.WebControls.Button btnPDFExport;
        protected global::System.Web.UI.WebControls.Button btnExcelExport;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label2;
    }
}
