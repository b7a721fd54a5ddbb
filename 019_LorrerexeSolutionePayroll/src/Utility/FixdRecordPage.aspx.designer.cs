namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class FixdRecordPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager sm;
        protected global::CustomDropDown.ePayrollDropDown ddlEducation;
        protected global::CustomDropDown.ePayrollDropDown EPayrollDropDown1;
        protected global::System.Web.UI.WebControls.DropDownList dddd;
        protected global::System.Web.UI.WebControls.Button btnGetData;
        protected global::System.Web.UI.WebControls.Button btnTestCPF;
        protected global::System.Web.UI.WebControls.GridView gvReport;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.Button btnTest;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divProgressBarCheck;
        protected global::EO.Web.ProgressBar ProgressBar1;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTPLCompany;
        protected global::EO.Web.ProgressBar pbProgress;
        protected global::System.Web.UI.WebControls.TextBox txtFromLastPaymentDate;
        protected global::System.Web.UI.WebControls.Button btnPreviewData;
        protected global::System.Web.UI.WebControls.Button btnDeleteData;
        protected global::System.Web.UI.WebControls.GridView gvDeleteEmp;
        protected global::System.Web.UI.WebControls.Button btnUpdateNric;
        protected global::System.Web.UI.WebControls.Button btnSwapEffDateAndPaymentDate;
        protected global::System.Web.UI.WebControls.Button btnNSFix;
        protected global::System.Web.UI.WebControls.Button btnFixedAddress;
        protected global::System.Web.UI.WebControls.DropDownList ddlTeryear;
        protected global::System.Web.UI.WebControls.Button btnLoadCareer;
        protected global::System.Web.UI.WebControls.Button btnFixedResignRecord;
        protected global::System.Web.UI.WebControls.DropDownList ddlProbationBy;
        protected global::System.Web.UI.WebControls.TextBox txtProbationPeriod;
        protected global::System.Web.UI.WebControls.Button btnLoadEmploymentMissing;
        protected global::System.Web.UI.WebControls.Button btnFixedEmployment;
        protected global::System.Web.UI.WebControls.GridView gvEmpEmployment;
        protected global::System.Web.UI.WebControls.GridView gvEmpNo;
        protected global::System.Web.UI.WebControls.Button btnFixedCalendar;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::EO.Web.ProgressBar ProgressBar2;
    }
}
