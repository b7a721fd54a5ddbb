namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class Pencen
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblErrUserProfileSetup;

        protected global::System.Web.UI.WebControls.Label lblMsgUserProfileSetup;

        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompany;

        protected global::System.Web.UI.WebControls.Button btnPDF;

        protected global::System.Web.UI.WebControls.Button btnExcel;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
