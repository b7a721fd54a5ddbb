/*
 * Page whose load handler does nothing; its content comes only from markup and its base page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class HideWageTurnOn : EWSoftware.Web.BasePageEWS
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
