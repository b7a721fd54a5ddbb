using System;
using System.Web.UI;

namespace Lorrerex.Solution.Iras.Web
{
    /// <summary>
    /// Ends the portal session (the pages send the user here, "/" + solution + "/Logout.aspx") and goes
    /// back to the sign-in.
    /// </summary>
    public class Logout : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Session.Abandon();
            Response.Redirect("~/Login.aspx", false);
        }
    }
}
