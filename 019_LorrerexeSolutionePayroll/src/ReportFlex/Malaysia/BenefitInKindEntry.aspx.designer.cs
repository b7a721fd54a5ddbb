namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{


    public partial class BenefitInKindEntry
    {

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblTotalRecordCount;

        protected global::CustomDropDown.ePayrollDropDown ddlEmpNo;

        protected global::System.Web.UI.WebControls.RadioButtonList rdoForm;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnAccessRight;
    }
}
