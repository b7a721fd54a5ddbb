namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class GlobalSettingPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_4001030_400010;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_4001030_400011;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_4001030_400012;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_4001030_400013;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_4001030_400014;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_4001030_400016;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor node_4001030_400015;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder cpCompany;
    }
}
