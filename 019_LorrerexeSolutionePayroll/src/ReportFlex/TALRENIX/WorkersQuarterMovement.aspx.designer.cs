namespace Lorrerex.eSolution.ePayroll.ReportFlex.TALRENIX
{
    public partial class WorkersQuarterMovement
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.UpdatePanel upWorkersQuarterMovement;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlSection;

        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlAccom;

        protected global::System.Web.UI.WebControls.TextBox txtDate;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;

        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;

        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;
    }
}
