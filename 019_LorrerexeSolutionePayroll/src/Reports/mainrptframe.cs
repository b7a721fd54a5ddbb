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
        protected HtmlIframe topframe;
        protected HtmlIframe contentframe;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
