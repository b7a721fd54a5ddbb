namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class OverallCostCenterSummaryReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCentreFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCentreTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlLocationFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlLocationTo;
        protected global::System.Web.UI.WebControls.TextBox txtDateFrom;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.TextBox txtDateTo;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.DropDownList ddlOption;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCheck;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeCostCenter;
        protected global::System.Web.UI.WebControls.CheckBox chkExlcudeLocation;
    }
}
