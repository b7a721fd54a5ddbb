namespace Lorrerex.eSolution.ePayroll {
  public partial class SessionCheck {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
  }
}
