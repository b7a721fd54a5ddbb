namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebCPFReturnPALMSO
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Button btnGen;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Label lblMSOAccNo;
        protected global::System.Web.UI.WebControls.DropDownList ddlCpfAccount;
        protected global::System.Web.UI.WebControls.Button btnOpenSelection;
        protected global::System.Web.UI.WebControls.Label lblInterestFWLevy;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit WebNumInterestFWL;
        protected global::System.Web.UI.WebControls.Label lblInterestCPFContribution;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit WebNumInterestCPFCont;
        protected global::System.Web.UI.WebControls.Label lblAdditionalFWL;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit WebNumAddFWL;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit WebNumCommFactor;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txtAdviceCode;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeFWL;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.DropDownList ddlVersion;
        protected global::System.Web.UI.WebControls.TextBox txtFileName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMediSaveScheme;
    }
}
