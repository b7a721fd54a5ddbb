/*
 * Lets an administrator pick a user and a database group, then view and edit per-database lock
 * flags and lock effective dates in a grid. Each request opens the connection, works and closes it
 * in finally. The selection handlers and Cancel rebind the grid through RenderUserDbAccessControl,
 * which records the chosen pair in session. After each rebind they call
 * RenderIsDBLockAndEffDateControl to sync the checkboxes and date boxes. btnSave saves only when
 * that recorded pair still matches the dropdowns. It reads every grid row into records and writes
 * them after the whole grid has been read.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Managers;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class UserDBAccessControl : EPayrollBasePage
    {
        /// <summary>
        /// Set only during the first load, just before RenderUserDDL passes it to the user service;
        /// a postback runs on a new page instance, where it stays null.
        /// </summary>
        private AccessTokenDB accessTokenDb;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Runs on every request, postbacks included, so the menu entry stays highlighted.
                HtmlAnchor node_1001050 = (HtmlAnchor)Master.FindControl("node_1001050_1001080");
                node_1001050.Attributes.Add("class", "nav-link active");

                if (!IsPostBack)
                {
                    // Clears selection state that may be left from an earlier visit, so btnSave
                    // cannot match a stale user and group pair.
                    Session["UserDbAccessControlList"] = null;
                    Session["SelectedUserId"] = null;
                    Session["SelectedGroupId"] = null;

                    OpenDB();

                    // Must come before RenderUserDDL, which sends this token with its service
                    // call.
                    accessTokenDb = GetAccessTokenDB();

                    // Save and Cancel stay disabled until both a user and a group are chosen.
                    SetActionButtonControl(false, false);

                    RenderUserDDL();
                    RenderDbGroupDDL();
                    // Empty IDs bind an empty grid and store empty strings as the selected pair.
                    RenderUserDbAccessControl(String.Empty, String.Empty);
                    RenderIsDBLockAndEffDateControl();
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

        /// <summary>
        /// Rebinds the grid whenever the user changes; the buttons are enabled only when both
        /// dropdowns hold a non-empty value. The blank first item counts as no choice.
        /// </summary>
        protected void ddlUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                OpenDB();

                if (!String.IsNullOrEmpty(ddlUser.SelectedValue) && !String.IsNullOrEmpty(ddlDbGroup.SelectedValue))
                {
                    RenderUserDbAccessControl(ddlUser.SelectedValue, ddlDbGroup.SelectedValue);
                    SetActionButtonControl(true, true);
                    RenderIsDBLockAndEffDateControl();
                }
                else
                {
                    RenderUserDbAccessControl(ddlUser.SelectedValue, ddlDbGroup.SelectedValue);
                    SetActionButtonControl(false, false);
                    RenderIsDBLockAndEffDateControl();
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

        /// <summary>
        /// Same flow as the user dropdown handler, so a change to either dropdown leaves grid,
        /// buttons and session in the same state.
        /// </summary>
        protected void ddlDbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                OpenDB();

                if (!String.IsNullOrEmpty(ddlUser.SelectedValue) && !String.IsNullOrEmpty(ddlDbGroup.SelectedValue))
                {
                    RenderUserDbAccessControl(ddlUser.SelectedValue, ddlDbGroup.SelectedValue);
                    SetActionButtonControl(true, true);
                    RenderIsDBLockAndEffDateControl();
                }
                else
                {
                    RenderUserDbAccessControl(ddlUser.SelectedValue, ddlDbGroup.SelectedValue);
                    SetActionButtonControl(false, false);
                    RenderIsDBLockAndEffDateControl();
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

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // RenderUserDbAccessControl stores both IDs in every branch, empty when nothing is
                // chosen, so after the first load these are strings, not null.
                string selectedUserId = Session["SelectedUserId"].ToString();
                string selectedGroupId = Session["SelectedGroupId"].ToString();
                List<BO.UserDBAccessControl> UserDbAccessControlList = Session["UserDbAccessControlList"] !=
                    null ? (List<BO.UserDBAccessControl>)Session["UserDbAccessControlList"] : new List<BO.UserDBAccessControl>();

                // If the recorded pair no longer matches the dropdowns, the grid may show another
                // pair's rows, so nothing is saved and no message is shown.
                if (!String.IsNullOrEmpty(selectedUserId) && selectedUserId.Equals(ddlUser.SelectedValue) &&
                    !String.IsNullOrEmpty(selectedGroupId) && selectedGroupId.Equals(ddlDbGroup.SelectedValue))
                {
                    OpenDB();
                    UserDBAccessControlManager mgr = new UserDBAccessControlManager();
                    List<BO.UserDBAccessControl> pendingList = new List<BO.UserDBAccessControl>();

                    foreach (GridViewRow Row in gvUserDbAccCtrl.Rows)
                    {
                        HtmlInputCheckBox chkIsLocked = (HtmlInputCheckBox)Row.FindControl("chkIsLocked");

                        Label lblDbGroupId = (Label)Row.FindControl("lblDbGroupId");
                        Label lblDbName = (Label)Row.FindControl("lblDbName");

                        TextBox txtDbLockEffDate = (TextBox)Row.FindControl("txtDbLockEffDate");
                        // DateTime.MaxValue is the date sent when the row's box is empty. Text
                        // that Convert.ToDateTime cannot parse throws before any row is written,
                        // and the catch reports it.
                        DateTime dbLockEffDateTime = DateTime.MaxValue;
                        if (!String.IsNullOrEmpty(txtDbLockEffDate.Text.Trim()))
                            dbLockEffDateTime = Convert.ToDateTime(txtDbLockEffDate.Text.Trim());

                        bool IsLocked = false;
                        if (chkIsLocked.Checked) IsLocked = true;

                        // A date in the header box overrides the date of every checked row and is
                        // copied into that row's box. Unchecked rows keep their own date.
                        if (chkIsLocked.Checked && (!String.IsNullOrEmpty(txtHDbLockEffDate.Text.Trim())))
                        {
                            dbLockEffDateTime = Convert.ToDateTime(txtHDbLockEffDate.Text.Trim());
                            txtDbLockEffDate.Text = txtHDbLockEffDate.Text.Trim();
                        }

                        // Returning here stops the loop midway, before any row has been saved.
                        if (IsLocked && String.IsNullOrEmpty(txtDbLockEffDate.Text.Trim()) && String.IsNullOrEmpty(txtHDbLockEffDate.Text.Trim()))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Info, "Please select an effective date for the database [" + lblDbName.Text + "] to lock the access of the sepcified user", false);
                            return;
                        }

                        // One record per grid row, holding the lock flag and the resolved date,
                        // keyed by the recorded user, the group and the row's database name.
                        BO.UserDBAccessControl userDbAccCtrl = new BO.UserDBAccessControl(selectedUserId, selectedGroupId, lblDbName.Text) { IsDBLockedEnabled = IsLocked, DBLockEffDate = dbLockEffDateTime };

                        // Each row is queued here and written once every row has been read.
                        pendingList.Add(userDbAccCtrl);
                    }

                    // Writes run only after every row passed the date check, so a missing date
                    // leaves all rows unchanged.
                    foreach (BO.UserDBAccessControl pending in pendingList)
                        mgr.SetAccessControl(pending, DbConn, true);

                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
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

        /// <summary>
        /// Resets the header date and the select-all box, then reloads the grid from the database,
        /// dropping any unsaved edits in the rows.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                txtHDbLockEffDate.Text = String.Empty;
                chkAreAllLocked.Checked = false;

                OpenDB();

                if (!String.IsNullOrEmpty(ddlUser.SelectedValue) && !String.IsNullOrEmpty(ddlDbGroup.SelectedValue))
                {
                    RenderUserDbAccessControl(ddlUser.SelectedValue, ddlDbGroup.SelectedValue);
                    SetActionButtonControl(true, true);
                    RenderIsDBLockAndEffDateControl();
                }
                else
                {
                    RenderUserDbAccessControl(ddlUser.SelectedValue, ddlDbGroup.SelectedValue);
                    SetActionButtonControl(false, false);
                    RenderIsDBLockAndEffDateControl();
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

        private void SetActionButtonControl(bool isBtnSaveEnabled, bool isbtnCancelEnabled)
        {
            btnSave.Enabled = isBtnSaveEnabled;
            btnCancel.Enabled = isbtnCancelEnabled;
        }

        /// <summary>
        /// Loads the users of the current profile into the user dropdown. If the service returns no
        /// tables, the dropdown is left as it was and gets no blank item.
        /// </summary>
        private void RenderUserDDL()
        {
            UserService.UserBALClient UserBAL = new UserService.UserBALClient();
            DataSet ds = UserBAL.LoadUserbyProfileID(EPayrollSession.sProfileID.ToString().Trim(), accessTokenDb);
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                // Both columns must exist in the result, since DataColumnCollection.Remove throws
                // when a column is missing.
                dt.Columns.Remove("ID");
                dt.Columns.Remove("SUPERVISOR");
                if (dt != null && dt.Rows.Count > 0)
                {
                    ddlUser.DataSource = dt;
                    ddlUser.DataBind();
                }
                else
                {
                    ddlUser.DataSource = new DataTable();
                    ddlUser.DataBind();
                }
                // The blank first item yields an empty SelectedValue, which the handlers treat as
                // no user chosen.
                ddlUser.Items.Insert(0, new ListItem(""));
            }
        }

        private void RenderDbGroupDDL()
        {
            DatabaseGroupHandler dbGroupHdlr = new DatabaseGroupHandler();
            List<DatabaseGroup> dbGroups = dbGroupHdlr.GetAll(this.DbConn);

            ddlDbGroup.DataSource = dbGroups;
            ddlDbGroup.DataBind();

            // As with users, a blank first entry stands for no group chosen.
            ddlDbGroup.Items.Insert(0, new ListItem(""));
        }

        /// <summary>
        /// The query reads ddlUser and ddlDbGroup directly, so the parameters only choose the
        /// branch and set the pair recorded in session for btnSave to compare against.
        /// </summary>
        private void RenderUserDbAccessControl(string userId, string groupId)
        {
            if (!String.IsNullOrEmpty(userId) && !String.IsNullOrEmpty(groupId))
            {
                UserDBAccessControlManager userDbAccCtrlMgr = new UserDBAccessControlManager();
                List<BO.UserDBAccessControl> userDbAccCtrlList = userDbAccCtrlMgr.GetAccessControl(ddlUser.SelectedValue, ddlDbGroup.SelectedValue, this.DbConn);

                gvUserDbAccCtrl.DataSource = userDbAccCtrlList;
                gvUserDbAccCtrl.DataBind();

                Session["UserDbAccessControlList"] = userDbAccCtrlList;
            }
            else
            {
                gvUserDbAccCtrl.DataSource = new List<BO.UserDBAccessControl>();
                gvUserDbAccCtrl.DataBind();

                Session["UserDbAccessControlList"] = null;
            }

            Session["SelectedUserId"] = userId;
            Session["SelectedGroupId"] = groupId;
        }

        /// <summary>
        /// Brings each row's checkbox and date box in line with the bound lock value, and hooks a
        /// client-side click that receives the row's date box ID.
        /// </summary>
        private void RenderIsDBLockAndEffDateControl()
        {
            if (gvUserDbAccCtrl != null && gvUserDbAccCtrl.Rows.Count > 0)
            {
                foreach (GridViewRow dr in gvUserDbAccCtrl.Rows)
                {
                    HtmlInputCheckBox chkIsLocked = (HtmlInputCheckBox)dr.FindControl("chkIsLocked");
                    TextBox txtDbLockEffDate = (TextBox)dr.FindControl("txtDbLockEffDate");

                    chkIsLocked.Attributes.Add("onclick", String.Format("javascript:IsDBLocked_OnClick(this,'{0}');", txtDbLockEffDate.ClientID));
                    // The comparison ignores case, so a value of "true" or "True" becomes "TRUE"
                    // and the row is shown as locked.
                    if (chkIsLocked.Value.ToUpper() == "TRUE")
                    {
                        chkIsLocked.Checked = true;
                        txtDbLockEffDate.Enabled = true;
                    }
                    else
                    {
                        chkIsLocked.Checked = false;
                        txtDbLockEffDate.Enabled = false;
                        // Clearing the text means an unlocked row that is saved without further
                        // edits goes out with DateTime.MaxValue.
                        txtDbLockEffDate.Text = String.Empty;
                    }
                }
            }
        }
    }
}
