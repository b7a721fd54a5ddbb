namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_TerInactiveAbsenceTrans
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnGenerate;
        protected global::System.Web.UI.WebControls.Button btnProcess;
        protected global::System.Web.UI.WebControls.Button btnReport;
        protected global::System.Web.UI.WebControls.Button btnExcel;
        protected global::System.Web.UI.WebControls.Label lblTotalEmpCount;
        protected global::CustomDropDown.ePayrollDropDown ddlDepartment;
        protected global::System.Web.UI.WebControls.DropDownList ddlTypeOfTermination;
        protected global::System.Web.UI.WebControls.TextBox txtProgressionDate;
        protected global::System.Web.UI.WebControls.GridView gvInActiveStaff;
        protected global::System.Web.UI.WebControls.Panel pnlFilter;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblSortBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected global::System.Web.UI.WebControls.Label lblSorting;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoOrdering;
        protected global::System.Web.UI.WebControls.Button fakeOk;
        protected global::System.Web.UI.WebControls.Button btnPrint;
        protected global::System.Web.UI.WebControls.Button btnCancelReport;
        protected global::System.Web.UI.WebControls.HiddenField hfPopup;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected global::System.Web.UI.WebControls.Panel pnlProgress;
        protected global::System.Web.UI.WebControls.Label lblProgressBar;
        protected global::EO.Web.ProgressBar pbProcessStatus;
    }
}
