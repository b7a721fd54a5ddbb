namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class SettlementBankSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl header;
        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCountry;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyAndEPF;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndEPF;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBankCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBankMasterBrowse2;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvBankCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlCurrencyCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCurrencyCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnClose;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnAccessRight;
    }
}
