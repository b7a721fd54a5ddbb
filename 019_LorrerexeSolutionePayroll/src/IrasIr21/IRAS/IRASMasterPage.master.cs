/*
 * Sets the session entry "success_year_off_assessment" to null whenever a page using this master
 * page loads, the only logic in this code-behind.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRASMasterPage : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;
        }
    }
}
