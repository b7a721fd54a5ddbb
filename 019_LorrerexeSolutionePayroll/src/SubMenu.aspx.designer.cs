namespace Lorrerex.eSolution.ePayroll {
  public partial class SubMenu {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Menu Menu1;
  }
}
