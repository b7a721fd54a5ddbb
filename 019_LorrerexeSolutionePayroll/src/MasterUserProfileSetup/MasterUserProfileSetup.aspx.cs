/*
 * Lets a user pick a profile, a user within it and a database group, then tick which databases of
 * that group the user may access. On the first request Page_Load clears the session keys, binds
 * profiles, users and groups through LoadUser and BindDatabaseGroup, and selects the signed-in
 * user. BindUserDatabaseAssignment lists the group's databases, ticks those already assigned to
 * the selected user and keeps that assigned list in Session["UserDbList"]. btnSave_Click compares
 * the checkboxes with that stored list to add or remove access, then rebinds. Every handler opens
 * the connection first, shows any exception in a message box and closes the connection in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.eSolution.ePayroll.Managers;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.Solution.Shared;
namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public class MasterUserProfileSetup : EPayrollBasePage
    {
        protected HiddenField hfNew;
        protected HtmlTable tblModify;
        protected Button btnSave;
        protected UpdatePanel UpdatePanel2;
        protected GridView gvUserSetup;
        protected DropDownList ddlProfile;
        protected DropDownList ddlDbGroup;
        protected UpdatePanel UpdatePanel3;
        protected GridView gvUserDbAssignment;
        protected HiddenField hfEmpNo;
        protected HiddenField hfUserID;
        protected HiddenField hfErrorCount;

        /// <summary>
        /// Starts empty with each new page instance; handlers fill it from the session or from the
        /// selected grid row before use.
        /// </summary>
        private string UserID = string.Empty;
        private string ProfileCode = string.Empty;
        private string GroupCode = string.Empty;
        private bool IsPageValid = true;
        private AccessTokenDB accesstoken;
        private AccessToken access;
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                // Finds this anchor in the master page by ID and marks it active on every request,
                // postbacks included.
                HtmlAnchor node_1001050_1001070 = (HtmlAnchor)Master.FindControl("node_1001050_1001070");
                node_1001050_1001070.Attributes.Add("class", "nav-link active");
                this.hfNew.Value = "";
                accesstoken = this.GetAccessTokenDB();
                access = this.GetAccessToken();
                if (!Page.IsPostBack)
                {
                    #region Clear session           
                    //session to hold userdatabaselist for updating purpose
                    Session["UserDbList"] = null;
                    //session to hold master user id -- to use in securing a page for adding user profile when checkbox is checked
                    Session["master_load_all_user_id"] = null;
                    //session to hold all database list
                    Session["AllDbListByGroupId"] = null;
                    #endregion
                    // Starting from the signed-in user's ID lets LoadUser select that user's row
                    // when it is in the list.
                    UserID = EPayrollSession.sUserId;
                    LoadUser();
                    BindDatabaseGroup();

                    //check if userid is null or there is no selection of dbgroup (not available)
                    if (!String.IsNullOrEmpty(UserID) && ddlDbGroup != null && !String.IsNullOrEmpty(ddlDbGroup.SelectedValue))
                        BindUserDatabaseAssignment(UserID, ddlDbGroup.SelectedValue);
                }
                JqueryConfirmDialog(85);
                LoadValidationDialog(400, false);
                if (!Page.IsPostBack)
                {
                    Code codeMain = new Code();
                    codeMain.IsActive = 1;
                    codeMain.Category.Code = "UPF";
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
            finally
            {
                CloseDB();
            }
        }

        protected void ddlProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                LoadUserByProfile();
                // Saving is disabled when the chosen profile has no users.
                if (gvUserSetup.Rows.Count == 0)
                {
                    btnSave.Enabled = false;
                }
                else {
                    btnSave.Enabled = true;
                }
                // With users listed, the row that LoadUserByProfile selected drives the database
                // grid. Otherwise the grid and the stored assignment list are cleared.
                if (gvUserSetup.Rows.Count > 0 && ddlDbGroup != null && !String.IsNullOrEmpty(ddlDbGroup.SelectedValue))
                {
                    UserID = this.gvUserSetup.DataKeys[this.gvUserSetup.SelectedIndex].Values[0].ToString();
                    BindUserDatabaseAssignment(UserID, ddlDbGroup.SelectedValue);
                }
                else
                {
                    gvUserDbAssignment.DataSource = null;
                    gvUserDbAssignment.DataBind();
                    Session["UserDbList"] = null;
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
            finally
            {
                CloseDB();
            }
        }

        protected void gvUserSetup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Clicks on the first two cells post back "Select$<row index>", which the GridView
                // treats as selecting that row, raising gvUserSetup_SelectedIndexChanged.
                e.Row.Cells[0].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvUserSetup, "Select$" +
                e.Row.RowIndex.ToString());
                e.Row.Cells[1].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvUserSetup, "Select$" +
                e.Row.RowIndex.ToString());
                e.Row.Attributes["style"] = "cursor:pointer";
            }
        }

        protected void gvUserSetup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                // The first DataKeys value of the chosen row is the user ID used to rebuild the
                // database grid for the current group.
                UserID = this.gvUserSetup.DataKeys[this.gvUserSetup.SelectedIndex].Values[0].ToString();
                if (ddlDbGroup != null && !String.IsNullOrEmpty(ddlDbGroup.SelectedValue))
                    BindUserDatabaseAssignment(UserID, ddlDbGroup.SelectedValue);
                else
                {
                    gvUserDbAssignment.DataSource = null;
                    gvUserDbAssignment.DataBind();
                }

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
            finally
            {
                CloseDB();
            }
        }

        //update dbassignment
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                // If no user row is selected, SelectedIndex is -1 and this lookup throws; the
                // catch below then shows the message.
                UserID = this.gvUserSetup.DataKeys[this.gvUserSetup.SelectedIndex].Values[0].ToString();
                // The list saved by the last BindUserDatabaseAssignment is the state the
                // checkboxes are compared against. Null means the user had no databases in this
                // group when it was bound.
                List<BO.Database> Userdb = (Session["UserDbList"] != null) ? (List<BO.Database>)Session["UserDbList"] : null;

                if (!String.IsNullOrEmpty(ddlDbGroup.SelectedValue) && !String.IsNullOrEmpty(UserID))
                {
                    UserDBAccessControlManager dbAccessMgr = new UserDBAccessControlManager();

                    foreach (GridViewRow row in gvUserDbAssignment.Rows)
                    {
                        Label lblDbName = (Label)row.FindControl("lblDbName");
                        HtmlInputCheckBox chkIsDbAssigned = (HtmlInputCheckBox)row.FindControl("chkIsDbAssigned");
                        BO.Database findResult = null;
                        if (Userdb != null) findResult = Userdb.Find((BO.Database d) => d.Name == lblDbName.Text);

                        // A row already assigned and now unticked is removed, a row not in the
                        // stored list and now ticked is added, and other rows are left alone. For
                        // example, with A stored and rows A unticked, B ticked and C unticked: A
                        // is removed, B is added and C is unchanged.
                        if (Userdb != null && findResult != null && !String.IsNullOrEmpty(findResult.Name))
                        {
                            //remove
                            if (!chkIsDbAssigned.Checked)
                            {
                                dbAccessMgr.RemoveAccessControl(new BO.UserDBAccessControl(UserID, ddlDbGroup.SelectedValue, lblDbName.Text), DbConn, true);
                            }
                        }
                        else
                        {
                            //add
                            if (chkIsDbAssigned.Checked)
                                dbAccessMgr.SetAccessControl(new BO.UserDBAccessControl(UserID, ddlDbGroup.SelectedValue, lblDbName.Text) { IsDBLockedEnabled = false }, DbConn, true);
                        }
                    }
                    //update visualization  
                    BindUserDatabaseAssignment(UserID, ddlDbGroup.SelectedValue);
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "There is no User Id or Database group selected.", false, null);
                }
            }
            catch (Exception ex)
            {
                IsPageValid = false;
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
            finally
            {
                CloseDB();
            }
        }

        //on database group change
        protected void ddlDbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                // Rebuilds the database grid for the newly chosen group while keeping the selected
                // user row.
                UserID = this.gvUserSetup.DataKeys[this.gvUserSetup.SelectedIndex].Values[0].ToString();
                BindUserDatabaseAssignment(UserID, ddlDbGroup.SelectedValue); //to get already assigned db
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
            finally
            {
                CloseDB();
            }
        }

        private void BindDatabaseInGroup(string dbGroupId)
        {
            Managers.DatabaseGroupManager dbGroup = new Managers.DatabaseGroupManager();
            // Databases are sorted by Name before binding; with none, an empty list is bound so
            // the grid renders no rows.
            List<BO.Database> lstDb = dbGroup.GetDatabases(dbGroupId, DbConn);

            if (lstDb != null && lstDb.Count > 0)
            {
                lstDb = lstDb.OrderBy(o => o.Name).ToList();
                this.gvUserDbAssignment.DataSource = lstDb;
                this.gvUserDbAssignment.DataBind();
            }
            else {
                this.gvUserDbAssignment.DataSource = new List<BO.Database>();
                this.gvUserDbAssignment.DataBind();
            }

            //prepare var for combining database with user assigned database
            Session["AllDbListByGroupId"] = lstDb;
        }

        //session["AllDbListByGroupId"] is a var must be prepared before this to do a combination with user assigned
        private void BindUserDatabaseAssignment(string userId, string dbGroupId)
        {
            // The grid is first rebound to every database in the group, so the checkbox pass below
            // works on fresh rows.
            BindDatabaseInGroup(dbGroupId);

            // With no databases in the group, the user's assignments are not fetched and the
            // stored list is cleared.
            if (gvUserDbAssignment != null && gvUserDbAssignment.Rows.Count > 0)
            {
                UserDBAccessControlManager userDBAccess = new UserDBAccessControlManager();
                List<BO.Database> lstDbUser = userDBAccess.GetDatabases(userId, dbGroupId, DbConn);

                if (lstDbUser != null && lstDbUser.Count > 0)
                {
                    foreach (GridViewRow row in gvUserDbAssignment.Rows)
                    {
                        HtmlInputCheckBox chkIsDbAssigned = (HtmlInputCheckBox)row.FindControl("chkIsDbAssigned");
                        Label lblDbName = (Label)row.FindControl("lblDbName");

                        // Rows are matched to assignments by database name. Each checkbox is set
                        // explicitly, so ticks left from an earlier user or group are cleared.
                        BO.Database findResult = lstDbUser.Find((BO.Database d) => d.Name == lblDbName.Text);
                        if (findResult != null && !String.IsNullOrEmpty(findResult.Name))
                            chkIsDbAssigned.Checked = true;
                        else
                            chkIsDbAssigned.Checked = false;
                    }

                    // Stored only when the user has at least one database in the group;
                    // btnSave_Click uses it to tell additions from removals.
                    Session["UserDbList"] = lstDbUser;
                }
                else
                {
                    Session["UserDbList"] = null;
                }
            }
            else
            {
                Session["UserDbList"] = null;
            }
        }

        //load all db group
        private void BindDatabaseGroup()
        {
            DatabaseGroupHandler database = new DatabaseGroupHandler();
            List<BO.DatabaseGroup> lstDb = database.GetAll(DbConn);
            // Groups are listed in GroupName order. An empty binding leaves the dropdown with no
            // selected value, which Page_Load checks before binding databases.
            lstDb = lstDb.OrderBy(o => o.GroupName).ToList();
            if (lstDb != null && lstDb.Count > 0)
            {
                ddlDbGroup.DataSource = lstDb;
                ddlDbGroup.DataBind();
            }
            else {
                ddlDbGroup.DataSource = new List<BO.DatabaseGroup>();
                ddlDbGroup.DataBind();
            }
        }

        /// <summary>
        /// Fills the group dropdown with only the groups returned for the given user, or with no
        /// items when there are none.
        /// </summary>
        private void BindDatabaseGroup(string userId)
        {
            UserDBAccessControlManager userDB = new UserDBAccessControlManager();
            List<DatabaseGroup> lstDb = userDB.GetDatabaseGroups(userId, DbConn);
            if (lstDb != null && lstDb.Count > 0)
            {
                ddlDbGroup.DataSource = lstDb;
                ddlDbGroup.DataBind();
            }
            else {
                ddlDbGroup.DataSource = new List<DatabaseGroup>();
                ddlDbGroup.DataBind();
            }
        }

        protected void LoadUserByProfile()
        {
            UserBALClient userBal = new UserBALClient();
            DataSet dsProfile = userBal.LoadProfile(accesstoken);
            if (ddlProfile.Items.Count > 0)
            {

                ProfileCode = ddlProfile.SelectedValue;
                DataSet ds = userBal.LoadMasterUser(ProfileCode, accesstoken);
                // With MultiLevelAccess "1" the grid shows the table at index 4 of the result set,
                // otherwise the table at index 0.
                if (EPayrollSession.MultiLevelAccess == "1")
                {
                    gvUserSetup.DataSource = ds.Tables[4];
                    gvUserSetup.DataBind();
                }
                else
                {
                    gvUserSetup.DataSource = ds.Tables[0];
                    gvUserSetup.DataBind();
                }
                // Selects the row whose USERID matches UserID, ignoring case and surrounding
                // spaces.
                for (int i = 0; i < gvUserSetup.Rows.Count; i++)
                {
                    if (gvUserSetup.DataKeys[i].Values["USERID"].ToString().ToUpper().Trim() == UserID.ToUpper().Trim())
                    {
                        gvUserSetup.SelectedIndex = i;
                        break;
                    }
                }
                if (gvUserSetup.Rows.Count > 0)
                {
                    // On a profile-change postback UserID is still empty, so the first row is
                    // selected and its lblUserId text becomes the current user.
                    if (UserID == string.Empty)
                    {
                        Label lblUserId = ((Label)gvUserSetup.Rows[0].FindControl("lblUserId"));
                        UserID = lblUserId.Text;
                        this.gvUserSetup.SelectedIndex = 0;
                    }
                    RenderImgViewOnClick();
                }
            }
        }

        protected void CodeDataBind(System.Web.UI.WebControls.DropDownList ddl, Code code)
        {
            CodeBALClient cBal = new CodeBALClient();
            DataTable dt = cBal.LoadCodeandDescriptionbyCategoryandIsActive(code, access).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // Adds a computed column that joins the second column with the first in brackets:
                // for example, description "Finance" and code "FIN" give "Finance [FIN]". Sorting
                // the DefaultView orders the bound list by the second column.
                DataColumn newColumn = dt.Columns.Add("DESC_CODE");
                newColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dt;
                ddl.DataBind();
            }
        }
        protected void LoadUser(bool Reload = false)
        {

            UserBALClient userBal = new UserBALClient();
            DataTable dtProfile = userBal.LoadProfile(accesstoken).Tables[0];

            if (!Page.IsPostBack)
            {
                // For a multi-level user whose profile is not DEFAULT, every profile except the
                // user's own is removed, so the dropdown offers just that one.
                if (EPayrollSession.sProfileID != "DEFAULT" && EPayrollSession.MultiLevelAccess == "1")
                {
                    // Walking from the last row keeps the indexes of rows still to visit stable
                    // while rows are deleted. AcceptChanges then drops the deleted rows before
                    // binding.
                    for (int i = dtProfile.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow dr = dtProfile.Rows[i];
                        if (dr["PROFILE_ID"].ToString().Trim().ToUpper() != EPayrollSession.sProfileID.ToUpper())
                            dr.Delete();
                    }

                    dtProfile.AcceptChanges();
                }
                ddlProfile.DataSource = dtProfile;
                ddlProfile.DataBind();

                dtProfile = new DataTable();
            }
            if (ddlProfile.Items.Count > 0)
            {
                DataSet dsUsers = new DataSet();
                ProfileCode = ddlProfile.SelectedValue;
                dsUsers = userBal.LoadMasterUser(ProfileCode, accesstoken);
                //use as a session for gettting count of all user when checked
                Session["master_load_all_user_id"] = dsUsers.Tables[0];
                int intMasterUPS = 0;
                if (EPayrollSession.MultiLevelAccess == "1")
                {
                    gvUserSetup.DataSource = dsUsers.Tables[4];
                    gvUserSetup.DataBind();
                }
                else
                {
                    gvUserSetup.DataSource = dsUsers.Tables[0];
                    gvUserSetup.DataBind();
                }
                if (gvUserSetup.Rows.Count > 0)
                {
                    // UserID is only set on the first load. intMasterUPS stays 0 when no USERID
                    // matches, so the first row is selected in that case, and hfUserID takes the
                    // selected row's key.
                    if (UserID != string.Empty)
                    {
                        for (int i = 0; i < gvUserSetup.Rows.Count; i++)
                        {
                            if (gvUserSetup.DataKeys[i].Values["USERID"].ToString().ToUpper() == UserID.ToUpper().Trim())
                            {
                                intMasterUPS = i;
                                break;
                            }
                        }
                        this.gvUserSetup.SelectedIndex = intMasterUPS;
                        hfUserID.Value = gvUserSetup.DataKeys[intMasterUPS].Value.ToString();
                    }
                }

                // UserID ends as the selected row's key when hfUserID has one, otherwise as the
                // signed-in user's ID.
                if (gvUserSetup.Rows.Count > 0)
                {
                    if (hfUserID.Value == string.Empty)
                        UserID = EPayrollSession.sUserId;
                    else
                        UserID = hfUserID.Value;

                    RenderImgViewOnClick();
                }
            }
        }
        private void RenderImgViewOnClick()
        {
            // Wires each row's view button to the client function ViewUserDatabaseList with that
            // row's user ID.
            foreach (GridViewRow gr in gvUserSetup.Rows)
            {
                Label lblUserID = (Label)gr.FindControl("lblUserId");
                Button btnImgView = (Button)gr.FindControl("btnImgView");
                // The user id is encoded before being placed inside a quoted JavaScript string.
                btnImgView.Attributes.Add("onclick", string.Format("javascript:ViewUserDatabaseList('{0}');", HttpUtility.JavaScriptStringEncode(lblUserID.Text)));
            }
        }

        /// <summary>
        /// function to render UD db list page for user
        /// </summary>
        private void RenderJQueryUserDBListPage()
        {

        }
    }
}
