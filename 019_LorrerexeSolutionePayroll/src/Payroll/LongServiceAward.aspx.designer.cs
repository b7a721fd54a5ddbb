namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class LongServiceAward
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel up;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnProcess;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnStop;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatchGroup;
        protected global::System.Web.UI.WebControls.Label lblContribute;
        protected global::System.Web.UI.WebControls.DropDownList ddlContribute;
        protected global::System.Web.UI.WebControls.Label lblPeirod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::System.Web.UI.WebControls.CheckBox chkTransferCPFMax;
        protected global::System.Web.UI.WebControls.Panel pnlEntry;
        protected global::System.Web.UI.WebControls.TextBox txtLengthOfSerice;
        protected global::System.Web.UI.WebControls.TextBox txtFactor;
        protected global::System.Web.UI.WebControls.TextBox txtFixAmount;
        protected global::System.Web.UI.WebControls.TextBox txtAllowanceCode;
        protected global::System.Web.UI.WebControls.RadioButton rdoByHiredDate;
        protected global::System.Web.UI.WebControls.RadioButton rdoOriginalHiredDate;
        protected global::System.Web.UI.WebControls.RadioButton rdoFactor;
        protected global::System.Web.UI.WebControls.RadioButton rdoAmount;
        protected global::System.Web.UI.WebControls.Panel pnlGrid;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.GridView gvLongServiceAward;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
        protected global::System.Web.UI.WebControls.HiddenField hfCODE;
    }
}
