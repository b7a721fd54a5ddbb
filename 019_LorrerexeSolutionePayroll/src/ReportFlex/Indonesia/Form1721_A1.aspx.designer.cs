namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    public partial class Form1721_A1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::CustomDropDown.ePayrollDropDown ddlCompany;

        protected global::System.Web.UI.WebControls.Label lblName;

        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::System.Web.UI.WebControls.Label lblNPWP;

        protected global::System.Web.UI.WebControls.TextBox txtNPWP;

        protected global::System.Web.UI.WebControls.Label lblDate;

        protected global::System.Web.UI.WebControls.TextBox txtDate;

        protected global::AjaxControlToolkit.CalendarExtender ceHiredDateDetail;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnReset;
    }
}
