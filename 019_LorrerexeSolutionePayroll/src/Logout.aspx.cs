using System;
using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll {
  /// <summary>
  /// Ends the session (the password change and the subscription check send the user here,
  /// "/" + solution + "/Logout.aspx") and goes back to the sign-in.
  /// </summary>
  public class Logout : Page {
    protected void Page_Load(object sender, EventArgs e) {
      Session.Abandon();
      Response.Redirect("~/Login.aspx", false);
    }
  }
}
