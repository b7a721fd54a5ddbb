/*
 * Serves the page that ePayrollIndex loads into its main frame. Its own Page_Load does nothing, so
 * any load-time work comes only from whatever EPayrollBasePage provides.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll
{
    public class ePayrollMain : EPayrollBasePage
    {
#pragma warning disable CS2002 // Source file is specified more than once in the project
        protected System.Web.UI.HtmlControls.HtmlHead Head2;
#pragma warning restore CS2002 // Source file is specified more than once in the project
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
