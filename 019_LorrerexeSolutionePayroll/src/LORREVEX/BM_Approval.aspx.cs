/*
 * Hides the master page's btnExclusion control on every request by adding an inline display:none
 * style, so it stays in the page but is not shown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class BM_Approval : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            WebControl btnexclusion = (WebControl)Page.Master.FindControl("btnExclusion");

            // Hide Exclude Button  
            btnexclusion.Attributes.Add("style", "display:none");
        }
    }
}
