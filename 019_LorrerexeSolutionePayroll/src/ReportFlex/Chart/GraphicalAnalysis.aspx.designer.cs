namespace Lorrerex.eSolution.ePayroll.ReportFlex.Chart
{
    public partial class GraphicalAnalysis
    {
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlDepartment;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCycle;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.DropDownList ddlChartOption;
        protected global::System.Web.UI.WebControls.DropDownList ddlChartType;
        protected global::System.Web.UI.WebControls.Button btnRange;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupRange;
        protected global::System.Web.UI.WebControls.Panel PanelRange;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblPeriodFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodFrom;
        protected global::System.Web.UI.WebControls.Label lblPeriodTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodTo;
        protected global::System.Web.UI.WebControls.Label lblCycle;
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
        protected global::System.Web.UI.WebControls.Label lblDepFrom;
        protected global::System.Web.UI.WebControls.Label lblIsCompareData;
        protected global::System.Web.UI.WebControls.CheckBox chkIsCompareData;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
