namespace Lorrerex.eSolution.ePayroll {
  public partial class Redirect {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Label lblMessage;
  }
}
