/*
 * Assigns databases to a database group. The user picks a group, and the grid lists the group's
 * databases together with the available ones, each ticked if already in the group. Save then
 * applies only the ticks that changed. Session state carries the group id and its assigned list
 * from rendering to Save, which compares them with the ticks to decide whether to assign or
 * unassign. Each handler that touches the database opens the connection first and closes it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;

using Lorrerex.eSolution.ePayroll.Managers;
using Lorrerex.eSolution.ePayroll.Core;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;


namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class DatabaseAssignment : EPayrollBasePage
    {
        AuditTrailHandler auditTrailHandler = new AuditTrailHandler();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                HtmlAnchor link = (HtmlAnchor)Master.FindControl("node_1001050_1001100");
                link.Attributes.Add("class", "nav-link active");
                if (!IsPostBack)
                {
                    // Clearing these keys stops state from an earlier visit being compared against
                    // this page's ticks.
                    Session["DbGroupId"] = null;
                    Session["DbList"] = null;
                    Session["AllDbListByGroupId"] = null;

                    base.OpenDB();

                    SetActionButtonControl(true, true);

                    RenderDbGroupDDL();

                    // The first group is selected and rendered straight away so the grid is filled
                    // on arrival.
                    if (ddlDbGroup != null && ddlDbGroup.Items.Count > 0)
                    {
                        ddlDbGroup.SelectedIndex = 0;
                        RenderDatabase(ddlDbGroup.SelectedValue);
                        RenderDatabaseAssignment(ddlDbGroup.SelectedValue);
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

        protected void ddlDbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                base.OpenDB();

                // Save and Cancel are usable only while a group is selected.
                if (!string.IsNullOrEmpty(ddlDbGroup.SelectedValue))
                    SetActionButtonControl(true, true);
                else
                    SetActionButtonControl(false, false);

                RenderDatabase(ddlDbGroup.SelectedValue);
                RenderDatabaseAssignment(ddlDbGroup.SelectedValue);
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

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // If no group has been rendered, the session value is null and this call throws.
                // The catch turns that into an error message.
                string tempDbGroupId = Session["DbGroupId"].ToString();
                List<Database> tempDbList = Session["DbList"] != null ? (List<Database>)Session["DbList"] : new List<Database>();

                // Save goes ahead only when the rendered group is still the selected one.
                // Otherwise nothing is written and no message is shown.
                if (!string.IsNullOrEmpty(tempDbGroupId) && tempDbGroupId.Equals(ddlDbGroup.SelectedValue))
                {
                    base.OpenDB();

                    DatabaseGroupManager dbGroupManager = new DatabaseGroupManager();

                    foreach (GridViewRow gv in gvDbAssignment.Rows)
                    {
                        Label lblDatabase = (Label)gv.FindControl("lblDatabase");
                        CheckBox chkIsDbInGroup = (CheckBox)gv.FindControl("chkIsDbInGroup");

                        //Get existing db from session
                        Database tempDb = null;
                        // The session list holds the databases that were in the group when the
                        // grid was rendered, so a match by name means the row started ticked.
                        if (tempDbList != null)
                            tempDb = tempDbList.Find(d => d.Name == lblDatabase.Text);

                        DBInDBGroup dbInGroup = new DBInDBGroup(tempDbGroupId, lblDatabase.Text);

                        if (tempDbList != null && tempDb != null && !string.IsNullOrEmpty(tempDb.Name))
                        {
                            // A row that started ticked and is now unticked is unassigned, after
                            // checking that the database still lists it in the group. Rows left as
                            // they were are not touched.
                            if (!chkIsDbInGroup.Checked)
                            {
                                if (dbGroupManager.IsDbInDbGroup(dbInGroup.DBGroupId, dbInGroup.DBName, DbConn))
                                {
                                    dbGroupManager.UnassignDbFromGroup(dbInGroup, DbConn, true);
                                    tempDbList.Remove(tempDb);
                                }
                            }
                        }
                        else
                        {
                            // A row that started unticked and is now ticked is assigned if the
                            // database does not already list it. It is also added to the session
                            // list so a second Save does not repeat the assignment.
                            if (chkIsDbInGroup.Checked)
                            {
                                if (!dbGroupManager.IsDbInDbGroup(dbInGroup.DBGroupId, dbInGroup.DBName, DbConn))
                                {
                                    dbGroupManager.AssignDbToGroup(dbInGroup, DbConn, true);
                                    tempDbList.Add(new Database(dbInGroup.DBName, dbInGroup.DBName));
                                }
                            }
                        }

                    }

                    // Stores the updated list so the next Save compares against the new
                    // assignments.
                    Session["DbList"] = tempDbList;

                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
                else
                {
                }

            }
            catch (Exception ex)
            {
                // A refused unassignment is recognised by its message text. The text is passed
                // through session to a popup page that shows it, while any other error goes to a
                // message box.
                if (ex.Message.Contains("there are still user(s) being assigned to the database"))
                {
                    Session["UnassignDatabaseFailureInfo"] = ex.Message;
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "popup", "window.open('UnassignDatabaseFailureInfo.aspx','_blank', 'scrollbars=yes, width=700, height=500')", true);
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
            finally
            {
                base.CloseDB();
            }

        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Re-renders the current group from the database, discarding unsaved ticks.
            ddlDbGroup_SelectedIndexChanged(sender, e);
        }

        #region Method

        private void RenderDatabase()
        {
            DatabaseHandler databaseHandler = new DatabaseHandler();
            List<Database> dbList = databaseHandler.GetAllDatabases();

            gvDbAssignment.DataSource = dbList;
            gvDbAssignment.DataBind();
        }

        /// <summary>
        /// Lists the available databases plus those already in the group, sorted by name. For
        /// example, available C and A with assigned B become A, B, C. The merged list is also kept
        /// in session.
        /// </summary>
        private void RenderDatabase(string dbGroupId)
        {
            DatabaseManager dbManager = new DatabaseManager();
            List<Database> availableDb = dbManager.GetAvailableDatabases(DbConn);

            DatabaseGroupManager dbGroupManager = new DatabaseGroupManager();
            List<Database> assignedDb = dbGroupManager.GetDatabases(dbGroupId, DbConn);

            if (assignedDb != null && assignedDb.Count > 0)
                availableDb.InsertRange(0, assignedDb);

            availableDb = (from o in availableDb orderby o.Name select o).ToList();

            gvDbAssignment.DataSource = availableDb;
            gvDbAssignment.DataBind();

            Session["AllDbListByGroupId"] = availableDb;
        }

        private void RenderDatabaseAssignment(string dbGroupId)
        {
            if (!string.IsNullOrEmpty(dbGroupId))
            {
                DatabaseGroupManager dbGroupManager = new DatabaseGroupManager();
                List<Database> dbList = dbGroupManager.GetDatabases(dbGroupId, DbConn);

                // A null list clears every tick instead of leaving ticks from the previously shown
                // group.
                if (dbList != null)
                {
                    foreach (GridViewRow gv in gvDbAssignment.Rows)
                    {
                        Label lblDatabase = (Label)gv.FindControl("lblDatabase");
                        CheckBox chkIsDbInGroup = (CheckBox)gv.FindControl("chkIsDbInGroup");

                        // Matches by name against the row's label text. A match with a non-empty
                        // name ticks the row.
                        Database database = dbList.Find(d => d.Name == lblDatabase.Text);
                        if (database != null && !string.IsNullOrEmpty(database.Name))
                            chkIsDbInGroup.Checked = true;
                        else
                            chkIsDbInGroup.Checked = false;
                    }
                }
                else
                {
                    ResetDatabaseAssignment();
                }

                // Save later compares these two values against the current selection and the
                // ticks.
                Session["DbGroupId"] = dbGroupId;
                Session["DbList"] = dbList;
            }
            else
            {
                // With no group selected, all ticks are cleared and the session values are nulled,
                // so Save writes nothing.
                ResetDatabaseAssignment();

                Session["DbGroupId"] = null;
                Session["DbList"] = null;
            }
        }

        private void RenderDbGroupDDL()
        {
            DatabaseGroupHandler databaseGroupHandler = new DatabaseGroupHandler();

            List<DatabaseGroup> dbGroupList = databaseGroupHandler.GetAll(DbConn);

            ddlDbGroup.DataSource = dbGroupList;
            ddlDbGroup.DataBind();
        }

        private void SetActionButtonControl(bool isBtnSaveEnabled, bool isBtnCancelEnabled)
        {
            btnSave.Enabled = isBtnSaveEnabled;
            btnCancel.Enabled = isBtnCancelEnabled;
        }

        private void ResetDatabaseAssignment()
        {
            // Unticks every grid row without reloading any data.
            foreach (GridViewRow gv in gvDbAssignment.Rows)
            {
                CheckBox chkIsDbInGroup = (CheckBox)gv.FindControl("chkIsDbInGroup");
                chkIsDbInGroup.Checked = false;
            }
        }

        #endregion
    }
}
