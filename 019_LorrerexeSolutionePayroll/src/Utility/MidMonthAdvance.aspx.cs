/*
 * Serves a page with just a form control and an empty Page_Load, so it adds no server logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class MidMonthAdvance : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
