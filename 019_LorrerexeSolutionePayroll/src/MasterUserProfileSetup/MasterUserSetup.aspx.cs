/*
 * Runs the master user setup screen: a grid of users for the chosen profile, a detail form to add,
 * edit, copy or delete a user, and role lists for groups. Page_Load builds the service tokens,
 * then on the first request LoadUser binds profiles, groups, the user grid and supervisors and
 * selects the logged-in user. Grid clicks, profile changes, Cancel, Save and Delete postbacks
 * rebuild the form through LoadUser, LoadUserByProfile or LoadUserDetail. The selected user
 * survives postbacks in hfUserID, add mode in btnNew.CommandArgument and the copy source in
 * hidCopyUserID, while the last loaded user row sits in session for the update audit trail. Static
 * page methods build their own access token from session values and call the user service directly
 * for role and mapping work.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    /// <summary>
    /// MsgBoxPayroll, OpenDB, CloseDB, DbConn and the token getters are called unqualified on this
    /// non-partial class, so they come from EPayrollBasePage.
    /// </summary>
    public class MasterUserSetup : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// These hold per-request state only: each request gets a new page instance with them
        /// empty, so on a postback UserID and ProfileCode stay empty until a handler sets them. The
        /// selection that survives postbacks lives in hfUserID and session.
        /// </summary>
        string UserID = string.Empty, ProfileCode = string.Empty, GroupCode = string.Empty;
        /// <summary>
        /// Cleared by btnSave_Click when the service returns a known error code or throws, which
        /// skips the reload and the success message.
        /// </summary>
        bool IsPageValid = true;
        /// <summary>
        /// Token for the instance service calls; Page_Load fills it before LoadUser or any event
        /// handler runs.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken;
        /// <summary>
        /// Token passed to the code service in CodeDataBind.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.AccessToken access;
        /// <summary>
        /// Collects audit rows through AddItem and writes them on Insert, which needs the
        /// connection opened by OpenDB.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapter.AuditTrailHandler auditTrailHandler = new Lorrerex.eSolution.ePayroll.Adapter.AuditTrailHandler();

        protected UpdatePanel UpdatePanel1;
        protected HiddenField hfParentID;
        /// <summary>
        /// Reset to empty on every load and set to "new" only by btnNew_Click, so it reads "new"
        /// just in the response to that click.
        /// </summary>
        protected HiddenField hfNew;
        protected HtmlTable tblModify;
        protected Button btnNew;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCacel;
        protected GridView gvUserSetup;
        protected DropDownList ddlProfile;
        protected HtmlInputButton btnMappingRole;
        protected Label lblSupervisor;
        protected DropDownList ddlSuperviosr;
        protected DropDownList ddlGroup;
        protected HtmlInputButton btnAddRole;
        protected TextBox txtUserId;
        protected CheckBox chkIsLockUser;
        protected TextBox txtUserName;
        protected TextBox txtPassword;
        protected TextBox txtConfirmPassword;
        protected CheckBox chckRestPw;
        protected Label lblPw;
        protected TextBox txtRenewCount;
        protected TextBox txtEffectiveDate;
        protected TextBox txtExpiryDate;
        protected TextBox txtLastChange;
        protected TextBox txtAccessDate;
        protected HiddenField hfEmpNo;
        /// <summary>
        /// Keeps the selected user ID between postbacks. LoadUser and Cancel fall back to the
        /// logged-in user when it is empty. After a copy it holds the source user.
        /// </summary>
        protected HiddenField hfUserID;
        /// <summary>
        /// Carries the stored password error count from LoadUserDetail to the update branch of
        /// btnSave_Click.
        /// </summary>
        protected HiddenField hfErrorCount;
        protected Button btnReloadRole;
        protected Button btnCopyUserID;
        /// <summary>
        /// Holds the user ID to copy from when btnCopyUserID_Click runs. That handler then replaces
        /// it with the marker "Copy", which makes the next add-mode save a copy.
        /// </summary>
        protected HiddenField hidCopyUserID;
        protected TextBox txtRoleID;
        protected TextBox txtRoleDescription;
        protected Label lblMessaeg;
        protected Label lblError;
        protected DropDownList dllMapProfile;
        /// <summary>
        /// lbFrom and lblTo are the two role list boxes. LoadUser fills lbFrom from table 3 and
        /// lblTo from table 1 of the master user data set.
        /// </summary>
        protected ListBox lbFrom;
        protected ListBox lblTo;
        protected Label lblMapSuccess;
        protected Label lblMapError;
        protected CustomDropDown.ePayrollDropDown ddlExistingUserID;

        /// <summary>
        /// Order matters here. The tokens are read before LoadUser, which uses accesstoken. The
        /// enable flags below run after LoadUser, so on the first request they undo the disabling
        /// done by LoadUserDetail or DefaultSetting. Click and change handlers run after Page_Load
        /// and can disable them again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The master page must hold this anchor; FindControl returns null otherwise and the
            // next line throws.
            HtmlAnchor menu = (HtmlAnchor)Master.FindControl("node_1001050_1001060");
            menu.Attributes.Add("class", "nav-link active");
            hfNew.Value = "";
            accesstoken = GetAccessTokenDB();
            access = GetAccessToken();
            if (!IsPostBack)
            {
                // First request: drop any user table kept in session and start with the logged-in
                // user as the one to select.
                Session["master_load_all_user_id"] = null;
                UserID = EPayrollSession.sUserId;
                LoadUser(false);
            }
            JqueryConfirmDialog(85);
            LoadValidationDialog(400, false);
            chckRestPw.Enabled = true;
            ddlProfile.Enabled = true;
            // The mapping profile list is bound once, and later postbacks keep its items through
            // view state.
            if (!IsPostBack)
            {
                Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
                code.IsActive = 1;
                code.Category.Code = "UPF";
                CodeDataBind(dllMapProfile, code);
            }
            // Hides the add-role and mapping-role buttons when the user's access table, filtered
            // to parent node 1001040, marks node 100011 or 100013 with ALLOW_VIEW "F". Any other
            // node or value leaves the buttons as they are.
            if (Session["EPayrollToken"] != null)
            {
                System.Data.DataTable dtFromSession = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView allowSupervisiorTab = new DataView(dtFromSession);
                allowSupervisiorTab.RowFilter = "PARENT_ID = '1001040'";
                if (allowSupervisiorTab != null && allowSupervisiorTab.Count > 0)
                {
                    for (int i = 0; i < allowSupervisiorTab.Count; i++)
                    {
                        string NodeId = allowSupervisiorTab[i]["NODE_ID"].ToString();
                        string AllowView = allowSupervisiorTab[i]["ALLOW_VIEW"].ToString();
                        if (NodeId == "100011" && AllowView == "F")
                        {
                            btnAddRole.Visible = false;
                        }
                        if (NodeId == "100013" && AllowView == "F")
                        {
                            btnMappingRole.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the detail form for the user in the UserID field under the selected profile, but
        /// only when the grid has rows. With rows but no matching record it resets the form through
        /// DefaultSetting. It also stores the loaded table in session, and btnSave_Click reads that
        /// table as the old values for its update audit trail.
        /// </summary>
        protected void LoadUserDetail()
        {
            ProfileCode = ddlProfile.SelectedValue;
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();

            if (gvUserSetup.Rows.Count > 0)
            {
                DataSet detailds = objUserServiceClass.LoadUserData(ProfileCode, UserID, accesstoken);
                Session["SelectedUserData"] = detailds.Tables[0];
                if (detailds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = detailds.Tables[0].Rows[0];
                    // Falls back to the blank item LoadUser inserts at index 0. A value missing
                    // from the list would otherwise make the SelectedValue setter throw.
                    ddlGroup.SelectedValue = (ddlGroup.Items.FindByValue(dr["GROUP_ID"].ToString().Trim()) != null ? dr["GROUP_ID"].ToString().Trim() : "");
                    txtUserId.Text = dr["USERID"].ToString().Trim();
                    txtUserName.Text = dr["USER_NAME"].ToString().Trim();
                    txtRenewCount.Text = dr["PW_RENEW_COUNT"].ToString().Trim();
                    chkIsLockUser.Checked = (dr["ISLOCK"].ToString() == "T" ? true : false);
                    hfErrorCount.Value = dr["PW_ERR_COUNT"].ToString();
                    // An existing user's ID and password boxes are locked, so a password changes
                    // only through the reset check box on save.
                    txtUserId.Enabled = false;
                    txtPassword.Text = "";
                    txtConfirmPassword.Text = "";
                    txtPassword.Enabled = false;
                    txtConfirmPassword.Enabled = false;
                    // Under multi-level access the supervisor list becomes the record's own
                    // supervisor as a single item unless both the logged-in profile and the
                    // selected profile are DEFAULT. Only in that case is the record's supervisor
                    // picked from the full list, or the blank item if it is absent.
                    if (EPayrollSession.MultiLevelAccess == "1")
                    {
                        if (EPayrollSession.sProfileID == "DEFAULT" && ddlProfile.SelectedValue != "DEFAULT")
                        {
                            ddlSuperviosr.Items.Clear();
                            ddlSuperviosr.Items.Insert(0, new ListItem(dr["SUPERVISOR"].ToString().Trim(), dr["SUPERVISOR"].ToString().Trim()));
                        }
                        else
                        {
                            if (EPayrollSession.sProfileID != "DEFAULT")
                            {
                                ddlSuperviosr.Items.Clear();
                                ddlSuperviosr.Items.Insert(0, new ListItem(dr["SUPERVISOR"].ToString().Trim(), dr["SUPERVISOR"].ToString().Trim()));
                            }
                            else
                            {
                                ddlSuperviosr.SelectedValue = (ddlSuperviosr.Items.FindByValue(dr["SUPERVISOR"].ToString().Trim()) != null ? dr["SUPERVISOR"].ToString().Trim() : "");
                            }
                        }
                    }
                    // Users cannot change their own supervisor. The comparison ignores case and
                    // outer spaces.
                    if (EPayrollSession.sUserId.Trim().ToUpper() == txtUserId.Text.Trim().ToUpper()) ddlSuperviosr.Enabled = false; else ddlSuperviosr.Enabled = true;

                    // Under multi-level access, a user with a non-DEFAULT profile also cannot move
                    // their own record to another group or profile.
                    if (txtUserId.Text.Trim().ToUpper() == EPayrollSession.sUserId.Trim().ToUpper() && EPayrollSession.MultiLevelAccess == "1" && EPayrollSession.sProfileID != "DEFAULT")
                    { ddlGroup.Enabled = false; ddlProfile.Enabled = false; }
                    else { ddlGroup.Enabled = true; ddlProfile.Enabled = true; }
                    // Dates are cleared first, so a blank column leaves an empty box rather than
                    // the previous user's date.
                    txtExpiryDate.Text = string.Empty;
                    txtEffectiveDate.Text = string.Empty;
                    txtLastChange.Text = string.Empty;
                    txtAccessDate.Text = string.Empty;
                    if (dr["PW_EXPIRY_DATE"].ToString().Trim() != string.Empty)
                    {
                        // A year of 1900 or earlier counts as no date and shows blank. Later dates
                        // show in the server culture's short date format. The same rule applies to
                        // the three dates below.
                        txtExpiryDate.Text = System.Convert.ToDateTime(dr["PW_EXPIRY_DATE"]).Year > 1900 ? System.Convert.ToDateTime(dr["PW_EXPIRY_DATE"]).ToShortDateString() : "";
                    }
                    if (dr["PW_EFF_DATE"].ToString().Trim() != string.Empty)
                    {
                        txtEffectiveDate.Text = System.Convert.ToDateTime(dr["PW_EFF_DATE"]).Year > 1900 ? System.Convert.ToDateTime(dr["PW_EFF_DATE"]).ToShortDateString() : "";
                    }
                    if (dr["PW_LAST_CHANGE"].ToString().Trim() != string.Empty)
                    {
                        txtLastChange.Text = System.Convert.ToDateTime(dr["PW_LAST_CHANGE"]).Year > 1900 ? System.Convert.ToDateTime(dr["PW_LAST_CHANGE"]).ToShortDateString() : "";
                    }
                    if (dr["ACCESS_DATE"].ToString().Trim() != string.Empty)
                    {
                        txtAccessDate.Text = System.Convert.ToDateTime(dr["ACCESS_DATE"]).Year > 1900 ? System.Convert.ToDateTime(dr["ACCESS_DATE"]).ToShortDateString() : "";
                    }
                    // hfEmpNo and hfUserID are set last, from the loaded row and the ID now in the
                    // form.
                    hfEmpNo.Value = dr["EMP_NO"].ToString();
                    hfUserID.Value = txtUserId.Text;
                }
                else
                {
                    DefaultSetting();
                }
            }
        }

        /// <summary>
        /// Binds a drop-down to the codes the service returns for the given category and active
        /// flag, adding a computed DESC_CODE column of column 1 followed by column 0 in brackets.
        /// For example "Admin" and "A1" give "Admin [A1]". The sort is set on the default view,
        /// which is what binding a DataTable reads, so items appear ordered by column 1. An empty
        /// result leaves the drop-down unbound with its old items.
        /// </summary>
        protected void CodeDataBind(DropDownList ddl, Lorrerex.eSolution.ePayroll.BO.Code code)
        {
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeClient = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            DataTable dt = codeClient.LoadCodeandDescriptionbyCategoryandIsActive(code, access).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn combine = dt.Columns.Add("DESC_CODE");
                combine.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }
        }
        #region FetchGroupByProfile
        /// <summary>
        /// Static page method for client script. With no page instance, it builds its own token
        /// from session values instead of using the accesstoken field. It passes param["ID"] as the
        /// profile code and returns the data set serialized by DataSet.GetXml. A missing ID key
        /// throws KeyNotFoundException.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string FetchGroupByProfile(System.Collections.Generic.Dictionary<string, object> param)
        {
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
            string id = param["ID"].ToString();

            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accesstoken.User = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;

            return objUserServiceClass.LoadGroupProfileByProfileCode(id, accesstoken).GetXml();
        }
        #endregion FetchGroupByProfile
        #region Work On Mapping Role

        /// <summary>
        /// Refills both role list boxes for the profile chosen in dllMapProfile: table 0 goes to
        /// lblTo and table 1 to lbFrom.
        /// </summary>
        protected void BindRoleByProfileID()
        {
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
            DataSet ds = objUserServiceClass.LoadGroupProfileByProfileCode(dllMapProfile.SelectedValue, accesstoken);
            lblTo.DataSource = ds.Tables[0];
            lblTo.DataBind();
            lbFrom.DataSource = ds.Tables[1];
            lbFrom.DataBind();
        }
        #endregion
        #region LoadUser
        /// <summary>
        /// Main rebuild. On the first request it binds profiles. Then, for the selected profile, it
        /// loads the master user data set and binds groups, role lists, the user grid and
        /// supervisors, picks the grid row for UserID and loads that row's details. Reload true
        /// forces the group list to be rebound on a postback; otherwise postbacks keep the group
        /// items from view state. Nothing below the profile bind runs when the profile list is
        /// empty.
        /// </summary>
        protected void LoadUser(bool Reload = false)
        {
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
            var ProfileData = objUserServiceClass.LoadProfile(accesstoken).Tables[0];
            if (!IsPostBack)
            {
                // A user with a non-DEFAULT profile under multi-level access sees only their own
                // profile. The loop runs backwards so indexes stay valid if Delete removes an
                // added row at once, and AcceptChanges then drops the rows marked deleted before
                // binding.
                if (EPayrollSession.sProfileID != "DEFAULT" && EPayrollSession.MultiLevelAccess == "1")
                {
                    for (int i = ProfileData.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow dr = ProfileData.Rows[i];
                        if (dr["PROFILE_ID"].ToString().Trim().ToUpper() != EPayrollSession.sProfileID.ToUpper()) dr.Delete();
                    }
                    ProfileData.AcceptChanges();
                }
                ddlProfile.DataSource = ProfileData;
                ddlProfile.DataBind();
                ProfileData = new DataTable();
            }
            if (ddlProfile.Items.Count > 0)
            {
                DataSet ds = new DataSet();
                ProfileCode = ddlProfile.SelectedValue;
                ds = objUserServiceClass.LoadMasterUser(ProfileCode, accesstoken);
                // The blank first item is what the later SelectedValue fallbacks to "" rely on.
                if (Reload || !IsPostBack)
                {
                    ddlGroup.DataSource = ds.Tables[1];
                    ddlGroup.DataBind();
                    ddlGroup.Items.Insert(0, new ListItem("", ""));
                }

                // Keeps the posted group on a postback; on the first request it uses the logged-in
                // user's group instead.
                string Gcode = ddlGroup.SelectedValue;
                if (!IsPostBack) Gcode = EPayrollSession.sGroupId;
                ddlGroup.SelectedValue = (ddlGroup.Items.FindByValue(Gcode) != null ? Gcode : "");
                ddlProfile.SelectedValue = (ddlProfile.Items.FindByValue(ProfileCode) != null ? ProfileCode : "");
                lbFrom.DataSource = ds.Tables[3];
                lbFrom.DataBind();
                lblTo.DataSource = ds.Tables[1];
                lblTo.DataBind();
                // Table 0 is kept in session as the full user list and is also the supervisor
                // source below.
                Session["master_load_all_user_id"] = ds.Tables[0];
                int rowIndex = 0;
                // Multi-level access shows table 4 in the grid; otherwise the grid shows table 0.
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
                if (gvUserSetup.Rows.Count > 0)
                {
                    // If no grid key matches UserID, rowIndex stays 0 and the first row is
                    // selected. The key is upper-cased but not trimmed, while UserID is both.
                    // hfUserID then takes that row's first data key. An empty UserID skips this
                    // block.
                    if (UserID != string.Empty)
                    {
                        for (int i = 0; i < gvUserSetup.Rows.Count; i++)
                        {
                            if (gvUserSetup.DataKeys[i].Values["USERID"].ToString().ToUpper() == UserID.ToUpper().Trim())
                            {
                                rowIndex = i;
                                break;
                            }
                        }
                        gvUserSetup.SelectedIndex = rowIndex;
                        hfUserID.Value = gvUserSetup.DataKeys[rowIndex].Value.ToString();
                    }
                }
                // A user with a non-DEFAULT profile gets only themselves as supervisor. A DEFAULT
                // user gets every user in table 0 in the bracketed "name [id]" form, sorted, with
                // a blank first and the logged-in user preselected when present. Without
                // multi-level access the supervisor label and list are hidden.
                if (EPayrollSession.MultiLevelAccess == "1")
                {
                    if (EPayrollSession.sProfileID != "DEFAULT")
                    {
                        ddlSuperviosr.Items.Clear();
                        ddlSuperviosr.Items.Insert(0, new ListItem(EPayrollSession.sUserId, EPayrollSession.sUserId));
                    }
                    else
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DataColumn combine = ds.Tables[0].Columns.Add("DESC_CODE");
                            combine.Expression = ds.Tables[0].Columns[1].ColumnName + "+' ['+" + ds.Tables[0].Columns[0].ColumnName + "+']'";
                            ds.Tables[0].DefaultView.Sort = ds.Tables[0].Columns[1].ColumnName + " ASC";
                            ddlSuperviosr.DataSource = ds.Tables[0];
                            ddlSuperviosr.DataBind();
                            ddlSuperviosr.Items.Insert(0, new ListItem("", ""));
                            ddlSuperviosr.SelectedValue = (ddlSuperviosr.Items.FindByValue(EPayrollSession.sUserId) != null ? EPayrollSession.sUserId : "");
                        }
                    }
                }
                else
                {
                    ddlSuperviosr.Visible = false;
                    lblSupervisor.Visible = false;
                }
                if (gvUserSetup.Rows.Count > 0)
                {
                    // The detail form follows hfUserID, or the logged-in user when it is empty. An
                    // empty grid resets the form instead.
                    if (hfUserID.Value == string.Empty) UserID = EPayrollSession.sUserId; else UserID = hfUserID.Value;

                    if (gvUserSetup.Rows.Count > 0)
                    {
                        LoadUserDetail();
                    }
                }
                else
                {
                    DefaultSetting();
                }
            }
        }
        #endregion
        #region LoadUserByProfile
        /// <summary>
        /// Rebuilds the screen after the profile drop-down changes. Unlike LoadUser, it always
        /// rebinds the group list. Under multi-level access it always binds the full supervisor
        /// list from table 0, whatever the logged-in profile.
        /// </summary>
        protected void LoadUserByProfile()
        {
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
            DataSet ProfileData = objUserServiceClass.LoadProfile(accesstoken);

            if (ddlProfile.Items.Count > 0)
            {
                ProfileCode = ddlProfile.SelectedValue;
                DataSet ds = objUserServiceClass.LoadMasterUser(ProfileCode, accesstoken);

                ddlGroup.DataSource = ds.Tables[1];
                ddlGroup.DataBind();
                lbFrom.DataSource = ds.Tables[3];
                lbFrom.DataBind();
                lblTo.DataSource = ds.Tables[1];
                lblTo.DataBind();
                ddlGroup.Items.Insert(0, new ListItem("", ""));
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
                if (EPayrollSession.MultiLevelAccess == "1")
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataColumn combine = ds.Tables[0].Columns.Add("DESC_CODE");
                        combine.Expression = ds.Tables[0].Columns[1].ColumnName + "+' ['+" + ds.Tables[0].Columns[0].ColumnName + "+']'";
                        ds.Tables[0].DefaultView.Sort = ds.Tables[0].Columns[1].ColumnName + " ASC";
                        ddlSuperviosr.DataSource = ds.Tables[0];
                        ddlSuperviosr.DataBind();
                        ddlSuperviosr.Items.Insert(0, new ListItem("", ""));
                        ddlSuperviosr.SelectedValue = (ddlSuperviosr.Items.FindByValue(EPayrollSession.sUserId) != null ? EPayrollSession.sUserId : "");
                    }
                }

                // On this postback UserID is still empty, so normally no key matches. The block
                // below then takes the first row's lblEmpCode label text as UserID and selects row
                // 0, so each grid row must contain that label.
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
                    if (UserID == string.Empty)
                    {
                        Label lblEmpcode = (Label)gvUserSetup.Rows[0].FindControl("lblEmpCode");
                        UserID = lblEmpcode.Text;
                        gvUserSetup.SelectedIndex = 0;
                    }
                    LoadUserDetail();
                }
                else
                {
                    DefaultSetting();
                }
            }
        }
        #endregion
        #region CalculateDate
        /// <summary>
        /// Static page method returning a password expiry for an effective date. Year is added as a
        /// number of months, then one day is taken off. For example, an effective date on the first
        /// of a month with Year 12 gives the last day of the previous month one year later. An
        /// empty argument returns an empty string. The date is parsed in the server culture, and
        /// Year must fit a 16-bit integer.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string CalculateDate(string Year, string Effective)
        {
            if (Year == string.Empty || Effective == string.Empty) return "";
            else
            {
                DateTime Expiry = Convert.ToDateTime(Effective);
                Expiry = Expiry.AddMonths(Convert.ToInt16(Year));
                Expiry = Expiry.AddDays(-1);
                return Expiry.ToShortDateString();
            }
        }
        #endregion
        #region gvUserSetup_RowDataBound
        /// <summary>
        /// Makes the first two cells of each data row post back "Select$" plus the row index, which
        /// raises gvUserSetup_SelectedIndexChanged for that row. Header and footer rows are
        /// skipped.
        /// </summary>
        protected void gvUserSetup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[0].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvUserSetup, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[1].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvUserSetup, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Attributes["style"] = "cursor:pointer";
            }
        }
        #endregion
        #region gvUserSetup_SelectedIndexChanged
        /// <summary>
        /// Loads the clicked row's user, taken from its first data key. Clearing the command
        /// argument leaves add mode, so a following save updates.
        /// </summary>
        protected void gvUserSetup_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnNew.CommandArgument = "";
            UserID = gvUserSetup.DataKeys[gvUserSetup.SelectedIndex].Values[0].ToString();
            LoadUserDetail();
            chckRestPw.Checked = false;
        }
        #endregion
        #region btnNew_Click
        /// <summary>
        /// Switches the form to add mode. The "AddNew" command argument, kept in view state, is
        /// what btnSave_Click checks to insert instead of update.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            hfNew.Value = "new";
            btnNew.CommandArgument = "AddNew";
            btnSave.Enabled = true;
            btnCacel.Enabled = true;
            btnDelete.Enabled = false;
            btnNew.Enabled = false;
            gvUserSetup.SelectedIndex = -1;
            txtUserId.Text = string.Empty;
            txtUserName.Text = string.Empty;
            txtPassword.Text = string.Empty;
            txtRenewCount.Text = string.Empty;
            txtExpiryDate.Text = string.Empty;
            txtEffectiveDate.Text = System.DateTime.Now.ToShortDateString();
            txtAccessDate.Text = string.Empty;
            txtLastChange.Text = string.Empty;
            ddlProfile.Enabled = false;
            ScriptManager objScriptManager = (ScriptManager)(Master.FindControl("ScriptManager1"));
            objScriptManager.SetFocus(ddlGroup.ClientID);
            txtPassword.Enabled = true;
            txtConfirmPassword.Enabled = true;
            txtUserId.Enabled = true;
            chckRestPw.Checked = false;
            chckRestPw.Enabled = false;
            // Removes the row click postbacks for this render only; any later rebind of the grid
            // adds them back through gvUserSetup_RowDataBound.
            for (int i = 0; i < gvUserSetup.Rows.Count; i++)
            {
                gvUserSetup.Rows[i].Cells[0].Attributes.Remove("onclick");
                gvUserSetup.Rows[i].Cells[1].Attributes.Remove("onclick");
                gvUserSetup.Rows[i].Attributes["style"] = "cursor:default";
            }
            ddlGroup.Enabled = true;
            // Sets the new user's supervisor choices. Under multi-level access a non-DEFAULT user
            // can only pick themselves. A DEFAULT SUPPORT login gets the list returned for the
            // profile, user and hfParentID, with a blank first. Other DEFAULT users have
            // themselves preselected in the existing list.
            if (EPayrollSession.MultiLevelAccess == "1")
            {
                if (EPayrollSession.sProfileID != "DEFAULT")
                {
                    ddlSuperviosr.Items.Clear();
                    ddlSuperviosr.Items.Insert(0, new ListItem(EPayrollSession.sUserId.Trim(), EPayrollSession.sUserId.Trim()));
                }
                else
                {
                    if (EPayrollSession.sUserId == "SUPPORT")
                    {
                        Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
                        var tble = objUserServiceClass.LoadSupervisorByProfileCodeUserID(ddlProfile.SelectedValue, EPayrollSession.sUserId, hfParentID.Value, accesstoken).Tables[0];
                        if (tble != null && tble.Rows.Count > 0)
                        {
                            ddlSuperviosr.Items.Clear();
                            ddlSuperviosr.DataSource = tble;
                            ddlSuperviosr.DataBind();
                            ddlSuperviosr.Items.Insert(0, new ListItem("", ""));
                        }
                    }
                    else ddlSuperviosr.SelectedValue = EPayrollSession.sUserId;
                }
            }
            ddlSuperviosr.Enabled = true;
            // Relies on the blank group item inserted at index 0.
            ddlGroup.SelectedValue = "";
        }
        #endregion
        #region DefaultSetting
        /// <summary>
        /// Resets the detail form to an empty, editable new-user layout when there is no user to
        /// show. It does not set the add-new marker on btnNew, so the save mode is left unchanged.
        /// </summary>
        protected void DefaultSetting()
        {
            txtUserId.Text = string.Empty;
            txtUserName.Text = string.Empty;
            txtPassword.Text = string.Empty;
            txtRenewCount.Text = string.Empty;
            txtExpiryDate.Text = string.Empty;
            txtEffectiveDate.Text = System.DateTime.Now.ToShortDateString();
            txtAccessDate.Text = string.Empty;
            txtLastChange.Text = string.Empty;
            ScriptManager objScriptManager = (ScriptManager)Master.FindControl("ScriptManager1");
            objScriptManager.SetFocus(ddlGroup.ClientID);
            txtPassword.Enabled = true;
            txtConfirmPassword.Enabled = true;
            txtUserId.Enabled = true;
            chckRestPw.Checked = false;
            chckRestPw.Enabled = false;
            ddlGroup.SelectedValue = "";
        }
        #endregion
        #region btnCacel_Click
        /// <summary>
        /// Leaves add mode and reloads the grid and form around the last selected user from
        /// hfUserID, or the logged-in user. Rebinding the grid also restores the row clicks removed
        /// by btnNew_Click.
        /// </summary>
        protected void btnCacel_Click(object sender, EventArgs e)
        {
            btnNew.CommandArgument = "";
            btnDelete.Enabled = true;
            btnNew.Enabled = true;
            if (hfUserID.Value == string.Empty) UserID = EPayrollSession.sUserId; else UserID = hfUserID.Value;
            LoadUser(false);
        }
        #endregion
        #region btnDelete_Click
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            UserID = txtUserId.Text;
            ProfileCode = ddlProfile.SelectedValue;
            GroupCode = ddlGroup.SelectedValue;
            // The period and cycle from the login session go to the service with the delete.
            Lorrerex.eSolution.ePayroll.BO.Period period = new Lorrerex.eSolution.ePayroll.BO.Period();
            period.Value = Lorrerex.WebUtil.LoginSession.Period;
            period.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
            // Blocks deleting the logged-in user. The box text is compared as it is against the
            // upper-cased, trimmed session ID.
            if (UserID == EPayrollSession.sUserId.ToUpper().Trim())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Login user id cannot be delete.", false);
            }
            else
            {
                try
                {
                    Lorrerex.eSolution.ePayroll.UserService.UserBALClient UserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
                    UserServiceClass.Delete(UserID, ProfileCode, GroupCode, period, accesstoken);

                    // The audit row is written only after the service delete returns, and CloseDB
                    // in the finally block runs on both paths.
                    OpenDB();
                    auditTrailHandler.AddItem("USER_PROFILE", "USERID", UserID.ToString(), "DELETE", "DELETE RECORD FROM USER_PROFILE TABLE");
                    auditTrailHandler.Insert(DbConn);
                }
                catch (System.Exception ex)
                {
                    // A foreign key failure from the database access control table gets its own
                    // message; any other error shows its raw message. Either way the method
                    // returns before the grid is reloaded.
                    if (ex.Message.Contains("constraint \"FK_USER_PROFILE_DB_ACCESSCONTROL\""))
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Deletion failed due to the User [" + UserID + "] containing sub-database access control. \r\n Kindly remove all the access control in the [Master User Profile - Database Access Control] before removing the user.", false);
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, ex.Message, false);
                    return;
                }
                finally
                {
                    CloseDB();
                }
                // Picks a neighbour to select next, using grid rows that still include the deleted
                // user: the previous row when the last row was deleted, otherwise the next one.
                // With three rows, deleting index 2 or index 0 selects the user at index 1. With
                // one row UserID keeps the deleted ID, so LoadUser falls back to row 0, or to
                // DefaultSetting on an empty grid.
                if (gvUserSetup.Rows.Count > 1)
                {
                    if (gvUserSetup.SelectedIndex == gvUserSetup.Rows.Count - 1) UserID = gvUserSetup.DataKeys[gvUserSetup.SelectedIndex - 1].Values[0].ToString(); else UserID = gvUserSetup.DataKeys[gvUserSetup.SelectedIndex + 1].Values[0].ToString();
                }
                hfUserID.Value = UserID;
                LoadUser();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                btnNew.CommandArgument = "";
            }
        }
        #endregion
        #region SaveRole
        /// <summary>
        /// Static page method that saves one role master record from param CODE, CODE_DESC and
        /// PROFILE, plus the login period and cycle. ID "T" is stored as 1 and anything else as 0.
        /// It returns "s" on success; a failure propagates, so the client call fails. Each param
        /// value must be a string or the cast throws.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string SaveRole(System.Collections.Generic.Dictionary<string, object> param)
        {
            try
            {
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
                accesstoken.SqlServer = EPayrollSession.SqlServerName;
                accesstoken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
                accesstoken.User = EPayrollSession.Empno;
                accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;

                Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
                Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster gpm = new Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster();
                gpm.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                gpm.Period.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
                gpm.Code = (string)param["CODE"];
                gpm.Description = (string)param["CODE_DESC"];
                gpm.ID = (string)param["ID"] == "T" ? 1 : 0;
                gpm.Profile = (string)param["PROFILE"];
                objUserServiceClass.SaveGroupMaster(gpm, accesstoken);
                return "s";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        /// <summary>
        /// Static page method that sends the roles chosen for a profile as one list. Each entry
        /// carries the profile ID as Code and one role as Description. It returns "s" on success,
        /// and errors propagate to the client call.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string SaveMapping(string[] roles, string profileID)
        {
            try
             {
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
                accesstoken.SqlServer = EPayrollSession.SqlServerName;
                accesstoken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
                accesstoken.User = EPayrollSession.Empno;
                accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;

                Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
                Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster gpm = new Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster();
                System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster> gpmLst = new System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster>();
                // An empty selection still sends one entry with "_EMPPTY_" as Description, so the
                // service call carries the profile ID even with no roles.
                if (roles.Length > 0)
                {
                    for (int i = 0; i < roles.Length; i++)
                    {
                        gpm = new Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster();
                        gpm.Code = profileID;
                        gpm.Description = roles[i];
                        gpmLst.Add(gpm);
                    }
                }
                else
                {
                    gpm = new Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster();
                    gpm.Code = profileID;
                    gpm.Description = "_EMPPTY_";
                    gpmLst.Add(gpm);
                }
                objUserServiceClass.SaveGroupProfile(gpmLst.ToArray(), accesstoken);
                return "s";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region SaveExpandBtn
        /// <summary>
        /// Builds a UserSetupBO from the form. It inserts the user when btnNew is in add mode and
        /// otherwise updates the selected user. On success it writes the audit trail, reloads the
        /// screen around the saved user and shows the save message. Known service error codes show
        /// their own messages and leave the form as entered.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.UserSetupBO userSetupBO = new Lorrerex.eSolution.ePayroll.BO.UserSetupBO();
            userSetupBO.Uap.CustomizeCompany = EPayrollSession.Customize_Company;
            if (btnNew.CommandArgument == "AddNew")
            {
                // An ITADMIN user ID may only be created in the ITADMIN group; any other group
                // stops the save with a warning.
                if (txtUserId.Text.ToUpper().Trim() == "ITADMIN")
                {
                    if (ddlGroup.SelectedValue.ToUpper() != "ITADMIN")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid Group from User ITADIMN", false);
                        return;
                    }
                }
                userSetupBO.Up.USERID = txtUserId.Text.ToUpper().Trim();
                userSetupBO.Up.USER_NAME = txtUserName.Text.Trim();
                // A blank password leaves USER_PW unset on the new record.
                if (txtPassword.Text.Trim() != string.Empty)
                {
                    userSetupBO.Up.USER_PW = Lorrerex.WebUtil.CryptorEngine.Encrypt(txtPassword.Text, true);
                }
                // These conversions run before the try block, so the boxes must hold a date
                // parseable in the server culture and an integer.
                userSetupBO.Up.PW_EFF_DATE = System.Convert.ToDateTime(txtEffectiveDate.Text);
                userSetupBO.Up.PW_EXPIRY_DATE = System.Convert.ToDateTime(txtExpiryDate.Text);
                userSetupBO.Up.PW_RENEW_COUNT = System.Convert.ToInt32(txtRenewCount.Text);
                userSetupBO.Up.ISLOCK = 'F';
                userSetupBO.Up.PW_ERR_COUNT = 0;
                // The round trip through the short date string drops the time, leaving today at
                // midnight.
                userSetupBO.Up.USER_CREATE_DATE = System.Convert.ToDateTime(System.DateTime.Now.ToShortDateString());
                if (ddlSuperviosr.Items.Count > 0) userSetupBO.Up.SUPERVISOR = ddlSuperviosr.SelectedValue;
                userSetupBO.Gup.GROUP_ID = ddlGroup.SelectedValue;
                userSetupBO.Gup.PROFILE_ID = ddlProfile.SelectedValue;
                userSetupBO.Gup.IS_ACTIVE = '1';
                userSetupBO.Gup.USERID = txtUserId.Text.Trim().ToUpper();
                // The parent ID comes from hfParentID. It is replaced by the new user's own ID
                // when a SUPPORT login creates the fixed ID checked here, or when hfParentID
                // already holds that ID.
                if (EPayrollSession.sUserId.ToUpper().Trim() == "SUPPORT" && userSetupBO.Gup.USERID == "LORREVEX_IS") hfParentID.Value = userSetupBO.Gup.USERID;
                if (hfParentID.Value == "LORREVEX_IS") hfParentID.Value = userSetupBO.Gup.USERID;
                userSetupBO.Gup.ParentID = hfParentID.Value;
                userSetupBO.Uap.USERID = txtUserId.Text.Trim().ToUpper();
                userSetupBO.Uap.EMP_NO = string.Empty;
                // Only the ITADMIN group gets WAGE_QUERY 'Y'; the other access profile flags get
                // fixed starting values.
                if (ddlGroup.SelectedValue == "ITADMIN") userSetupBO.Uap.WAGE_QUERY = 'Y'; else userSetupBO.Uap.WAGE_QUERY = System.Convert.ToChar('N');
                userSetupBO.Uap.REPORT_WAGEID = 0;
                userSetupBO.Uap.REPORTID = 0;
                userSetupBO.Uap.PROFILE_ID = ddlProfile.SelectedValue;
                userSetupBO.Uap.ACCESS_QUERY = System.Convert.ToChar('N');
                userSetupBO.Uap.IS_RESTRICT_USRE = 'N';
                userSetupBO.Uap.LOCK_BASIC = false;
                userSetupBO.Uap.IS_AUTOPROMT_RPT = 'Y';
                userSetupBO.Uap.DISABLE_UPDATE_SALARY = 'N';
                userSetupBO.Uap.SHOW_AUTOPROMT_BY = System.Convert.ToChar('D');
                userSetupBO.Uap.IS_SHOW_AGAIN = default(System.DateTime);
                userSetupBO.Uap.IS_CLAIM_ADMIN = 'N';
                userSetupBO.Uap.EditBlackList = "N";
                userSetupBO.IsCopyUser = false;
                // The marker is set by btnCopyUserID_Click. hfUserID then holds the user being
                // copied, which is passed as OLD_USERID.
                if (hidCopyUserID.Value == "Copy")
                {
                    userSetupBO.IsCopyUser = true;
                    userSetupBO.Up.OLD_USERID = hfUserID.Value;
                }
            }
            else
            {
                // An empty carried error count becomes "0" so the conversion below cannot fail on
                // it.
                if (hfErrorCount.Value == string.Empty) hfErrorCount.Value = "0";
                userSetupBO.Up.USERID = txtUserId.Text.ToUpper().Trim();
                userSetupBO.Up.USER_NAME = txtUserName.Text.Trim();
                // A checked reset stores the encrypted reset password and sets ACCESS_DATE to
                // DateTime's default value.
                if (chckRestPw.Checked)
                {
                    userSetupBO.Up.USER_PW = Lorrerex.WebUtil.CryptorEngine.Encrypt("abc123", true);
                    userSetupBO.Up.ACCESS_DATE = default(System.DateTime);
                }
                userSetupBO.Up.PW_EXPIRY_DATE = System.Convert.ToDateTime(txtExpiryDate.Text);
                userSetupBO.Up.PW_EFF_DATE = System.Convert.ToDateTime(txtEffectiveDate.Text);
                userSetupBO.Up.PW_RENEW_COUNT = System.Convert.ToInt32(txtRenewCount.Text);

                // The stored error count is kept only while the user stays locked. For example, a
                // locked user with count 3 saves 3, and clearing the lock saves 0.
                userSetupBO.Up.ISLOCK = (chkIsLockUser.Checked ? 'T' : 'F');
                userSetupBO.Up.PW_ERR_COUNT = (userSetupBO.Up.ISLOCK == 'T' ? System.Convert.ToInt32(hfErrorCount.Value) : 0);
                if (ddlSuperviosr.Items.Count > 0) userSetupBO.Up.SUPERVISOR = ddlSuperviosr.SelectedValue;
                userSetupBO.Gup.GROUP_ID = ddlGroup.SelectedValue;
                userSetupBO.Gup.PROFILE_ID = ddlProfile.SelectedValue;
                userSetupBO.Gup.USERID = txtUserId.Text.Trim().ToUpper();
            }

            userSetupBO.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            userSetupBO.Period.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;

            // Under multi-level access the supervisor is always taken from the drop-down,
            // overriding the conditional assignment above.
            if (EPayrollSession.MultiLevelAccess == "1")
            {
                userSetupBO.IsMultiLevelAccess = true;
                userSetupBO.Up.SUPERVISOR = ddlSuperviosr.SelectedValue;
            }

            // The audit trail writes through the connection opened here, and the finally block
            // closes it.
            OpenDB();

            Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ result = new Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ();
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
            try
            {
                if (btnNew.CommandArgument == "AddNew")
                {
                    result = objUserServiceClass.InsertMasterUser(userSetupBO, false, accesstoken);
                    // The insert is audited only when all three error fields come back empty.
                    if (string.IsNullOrEmpty(result.ERROR_MSG1) && string.IsNullOrEmpty(result.ERROR_MSG2) && string.IsNullOrEmpty(result.ERROR_MSG3))
                    {
                        auditTrailHandler.AddItem("USER_PROFILE", "USERID", userSetupBO.Up.USERID.ToString(), "INSERT", "INSERT NEW RECORD INTO USER_PROFILE TABLE.");
                        auditTrailHandler.Insert(DbConn);
                    }
                }
                else
                {
                    result = objUserServiceClass.UpdateMasterUser(userSetupBO, false, accesstoken);
                    if (string.IsNullOrEmpty(result.ERROR_MSG1) && string.IsNullOrEmpty(result.ERROR_MSG2) && string.IsNullOrEmpty(result.ERROR_MSG3))
                    {

                        // Each audit row pairs the saved value with the value from the row
                        // LoadUserDetail stored in session for the selected user.
                        System.Data.DataTable dt = Session["SelectedUserData"] != null ? (System.Data.DataTable)Session["SelectedUserData"] : new DataTable();
                        auditTrailHandler.AddItem("USER_PROFILE", "USER_NAME", userSetupBO.Up.USER_NAME.ToString(), dt.Rows[0]["USER_NAME"].ToString(), "UPDATE", "UPDATE RECORD FROM USER_PROFILE TABLE.");
                        auditTrailHandler.AddItem("USER_PROFILE", "PW_EXPIRY_DATE", userSetupBO.Up.PW_EXPIRY_DATE.ToString(), dt.Rows[0]["PW_EXPIRY_DATE"].ToString(), "UPDATE", "UPDATE RECORD FROM USER_PROFILE TABLE.");
                        auditTrailHandler.AddItem("USER_PROFILE", "PW_EFF_DATE", userSetupBO.Up.PW_EFF_DATE.ToString(), dt.Rows[0]["PW_EFF_DATE"].ToString(), "UPDATE", "UPDATE RECORD FROM USER_PROFILE TABLE.");
                        auditTrailHandler.AddItem("USER_PROFILE", "PW_RENEW_COUNT", userSetupBO.Up.PW_RENEW_COUNT.ToString(), dt.Rows[0]["PW_RENEW_COUNT"].ToString(), "UPDATE", "UPDATE RECORD FROM USER_PROFILE TABLE.");
                        auditTrailHandler.AddItem("USER_PROFILE", "ISLOCK", userSetupBO.Up.ISLOCK.ToString(), dt.Rows[0]["ISLOCK"].ToString(), "UPDATE", "UPDATE RECORD FROM USER_PROFILE TABLE.");
                        auditTrailHandler.AddItem("GROUP_USER_PROFILE", "GROUP_ID", userSetupBO.Gup.GROUP_ID.ToString(), dt.Rows[0]["GROUP_ID"].ToString(), "UPDATE", "UPDATE RECORD FROM GROUP_USER_PROFILE TABLE.");
                        auditTrailHandler.AddItem("GROUP_USER_PROFILE", "PROFILE_ID", userSetupBO.Gup.PROFILE_ID.ToString(), dt.Rows[0]["PROFILE_ID"].ToString(), "UPDATE", "UPDATE RECORD FROM GROUP_USER_PROFILE TABLE.");

                        // A reset adds a separate audit row that holds no password value.
                        if (chckRestPw.Checked) auditTrailHandler.AddItem("USER_PROFILE", "USER_PW", "", "RESET PASSWORD", "UPDATE PASSWORD FROM USER_PROFILE TABLE");
                        auditTrailHandler.Insert(DbConn);
                    }
                    Session["SelectedUserData"] = LoadUserData(ProfileCode, UserID);
                }

                // The error checks are independent, so one result can raise more than one message,
                // and each sets the page invalid.
                if (result.ERROR_MSG1 == "resigned_user_found")
                {
                    IsPageValid = false;
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "This USER ID already used before.<br>Please use another USER ID.", false);
                }
                if (result.ERROR_MSG1 == "emp_no_cannot_userid")
                {
                    IsPageValid = false;
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Employee number (" + txtUserId.Text + "), cannot use as User ID.", false);
                }
                if (result.ERROR_MSG2 == "wagequerynotfound")
                {
                    IsPageValid = false;
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Hide Wage query not found. Please create query first if you select QUERY.", false);
                }
                if (result.ERROR_MSG3 == "userquerynotfound")
                {
                    IsPageValid = false;
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "User Access query not found. Please create query first if you select YES.", false);
                }
            }
            catch (Exception ex)
            {
                // A service exception shows its message and skips the reload below.
                IsPageValid = false;
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
            }
            finally
            {
                CloseDB();
            }

            // On success the saved ID becomes the selection and LoadUser rebinds the grid and form
            // around it. Add mode and the copy marker are then cleared.
            if (IsPageValid)
            {
                UserID = txtUserId.Text;
                hfUserID.Value = UserID;
                LoadUser();
                btnNew.Enabled = true;
                btnDelete.Enabled = true;
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                btnNew.CommandArgument = string.Empty;
                userSetupBO.Uap.ACCESS_QUERY_TEXT = "";
                userSetupBO.Uap.WAGE_QUERY_TEXT = "";
                hidCopyUserID.Value = "";
            }
        }
        #endregion

        #region btnReloadRole_Click
        /// <summary>
        /// Passes Reload true so LoadUser rebinds the group and role lists after roles change.
        /// UserID is empty on this postback, so LoadUser skips its row matching and loads details
        /// for hfUserID.
        /// </summary>
        protected void btnReloadRole_Click(object sender, EventArgs e)
        {
            LoadUser(true);
        }
        #endregion
        #region DeleteRole
        /// <summary>
        /// Static page method that deletes a role, sending the role as Code and the profile code as
        /// Description, with the login period and cycle. It returns "d" on success, and errors
        /// propagate to the client call.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string DeleteRole(string Role, string ProfileCode)
        {
            try
            {
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
                accesstoken.SqlServer = EPayrollSession.SqlServerName;
                accesstoken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
                accesstoken.User = EPayrollSession.Empno;
                accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
                Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
                Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster gpm = new Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster();
                gpm.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                gpm.Period.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
                gpm.Code = Role;
                gpm.Description = ProfileCode;
                objUserServiceClass.DeleteRole(gpm, accesstoken);
                return "d";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region ddlProfile_SelectedIndexChanged
        /// <summary>
        /// After the profile changes, rebuilds the screen and enables Delete, Cancel and Save only
        /// when the new profile has users.
        /// </summary>
        protected void ddlProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadUserByProfile();
            if (gvUserSetup.Rows.Count == 0)
            {
                btnDelete.Enabled = false;
                btnCacel.Enabled = false;
                btnSave.Enabled = false;
            }
            else
            {
                btnDelete.Enabled = true;
                btnCacel.Enabled = true;
                btnSave.Enabled = true;
            }
        }
        #endregion
        #region UserID_DataBind
        /// <summary>
        /// Static page method returning the users of a profile for client-side binding. A non-empty
        /// result starts with one entry whose ID and name are a single space, followed by each user
        /// with ID and name trimmed. A profile with no users returns an empty list without the
        /// blank entry.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static System.Collections.Generic.List<MyUserClass> UserID_DataBind(System.Collections.Generic.Dictionary<string, object> param)
        {
            string profile = param["profile"].ToString();
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accesstoken.User = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();

            System.Collections.Generic.List<MyUserClass> userIDs = new System.Collections.Generic.List<MyUserClass>();
            MyUserClass u = new MyUserClass();
            var dt = objUserServiceClass.LoadUserbyProfileID(profile,accesstoken).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                u = new MyUserClass();
                u.USER_ID = " ";
                u.USER_NAME = " ";
                userIDs.Add(u);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    u = new MyUserClass();
                    u.USER_ID = dt.Rows[i]["USERID"].ToString().Trim();
                    u.USER_NAME = dt.Rows[i]["USER_NAME"].ToString().Trim();
                    userIDs.Add(u);
                }
            }
            return userIDs;
        }
        #endregion

        #region btnCopyUserID_Click
        /// <summary>
        /// Prepares a copy by loading the user whose ID is in hidCopyUserID under the selected
        /// profile. It copies that user's group into the form, and under multi-level access the
        /// supervisor too, and keeps the source ID in hfUserID. hidCopyUserID is then set to "Copy"
        /// even when no data was found.
        /// </summary>
        protected void btnCopyUserID_Click(object sender, EventArgs e)
        {
            ProfileCode = ddlProfile.SelectedValue;

            var userid = hidCopyUserID.Value;
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
            DataSet userData = objUserServiceClass.LoadUserData(ProfileCode, userid, accesstoken);
            if (userData.Tables[0].Rows.Count > 0)
            {
                DataRow dr = userData.Tables[0].Rows[0];
                ddlGroup.SelectedValue = (ddlGroup.Items.FindByValue(dr["GROUP_ID"].ToString().Trim()) != null ? dr["GROUP_ID"].ToString().Trim() : "");
                // Multi-level access locks the profile while copying; otherwise it stays editable.
                if (EPayrollSession.MultiLevelAccess == "1")
                {
                    ddlProfile.Enabled = false;
                }
                else
                {
                    ddlProfile.Enabled = true;
                }
                // The group stays locked when the form's user ID is the logged-in user under
                // multi-level access.
                if (EPayrollSession.MultiLevelAccess == "1" && txtUserId.Text.Trim().ToUpper() == EPayrollSession.sUserId.Trim().ToUpper()) ddlGroup.Enabled = false; else ddlGroup.Enabled = true;
                if (EPayrollSession.MultiLevelAccess == "1")
                {
                    ddlSuperviosr.SelectedValue = (ddlSuperviosr.Items.FindByValue(dr["SUPERVISOR"].ToString().Trim()) != null ? dr["SUPERVISOR"].ToString().Trim() : "");
                }
                hfUserID.Value = userid;
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Data not found.", false);
            }
            hidCopyUserID.Value = "Copy";
        }
        #endregion

        /// <summary>
        /// Returns the first table of the service's user data for the given profile and user. It
        /// uses the page's accesstoken, so it must run after Page_Load has set it.
        /// </summary>
        protected DataTable LoadUserData(string profileId, string userId)
        {
            Lorrerex.eSolution.ePayroll.UserService.UserBALClient objUserServiceClass = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();
            var RESULT = objUserServiceClass.LoadUserData(profileId, userId, accesstoken);
            return RESULT.Tables[0];
        }
    }
}
