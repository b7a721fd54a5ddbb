namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class IncomeTaxSummary
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblErrUserProfileSetup;

        protected global::System.Web.UI.WebControls.Label lblMsgUserProfileSetup;

        protected global::System.Web.UI.WebControls.Label labCompanyAndIncomeTax;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyAndIncomeTax;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndIncomeTax;

        protected global::CustomDropDown.ePayrollDropDown ddlEmpFrom;

        protected global::CustomDropDown.ePayrollDropDown ddlEmpTo;

        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;

        protected global::System.Web.UI.WebControls.RadioButton rdbtnSummary;

        protected global::System.Web.UI.WebControls.RadioButton rdbtnTaxCalculation;

        protected global::System.Web.UI.WebControls.RadioButton rdbtnDetailComputation;

        protected global::System.Web.UI.WebControls.RadioButton rdbtnHistory;

        protected global::System.Web.UI.WebControls.Button btnPDF;

        protected global::System.Web.UI.WebControls.Button btnExcel;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
