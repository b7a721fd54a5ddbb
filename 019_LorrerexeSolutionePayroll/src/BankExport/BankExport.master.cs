/*
 * Code-behind for the master page of the bank export pages; its Page_Load handler does nothing on
 * load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.ePayroll.BankExport
{
    public partial class BankExport : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
