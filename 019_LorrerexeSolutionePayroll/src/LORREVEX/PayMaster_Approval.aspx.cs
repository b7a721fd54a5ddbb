/*
 * Approval page whose only behaviour of its own is hiding the master page's action button area.
 * Page_Load sets an inline display:none style on the master's lblActionButton control on every
 * request, including postbacks.
 */
#region Namespaces

using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Common;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc.Collections;
using Lorrerex.Web.Controls.AjaxTab;

#endregion

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public class PayMaster_Approval : EPayrollBasePage
    {
        #region Controller Event Handler

        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlGenericControl htmlLink = (HtmlGenericControl)Master.FindControl("lblActionButton");
            htmlLink.Attributes.Add("style", "display:none");
        }

        #endregion

        #region Controller Property

        public EMS_ApprovalMaster Master
        {
            get
            {
                // This is a hard cast, so hosting the page under any other master type throws
                // InvalidCastException when Page_Load reads it.
                return (EMS_ApprovalMaster)Page.Master;
            }
        }

        #endregion
    }
}
