namespace Lorrerex.eSolution.ePayroll {
  public partial class SessionOut {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
  }
}
