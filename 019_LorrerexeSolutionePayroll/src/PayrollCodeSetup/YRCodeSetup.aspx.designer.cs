namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class YRCodeSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.WebControls.Label lblSuccessMsg;
        protected global::System.Web.UI.WebControls.Label lblErrMsg;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblYear;
        protected global::System.Web.UI.WebControls.Label lblCode;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::System.Web.UI.WebControls.Label lblDays;
        protected global::System.Web.UI.WebControls.GridView gvYrCode;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Panel pnlAddNewPopup;
        protected global::System.Web.UI.WebControls.Label lblempsearchTitle;
        protected global::System.Web.UI.WebControls.Label lblAddNewMsg;
        protected global::System.Web.UI.WebControls.Label lblAddNewErrMsg;
        protected global::System.Web.UI.WebControls.TextBox txtYear;
        protected global::System.Web.UI.WebControls.TextBox txtCode;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.TextBox txtValue;
        protected global::System.Web.UI.WebControls.Button btnAddNewRecord;
        protected global::System.Web.UI.WebControls.Button btnAddNewCancel;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.HiddenField hfYear;
        protected global::System.Web.UI.WebControls.HiddenField hfCODE;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeAddNewPopup;
        protected global::System.Web.UI.WebControls.HiddenField fakeOKID;
        protected global::System.Web.UI.WebControls.HiddenField fakeCancelID;
        protected global::System.Web.UI.WebControls.Button fakeTarget;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopupDelete;
        protected global::System.Web.UI.WebControls.Label lblMsg;
        protected global::System.Web.UI.WebControls.Label lblConfirmMsg;
        protected global::System.Web.UI.WebControls.Button btnPopupOk;
        protected global::System.Web.UI.WebControls.Button btnPopupCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
    }
}
