namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class ApiSubmissionOED
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Button btnLoadCallBack;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fsSelection;

        protected global::System.Web.UI.WebControls.TextBox txtReqName;

        protected global::System.Web.UI.WebControls.TextBox txtReqEmail;

        protected global::System.Web.UI.WebControls.Button btnUpdReq;

        protected global::System.Web.UI.WebControls.Button btnSaveReq;

        protected global::System.Web.UI.WebControls.Button btnCancelReq;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Fieldset1;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompanySelect;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::System.Web.UI.WebControls.Button btnGen;

        protected global::System.Web.UI.WebControls.Button btnCorPass;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidApiRefresh;
    }
}
