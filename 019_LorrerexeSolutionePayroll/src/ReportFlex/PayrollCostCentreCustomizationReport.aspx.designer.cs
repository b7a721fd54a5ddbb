namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayrollCostCentreCustomizationReport
    {
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCompany;

        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.Label lblCompanyCode;

        protected global::System.Web.UI.WebControls.TextBox txtCompanyID;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.Label lblPosting;

        protected global::System.Web.UI.WebControls.TextBox txtPaymentDate;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label lblPeriod;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label lblQuerySelect;

        protected global::System.Web.UI.WebControls.CheckBox chkHeader;

        protected global::System.Web.UI.WebControls.Panel pancelCycle;

        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;

        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;

        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;

        protected global::System.Web.UI.WebControls.Button btnExportCSV;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;

        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
    }
}
