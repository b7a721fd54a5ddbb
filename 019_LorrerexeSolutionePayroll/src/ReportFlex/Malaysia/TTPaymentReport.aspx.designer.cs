namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class TTPaymentReport
    {
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCycle;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyAndEPF;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlSettlementBankName;
        protected global::System.Web.UI.WebControls.CheckBox chkAllBank;
        protected global::System.Web.UI.WebControls.TextBox txtPayDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
