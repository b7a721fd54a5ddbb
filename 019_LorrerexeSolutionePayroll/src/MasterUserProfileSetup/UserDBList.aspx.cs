/*
 * Lists every database access record for the user given in the "UserId" query string, and lets the
 * list be filtered by database name or group ID. The first load queries the database once and
 * caches the list in session under a key built from the user ID. Search then filters that cached
 * list in memory, using the read-only user box to rebuild the key. No further query runs on a
 * search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Managers;

namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class UserDBList : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Drops any cached list for this user before it is reloaded.
                Session["UserDBAccessList_" + Request.QueryString["UserId"]] = null;

                try
                {
                    OpenDB();

                    string userId = Request.QueryString["UserId"];

                    txtUserId.Text = userId;
                    txtUserId.Enabled = false;

                    if (!String.IsNullOrEmpty(userId))
                        Page.Title = "User[" + HttpUtility.HtmlEncode(userId) + "] Database Access List";

                    RenderUserDBAccessList(userId);
                    // Pressing a key in the search box calls the client doClick with the hidden
                    // button's ID. The filtering itself runs in txtSearch_TextChanged, which fires
                    // on a postback when the text has changed.
                    this.txtSearch.Attributes.Add("onKeyPress", "doClick('" + btnHidSearch.ClientID + "',event)");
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

            // Runs on every request, postbacks included, rebuilding the title from the disabled
            // user box with the user ID HTML-encoded.
            Page.Title = "User[" + HttpUtility.HtmlEncode(txtUserId.Text) + "] Database Access List";
        }

        /// <summary>
        /// An empty user ID binds and caches an empty list without a query, so later searches find
        /// nothing.
        /// </summary>
        private void RenderUserDBAccessList(string userId)
        {
            List<BO.UserDBAccessControl> userDbAccCtrlList = new List<BO.UserDBAccessControl>();

            if (!String.IsNullOrEmpty(userId))
            {
                UserDBAccessControlManager mgr = new UserDBAccessControlManager();
                userDbAccCtrlList = mgr.GetAccessControl(userId, this.DbConn);

                gvUserDbList.DataSource = userDbAccCtrlList;
                gvUserDbList.DataBind();
            }
            else
            {
                gvUserDbList.DataSource = userDbAccCtrlList;
                gvUserDbList.DataBind();
            }

            Session["UserDBAccessList_" + userId] = userDbAccCtrlList;
        }

        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The check uses substring matching in any case, so search text such as
                // "selection" is rejected too, because it contains "SELECT".
                if (txtSearch.Text.ToUpper().Contains("DELETE") || txtSearch.Text.ToUpper().Contains("INSERT") || txtSearch.Text.ToUpper().Contains("UPDATE")
                    || txtSearch.Text.ToUpper().Contains("DROP TABLE") || txtSearch.Text.ToUpper().Contains("ALTER TABLE") || txtSearch.Text.ToUpper().Contains("SELECT"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid SQL Query", false);
                    return;
                }

                OpenDB();
                Search();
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

        /// <summary>
        /// Matches case-insensitively as a substring on the column chosen in ddlSearch: "pay" finds
        /// "PAYROLL01", and empty text matches every row. Any other dropdown value shows an empty
        /// grid. With nothing cached, the grid is left as it is.
        /// </summary>
        protected void Search()
        {
            List<BO.UserDBAccessControl> UserDbAccessControlList = new List<BO.UserDBAccessControl>();
            string cacheKey = "UserDBAccessList_" + txtUserId.Text;
            if (Session[cacheKey] != null)
            {
                List<BO.UserDBAccessControl> db = (List<BO.UserDBAccessControl>)Session[cacheKey];
                if (ddlSearch.SelectedValue == "DBName")
                    UserDbAccessControlList = db.FindAll(p => p.DBName.ToUpper().Contains(txtSearch.Text.Trim().ToUpper()));

                else if (ddlSearch.SelectedValue == "DBGroupId")
                    UserDbAccessControlList = db.FindAll(p => p.DBGroupId.ToUpper().Contains(txtSearch.Text.Trim().ToUpper()));

                if (UserDbAccessControlList != null && UserDbAccessControlList.Count > 0)
                {
                    gvUserDbList.DataSource = UserDbAccessControlList;
                    gvUserDbList.DataBind();
                }
                else
                {
                    UserDbAccessControlList = new List<BO.UserDBAccessControl>();
                    gvUserDbList.DataSource = UserDbAccessControlList;
                    gvUserDbList.DataBind();
                }
            }
        }

        protected void btnHidSearch_Click(object sender, EventArgs e)
        {
        }

    }
}
