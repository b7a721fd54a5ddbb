namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    public partial class Form1721_A2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;

        protected global::System.Web.UI.WebControls.Label lblWife;

        protected global::System.Web.UI.WebControls.TextBox txtWife;

        protected global::System.Web.UI.WebControls.Label lblChild;

        protected global::System.Web.UI.WebControls.TextBox txtChild;

        protected global::System.Web.UI.WebControls.Label lblBenefit;

        protected global::System.Web.UI.WebControls.TextBox txtBenefit;

        protected global::System.Web.UI.WebControls.Label lblStructure;

        protected global::System.Web.UI.WebControls.TextBox txtStruct;

        protected global::System.Web.UI.WebControls.Label lblRice;

        protected global::System.Web.UI.WebControls.TextBox txtRice;

        protected global::System.Web.UI.WebControls.Label lblCourse;

        protected global::System.Web.UI.WebControls.TextBox txtCourse;

        protected global::System.Web.UI.WebControls.Label lblOther;

        protected global::System.Web.UI.WebControls.TextBox txtOthers;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnReset;
    }
}
