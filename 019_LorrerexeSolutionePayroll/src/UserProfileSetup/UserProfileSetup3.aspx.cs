/*
 * Lets an administrator assign each user of a chosen profile to a group and a list of admin
 * modules, then saves every grid row in one database transaction. On first load the page opens the
 * connection, fills the profile and group dropdowns, binds the user grid for the session's profile
 * (or the first listed one) and the module checklist, then closes the connection; every handler
 * repeats this open, bind, close pattern around the shared DbConn. The bound user table is cached
 * in ViewState so sorting can rebind without a query. Saving writes each row's group and
 * module-admin values with audit entries, and for one customized company setting also rebuilds
 * role rows from the module list before committing.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class UserProfileSetup3 : EPayrollBasePage
    {


        /// <summary>
        /// Data-access adapter used by every handler; each of its calls takes the page's DbConn by
        /// reference, so OpenDB must run before it and CloseDB after.
        /// </summary>
        UserProfileAdapter adtUser = new UserProfileAdapter();
        CryptorEngine crpe = new CryptorEngine();
        /// <summary>
        /// Reused for profile names, the user rows and the module list, so its contents depend on
        /// which method ran last; the sort handler reloads it from ViewState instead.
        /// </summary>
        DataTable dt;
        DataView dv;
        DataTable dtGp;
        /// <summary>
        /// Fields are rebuilt on each request, so every handler resets the profile id from the
        /// session token or from ddlProfile before using it.
        /// </summary>
        string proID;
        /// <summary>
        /// Audit writer bound to the open connection and transaction; save recreates it for each
        /// grid row.
        /// </summary>
        AUDIT auditmain;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks this page's menu link in the master page as the current item.
            HtmlAnchor ANode = (HtmlAnchor)Master.FindControl("node_1001040_100013");
            ANode.Attributes.Add("class", "pressed");

            // Without a token proID stays null, and the first-load branch falls back to the
            // dropdown's first profile.
            if (Session["EPayrollToken"] != null)
            {
                proID = ((EPayrollToken)Session["EPayrollToken"]).SProfileID;
            }


            // Only the first request queries the database here; on postbacks the controls are
            // restored from view state and the handlers rebind explicitly.
            if (!IsPostBack)
            {
                OpenDB();
                GetProfileName();              

                // GetProfileName has just bound the list, so SelectedValue is the first profile,
                // or empty when no profiles exist.
                if (string.IsNullOrEmpty(proID))
                {
                    proID = ddlProfile.SelectedValue;
                }

                // The token's profile id has to be one of the listed profiles for this selection
                // to apply.
                ddlProfile.SelectedValue = proID;
               
                // GetGroup reads proID, so it has to run after proID is settled.
                GetGroup();
                BindingUserGroupByProfileID(proID);

                BindModule();
                // Adds a blank first sort option with value -1, which the sort handler treats as a
                // request to reload from the database.
                ddlSortyBy.Items.Insert(0, new ListItem(" ", "-1"));

                CloseDB();

            }
            // Cleared on every request, so a save message shows only on the response that set it.
            lblMsgUserProfileSetup.Text = string.Empty;
            lblErrUserProfileSetup.Text = string.Empty;

            // The HR checkbox section shows only for the same customized company setting that the
            // save logic checks.
            if (EPayrollSession.Customize_Company != "LORREVEX")
            {
                this.divLorrevexHr.Visible = false;
            }
          
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Runs after the event handlers, so button visibility reflects access rights even
            // after a rebind.
            UserAccess();
        }

        /// <summary>
        /// Buttons are hidden only when an access row for this page's node exists; with no token or
        /// no matching row they keep their markup default.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataView dvAccess = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);
                dvAccess.RowFilter = "NODE_ID = '100013'";
                if (dvAccess != null && dvAccess.Count > 0)
                {
                    this.btnSave.Visible = false;
                    this.btnGpSetupCancel.Visible = false;

                    // With an access row, Save and Cancel end up visible exactly when ALLOW_EDIT
                    // is "T", whatever ALLOW_ADD holds.
                    if (dvAccess[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dvAccess[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            this.btnSave.Visible = false;
                        }
                        this.btnSave.Visible = true;
                        this.btnGpSetupCancel.Visible = true;

                    }

                }
            }
        }

        /// <summary>
        /// Loads profile names into DbConn's dataset under the given table name and binds them to
        /// ddlProfile; on failure it shows the error and closes the connection, and with no rows
        /// the list stays unbound.
        /// </summary>
        private void GetProfileName()
        {
            if (!adtUser.GetProfileName(ref DbConn, "sProfileName"))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null); CloseDB(); return;
            }
            dt = DbConn.dbDataSet.Tables["sProfileName"];

            dv = new DataView(dt);
            if (dv.Count > 0)
            {
                ddlProfile.DataSource = dv;
                ddlProfile.DataTextField = "PROFILENAME";
                ddlProfile.DataValueField = "PROFILE_ID";
                ddlProfile.DataBind();
            }
        }

        /// <summary>
        /// Fills ddlGroup, the list in the group popup, with the groups for proID; with no rows the
        /// dropdown is left as it was.
        /// </summary>
        private void GetGroup()
        {
            if (!adtUser.GetGroupName(ref DbConn, "sGroupName", proID))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null); CloseDB(); return;
            }

            dtGp = DbConn.dbDataSet.Tables["sGroupName"];

            if (dtGp.Rows.Count > 0)
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(dtGp, ddlGroup, "GROUP_ID", "GROUPNAME");
            }
        }

        /// <summary>
        /// Queries the users of a profile into dt, caches the table in ViewState for the sort
        /// handler, binds the grid and then adjusts each rendered row. Load, profile change,
        /// cancel, show-all, save and the blank sort option all call it.
        /// </summary>
        private void BindingUserGroupByProfileID(string sprofileid)
        {

            if (!adtUser.GetUserGroupByProfileID(ref DbConn, sprofileid, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null); CloseDB(); return;
            }

            if (dt.Rows.Count > 0 || dt != null)
            {
                // The table is serialized into the page on every response, so the page size grows
                // with the profile's user count.
                ViewState["dtUser"] = dt;


                dv = new DataView(dt);

                gvUserProfileSetup.DataSource = dv;
                gvUserProfileSetup.DataBind();

                for (int iRow = 0; iRow < gvUserProfileSetup.Rows.Count; iRow++)
                {
                    TextBox txtGroupID = (TextBox)this.gvUserProfileSetup.Rows[iRow].FindControl("txtGroupID");
                    Label lblGroupDesc = (Label)this.gvUserProfileSetup.Rows[iRow].FindControl("lblGroupDesc");
                    // Set as an HTML attribute rather than through the ReadOnly property, because
                    // ReadOnly would make ASP.NET ignore values the popups write into the box on
                    // the client.
                    txtGroupID.Attributes.Add("readonly", "readonly");
                    TextBox txtModuleAdmin = (TextBox)gvUserProfileSetup.Rows[iRow].FindControl("txtModuleAdmin");
                    txtModuleAdmin.Attributes.Add("readonly", "readonly");
                    HtmlInputButton HiiHelp = (HtmlInputButton)gvUserProfileSetup.Rows[iRow].FindControl("btnModuleAdmin");

                    // Users whose group is NON are highlighted in yellow.
                    if (txtGroupID.Text == "NON")
                    {
                        txtGroupID.Attributes.Add("style", "margin-left:5px; padding:2px; border:solid 1px #ccc; background-color:yellow; border-style:groove;");
                    }
                    else if (txtGroupID.Text.ToUpper().Trim() == "ITADMIN" && EPayrollSession.sUserId.ToUpper().Trim() == "ITADMIN")
                    {
                        txtGroupID.Enabled = false;
                        txtModuleAdmin.Enabled = false;
                    }

                }
            }
            else
            {
                gvUserProfileSetup.DataSource = null;
                gvUserProfileSetup.DataBind();
            }

            // Compares the table's row count with the rows the grid rendered; for example, 120
            // users on a grid that renders 50 gives "Total 120 Record of 50 record(s) found."
            lblFooter.Text = "Total " + dt.Rows.Count + " Record of " + gvUserProfileSetup.Rows.Count + " record(s) found.";
        }

        /// <summary>
        /// Rebinds the grid and module list for the newly chosen profile; ddlGroup is not reloaded
        /// here, so it keeps the groups loaded on first load.
        /// </summary>
        protected void ddlProfile_SelectedIndexChanged(object sender, EventArgs e)
        {

            OpenDB();


            proID = ddlProfile.SelectedValue;

            BindingUserGroupByProfileID(proID);
            BindModule();

            CloseDB();

        }

        /// <summary>
        /// Writes every grid row back in one transaction: the group and active flag by row ID, the
        /// module-admin list by user id, audit entries for both and, for the customized company,
        /// role rows derived from the module list. Any failed step rolls back all rows.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {

            proID = ddlProfile.SelectedValue;


            try
            {
                OpenDB();
                // Everything up to TransCommit shares this transaction, so a failure on a later
                // row also undoes earlier rows.
                DbConn.TransBegin();

                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    // DeleteRole runs first, so the InsertRole and UpdateRole calls below rebuild
                    // the role rows from the posted module lists.
                    if (!adtUser.DeleteRole(ref DbConn, true))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                        DbConn.TransRollback();
                        return;
                    }
                }



                for (int iRow = 0; iRow < gvUserProfileSetup.Rows.Count; iRow++)
                {
                    auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                    // The first data key is the row ID used as the update key; the second, read
                    // below, becomes solutionCategory.
                    int iID = Convert.ToInt32(gvUserProfileSetup.DataKeys[iRow].Values[0]);
                    // The user id is read from the first cell's text, so that column has to render
                    // the raw id.
                    string UserID = gvUserProfileSetup.Rows[iRow].Cells[0].Text;

                    TextBox txtGroupID = (TextBox)this.gvUserProfileSetup.Rows[iRow].FindControl("txtGroupID");
                    // The ITADMIN user must stay in the ITADMIN group; any other group aborts the
                    // whole save and rolls back rows already written.
                    if (UserID.ToUpper().Trim() == "ITADMIN")
                    {
                        if (txtGroupID.Text.ToUpper() != "ITADMIN")
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid Group from User ITADIMN", false, null);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                    }
                    TextBox txtModuleAdmin = (TextBox)this.gvUserProfileSetup.Rows[iRow].FindControl("txtModuleAdmin");


                    string solutionCategory = this.gvUserProfileSetup.DataKeys[iRow].Values[1].ToString();

                    Dictionary<string, object> dicGU = new Dictionary<string, object>();
                    // Each saved row is also marked active.
                    dicGU.Add("GROUP_ID", txtGroupID.Text);
                    dicGU.Add("IS_ACTIVE", "1");

                    Dictionary<string, object> dicWhere = new Dictionary<string, object>();
                    dicWhere.Add("ID", iID);

                    auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                    // The audit entry is written inside the same transaction, so a later rollback
                    // discards it along with the update.
                    auditmain.Add("GROUP_USER_PROFILE", "GROUP_ID", "STRING", "USERID", UserID, "STRING", txtGroupID.Text);

                    auditmain.Generate(EPayrollSession.sUserId, System.DateTime.Now, UserID, LoginSession.Period, LoginSession.Cycle, "");


                    // The group update is keyed on the row ID.
                    if (!adtUser.UpdateUserProfile(ref DbConn, true, dicGU, dicWhere))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                        DbConn.TransRollback();
                        return;
                    }

                    Dictionary<string, object> dicU = new Dictionary<string, object>();
                    dicU.Add("USERID", UserID);

                    dicGU = new Dictionary<string, object>();
                    // The module-admin list is stored trimmed and updated by USERID rather than by
                    // row ID.
                    dicGU.Add("MODULE_ADMIN", txtModuleAdmin.Text.Trim());

                    auditmain.Add("USER_ACCESS_PROFILE", "MODULE_ADMIN", "STRING", "USERID", UserID, "STRING", txtModuleAdmin.Text);
                    auditmain.Generate(EPayrollSession.sUserId, System.DateTime.Now, UserID, LoginSession.Period, LoginSession.Cycle, "");

                    if (!adtUser.UpdateUserAccessProfile(ref DbConn, true, dicGU, dicU))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                        DbConn.TransRollback();
                        return;
                    }

                    // Only for the customized company are roles derived from the comma-separated
                    // module list.
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        string[] strArray = null;
                        if (txtModuleAdmin.Text != String.Empty)
                        {
                            // For example, " hr , pay " splits into " hr " and " pay ", which the
                            // loop trims to "hr" and "pay".
                            strArray = txtModuleAdmin.Text.Split(',');
                            string[] strArr;
                            for (int i = 0; i < strArray.Length; i++)
                            {
                                strArray[i] = strArray[i].Trim();
                            }


                            // solutionCategory is stored as EMP_NO; when it is empty, no roles are
                            // rebuilt for this user.
                            if (solutionCategory != String.Empty)
                            {
                                // Roles are rebuilt only when the list holds "hr" or "hr-sub",
                                // matched case-sensitively.
                                var hrExist = Array.FindAll(strArray, s => s.Equals("hr"));
                                strArr = Array.FindAll(strArray, s => s.Equals("hr-sub"));
                                if (hrExist.Length > 0 || strArr.Length > 0)
                                {
                                    if (strArray.Length > 0)
                                    {
                                        for (int x = 0; x < strArray.Length; x++)
                                        {
                                            string strModule = strArray[x].ToString().Trim();


                                            // Every other module gets an InsertRole row linking
                                            // module, EMP_NO and user; for "hr,pay,tax" that
                                            // inserts pay and tax.
                                            if (strModule != "hr" && strModule != "hr-sub")
                                            {
                                                dicU = new Dictionary<string, object>();
                                                dicU.Add("MODULE", strModule);
                                                dicU.Add("EMP_NO", solutionCategory.Trim());
                                                dicU.Add("QUERY", UserID);

                                                // FLOW is the lower-cased module name, and ROLE
                                                // starts blank before the hr pass below.
                                                dicU.Add("FLOW", strModule.ToLower());
                                                dicU.Add("ROLE", "");



                                                if (!adtUser.InsertRole(ref DbConn, true, dicU))
                                                {
                                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                                                    DbConn.TransRollback();
                                                    return;
                                                }

                                            }

                                        }

                                        // Second pass: each hr or hr-sub entry updates the rows
                                        // matching QUERY equal to the user id to that role and
                                        // menu profile; when both appear, the one later in the
                                        // list runs last.
                                        for (int i = 0; i < strArray.Length; i++)
                                        {
                                            string strModule = strArray[i].ToString().Trim();

                                            if (strModule == "hr" || strModule == "hr-sub")
                                            {
                                                Dictionary<string, object> dicUpdate = new Dictionary<string, object>();
                                                dicUpdate.Add("ROLE", strModule);
                                                dicUpdate.Add("PROFILE", "");
                                                dicUpdate.Add("MENU_PROFILE ", strModule);

                                                dicWhere = new Dictionary<string, object>();
                                                dicWhere.Add("QUERY", UserID);

                                                if (!adtUser.UpdateRole(ref DbConn, true, dicUpdate, dicWhere))
                                                {
                                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                                                    DbConn.TransRollback();
                                                    return;

                                                }
                                            }

                                        }

                                    }

                                }
                            }
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // Closes the connection before the exception propagates.
                CloseDB();
                throw ex ;
            }

            // Reached only after every row succeeded.
            DbConn.TransCommit();
            auditmain = null;

            lblMsgUserProfileSetup.Text = "SAVE SUCCESSFUL";
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            // Rebinds from the database so the grid shows the saved values and the ViewState cache
            // is refreshed.
            BindingUserGroupByProfileID(ddlProfile.SelectedValue);
            CloseDB();

        }

        private void AuditTrailUpdate()
        {

        }

        /// <summary>
        /// Cancel discards unsaved edits by rebinding the grid and module list from the database.
        /// </summary>
        protected void btnGpSetupCancel_Click(object sender, EventArgs e)
        {


            OpenDB();
            proID = ddlProfile.SelectedValue;
            BindingUserGroupByProfileID(proID);
            BindModule();
            CloseDB();

        }

        /// <summary>
        /// Loads every module into the checklist of the module-admin popup, using MODULE_ID as both
        /// text and value. An empty result shows a hint about the MODULE table. On a query error it
        /// returns without closing the connection, which its callers then close.
        /// </summary>
        protected void BindModule()
        {

            dt = new DataTable();
            if (!adtUser.GetModule(ref DbConn, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null); return;
            }

            if (dt != null && dt.Rows.Count > 0)
            {

                chkModuleList.DataSource = dt;
                chkModuleList.DataTextField = "MODULE_ID";
                chkModuleList.DataValueField = "MODULE_ID";
                chkModuleList.DataBind();

                lblErrorMoudleAdim.Text = "";
            }
            else
            {
                chkModuleList.DataSource = null;
                chkModuleList.DataBind();
                lblErrorMoudleAdim.Text = "Module record not found. Please check in [MODULE] table.";
            }


        }

        /// <summary>
        /// Sorts the cached ViewState table without a query; only the blank option (-1) goes back
        /// to the database, which is why the connection is opened first.
        /// </summary>
        protected void ddlSortyBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataView dv = null;


            OpenDB();
            try
            {

                string strSortyBy = ddlSortyBy.SelectedValue;

                if (strSortyBy == "-1")
                {
                    BindingUserGroupByProfileID(ddlProfile.SelectedValue);
                }
                else
                {

                    if (ViewState["dtUser"] != null)
                    {
                        dt = (DataTable)ViewState["dtUser"];

                        // UID, UNA and GRP sort by USERID, USER_NAME and GROUP_ID; any other value
                        // leaves the grid as it was.
                        if (strSortyBy == "UID")
                        {
                            dv = new DataView(dt);
                            dv.Sort = "USERID";

                            gvUserProfileSetup.DataSource = dv;
                            gvUserProfileSetup.DataBind();
                        }
                        else if (strSortyBy == "UNA")
                        {
                            dv = new DataView(dt);
                            dv.Sort = "USER_NAME";

                            gvUserProfileSetup.DataSource = dv;
                            gvUserProfileSetup.DataBind();
                        }
                        else if (strSortyBy == "GRP")
                        {
                            dv = new DataView(dt);
                            dv.Sort = "GROUP_ID";

                            gvUserProfileSetup.DataSource = dv;
                            gvUserProfileSetup.DataBind();
                        }

                        // Restores only the NON highlight, here on the description as well; the
                        // readonly and ITADMIN handling from BindingUserGroupByProfileID is not
                        // repeated after sorting.
                        for (int iRow = 0; iRow < gvUserProfileSetup.Rows.Count; iRow++)
                        {
                            TextBox txtGroupID = (TextBox)this.gvUserProfileSetup.Rows[iRow].FindControl("txtGroupID");
                            Label lblGroupDesc = (Label)this.gvUserProfileSetup.Rows[iRow].FindControl("lblGroupDesc");
                            if (txtGroupID.Text == "NON")
                            {
                                txtGroupID.Attributes.Add("style", "margin-left:5px; padding:2px; border:solid 1px #ccc; background-color:yellow; border-style:groove;");
                                lblGroupDesc.Attributes.Add("style", "margin-left:5px; padding:2px; border:solid 1px #ccc; background-color:yellow; border-style:groove;");
                            }
                        }

                        lblFooter.Text = "Total " + dt.Rows.Count + " Record of " + gvUserProfileSetup.Rows.Count + " record(s) found.";

                    }
                    else
                    {
                        // Shown when no user table has been cached in ViewState yet.
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Code Table DataTable is empty.", false, null);
                    }
                }
            }

            catch (SqlException sqlEx)
            {
                CloseDB();
                throw new Exception(sqlEx.Message);
            }

            CloseDB();
        }

        /// <summary>
        /// Show All reloads the grid for the selected profile from the database, dropping the
        /// current sort.
        /// </summary>
        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            OpenDB();
            proID = ddlProfile.SelectedValue;
            BindingUserGroupByProfileID(proID);
            CloseDB();
        }
    }
}
