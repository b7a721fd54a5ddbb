namespace Lorrerex.eSolution.ePayroll.Payroll
{

    public partial class N_Epassword
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager scriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Button btnFormload;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Button btnPDFExport;
        protected global::System.Web.UI.WebControls.Button btnExcelExport;
        protected global::System.Web.UI.WebControls.CheckBox chkHeader;
        protected global::System.Web.UI.WebControls.CheckBox Check3;
        protected global::System.Web.UI.WebControls.GridView gvEmployee;
        protected global::System.Web.UI.WebControls.CheckBox Check1;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoPasswordGeneration;
        protected global::System.Web.UI.WebControls.CheckBox Check2;
        protected global::System.Web.UI.WebControls.TextBox txtNewPassword;
        protected global::System.Web.UI.WebControls.CheckBox chkRelease;
        protected global::System.Web.UI.WebControls.RadioButton rdoReleaseLock;
        protected global::System.Web.UI.WebControls.CheckBox chkEmail;
        protected global::System.Web.UI.WebControls.TextBox txtSubject;
        protected global::System.Web.UI.WebControls.TextBox txtBody;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.Label lblProcessStatus;
    }
}
