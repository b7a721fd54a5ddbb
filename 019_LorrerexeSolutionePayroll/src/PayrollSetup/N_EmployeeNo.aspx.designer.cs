namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_EmployeeNo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::CustomDropDown.ePayrollDropDown ddlEmployeeID;

        protected global::System.Web.UI.WebControls.Button btnOKCopy;
    }
}
