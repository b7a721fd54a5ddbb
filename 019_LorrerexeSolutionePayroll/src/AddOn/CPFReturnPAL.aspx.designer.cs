namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class CPFReturnPAL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager2;
        protected global::System.Web.UI.WebControls.Button btnGen;
        protected global::System.Web.UI.WebControls.Button btnCorPass;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Button btnQR;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlCpfAccount;
        protected global::System.Web.UI.WebControls.Label lblInterestCPFContribution;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit WebNumFWLLate;
        protected global::System.Web.UI.WebControls.Label lblInterestFWLevy;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit WebNumCPFLate;
        protected global::System.Web.UI.WebControls.Label lblAdditionalFWL;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit WebNumAddFWL;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit WebNumChestFactor;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtAdviceCode;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeFWL;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlVersion;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPaymentMode;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.DropDownList ddlPaymentMode;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDDate;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox txtDDate;
        protected global::System.Web.UI.WebControls.TextBox txtFileName;
        protected global::System.Web.UI.HtmlControls.HtmlImage imgQR;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidApiRefresh;
    }
}
