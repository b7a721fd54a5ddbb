namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class FlexCelPaging
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtCompanyCode;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.TextBox txtEmpNoFrom;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.TextBox txtEmpNoTo;

        protected global::System.Web.UI.WebControls.Button btnQuery;

        protected global::System.Web.UI.WebControls.Button btnFirst;

        protected global::System.Web.UI.WebControls.Button btnPrevious;

        protected global::System.Web.UI.WebControls.Button btnNext;

        protected global::System.Web.UI.WebControls.Button btnLast;

        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
    }
}
