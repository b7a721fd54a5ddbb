namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class ShortfallsReportIndex
    {
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlEmployee;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.CheckBox chkSplitEachEmployee;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label4;
    }
}
