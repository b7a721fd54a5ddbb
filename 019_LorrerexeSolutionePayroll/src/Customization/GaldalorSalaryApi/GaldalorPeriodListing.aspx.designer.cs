namespace Lorrerex.eSolution.ePayroll.Customization.GaldalorSalaryApi
{
    public partial class GaldalorPeriodListing
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_otsetup;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_dataentry;

        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        protected global::System.Web.UI.WebControls.Button btnSetupPeriods;

        protected global::System.Web.UI.WebControls.Button btnRun;

        protected global::System.Web.UI.WebControls.Button btnLockPeriod;

        protected global::System.Web.UI.WebControls.GridView gvPeriods;
    }
}
