namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class GlobalSetting
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::AjaxControlToolkit.TabStrip tabStripGlobal;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder cpCompany;
    }
}
