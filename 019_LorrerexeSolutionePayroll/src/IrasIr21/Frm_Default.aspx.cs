/*
 * Declares two pages whose Page_Load handlers do nothing: IR21_Default derives from
 * System.Web.UI.Page, while IRAS_Default derives from EPayrollBasePage.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.IrasIr21
{
    public partial class IR21_Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }

    public partial class IRAS_Default : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
