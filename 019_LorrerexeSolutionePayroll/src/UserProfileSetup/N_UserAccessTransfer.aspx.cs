/*
 * Moves a user from one supervisor to another and shows the current and new supervisor details. On
 * the first request the page fills both profile lists, binds the user and supervisor lists from
 * the first profile, and shows the first user's supervisor and role. Picking a user or a new
 * supervisor calls one shared lookup. That lookup writes either the "from" labels or the hidden
 * hierarchy, profile and parent fields that the save handler later reads. Saving checks the
 * selections, sends the transfer, then refreshes the from-user details, while session access rows
 * decide the Save and Cancel button visibility.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class N_UserAccessTranfer : EPayrollBasePage
    {
        /// <summary>
        /// The nav link is marked active on every request, but the lists bind only on the first
        /// request so that posted-back selections are not rebound and lost.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            var createuser = (HtmlAnchor)Master.FindControl("new_access");
            createuser.Attributes.Add("class", "nav-link active");
            if (!IsPostBack)
            {
                LoadProfile();
                LoadData(ddlProfile.SelectedValue, 'A');
                GetSupervisorByUser(ddlFromUser.SelectedValue);
            }

            // Button visibility changes only when a row matches both the parent and the node, and
            // otherwise the markup setting stands. UserAccess runs later in PreRender with a
            // node-only filter and can override this result.
            if (Session["EPayrollToken"] != null)
            {
                DataTable dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dtView = new DataView(dtUserAccess);
                dtView.RowFilter = @"PARENT_ID = '1001040' AND NODE_ID = '100014'";
                if (dtView != null && dtView.Count > 0)
                {
                    if (dtView[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnSave.Visible = true;
                        btnCacel.Visible = true;
                    }
                    else
                    {
                        btnSave.Visible = false;
                        btnCacel.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Both profile lists are bound from one table. When the session profile is not DEFAULT and
        /// MultiLevelAccess is "1", every other profile is removed first. The row value is trimmed
        /// and upper-cased, but the session value is only upper-cased.
        /// </summary>
        protected void LoadProfile()
        {
            AccessTokenDB token = GetAccessTokenDB();
            UserBALClient ub = new UserBALClient();
            DataTable dtProfile = ub.LoadProfile(token).Tables[0];

            if ((EPayrollSession.sProfileID != "DEFAULT") && EPayrollSession.MultiLevelAccess == "1")
            {
                // Walking from the last index down keeps the unvisited indexes valid if a delete
                // takes a row out of the collection at once.
                for (int i = dtProfile.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = dtProfile.Rows[i];
                    if (dr["PROFILE_ID"].ToString().Trim().ToUpper() != EPayrollSession.sProfileID.ToUpper())
                        dr.Delete();
                }
                // AcceptChanges drops the rows marked deleted, so the bound lists see only the
                // kept profile.
                dtProfile.AcceptChanges();
            }
            ddlProfile.DataSource = dtProfile;
            ddlProfile.DataBind();

            ddlProfileTo.DataSource = dtProfile;
            ddlProfileTo.DataBind();
        }

        /// <summary>
        /// WhichProfile 'A' rebinds both user lists, 'F' rebinds only the from-user list and 'T'
        /// rebinds only the supervisor list. Any other character binds nothing but still sets
        /// hfParentID. Each bound list gets a blank first item, which btnSave treats as no
        /// selection.
        /// </summary>
        protected void LoadData(string Profile, char WhichProfile)
        {
            UserBALClient sb = new UserBALClient();
            AccessTokenDB token = GetAccessTokenDB();
            var u = new UserSetupBO();
            u.Uap.PROFILE_ID = Profile;
            u.Uap.USERID = EPayrollSession.sUserId;

            DataSet dsch = sb.LoadUserAccessTranfer(u, token);
            DataTable dt = dsch.Tables[0];
            DataTable dtParent = dsch.Tables[1];

            if (dt.Rows.Count > 0)
            {
                // The display column joins the values at column positions 1 and 2, so "Tan" and
                // "E001" give "Tan [E001]". It is only added when rows exist, and the default view
                // is sorted on column 1.
                DataColumn dcolUserID2 = dt.Columns.Add("USER_DESC");
                dcolUserID2.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[2].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
            }

            if (dtParent != null && dtParent.Rows.Count > 0)
            {
                // A later GetSupervisorByUser call can overwrite this value, so the last lookup
                // before saving decides the ParentID that is sent.
                hfParentID.Value = dtParent.Rows[0]["PARENT_ID"].ToString().Trim();
            }

            if (WhichProfile == 'A')
            {
                ddlFromUser.DataSource = dt;
                ddlFromUser.DataBind();
                ddlFromUser.Items.Insert(0, new ListItem("", ""));

                ddlSupervisor.DataSource = dt;
                ddlSupervisor.DataBind();
                ddlSupervisor.Items.Insert(0, new ListItem("", ""));
            }

            if (WhichProfile == 'F')
            {
                ddlFromUser.DataSource = dt;
                ddlFromUser.DataBind();
                ddlFromUser.Items.Insert(0, new ListItem("", ""));
            }

            if (WhichProfile == 'T')
            {
                ddlSupervisor.DataSource = dt;
                ddlSupervisor.DataBind();
                ddlSupervisor.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Type "S" means the id is the chosen new supervisor: its group is shown, and its
        /// hierarchy and profile go to hidden fields for btnSave. Any other Type fills the
        /// from-user supervisor and role labels. The profile always comes from ddlProfile, even
        /// when the id came from ddlSupervisor.
        /// </summary>
        protected void GetSupervisorByUser(string UserID, string Type = null)
        {
            UserBALClient sb = new UserBALClient();
            AccessTokenDB token = GetAccessTokenDB();
            UserProfile up = new UserProfile();
            up.USERID = UserID;
            up.PROFILE_ID = ddlProfile.SelectedValue;

            DataSet dsch = sb.GetSupervisorByUserID(up, token);
            DataTable dt = dsch.Tables[0];
            DataTable dtParent = dsch.Tables[1];

            if (dt != null && dt.Rows.Count > 0)
            {
                if (Type == "S")
                {
                    lblNewSupervisorRole.Text = dt.Rows[0]["GROUP_ID"].ToString().Trim(); ;
                    hfHierarchy.Value = dt.Rows[0]["HIERARCHY"].ToString();
                    hfProfileCode.Value = dt.Rows[0]["PROFILE_ID"].ToString();
                }
                else
                {
                    lblFromSupervisor.Text = dt.Rows[0]["SUPERVISOR"].ToString().Trim(); ;
                    lblRole.Text = dt.Rows[0]["GROUP_ID"].ToString().Trim();
                }
            }
            else
            {
                // An empty result shows "-" only for the from-user. For "S" nothing is cleared, so
                // earlier hierarchy and profile values stay in the hidden fields.
                if (Type != "S")
                    lblFromSupervisor.Text = "-";
            }


            if (dtParent != null && dtParent.Rows.Count > 0)
            {
                hfParentID.Value = dtParent.Rows[0]["PARENT_ID"].ToString().Trim();
            }
        }

        /// <summary>
        /// This static page method serves client script, so it builds its token from session
        /// values. It returns one four-element array per row: id, name, supervisor and a display
        /// label.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<Object> LoadUserHierachy(Dictionary<string, object> param)
        {
            try
            {
                AccessTokenDB token = new AccessTokenDB();
                token.SqlServer = EPayrollSession.SqlServerName;
                token.CompanyKey = LoginSession.Company;
                token.User = EPayrollSession.Empno;
                token.IsEncrypt = EPayrollSession.IsEncrypt;

                UserBALClient ub = new UserBALClient();
                List<Object> lst = new List<object>();
                // The dictionary must hold a "PROFILE" string. A missing key or a value of another
                // type throws, and the error reaches the caller.
                string param_Profile = (string)param["PROFILE"];
                System.Globalization.TextInfo myTI = new System.Globalization.CultureInfo("en-US", false).TextInfo;
                DataTable dtQuery = ub.LoadUserHierachy(param_Profile, token).Tables[0];

                if (dtQuery != null && dtQuery.Rows.Count > 0)
                {
                    IDataReader dr = dtQuery.CreateDataReader();

                    while (dr.Read())
                    {
                        // The name is lower-cased before title-casing because ToTitleCase leaves
                        // all-caps words as they are. " JOHN LEE " with profile "HR" becomes "John
                        // Lee (HR)".
                        lst.Add(new object[] { dr["USERID"], dr["USER_NAME"], dr["SUPERVISOR"], myTI.ToTitleCase(dr["USER_NAME"].ToString().Trim().ToLower()) + " (" + dr["PROFILE_ID"].ToString().Trim() + ")" });
                    }

                    dr.Close();
                }

                return lst;
            }
            catch (Exception exc)
            {

                throw exc;
            }

        }

        protected void ddlFromUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetSupervisorByUser(ddlFromUser.SelectedValue);
        }

        protected void ddlSupervisor_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetSupervisorByUser(ddlSupervisor.SelectedValue, "S");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Messages are appended rather than returned one at a time, so every missing choice is
            // reported in one box.
            string ErrorMsg = string.Empty;

            if (ddlFromUser.SelectedValue == "")
            {
                ErrorMsg = "- Please select from User Id.<br>";
            }
            if (ddlSupervisor.SelectedValue == "")
            {
                ErrorMsg += "- Please select Supervisor To.<br>";
            }
            if (rdoChangeType.SelectedValue == "")
            {
                ErrorMsg += "- Please select Change or Transfer.<br>";
            }
            // The same-person check runs only when both lists have a value, which avoids a false
            // match between two blank selections.
            if (ddlFromUser.SelectedValue != string.Empty && ddlSupervisor.SelectedValue != string.Empty)
            {
                //  system must can't allow to assign that the staff and supervisor are the same person.
                if (ddlFromUser.SelectedValue.Trim() == ddlSupervisor.SelectedValue.Trim())
                {
                    ErrorMsg += " - User ID and Supervisor ID cannot be the same.";
                }
            }
            if (ErrorMsg != string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, ErrorMsg);
                return;
            }
            UserBALClient sb = new UserBALClient();
            AccessToken At = GetAccessToken();
            var u = new UserSetupBO();

            u.USERID = ddlFromUser.SelectedValue;
            u.Up.SUPERVISOR = ddlSupervisor.SelectedValue;
            // The new level is one below the supervisor's. With hfHierarchy "2" the user gets 3,
            // and with an empty field the user gets 1. A non-numeric value makes Convert.ToInt16
            // throw before the try block.
            u.Gup.Hierarchy = (hfHierarchy.Value == string.Empty ? 1 : (Convert.ToInt16(hfHierarchy.Value) + 1));
            u.Gup.PROFILE_ID = hfProfileCode.Value;
            u.Gup.ParentID = hfParentID.Value;

            try
            {
                // Only "C" sets the flag here. Any other choice sends the object with Flag as
                // UserSetupBO leaves it.
                if (rdoChangeType.SelectedValue == "C")  // following as change supervisor
                    u.Flag = "C";

                sb.TranferSupervisor(u, At);

                // The from-user labels are reloaded to show the supervisor after the transfer. The
                // hidden supervisor fields are left as they were.
                GetSupervisorByUser(ddlFromUser.SelectedValue);

                if (this.Page.IsValid)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    // Clearing the radio list makes the next save require a fresh Change or
                    // Transfer choice.
                    rdoChangeType.SelectedIndex = -1;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        protected void ddlProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadData(ddlProfile.SelectedValue, 'F');
        }

        protected void ddlProfileTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadData(ddlProfileTo.SelectedValue, 'T');
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }

        /// <summary>
        /// This runs in PreRender after every event handler, so its result is final. Any row for
        /// the node hides both buttons first. They are shown again only when the first row has
        /// ALLOW_EDIT "T" and ALLOW_ADD is not "F".
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dtView = new DataView(dtUserAccess);
                dtView.RowFilter = @"NODE_ID = '100014'";
                if (dtView != null && dtView.Count > 0)
                {
                    btnSave.Visible = false;
                    btnCacel.Visible = false;
                    if (dtView[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dtView[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnSave.Visible = false;
                            btnCacel.Visible = false;
                        }
                        else
                        {
                            btnSave.Visible = true;
                            btnCacel.Visible = true;
                        }
                    }
                }
            }
        }
    }
}
