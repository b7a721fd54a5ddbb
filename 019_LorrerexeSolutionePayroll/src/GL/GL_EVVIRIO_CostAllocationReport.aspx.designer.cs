namespace Lorrerex.eSolution.ePayroll.GL
{

    public partial class GL_EVVIRIO_CostAllocationReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager sm;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.WebControls.DropDownList ddlReport;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodFrom;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodTo;

        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;

        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;

        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;

        protected global::System.Web.UI.WebControls.Label Label1;
    }
}
