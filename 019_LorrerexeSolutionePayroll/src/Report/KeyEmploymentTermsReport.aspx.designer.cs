namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class KeyEmploymentTermsReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm KeyEmploymentTermForm;

        protected global::System.Web.UI.ScriptManager smKeyEmploymentTermsReport;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnStandardReportPdf;

        protected global::System.Web.UI.WebControls.Button btnStandardReportExcel;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlEmployee;

        protected global::System.Web.UI.WebControls.CheckBox chkIncludeLogo;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label9;

        protected global::System.Web.UI.WebControls.Label lblCodeTax;

        protected global::System.Web.UI.WebControls.GridView gvCodeTable;
    }
}
