namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    public partial class MonthlyWagesReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.UpdatePanel upMonthlyWagesReport;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlSection;

        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCategory;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;

        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;

        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;
    }
}
