namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class Customize_Payroll_Summary_Report
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divmain;
        protected global::System.Web.UI.HtmlControls.HtmlTable ReportTitleTable;
        protected global::System.Web.UI.HtmlControls.HtmlTable TableOrderBy;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::CustomDropDown.ePayrollDropDown ddlFromEmployee;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::CustomDropDown.ePayrollDropDown ddlToEmployee;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsCycle;
        protected global::System.Web.UI.WebControls.Label lblGroupby1;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupby1;
        protected global::System.Web.UI.WebControls.Label lblGroupby2;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupby2;
        protected global::System.Web.UI.WebControls.DropDownList ddlOrderBy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivButtonPreview;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
    }
}
