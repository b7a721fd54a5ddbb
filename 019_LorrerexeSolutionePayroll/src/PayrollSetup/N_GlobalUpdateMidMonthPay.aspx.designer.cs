namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_GlobalUpdateMidMonthPay
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Button btnAddNew;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnDeleteClient;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Button btnProcessClient;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnProcess;

        protected global::System.Web.UI.WebControls.CheckBox chkAll;

        protected global::System.Web.UI.WebControls.GridView gvCodeTable;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfCode;
    }
}
