namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class SummaryReportsOfEmployee
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodTo;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;
    }
}
