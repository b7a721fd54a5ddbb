/*
 * Report page whose load handler is empty, so no server code runs on load. Its modal popup over a
 * filter panel and its buttons come from the markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using AjaxControlToolkit;

using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_Report : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
    }
}
