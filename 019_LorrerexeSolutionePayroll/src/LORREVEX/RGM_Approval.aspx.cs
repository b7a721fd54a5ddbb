/*
 * Hides the master page's btnExclusion control on each load of this page by adding an inline
 * display:none style to it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.Sql;
using Lorrerex.DataUtil;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.SetupService;
using Lorrerex.WebUtil;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class RGM_Approval : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The master page must hold a WebControl with this ID; otherwise this cast or the next
            // line throws.
            System.Web.UI.WebControls.WebControl parent = (System.Web.UI.WebControls.WebControl)Master.FindControl("btnExclusion");
            parent.Attributes.Add("style", "display:none");
        }        
    }    
}
