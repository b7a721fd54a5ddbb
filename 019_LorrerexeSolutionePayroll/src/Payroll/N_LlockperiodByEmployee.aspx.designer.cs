namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_LlockperiodByEmployee
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm frmLockPeriod;

        protected global::System.Web.UI.ScriptManager scriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;

        protected global::System.Web.UI.WebControls.HiddenField div_position;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblModify;

        protected global::System.Web.UI.WebControls.Button btnSaveLock;

        protected global::System.Web.UI.WebControls.Button btnCancelLock;

        protected global::System.Web.UI.WebControls.Label lblTotalCount;

        protected global::System.Web.UI.WebControls.Label lblProcessedCycle;

        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;

        protected global::System.Web.UI.WebControls.CheckBox chkPaymentAll;

        protected global::System.Web.UI.WebControls.GridView gvMain;

        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;

        protected global::System.Web.UI.WebControls.Panel pnlPopup;
    }
}
