/*
 * Code-behind for a page whose markup holds a Crystal report viewer; its load handler is empty, so
 * the page runs no server-side logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class AccrualReport : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
