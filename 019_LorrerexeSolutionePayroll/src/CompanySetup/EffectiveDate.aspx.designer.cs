namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class EffectiveDate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button btnSaveEffDate;

        protected global::System.Web.UI.WebControls.Label lblSuccess;

        protected global::System.Web.UI.WebControls.GridView gvOtherCodePayEffective;
    }
}
