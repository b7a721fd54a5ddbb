namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class BankModeCheckingIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.Label lblPeriodFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodFrom;
        protected global::System.Web.UI.WebControls.Label lblPeriodTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodTo;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.Label lblCycle;
        protected global::System.Web.UI.WebControls.RadioButtonList rbCycle;
        protected global::System.Web.UI.WebControls.Label lblEmpNoFrom;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNoFrom;
        protected global::System.Web.UI.WebControls.Button btnEmpNoFrom;
        protected global::System.Web.UI.WebControls.Label lblEmpNoTo;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNoTo;
        protected global::System.Web.UI.WebControls.Button btnEmpNoTo;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmployeeSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmployeeSearch;
        protected global::System.Web.UI.WebControls.Label lblEmpSearchHead;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.EMPSearch EmsDetailSearch;
        protected global::System.Web.UI.WebControls.HiddenField fakeOKID;
        protected global::System.Web.UI.WebControls.Button bntSearchClose;
        protected global::System.Web.UI.WebControls.HiddenField fakeCancelID;
    }
}
