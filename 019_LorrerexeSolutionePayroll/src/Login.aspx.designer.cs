namespace Lorrerex.eSolution.ePayroll {
  public partial class Login {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.TextBox txtCompany;
    protected global::System.Web.UI.WebControls.TextBox txtUserId;
    protected global::System.Web.UI.WebControls.TextBox txtPassword;
    protected global::System.Web.UI.WebControls.Button btnLogin;
    protected global::System.Web.UI.WebControls.Label lblMessage;
  }
}
