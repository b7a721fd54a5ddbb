/*
 * Shows, on first load only, a failure message that another page left in session under
 * "UnassignDatabaseFailureInfo", then pulls a database name out of that text and lists that
 * database's users in a grid. Page_Load opens the connection before anything else, fills three
 * boxes that are then disabled, and calls RenderUserList, which reads through the open DbConn. The
 * finally block closes the connection, and any exception raised along the way is shown in an error
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Managers;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class UnassignDatabaseFailureInfo : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                try
                {
                    OpenDB();

                    if (Session["UnassignDatabaseFailureInfo"] != null)
                    {
                        string failMsg = Session["UnassignDatabaseFailureInfo"].ToString();
                        // The name lies between the ten-character marker "Database [" and "]
                        // from", and end is a length, not a position: for "Database [PAY01] from
                        // x", start is 10, "] from" sits at 15, so end is 5 and Substring returns
                        // "PAY01".
                        int start = failMsg.IndexOf("Database [") + 10;
                        int end = failMsg.IndexOf("] from") - start;
                        string database = failMsg.Substring(start, end).Trim();

                        txtFailMsg.Text = failMsg;
                        txtSource.Text = "Database Access Control";

                        // A whitespace-only name trims to empty, so the database box stays blank
                        // and no user list is loaded.
                        if (!String.IsNullOrEmpty(database))
                        {
                            txtDatabase.Text = database;
                            RenderUserList(database);
                        }

                        txtFailMsg.Enabled = false;
                        txtSource.Enabled = false;
                        txtDatabase.Enabled = false;
                    }
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false);
                }
                finally
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Needs DbConn already open, which Page_Load handles; the grid binds every user the
        /// manager returns for the database.
        /// </summary>
        private void RenderUserList(string database)
        {
            UserDBAccessControlManager userDbAccCtrlMgr = new UserDBAccessControlManager();
            List<UserProfile> users = userDbAccCtrlMgr.GetUsers(database, this.DbConn);
            gvUserList.DataSource = users;
            gvUserList.DataBind();
        }

    }
}
