namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLFinancialPeriod
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl codeSetup;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblErrorMessageCodeSetup;
        protected global::System.Web.UI.WebControls.Label lblMessageCodeSetup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetupDetail;
        protected global::System.Web.UI.WebControls.GridView gvGLFinPeriod;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeGLFinancialPeriod;
        protected global::System.Web.UI.WebControls.Panel pnlGLFinancialPeriod;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblAddNewMsg;
        protected global::System.Web.UI.WebControls.Label lblAddNewErrMsg;
        protected global::System.Web.UI.WebControls.TextBox txtGLCalendarYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlGLCalendarMonth;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvGLFinancialPeriod;
        protected global::System.Web.UI.WebControls.TextBox txtFinanicalPeriod;
        protected global::System.Web.UI.WebControls.Button btnAddGLFinancialPeriod;
        protected global::System.Web.UI.WebControls.Button btnCancelGLFinancialPeriod;
        protected global::System.Web.UI.WebControls.Button btnFakeAddGLFinancialPeriod;
        protected global::System.Web.UI.WebControls.Button btnFakeCancelGLFinancialPeriod;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Button btnPopupOk;
        protected global::System.Web.UI.WebControls.Button btnPopupCancel;
        protected global::System.Web.UI.WebControls.Button btnFakeTargetControl;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeRowDeleteConfirm;
        protected global::System.Web.UI.WebControls.Panel pnlRowDeletePopup;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Button btnRowDeletePopup;
        protected global::System.Web.UI.WebControls.Button btnRowCancelPopup;
    }
}
