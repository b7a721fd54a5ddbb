namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class EForm
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyAndEPF;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndEPF;
        protected global::System.Web.UI.WebControls.CheckBox chkEFormReference;
        protected global::System.Web.UI.WebControls.CheckBox chkA1;
        protected global::System.Web.UI.WebControls.CheckBox chkA2;
        protected global::System.Web.UI.WebControls.CheckBox chkA3;
        protected global::System.Web.UI.WebControls.CheckBox chkA4;
        protected global::System.Web.UI.WebControls.CheckBox chkA5;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportLHDNM;
        protected global::System.Web.UI.WebControls.DropDownList ddlFormEReferenceReport;
        protected global::System.Web.UI.WebControls.CheckBox chkLinkEmp;
        protected global::System.Web.UI.WebControls.CheckBox chkCheckListing;
        protected global::System.Web.UI.WebControls.CheckBox chkBahagianB;
        protected global::System.Web.UI.WebControls.CheckBox chkBahagianBExcluded;
        protected global::System.Web.UI.WebControls.CheckBox chkPrepare;
        protected global::System.Web.UI.WebControls.DropDownList ddlSubmissionFormat;
        protected global::System.Web.UI.WebControls.CheckBox chkTxtMajikan;
        protected global::System.Web.UI.WebControls.TextBox txtMajikanFileName;
        protected global::System.Web.UI.WebControls.CheckBox chkTxtPekerja;
        protected global::System.Web.UI.WebControls.TextBox txtPekerjaFileName;
        protected global::System.Web.UI.WebControls.CheckBox chkIncludeVoluntary;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
