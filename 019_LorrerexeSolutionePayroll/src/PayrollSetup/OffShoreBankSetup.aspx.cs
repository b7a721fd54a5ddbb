/*
 * Page_Load has an empty body, so this code-behind adds no server-side behaviour of its own to the
 * page's request handling.
 */
using EO.Web;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class OffShoreBankSetup : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
