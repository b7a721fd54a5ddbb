/*
 * Code-behind for a page that only exposes its form and two frame elements as protected fields,
 * which ASP.NET binds to the markup controls with matching IDs; loading runs no code.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public class mainrptframe : System.Web.UI.Page
    {
        protected HtmlForm form1;
        // the frames are plain HtmlGenericControls: Mono's System.Web has no HtmlIframe
        protected HtmlGenericControl topframe;
        protected HtmlGenericControl contentframe;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
