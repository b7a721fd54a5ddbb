namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class UserQueryReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Panel pancelRpt;
        protected global::System.Web.UI.WebControls.DropDownList ddlExportTo;
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
    }
}
