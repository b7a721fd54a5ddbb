/*
 * Code-behind page that inherits the base payroll page and does nothing of its own on load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class HRGA_Approval : Core.EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
