/*
 * Maintains database groups through a grid and an edit form. Clicking a row loads that group for
 * editing, New switches the form to adding, and Save inserts or updates depending on the AddNew
 * flag held in the New button's CommandArgument. Delete removes the group whose id is in the
 * hidden field set on row selection. The list last bound to the grid is cached in session, and an
 * update uses it to supply the group's previous values, falling back to a database read. Each
 * database action opens the connection and closes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Managers;

using Lorrerex.WebUtil;


namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class DatabaseGroupSetup : EPayrollBasePage
    {
        public AuditTrailHandler auditTrailHandler = new AuditTrailHandler();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                HtmlAnchor link = (HtmlAnchor)Master.FindControl("node_1001050_1001090");
                link.Attributes.Add("class", "nav-link active");
                if (!IsPostBack)
                {
                    Session["DatabaseGroupSetupList"] = null;

                    // On first load the form stays read-only until a row is selected or New is
                    // clicked.
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    btnCancel.Enabled = false;
                    txtGroupId.Enabled = false;
                    txtGroupName.Enabled = false;

                    base.OpenDB();
                    BindDatabaseGroup();
                }

                JqueryConfirmDialog(85);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
            finally
            {
                base.CloseDB();
            }
        }

        protected void gvDbGroup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Clicking any of the first three cells posts back a Select command for that row,
                // which raises gvDbGroup_SelectedIndexChanged. Each data row needs at least three
                // cells.
                e.Row.Cells[0].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvDbGroup, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[1].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvDbGroup, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Cells[2].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvDbGroup, "Select$" + e.Row.RowIndex.ToString());
                e.Row.Attributes["style"] = "cursor:pointer";
            }
        }

        protected void gvDbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnNew.CommandArgument = "";
            // Reads the ID, GroupId and GroupName data keys of the selected row, so the grid's
            // data key names must include all three.
            string id = gvDbGroup.DataKeys[gvDbGroup.SelectedIndex].Values["ID"].ToString();
            string groupId = gvDbGroup.DataKeys[gvDbGroup.SelectedIndex].Values["GroupId"].ToString();
            string groupName = gvDbGroup.DataKeys[gvDbGroup.SelectedIndex].Values["GroupName"].ToString();

            hfGroupId.Value = groupId;
            txtGroupId.Text = groupId;
            // The group id stays read-only while editing because Save looks up the existing group
            // by this text.
            txtGroupId.Enabled = false;
            txtGroupName.Enabled = true;
            txtGroupName.Text = groupName;

            btnSave.Enabled = true;
            btnDelete.Enabled = true;
            btnCancel.Enabled = false;
            // Clearing the flag sends the next Save down the update path.
            btnNew.CommandArgument = string.Empty;
            btnNew.Enabled = true;
        }

        protected void btnNew_Click(object sender, EventArgs e)
        {

            // Marks the form as adding. btnSave_Click checks this value to choose insert over
            // update.
            btnNew.CommandArgument = "AddNew";

            txtGroupId.Text = "";
            txtGroupId.Enabled = true;

            txtGroupName.Enabled = true;
            txtGroupName.Text = "";

            hfGroupId.Value = "";

            // Deselects the grid so no row appears tied to the form.
            gvDbGroup.SelectedIndex = -1;
            btnSave.Enabled = true;
            btnDelete.Enabled = false;
            btnCancel.Enabled = true;
            btnNew.Enabled = false;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                base.OpenDB();

                DatabaseGroupManager manager = new DatabaseGroupManager();

                // Any value other than AddNew is treated as an update, including the empty string
                // left after a row select.
                if (btnNew.CommandArgument == "AddNew")
                {
                    DatabaseGroup dbGroup = new DatabaseGroup(txtGroupId.Text.Trim(), txtGroupName.Text.Trim());
                    int isExecuted = manager.InsertDatabaseGroup(dbGroup, DbConn, true);

                    // A positive count means the insert ran. The form then returns to its
                    // read-only state and the grid is refreshed. Otherwise the connection's error
                    // message is shown.
                    if (isExecuted > 0)
                    {
                        BindDatabaseGroup();

                        hfGroupId.Value = string.Empty;
                        txtGroupId.Text = string.Empty;
                        txtGroupName.Text = string.Empty;
                        txtGroupId.Enabled = false;
                        txtGroupName.Enabled = false;
                        btnSave.Enabled = false;
                        btnDelete.Enabled = false;
                        btnCancel.Enabled = false;
                        gvDbGroup.SelectedIndex = -1;
                        btnNew.CommandArgument = string.Empty;
                        IsAddNew.Value = string.Empty;
                        btnNew.Enabled = true;

                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    }
                }
                else
                {
                    // The old group comes from the session cache by trimmed id, or from the
                    // database when the cache is empty. If the cache lacks that id, Find returns
                    // null and null is passed as the old value.
                    DatabaseGroup oldDbGroup = Session["DatabaseGroupSetupList"] != null ? ((List<DatabaseGroup>)Session["DatabaseGroupSetupList"]).Find(p => p.GroupId == txtGroupId.Text.Trim()) : new DatabaseGroupHandler().Get(txtGroupId.Text.Trim(), DbConn);
                    DatabaseGroup newDbGroup = new DatabaseGroup(txtGroupId.Text.Trim(), txtGroupName.Text.Trim());
                    bool isExecuted = manager.UpdateDatabaseGroup(newDbGroup, DbConn, true, oldDbGroup);


                    if (isExecuted)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);

                        // After an update the form stays on the selected group and only the grid
                        // is refreshed.
                        BindDatabaseGroup();
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
            finally
            {
                base.CloseDB();
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                base.OpenDB();
                DatabaseGroupManager manager = new DatabaseGroupManager();
                // Only the id from the hidden field is needed. It is empty unless a row has been
                // selected, since New, a successful insert and Delete all clear it.
                DatabaseGroup newDbGroup = new DatabaseGroup(hfGroupId.Value);
                bool isExecuted = manager.RemoveDatabaseGroup(newDbGroup, DbConn, true);

                if (isExecuted)
                {
                    BindDatabaseGroup();
                    hfGroupId.Value = string.Empty;
                    txtGroupId.Text = string.Empty;
                    txtGroupName.Text = string.Empty;
                    txtGroupId.Enabled = false;
                    txtGroupName.Enabled = false;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    btnCancel.Enabled = false;
                    gvDbGroup.SelectedIndex = -1;
                    btnNew.CommandArgument = string.Empty;

                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
            finally
            {
                base.CloseDB();
            }
        }

        /// <summary>
        /// Clears and locks the form and restores New, but leaves the Delete button and the grid
        /// selection as they were.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            btnNew.CommandArgument = "";

            btnSave.Enabled = false;

            btnCancel.Enabled = false;

            txtGroupId.Text = "";
            txtGroupName.Text = "";
            txtGroupId.Enabled = false;
            txtGroupName.Enabled = false;
            btnNew.Enabled = true;
        }

        private void BindDatabaseGroup()
        {
            DatabaseGroupHandler dbGroupHandler = new DatabaseGroupHandler();
            List<DatabaseGroup> dbGroupDataList = dbGroupHandler.GetAll(DbConn);

            gvDbGroup.DataSource = dbGroupDataList;
            gvDbGroup.DataBind();

            // Refreshing the cache on each bind keeps the old values used by updates in step with
            // what the grid shows.
            Session["DatabaseGroupSetupList"] = dbGroupDataList;
        }
    }
}
