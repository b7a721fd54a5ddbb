namespace Lorrerex.eSolution.ePayroll.Customization.SelvonexPayroll
{
    public partial class Selvonex_PreProcessPayroll
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divQueryHeaer;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblPeriod;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblempcount;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblCompanySelect;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblQueryTypeandName;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;

        protected global::System.Web.UI.WebControls.TextBox txtOTA;

        protected global::System.Web.UI.WebControls.TextBox txtLeavePay;

        protected global::System.Web.UI.WebControls.Button btnUpdateSetting;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl generateHeader;

        protected global::System.Web.UI.WebControls.RadioButtonList rbList;

        protected global::System.Web.UI.WebControls.Button btnProcess;

        protected global::System.Web.UI.WebControls.Button btnClear;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TransferHeader;

        protected global::System.Web.UI.WebControls.Label lblProcess;

        protected global::System.Web.UI.WebControls.Button btnRedirect;
    }
}
