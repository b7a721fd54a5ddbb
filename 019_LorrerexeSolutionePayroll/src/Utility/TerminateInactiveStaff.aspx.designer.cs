namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class TerminateInactiveStaff
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.WebControls.Label lblSuccessMsg;
        protected global::System.Web.UI.WebControls.Label lblErrMsg;
        protected global::System.Web.UI.WebControls.TextBox txtInactiveBy;
        protected global::System.Web.UI.WebControls.TextBox txtTerminationDate;
        protected global::System.Web.UI.WebControls.Button btnAddTransDate;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender2;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkHDelete;
        protected global::System.Web.UI.WebControls.GridView gvInActiveStaff;
        protected global::System.Web.UI.WebControls.Button btnGenerateInActiveStaff;
        protected global::System.Web.UI.WebControls.Button btnTerminate;
        protected global::System.Web.UI.WebControls.Button btnReport;
        protected global::System.Web.UI.WebControls.Label lblEmpCount;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopupDelete;
        protected global::System.Web.UI.WebControls.Label lblConfirmation;
        protected global::System.Web.UI.WebControls.Label lblDeleteMsg;
        protected global::System.Web.UI.WebControls.Button btnConfirmTerminate;
        protected global::System.Web.UI.WebControls.Button btnPopupDeleteCancel;
        protected global::System.Web.UI.WebControls.Button fakeOkTerminate;
        protected global::System.Web.UI.WebControls.Button fakeCloseTerminate;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeReport;
        protected global::System.Web.UI.WebControls.Panel pnlFilter;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblSortBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected global::System.Web.UI.WebControls.Label lblSorting;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoOrdering;
        protected global::System.Web.UI.WebControls.Button fakeOk;
        protected global::System.Web.UI.WebControls.Button btnPrint;
        protected global::System.Web.UI.WebControls.Button btnCancelReport;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
    }
}
