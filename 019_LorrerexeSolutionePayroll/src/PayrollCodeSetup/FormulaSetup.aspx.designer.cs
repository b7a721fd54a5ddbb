namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class FormulaSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.WebControls.Label lblSuccessMsg;
        protected global::System.Web.UI.WebControls.Label lblErrMsg;
        protected global::System.Web.UI.WebControls.Label lblCode1;
        protected global::System.Web.UI.WebControls.Label lblCodeDesc;
        protected global::System.Web.UI.WebControls.Label lblCPF;
        protected global::System.Web.UI.WebControls.Label lblTAX;
        protected global::System.Web.UI.WebControls.Label lblGLDI;
        protected global::System.Web.UI.WebControls.Label lblPGD;
        protected global::System.Web.UI.WebControls.GridView gvFormulaCode;
        protected global::System.Web.UI.WebControls.Panel pnlFormulaCode;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfFormulaCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPopupAllowanceDeduction;
        protected global::System.Web.UI.WebControls.TextBox txtFormulaDesc;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnFakeID;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeAllowDeduct;
        protected global::System.Web.UI.WebControls.Panel plnAllowDeduct;
        protected global::System.Web.UI.WebControls.TextBox txtSearchAllowDeduc;
        protected global::System.Web.UI.WebControls.Button btnSearchAllowDeduc;
        protected global::System.Web.UI.WebControls.GridView gvAllowDeducPopup;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Button Button4;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
    }
}
