/*
 * Lists background jobs in a grid and marks the failed ones. The first page load and each refresh
 * click both call LoadJobs. LoadJobs opens the database connection, fetches the job table through
 * BackgroundJobAdapter, binds it to gvJobs and closes the connection. Other postbacks do not
 * reload the grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lorrerex.eSolution.ePayroll.Adapters.Shared;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    /// <summary>
    /// Agency Reference: IRAS
    /// 
    /// Description: BackgroundJobs
    /// </summary>
    public partial class BackgroundJobs : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoadJobs();
            }
        }

        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadJobs();
        }  

        private void LoadJobs()
        {
            OpenDB();

            DataTable dt = BackgroundJobAdapter.GetBackgroundJobs(ref DbConn);

            if(dt != null)
            {
                gvJobs.DataSource = dt;
                gvJobs.DataBind();

                for (int i = 0; i < gvJobs.Rows.Count; i++)
                {
                    // A row counts as failed when the trimmed text of its lblDocumentID label is
                    // exactly "Failed"; only then is its fourth cell (index 3) shaded LightSalmon.
                    string status = ((Label)gvJobs.Rows[i].FindControl("lblDocumentID")).Text;

                    if (status.Trim() == "Failed")
                        gvJobs.Rows[i].Cells[3].BackColor = System.Drawing.Color.LightSalmon;
                }
            }

            CloseDB();
        }
    }
}
