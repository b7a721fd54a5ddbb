namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class EmsApprovalReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.UpdatePanel upPayHistory;

        protected global::System.Web.UI.WebControls.HiddenField hfMinDate;

        protected global::System.Web.UI.WebControls.HiddenField hfMaxDate;

        protected global::System.Web.UI.WebControls.Label Label9;

        protected global::System.Web.UI.WebControls.CheckBox chkFullAction;

        protected global::System.Web.UI.WebControls.CheckBoxList chkAction;

        protected global::System.Web.UI.WebControls.CheckBox chkFullApproval;

        protected global::System.Web.UI.WebControls.CheckBoxList chkApproval;

        protected global::System.Web.UI.WebControls.TextBox txtFromDate;

        protected global::System.Web.UI.WebControls.TextBox txtToDate;

        protected global::CustomDropDown.ePayrollDropDown ddlFromUser;

        protected global::CustomDropDown.ePayrollDropDown ddlToUser;

        protected global::CustomDropDown.ePayrollDropDown ddlFormEmployee;

        protected global::CustomDropDown.ePayrollDropDown ddlToEmployee;

        protected global::System.Web.UI.WebControls.Button btnGenerateAllType;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;

        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;

        protected global::System.Web.UI.WebControls.Label Label1;
    }
}
