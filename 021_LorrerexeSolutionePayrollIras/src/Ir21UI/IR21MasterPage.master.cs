/*
 * Chooses which year-specific tab links the IR21 master page shows, based on the session login
 * token. Login years of 2014 or later turn on tab5 to tab7, and earlier years turn on tab2 to
 * tab4. tab1 is left as the markup sets it, and with no token the page keeps the markup defaults.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR21MasterPage : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            LoginToken loginToken = Session["LoginToken"] as LoginToken;
            if (loginToken == null)
                return;
            // Convert.ToInt16 throws on a non-numeric year or one outside the short range, so the
            // tab choice needs a plain numeric year such as "2015".
            int year = Convert.ToInt16(loginToken.Year);
            if (year >= 2014) 
                 {
                tab5.Visible = true;
                tab6.Visible = true;
                tab7.Visible = true;
            }
            else                {
                tab2.Visible = true;
                tab3.Visible = true;
                tab4.Visible = true;

            }
        }
    }
}
