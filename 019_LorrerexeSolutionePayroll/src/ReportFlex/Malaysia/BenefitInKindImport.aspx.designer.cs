namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{


    public partial class BenefitInKindImport
    {

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlImportType;

        protected global::System.Web.UI.WebControls.FileUpload uploadTemplate;

        protected global::System.Web.UI.WebControls.Button btnImport;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnAccessRight;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnYear;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
