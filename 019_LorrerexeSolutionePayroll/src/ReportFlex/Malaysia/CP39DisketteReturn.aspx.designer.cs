namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class CP39DisketteReturn
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblErrUserProfileSetup;
        protected global::System.Web.UI.WebControls.Label lblMsgUserProfileSetup;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompany;
        protected global::System.Web.UI.WebControls.TextBox txtFileName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnIsAppRunning;
    }
}
