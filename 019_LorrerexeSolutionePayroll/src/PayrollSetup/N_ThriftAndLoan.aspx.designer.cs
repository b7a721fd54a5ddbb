namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_ThriftAndLoan
    {
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div3;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.DropDownList ddlDeductionCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPopup;
        protected global::System.Web.UI.WebControls.TextBox txtLoanAmount;
        protected global::System.Web.UI.WebControls.TextBox txtInterestAmount;
        protected global::System.Web.UI.WebControls.TextBox txtDepositeAmount;
        protected global::System.Web.UI.WebControls.TextBox txtSubscriptionAmount;
        protected global::System.Web.UI.WebControls.TextBox txtTotalAmount;
    }
}
