namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLCustomIndex_SMIT
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label lblReportType;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportType;
        protected global::System.Web.UI.WebControls.Label lblCompnay;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.Label lblCostCentre;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCentre;
        protected global::System.Web.UI.WebControls.Label lblDim2;
        protected global::System.Web.UI.WebControls.DropDownList ddlDIM2;
        protected global::System.Web.UI.WebControls.Label lblPeriodFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodFrom;
        protected global::System.Web.UI.WebControls.Label lblPeriodTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodTo;
        protected global::System.Web.UI.WebControls.Label lblQuery;
        protected global::System.Web.UI.WebControls.Label lblQuerySelect;
        protected global::System.Web.UI.WebControls.Panel pancelCycle;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
    }
}
