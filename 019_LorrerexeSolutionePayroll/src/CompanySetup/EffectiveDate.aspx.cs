/*
 * Lets a user set an effective date for each other code listed in the grid and saves those dates
 * through the prorate-allowance service. On the first request it loads a data set for the DEFAULT
 * profile in the logged-in period, binds the second table to the grid and tints the rows flagged
 * as used. It then shows or hides the save button according to the session's access rights. Saving
 * reads the values back out of the grid rows, so the grid needs ISUSED among its data keys and
 * txtDate and lblOtherCode controls in each row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class EffectiveDate : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens only on the first request. On postback the grid rows and the typed
            // dates come back from view state, and rebinding here would rebuild the rows that
            // btnSaveEffDate_Click reads.
            if (!IsPostBack)
            {
                lblSuccess.Text = string.Empty;

                LoadData();

                UserAccess();
            }
        }

        private void LoadData()
        {
            //------------------<Access token>-------------------
            AccessToken accessToken = GetAccessToken();
            //---------------------------------------------------

            ProrateAllowanceService.ProrateAllowanceBALClient bal = new ProrateAllowanceService.ProrateAllowanceBALClient();

            DataSet ds = new DataSet();
            DataTable dtEmpSalary = new DataTable();

            Profile prof = new Profile();
            prof.Code = "DEFAULT";
            prof.Period = Lorrerex.WebUtil.LoginSession.Period;

            // After a successful call the client is closed. On any failure it is aborted instead,
            // because Close on a faulted WCF channel throws, and the original exception is
            // rethrown unchanged.
            try
            {
                ds = bal.LoadByRowRange(prof, accessToken);
                bal.Close();
            }
            catch
            {
                bal.Abort();
                throw;
            }
            if (ds == null)
            {
                dtEmpSalary = null;
            }
            else
            {
                dtEmpSalary = ds.Tables[0];
            }

            // The grid is bound only when exactly two tables come back. With a null data set, one
            // table or three tables, it stays unbound and shows no rows.
            if (ds != null && ds.Tables.Count == 2)
            {
                DataTable dtOtherCode = ds.Tables[1];
                gvOtherCodePayEffective.DataSource = dtOtherCode;
                gvOtherCodePayEffective.DataBind();

                // Row i of the grid and DataKeys[i] belong to the same bound record, so the ISUSED
                // key decides the tint. Only the exact string "1" counts as used.
                for (int i = 0; i < gvOtherCodePayEffective.Rows.Count; i++)
                {
                    string ISUSED = gvOtherCodePayEffective.DataKeys[i]["ISUSED"].ToString();
                    if (ISUSED == "1") gvOtherCodePayEffective.Rows[i].BackColor = System.Drawing.ColorTranslator.FromHtml("#CCEECC");
                }
            }
        }

        protected void btnSaveEffDate_Click(object sender, EventArgs e)
        {
            string strListError = "";

            AccessTokenDB accessTokenDB = GetAccessTokenDB();

            // This first pass only validates. Each used row whose trimmed date is blank adds one
            // line naming its code, so two such codes give two lines, and nothing is saved unless
            // the list stays empty.
            for (int i = 0; i < gvOtherCodePayEffective.Rows.Count; i++)
            {
                string ISUSED = gvOtherCodePayEffective.DataKeys[i]["ISUSED"].ToString();
                string strEffDate = ((TextBox)gvOtherCodePayEffective.Rows[i].FindControl("txtDate")).Text.Trim();
                string strOtherCode = ((Label)gvOtherCodePayEffective.Rows[i].FindControl("lblOtherCode")).Text;

                if (ISUSED == "1" && strEffDate== string.Empty)
                {
                    strListError += "Date cannot be blank - " + strOtherCode + "\r\n";
                }
            }

            if (strListError == string.Empty)
            {
                List<OtherCodeEffDate> listOC = new List<OtherCodeEffDate>();
                for (int i = 0; i < gvOtherCodePayEffective.Rows.Count; i++)
                {
                    string ISUSED = gvOtherCodePayEffective.DataKeys[i]["ISUSED"].ToString();
                    string strEffDate = ((TextBox)gvOtherCodePayEffective.Rows[i].FindControl("txtDate")).Text.Trim();
                    string strOtherCode = ((Label)gvOtherCodePayEffective.Rows[i].FindControl("lblOtherCode")).Text;

                    // Every row is sent, whether used or not. A blank date on an unused row
                    // becomes new DateTime(), which is DateTime.MinValue. Any other text goes
                    // through Convert.ToDateTime with the server's current culture and throws
                    // FormatException if it can't be parsed, before the service is called.
                    OtherCodeEffDate objOtherCodeEffDate = new OtherCodeEffDate
                    {
                        OtherCode = strOtherCode,
                        EffectiveDate = strEffDate == string.Empty ? new DateTime() : Convert.ToDateTime(strEffDate)
                    };
                    listOC.Add(objOtherCodeEffDate);
                }

                // listOC holds one entry per grid row, so it is empty only when the grid has no
                // rows. In that case no service call is made and no success text appears.
                if (listOC.Count > 0)
                {
                    ProrateAllowanceService.ProrateAllowanceBALClient balEmpSalary = new ProrateAllowanceService.ProrateAllowanceBALClient();
                    balEmpSalary.Open();
                    balEmpSalary.SaveOtherCodeEffectiveDate(listOC.ToArray(), accessTokenDB);
                    balEmpSalary.Close();
                    lblSuccess.Text = "Save successful.";
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, strListError, false);
            }
        }

        /// <summary>
        /// The save button is hidden first and shown again only when the row for node 400012 has
        /// ALLOW_ADD or ALLOW_EDIT set to "T". With no matching row it stays hidden. With no token
        /// in session its visibility is left as the markup set it.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvUserAccess = new DataView(dtUserAccess);

                btnSaveEffDate.Visible = false;

                dvUserAccess.RowFilter = "NODE_ID = '400012'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "T") btnSaveEffDate.Visible = true;
                    if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T") btnSaveEffDate.Visible = true;                   
                }
            }
        }
    }
}
