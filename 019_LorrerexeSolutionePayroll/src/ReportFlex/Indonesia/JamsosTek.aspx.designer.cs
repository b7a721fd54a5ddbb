namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    public partial class JamsosTek
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.RadioButton report1;

        protected global::System.Web.UI.WebControls.RadioButton report2;

        protected global::System.Web.UI.WebControls.RadioButton report3;

        protected global::System.Web.UI.WebControls.RadioButton report4;

        protected global::System.Web.UI.WebControls.RadioButton report5;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl iframeJomsosTek;
    }
}
