namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayItemTemplateSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsPayItem;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.GridView gvTDetail;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divChild1;
        protected global::System.Web.UI.WebControls.Button btnAddTDetail;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePayItem;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkReportList;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkReportClose;
        protected global::System.Web.UI.WebControls.Panel pnlPayItem;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblAddNewMsg;
        protected global::System.Web.UI.WebControls.Label lblAddNewErrMsg;
        protected global::System.Web.UI.WebControls.TextBox txtFieldID;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFieldID;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayItemPopup;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPayItem;
        protected global::System.Web.UI.WebControls.Button btnAddPAYITEM;
        protected global::System.Web.UI.WebControls.Button btnCancelPAYITRM;
        protected global::System.Web.UI.WebControls.Button btnFakeAddGLCode;
        protected global::System.Web.UI.WebControls.Button btnFakeCancelGLCode;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeRowDeleteConfirm;
        protected global::System.Web.UI.WebControls.Panel pnlRowDeletePopup;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Button btnRowDeletePopup;
        protected global::System.Web.UI.WebControls.Button btnRowCancelPopup;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
    }
}
