namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class ZAKATFormSubmission
    {
        protected global::System.Web.UI.WebControls.Label labZakatAccount;
        protected global::System.Web.UI.WebControls.DropDownList ddlZakatAccount;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvZakatAccount;
        protected global::System.Web.UI.WebControls.Label labZakatBranch;
        protected global::System.Web.UI.WebControls.DropDownList ddlZakatBranch;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvZakatBranch;
        protected global::System.Web.UI.WebControls.Label labZakatCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlZakatCode;
        protected global::System.Web.UI.WebControls.Label labChequeNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtChequeNo;
        protected global::System.Web.UI.WebControls.Label labBankName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBankName;
        protected global::System.Web.UI.WebControls.Label labPrintDate;
        protected global::System.Web.UI.WebControls.TextBox txtPrintDate;
        protected global::System.Web.UI.WebControls.Label labBranchName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBranchName;
        protected global::System.Web.UI.WebControls.Label labBranchAddrs1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBranchAddrs1;
        protected global::System.Web.UI.WebControls.Label labBranchAddrs2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBranchAddrs2;
        protected global::System.Web.UI.WebControls.Label labSortBy;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
