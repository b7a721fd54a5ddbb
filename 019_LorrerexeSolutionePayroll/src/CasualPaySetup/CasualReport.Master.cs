/*
 * Decides which casual report menu links the master page shows. On every request it reads the
 * casual_batch_mapping setup parameter. On the first load only, it checks the user's access rows
 * in the session token, and each rule that matches hides its menu anchor.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualReport : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Lower-cased setup value, so the later "dep" comparison ignores case. It is refilled on
        /// each request because a new page instance starts empty.
        /// </summary>
        private string batchSetupMapping = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            batchSetupMapping = "";
            BaseAdapter adap = new BaseAdapter();
            batchSetupMapping = adap.LoadSetupParam("casual_batch_mapping", "ePayroll").ToLower();
            if (!IsPostBack)
                UserAccess();

        }

        private void UserAccess()
        {
            // When no token is in the session, the access checks are skipped and every menu link
            // stays visible.
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                DataTable dtPermission = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView viewPermission = new DataView(dtPermission);

                // A row with ALLOW_VIEW='F' under this parent and node means view is denied, so
                // any match hides the link. The same DataView is reused, and each rule replaces
                // the previous RowFilter.
                string rowFilter = "PARENT_ID = '10075000' AND NODE_ID='1070020' AND ALLOW_VIEW='F'";
                viewPermission.RowFilter = rowFilter;
                if (viewPermission.Count > 0)
                {
                    menu_cost.Visible = false;
                }
                // The transaction summary link can show only when batches are mapped by
                // department; under any other mapping it is hidden whatever the access rows say.
                if (batchSetupMapping == "dep")
                {
                    rowFilter = "PARENT_ID = '10075000' AND NODE_ID='1070021' AND ALLOW_VIEW='F'";
                    viewPermission.RowFilter = rowFilter;
                    if (viewPermission.Count > 0)
                    {
                        menu_trax_summary.Visible = false;
                    }
                }
                else
                {
                    menu_trax_summary.Visible = false;
                }

                rowFilter = "PARENT_ID = '10075000' AND NODE_ID='1070022' AND ALLOW_VIEW='F'";
                viewPermission.RowFilter = rowFilter;
                if (viewPermission.Count > 0)
                {
                    menu_trax.Visible = false;
                }

                rowFilter = "PARENT_ID = '10075000' AND NODE_ID='1070024' AND ALLOW_VIEW='F'";
                viewPermission.RowFilter = rowFilter;
                if (viewPermission.Count > 0)
                {
                    menu_department.Visible = false;
                }

                rowFilter = "PARENT_ID = '10075000' AND NODE_ID='1070026' AND ALLOW_VIEW='F'";
                viewPermission.RowFilter = rowFilter;
                if (viewPermission.Count > 0)
                {
                    menu_department.Visible = false;
                }
            }
        }
    }
}
