/*
 * Shown when the user's ID is in use in another session. It warns with an alert, then sends the
 * window, or its parent window when framed, to the solution's Logout/Page address on the same
 * host.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.UserService;

namespace Lorrerex.eSolution.ePayroll {
  public partial class SessionOut:Page {
    protected void Page_Load(object sender, EventArgs e) {
      string script = "if(window.location != window.parent.location) window.parent.location = window.location.protocol + '//' + window.location.host + '/" + PathUtil.GetSolutionName() + "/Logout/Page'; else window.location = window.location.protocol + '//' + window.location.host + '/" + PathUtil.GetSolutionName() + "/Logout/Page';";
      Page.ClientScript.RegisterStartupScript(typeof(MsgBox), "key", "alert('WARNING!\\n\\nThis session is end.  Your ID is being used in another session.');" + script, true);
    }
  }
}
