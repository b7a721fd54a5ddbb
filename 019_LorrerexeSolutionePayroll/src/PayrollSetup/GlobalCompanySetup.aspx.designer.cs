namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class GlobalCompanySetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.GridView gvGlobalCompanySetup;

        protected global::System.Web.UI.WebControls.Button btnAddNewCompany;
    }
}
