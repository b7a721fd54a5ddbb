namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class EmployeeInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div1;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label lblCodeTax;

        protected global::System.Web.UI.WebControls.Label lblCodeCPF;

        protected global::System.Web.UI.WebControls.Label lblCodeOT;

        protected global::System.Web.UI.WebControls.GridView gvEmployeeInfo;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div2;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::System.Web.UI.WebControls.GridView gvAutoPrompot;
    }
}
