/*
 * Sets which controls a user sees on the process page from the access row for node 6010 in the
 * session token's user-access table. Every control starts hidden or disabled. The add flag then
 * shows process and stop, and the delete flag shows clear and enables the second radio option.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore;
using EpayrollServiceLibrary;
using System.Security.Policy;
using System.Windows.Forms;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Helpers;
using AjaxControlToolkit;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class process : EPayrollBasePage
    {
        protected void UserAccess()
        {
            DataView dv = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);
            String nodeId = "6010";

            // The filter compares NODE_ID as text, and only the first matching row is read below.
            dv.RowFilter = "NODE_ID = '" + nodeId + "'";
            // Locking everything first means a user with no matching row sees none of these
            // controls.
            btnProcess.Visible = false;
            btnStop.Visible = false;
            btnClear.Visible = false;
            rblist1.Items[1].Enabled = false;
            if (dv != null && dv.Count > 0)
            {
                if (dv[0]["ALLOW_ADD"].ToString() == "T")
                {
                    btnProcess.Visible = true;
                    btnStop.Visible = true;
                }
                // The flags must equal exactly "T". Any other value leaves the controls off.
                if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                {
                    btnClear.Visible = true;
                    rblist1.Items[1].Enabled = true;

                }
               
            }
        }
    }
}
