/*
 * Backs the report writer's Sync and Save As dialogs. btnSyncReport_Click opens the sync dialog,
 * lists the user's reports, fills period, cycle, description and sharing for the first one, and
 * binds the database groups and their databases. Group changes and the sync button merge the
 * grid's checkboxes into Session["SelectedDbList"], which SyncManager receives with the chosen
 * report id. btnSaveAs_Click stores the current report in Session["SaveAsReportWriterItem"], and
 * btnSaveAsNew_Click copies it, with its detail rows, under a new id and name. Handlers that touch
 * the database close DbConn in a finally block, and most re-show their popup so it stays open
 * after the postback.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data.SqlClient;
using System.Data;
using Crystal = CrystalDecisions.Web.CrystalReportViewer;
using Lorrerex.eSolution.ePayroll.Enums;
using Lorrerex.eSolution.ePayroll.Managers;
using Lorrerex.eSolution.ePayroll.BO;

using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {
        /// <summary>
        /// Pushes the selected report template to the databases ticked in the sync dialog, across
        /// every group the user has visited, and reports success in a message box.
        /// </summary>
        protected void btnSync_Click(object sender, EventArgs e)
        {
            // The popup is shown first so it stays open after this postback, whatever the outcome.
            this.ModalPopupExtenderSyncReport.Show();
            try
            {
                // Folds the checkboxes of the group now on screen into the session list, so ticks
                // made since the last group change are part of the sync.
                SaveDatabaseSelection();
                int syncReportId = -1;
                // Falls back to 0 when the report dropdown is empty, and 0 fails the check below,
                // so nothing is synced.
                syncReportId = ddlSyncReportName.Items != null && ddlSyncReportName.Items.Count > 0 ? Convert.ToInt32(ddlSyncReportName.SelectedValue) : 0;
                if (Session["SelectedDbList"] != null && syncReportId > 0)
                {
                    TokenManager tokenManager = new TokenManager(Session["LoginToken"] as LoginToken, Session["DbToken"] as DbToken, GetAccessTokenDB(), GetAccessToken());                    
                    SyncManager syncManager = new SyncManager();
                    // The argument array holds the report id first and the database list second;
                    // both go to SyncManager through the Sync.ReportWriterTemplate choice.
                    bool isSynced = syncManager.Sync(Sync.ReportWriterTemplate, tokenManager, new object[] { syncReportId, (List<Database>)Session["SelectedDbList"] });

                    // A false result shows no message at all; only true produces the success text.
                    if (isSynced)
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Report [" + ddlSyncReportName.SelectedItem.Text + "] has successfully been synced to sub-databases.", false);
                    }
                }                
            }
            catch (Exception)
            {
                // Exceptions are passed on unchanged; the catch adds nothing, and the finally
                // still runs.
                throw;
            }
            finally
            {
                // Runs on success, on early exit and on exception alike.
                CloseDB();
            }
        }

        /// <summary>
        /// Refills the sync dialog when another report is picked: period range, cycle boxes and
        /// panel layout from the "ReportSync" query, then description and sharing from
        /// "ReportMainSyncByID".
        /// </summary>
        protected void ddlSyncReportName_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReportWriterProfileItem ReportWriterProfileItem = new ReportWriterProfileItem();
            ReportWriterProfileItem.sCountryCode = sCountryCode;
            // Throws a FormatException if the selected value is not an integer; the dropdown
            // values come from the REPORTID column.
            ReportWriterProfileItem.ReportId = int.Parse(ddlSyncReportName.SelectedItem.Value.ToString());

            try
            {
            OpenDB();
            adpReportWriter.OpenReportMainByFilter(ref DbConn, false, ReportWriterProfileItem, "ReportSync");

            if (DbConn.dbDataSet.Tables["ReportSync"] != null && DbConn.dbDataSet.Tables["ReportSync"].Rows.Count > 0)
            {
                // Only type "F" reports have periods and cycles. Any other type, including an
                // empty one, takes the else branch and hides those panels.
                if (DbConn.dbDataSet.Tables["ReportSync"].Rows[0]["ReportType"] != null && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportSync"].Rows[0]["ReportType"].ToString()) && DbConn.dbDataSet.Tables["ReportSync"].Rows[0]["ReportType"].ToString().Trim() == "F")
                {
                    // Chooses the first item whose text equals the trimmed FPERIODFROM value. If
                    // nothing matches, the index stays 0, so the first item is selected.
                    int PeriodFromIndex = 0;
                    for (int i = 0; i < ddlSyncReportPeriodFrom.Items.Count; i++)
                    {
                        if (DbConn.dbDataSet.Tables["ReportSync"] != null && ddlSyncReportPeriodFrom.Items[i].Text == DbConn.dbDataSet.Tables["ReportSync"].Rows[0]["FPERIODFROM"].ToString().Trim())
                        {
                            PeriodFromIndex = i;
                            break;
                        }
                    }

                    // Same search for FPERIODTO; with no match it also falls back to the first
                    // item.
                    int PeriodToIndex = 0;
                    for (int i = 0; i < ddlSyncReportPeriodTo.Items.Count; i++)
                    {
                        if (DbConn.dbDataSet.Tables["ReportSync"] != null && ddlSyncReportPeriodTo.Items[i].Text == DbConn.dbDataSet.Tables["ReportSync"].Rows[0]["FPERIODTO"].ToString().Trim())
                        {
                            PeriodToIndex = i;
                            break;
                        }
                    }

                    ddlSyncReportPeriodFrom.SelectedIndex = PeriodFromIndex;
                    ddlSyncReportPeriodTo.SelectedIndex = PeriodToIndex;

                    char[] SplitCycle = { ',' };
                    // An empty FCYCLE value becomes string.Empty. Splitting that gives one empty
                    // element, which matches no code, so no box is checked.
                    string CycleValue = (DbConn.dbDataSet.Tables["ReportSync"] != null &&
                        !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportSync"].Rows[0]["FCYCLE"].ToString())) ?
                        DbConn.dbDataSet.Tables["ReportSync"].Rows[0]["FCYCLE"].ToString() : string.Empty;
                    string[] CycleList = CycleValue.Split(SplitCycle);
                    // Split always returns at least one element, so this check always passes.
                    if (CycleList.GetLength(0) > 0)
                    {
                        for (int j = 0; j < CycleList.GetLength(0); j++)
                        {
                            // Each code ticks one box: M, E, S, B go to boxes 1 to 4, and "1" to
                            // "5" go to boxes 5 to 9. For example, FCYCLE "M,2" splits into "M"
                            // and "2" and ticks chkSyncReportCycle1 and chkSyncReportCycle6. This
                            // branch only ever sets boxes to true; they are cleared in
                            // btnSyncReport_Click.
                            if (CycleList[j] == "M")
                                chkSyncReportCycle1.Checked = true;
                            if (CycleList[j] == "E")
                                chkSyncReportCycle2.Checked = true;
                            if (CycleList[j] == "S")
                                chkSyncReportCycle3.Checked = true;
                            if (CycleList[j] == "B")
                                chkSyncReportCycle4.Checked = true;
                            if (CycleList[j] == "1")
                                chkSyncReportCycle5.Checked = true;
                            if (CycleList[j] == "2")
                                chkSyncReportCycle6.Checked = true;
                            if (CycleList[j] == "3")
                                chkSyncReportCycle7.Checked = true;
                            if (CycleList[j] == "4")
                                chkSyncReportCycle8.Checked = true;
                            if (CycleList[j] == "5")
                                chkSyncReportCycle9.Checked = true;
                        }
                    }

                    // The existing value is overwritten when it is present; otherwise the property
                    // is added. The taller 400px area makes room for the period and cycle panels.
                    if (dvSyncReportVerticalScroll.Style["height"] != null) dvSyncReportVerticalScroll.Style["height"] = "400px";
                    else dvSyncReportVerticalScroll.Style.Add("height", "400px");

                    if (pnlSyncReportPeriods.Style["display"] != null) pnlSyncReportPeriods.Style["display"] = "block";
                    else pnlSyncReportPeriods.Style.Add("display", "block");

                    if (pnlSyncReportCycle.Style["display"] != null) pnlSyncReportCycle.Style["display"] = "block";
                    else pnlSyncReportCycle.Style.Add("display", "block");
                }
                else
                {
                    // Non-"F" reports hide both panels and shrink the scroll area to 145px.
                    if (pnlSyncReportPeriods.Style["display"] != null) pnlSyncReportPeriods.Style["display"] = "none";
                    else pnlSyncReportPeriods.Style.Add("display", "none");

                    if (pnlSyncReportCycle.Style["display"] != null) pnlSyncReportCycle.Style["display"] = "none";
                    else pnlSyncReportCycle.Style.Add("display", "none");

                    if (dvSyncReportVerticalScroll.Style["height"] != null) dvSyncReportVerticalScroll.Style["height"] = "145px";
                    else dvSyncReportVerticalScroll.Style.Add("height", "145px");
                }
            }

            // Shown again before the second query, so the popup is already flagged visible if that
            // query throws.
            ModalPopupExtenderSyncReport.Show();

            // Uses the same filter item as the first query, but loads into a separate table for
            // the description and sharing values.
            adpReportWriter.OpenReportMainByFilter(ref DbConn, false, ReportWriterProfileItem, "ReportMainSyncByID");
            // If the query returns no row, Rows[0] throws. This method has no catch, so the
            // exception propagates after CloseDB.
            DataRow reportRow = DbConn.dbDataSet.Tables["ReportMainSyncByID"].Rows[0];
            txtSyncReportDescr.Text = reportRow["REPORTDESCR"].ToString();
            // Index 0 of the sharing dropdown stands for a trimmed ISSHARED of "1"; every other
            // value, including DBNull text, selects index 1.
            if (reportRow["ISSHARED"] != null && reportRow["ISSHARED"].ToString().Trim() == "1")
            {
                ddlSyncReportIsShared.SelectedIndex = 0;
            }
            else
            {
                ddlSyncReportIsShared.SelectedIndex = 1;
            }
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Opens the sync dialog fresh: clears the period and cycle inputs, binds the report list,
        /// shows the first report's details, resets the chosen databases and binds the group and
        /// database lists.
        /// </summary>
        protected void btnSyncReport_Click(object sender, EventArgs e)
        {
            try
            {
                // An index of -1 clears any earlier selection before the report's own values are
                // applied below.
                this.ddlSyncReportPeriodFrom.SelectedIndex = -1;
                this.ddlSyncReportPeriodTo.SelectedIndex = -1;
                // All nine boxes are cleared here because the cycle loop further down only ever
                // sets boxes to true.
                this.chkSyncReportCycle1.Checked = false;
                this.chkSyncReportCycle2.Checked = false;
                this.chkSyncReportCycle3.Checked = false;
                this.chkSyncReportCycle4.Checked = false;
                this.chkSyncReportCycle5.Checked = false;
                this.chkSyncReportCycle6.Checked = false;
                this.chkSyncReportCycle7.Checked = false;
                this.chkSyncReportCycle8.Checked = false;
                this.chkSyncReportCycle9.Checked = false;


                ModalPopupExtenderSyncReport.Show();

                ReportWriterProfileItem ReportWriterProfileItem = new ReportWriterProfileItem();
                ReportWriterProfileItem.sCountryCode = sCountryCode;
                ReportWriterProfileItem.UserId = sUserId;
                // The type filter is passed as the literal text T','F. How it restricts the rows
                // is decided inside the adapter.
                ReportWriterProfileItem.ReportType = "T','F";
                OpenDB();
                adpReportWriter.OpenReportMainTable(ref DbConn, false, ReportWriterProfileItem, "ReportMainSync");

                ddlSyncReportName.DataSource = DbConn.dbDataSet.Tables["ReportMainSync"];
                ddlSyncReportName.DataTextField = "REPORTNAME";
                ddlSyncReportName.DataValueField = "REPORTID";
                ddlSyncReportName.DataBind();

                // With no reports bound, the method leaves here, and the finally block still
                // closes the connection.
                if (ddlSyncReportName.SelectedItem == null)
                    return;

                // A fresh filter item keyed by the selected report id; it is used below for the
                // profile lookup.
                ReportWriterProfileItem = new ReportWriterProfileItem();
                ReportWriterProfileItem.sCountryCode = sCountryCode;
                ReportWriterProfileItem.ReportId = int.Parse(ddlSyncReportName.SelectedItem.Value.ToString());

                // Rows[0] is the row behind the first dropdown item, which is the item selected
                // right after DataBind. Its period and cycle data therefore belong to the
                // displayed report.
                if (DbConn.dbDataSet.Tables["ReportMainSync"] != null && DbConn.dbDataSet.Tables["ReportMainSync"].Rows.Count > 0)
                {
                    if (DbConn.dbDataSet.Tables["ReportMainSync"] != null && DbConn.dbDataSet.Tables["ReportMainSync"].Rows[0]["ReportType"] != null && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportMainSync"].Rows[0]["ReportType"].ToString()) && DbConn.dbDataSet.Tables["ReportMainSync"].Rows[0]["ReportType"].ToString().Trim() == "F")
                    {
                        // Picks the first matching period text; with no match the index stays 0.
                        // The same applies to the "to" period below.
                        int PeriodFromIndex = 0;
                        for (int i = 0; i < ddlSyncReportPeriodFrom.Items.Count; i++)
                        {
                            if (DbConn.dbDataSet.Tables["ReportMainSync"] != null && ddlSyncReportPeriodFrom.Items[i].Text == DbConn.dbDataSet.Tables["ReportMainSync"].Rows[0]["FPERIODFROM"].ToString().Trim())
                            {
                                PeriodFromIndex = i;
                                break;
                            }
                        }

                        int PeriodToIndex = 0;
                        for (int i = 0; i < ddlSyncReportPeriodTo.Items.Count; i++)
                        {
                            if (DbConn.dbDataSet.Tables["ReportMainSync"] != null && ddlSyncReportPeriodTo.Items[i].Text == DbConn.dbDataSet.Tables["ReportMainSync"].Rows[0]["FPERIODTO"].ToString().Trim())
                            {
                                PeriodToIndex = i;
                                break;
                            }
                        }

                        ddlSyncReportPeriodFrom.SelectedIndex = PeriodFromIndex;
                        ddlSyncReportPeriodTo.SelectedIndex = PeriodToIndex;

                        char[] SplitCycle = { ',' };
                        string CycleValue = (DbConn.dbDataSet.Tables["ReportMainSync"] != null
                            && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportMainSync"].Rows[0]["FCYCLE"].ToString())) ?
                            DbConn.dbDataSet.Tables["ReportMainSync"].Rows[0]["FCYCLE"].ToString() : string.Empty;
                        string[] CycleList = CycleValue.Split(SplitCycle);
                        if (CycleList.GetLength(0) > 0)
                        {
                            for (int j = 0; j < CycleList.GetLength(0); j++)
                            {
                                // Same mapping as on selection change: M, E, S, B to boxes 1 to 4
                                // and "1" to "5" to boxes 5 to 9. An empty FCYCLE checks nothing.
                                if (CycleList[j] == "M")
                                    chkSyncReportCycle1.Checked = true;
                                if (CycleList[j] == "E")
                                    chkSyncReportCycle2.Checked = true;
                                if (CycleList[j] == "S")
                                    chkSyncReportCycle3.Checked = true;
                                if (CycleList[j] == "B")
                                    chkSyncReportCycle4.Checked = true;
                                if (CycleList[j] == "1")
                                    chkSyncReportCycle5.Checked = true;
                                if (CycleList[j] == "2")
                                    chkSyncReportCycle6.Checked = true;
                                if (CycleList[j] == "3")
                                    chkSyncReportCycle7.Checked = true;
                                if (CycleList[j] == "4")
                                    chkSyncReportCycle8.Checked = true;
                                if (CycleList[j] == "5")
                                    chkSyncReportCycle9.Checked = true;
                            }
                        }

                        // A 400px scroll area with both panels shown for "F" reports, and 145px
                        // with both hidden otherwise.
                        if (dvSyncReportVerticalScroll.Style["height"] != null) dvSyncReportVerticalScroll.Style["height"] = "400px";
                        else dvSyncReportVerticalScroll.Style.Add("height", "400px");

                        if (pnlSyncReportPeriods.Style["display"] != null) pnlSyncReportPeriods.Style["display"] = "block";
                        else pnlSyncReportPeriods.Style.Add("display", "block");

                        if (pnlSyncReportCycle.Style["display"] != null) pnlSyncReportCycle.Style["display"] = "block";
                        else pnlSyncReportCycle.Style.Add("display", "block");
                    }
                    else
                    {
                        if (pnlSyncReportPeriods.Style["display"] != null) pnlSyncReportPeriods.Style["display"] = "none";
                        else pnlSyncReportPeriods.Style.Add("display", "none");

                        if (pnlSyncReportCycle.Style["display"] != null) pnlSyncReportCycle.Style["display"] = "none";
                        else pnlSyncReportCycle.Style.Add("display", "none");

                        if (dvSyncReportVerticalScroll.Style["height"] != null) dvSyncReportVerticalScroll.Style["height"] = "145px";
                        else dvSyncReportVerticalScroll.Style.Add("height", "145px");
                    }
                }

                ReportWriterProfileItem itemSync = new ReportWriterProfileItem();
                itemSync.sCountryCode = sCountryCode;
                // The returned item replaces itemSync, so only the values loaded for the selected
                // report id are used.
                itemSync = adpReportWriter.GetReportMainProfileByFilter(ref DbConn, false, ReportWriterProfileItem);
                txtSyncReportDescr.Text = itemSync.ReportDescr;
                // An IsShared of 0 selects index 1 and any other value selects index 0. This
                // matches the string test in ddlSyncReportName_SelectedIndexChanged.
                if (itemSync.IsShared == 0)
                {
                    ddlSyncReportIsShared.SelectedIndex = 1;
                }
                else
                {
                    ddlSyncReportIsShared.SelectedIndex = 0;
                }

                // Clearing the list means no databases ticked in an earlier opening of the dialog
                // carry over into this one.
                Session["SelectedDbList"] = null;
                string adsUser = EPayrollSession.sUserId;
                BindDatabaseGroup();

                // With a selected group, the grid is bound and any session ticks are restored.
                // With none, the grid is emptied so no stale rows stay on screen.
                if (ddlDbGroup != null && !string.IsNullOrEmpty(ddlDbGroup.SelectedValue))
                {
                    BindDatabaseSelection(ddlDbGroup.SelectedValue);
                }
                else
                {
                    this.gvUserDbAssignment.DataSource = null;
                    this.gvUserDbAssignment.DataBind();
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false);
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Discards the databases ticked so far, so the next opening starts with an empty
        /// selection.
        /// </summary>
        protected void btnSyncReportClose_Click(object sender, EventArgs e)
        {
            Session["SelectedDbList"] = null;
            ModalPopupExtenderSyncReport.Hide();
        }

        /// <summary>
        /// Switches the database grid to another group without losing ticks made in the previous
        /// one.
        /// </summary>
        protected void ddlDbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                string adsUser = EPayrollSession.sUserId;
                // Must run before the rebind: the grid still holds the old group's rows, and the
                // rebind replaces them and their checkbox states.
                SaveDatabaseSelection();
                BindDatabaseSelection(ddlDbGroup.SelectedValue);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false);
            }
            finally
            {
                CloseDB();
            }
            // Called after the finally block, so the popup stays open even when an error was
            // reported.
            ModalPopupExtenderSyncReport.Show();
        }

        /// <summary>
        /// Binds a group's databases and ticks the rows the given user is assigned to. Rows are
        /// matched by the text of their lblDbName label. The user's list is kept in
        /// Session["UserDbList"], which is set to null when the grid or that list is empty.
        /// </summary>
        private void BindUserDatabaseAssignment(string userId, string dbGroupId)
        {
            BindDatabaseInGroup(dbGroupId);
            if (this.gvUserDbAssignment != null && this.gvUserDbAssignment.Rows.Count > 0)
            {
                UserDBAccessControlManager userDBAccessControlManager = new UserDBAccessControlManager();
                var databaseList = userDBAccessControlManager.GetDatabases(userId, dbGroupId, this.DbConn);
                if (databaseList != null && databaseList.Count > 0)
                {
                    foreach (GridViewRow gridRow in gvUserDbAssignment.Rows)
                    {
                        HtmlInputCheckBox gvUserDbAssignmentCheck = (HtmlInputCheckBox)gridRow.FindControl("chkIsDbAssigned");
                        Label gridRowLbl = (Label)gridRow.FindControl("lblDbName");
                        // Matching is by exact name. A grid row whose name is not in the user's
                        // list is unticked.
                        Database isExistInDatabaseGroup = databaseList.Find(d => d.Name == gridRowLbl.Text);

                        if (isExistInDatabaseGroup != null && !string.IsNullOrEmpty(isExistInDatabaseGroup.Name))
                        {
                            gvUserDbAssignmentCheck.Checked = true;
                        }
                        else
                        {
                            gvUserDbAssignmentCheck.Checked = false;
                        }
                    }
                    Session["UserDbList"] = databaseList;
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

        /// <summary>
        /// Binds the grid to the group's databases sorted by Name, or to an empty list when there
        /// are none. The list is also kept in Session["AllDbListByGroupId"], where it can be null
        /// or empty.
        /// </summary>
        private void BindDatabaseInGroup(string dbGroupId)
        {
            DatabaseGroupManager databaseGroupManager = new DatabaseGroupManager();
            var databaseList = databaseGroupManager.GetDatabases(dbGroupId, this.DbConn);
            if (databaseList != null && databaseList.Count > 0)
            {
                // Sorting happens only in the non-empty case, so the session value below is sorted
                // whenever it has items.
                databaseList = databaseList.OrderBy(o => o.Name).ToList();
                this.gvUserDbAssignment.DataSource = databaseList;
                this.gvUserDbAssignment.DataBind();
            }
            else
            {
                this.gvUserDbAssignment.DataSource = new List<Database>();
                this.gvUserDbAssignment.DataBind();
            }
            Session["AllDbListByGroupId"] = databaseList;
        }

        /// <summary>
        /// Fills the group dropdown with every database group, sorted by GroupName, or with an
        /// empty list when none are returned.
        /// </summary>
        private void BindDatabaseGroup()
        {
            DatabaseGroupHandler dbGpHandler = new DatabaseGroupHandler();
            var t = dbGpHandler.GetAll(this.DbConn);
            t = t.OrderBy(o => o.GroupName).ToList();
            if (t != null && t.Count > 0)
            {
                ddlDbGroup.DataSource = t;
                ddlDbGroup.DataBind();
            }
            else
            {
                ddlDbGroup.DataSource = new List<DatabaseGroup>();
                ddlDbGroup.DataBind();
            }
        }

        /// <summary>
        /// Binds a group's databases and re-ticks the rows named in Session["SelectedDbList"]. Rows
        /// of other groups in that list are ignored because they have no grid row.
        /// </summary>
        private void BindDatabaseSelection(string dbGroupId)
        {
            BindDatabaseInGroup(dbGroupId);
            if (this.gvUserDbAssignment != null && this.gvUserDbAssignment.Rows.Count > 0)
            {
                UserDBAccessControlManager userDBAccessControlManager = new UserDBAccessControlManager();
                var databaseList = new List<Database>();
                if (Session["SelectedDbList"] != null)
                    databaseList = (List<Database>)Session["SelectedDbList"];
                // With a null or empty selection, the rows keep the checkbox state the rebind gave
                // them.
                if (databaseList != null && databaseList.Count > 0)
                {
                    foreach (GridViewRow gridRow in gvUserDbAssignment.Rows)
                    {
                        HtmlInputCheckBox gvUserDbAssignmentCheck = (HtmlInputCheckBox)gridRow.FindControl("chkIsDbAssigned");
                        Label gridRowLbl = (Label)gridRow.FindControl("lblDbName");
                        Database isExistInDatabaseGroup = databaseList.Find(d => d.Name == gridRowLbl.Text);

                        if (isExistInDatabaseGroup != null && !string.IsNullOrEmpty(isExistInDatabaseGroup.Name))
                        {
                            gvUserDbAssignmentCheck.Checked = true;
                        }
                        else
                        {
                            gvUserDbAssignmentCheck.Checked = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Merges the grid's checkboxes into Session["SelectedDbList"]. A ticked row missing from
        /// the list is added, an unticked row present in the list is removed, and other rows leave
        /// it as is. Entries for databases of other groups are kept, which is how ticks build up
        /// across groups. For example, a list {A} with row A unticked and row B ticked becomes {B}.
        /// </summary>
        private void SaveDatabaseSelection()
        {
            List<Database> sltDbList = new List<Database>();
            if (Session["SelectedDbList"] != null)
                sltDbList = (List<Database>)Session["SelectedDbList"];
            foreach (GridViewRow gridRow in gvUserDbAssignment.Rows)
            {
                HtmlInputCheckBox gvUserDbAssignmentCheck = (HtmlInputCheckBox)gridRow.FindControl("chkIsDbAssigned");
                Label gridRowLbl = (Label)gridRow.FindControl("lblDbName");
                Database isExistInDatabaseGroup = sltDbList.Find(d => d.Name == gridRowLbl.Text);
                if (!gvUserDbAssignmentCheck.Checked && isExistInDatabaseGroup != null)
                {
                    sltDbList.Remove(isExistInDatabaseGroup);
                }
                else if (gvUserDbAssignmentCheck.Checked && isExistInDatabaseGroup == null)
                {
                    // The new entry is built from the label text alone, passed twice to the
                    // constructor.
                    sltDbList.Add(new Database(gridRowLbl.Text, gridRowLbl.Text));
                }
                // Written on every row; when the grid has no rows, the session entry keeps its
                // previous value, which may be null.
                Session["SelectedDbList"] = sltDbList;
            }
        }

        /// <summary>
        /// Opens the Save As dialog for the report shown on the page. It stores the loaded report
        /// in Session["SaveAsReportWriterItem"] for btnSaveAsNew_Click and fills the dialog,
        /// showing period and cycle inputs only for type "F".
        /// </summary>
        protected void btnSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                // With no report id on the page, the stored item is cleared, so a later Save As
                // New finds nothing and just closes the dialog.
                if (string.IsNullOrEmpty(lblRptID.Text))
                {
                    Session["SaveAsReportWriterItem"] = null;
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "There is no report selected.", false);
                    return;
                }
                
                this.ModalPopupExtenderSaveAs.Show();
                OpenDB();

                // Throws a FormatException before any lookup if lblRptID holds text that is not an
                // integer.
                ReportWriterProfileItem ReportWriterItem = adpReportWriter.GetReportMainInfo(int.Parse(lblRptID.Text), ref DbConn);
                // Returns without replacing the stored session item; the popup has already been
                // flagged to show.
                if (ReportWriterItem == null) return;

                Session["SaveAsReportWriterItem"] = ReportWriterItem;

                lblSaveAsReportId.Text = ReportWriterItem.ReportId.ToString().Trim();
                txtSelectedReportName.Text = ReportWriterItem.ReportName;
                txtSaveAsReportDescr.Text = ReportWriterItem.ReportDescr;
                // Setting SelectedValue needs the report's type and sharing values to exist as
                // dropdown values.
                ddlSaveAsRptType.SelectedValue = ReportWriterItem.ReportType;
                ddlSaveAsIsShared.SelectedValue = ReportWriterItem.IsShared.ToString();

                // The branch follows the page's lblRptType label rather than the ReportType of the
                // loaded item.
                if (lblRptType.Text == "F")
                {
                    // A null FPeriodFrom matches nothing, so the first item is selected; the same
                    // holds for FPeriodTo below.
                    int PeriodFromIndex = 0;
                    for (int i = 0; i < ddlSaveAsPeriodFrom.Items.Count; i++)
                    {
                        if (ReportWriterItem.FPeriodFrom != null && ddlSaveAsPeriodFrom.Items[i].Text == ReportWriterItem.FPeriodFrom.ToString().Trim())
                        {
                            PeriodFromIndex = i;
                            break;
                        }
                    }

                    int PeriodToIndex = 0;
                    for (int i = 0; i < ddlSaveAsPeriodTo.Items.Count; i++)
                    {
                        if (ReportWriterItem.FPeriodTo != null && ddlSaveAsPeriodTo.Items[i].Text == ReportWriterItem.FPeriodTo.ToString().Trim())
                        {
                            PeriodToIndex = i;
                            break;
                        }
                    }

                    ddlSaveAsPeriodFrom.SelectedIndex = PeriodFromIndex;
                    ddlSaveAsPeriodTo.SelectedIndex = PeriodToIndex;

                    // Cleared first so that only the loaded report's cycles end up ticked after
                    // SetChkCycle runs.
                    ResetChkCycles(chkSaveAsCycle1, chkSaveAsCycle2, chkSaveAsCycle3, chkSaveAsCycle4, chkSaveAsCycle5, chkSaveAsCycle6, chkSaveAsCycle7, chkSaveAsCycle8, chkSaveAsCycle9);
                    SetChkCycle(ReportWriterItem.FCycle, chkSaveAsCycle1, chkSaveAsCycle2, chkSaveAsCycle3, chkSaveAsCycle4, chkSaveAsCycle5, chkSaveAsCycle6, chkSaveAsCycle7, chkSaveAsCycle8, chkSaveAsCycle9);

                    // The 330px area leaves room for the period and cycle panels; non-"F" reports
                    // get 215px with both panels hidden.
                    if (dvSaveAsVerticalScroll.Style["height"] != null) dvSaveAsVerticalScroll.Style["height"] = "330px";
                    else dvSaveAsVerticalScroll.Style.Add("height", "330px");

                    if (pnlSaveAsPeriods.Style["display"] != null) pnlSaveAsPeriods.Style["display"] = "block";
                    else pnlSaveAsPeriods.Style.Add("display", "block");

                    if (pnlSaveAsCycle.Style["display"] != null) pnlSaveAsCycle.Style["display"] = "block";
                    else pnlSaveAsCycle.Style.Add("display", "block");
                }
                else
                {
                    // Clears the period choices and cycle boxes so no values from an earlier "F"
                    // report show up for this one.
                    ddlSaveAsPeriodFrom.SelectedValue = string.Empty;
                    ddlSaveAsPeriodTo.SelectedValue = string.Empty;

                    ResetChkCycles(chkSaveAsCycle1, chkSaveAsCycle2, chkSaveAsCycle3, chkSaveAsCycle4, chkSaveAsCycle5, chkSaveAsCycle6, chkSaveAsCycle7, chkSaveAsCycle8, chkSaveAsCycle9);

                    if (pnlSaveAsPeriods.Style["display"] != null) pnlSaveAsPeriods.Style["display"] = "none";
                    else pnlSaveAsPeriods.Style.Add("display", "none");

                    if (pnlSaveAsCycle.Style["display"] != null) pnlSaveAsCycle.Style["display"] = "none";
                    else pnlSaveAsCycle.Style.Add("display", "none");

                    if (dvSaveAsVerticalScroll.Style["height"] != null) dvSaveAsVerticalScroll.Style["height"] = "215px";
                    else dvSaveAsVerticalScroll.Style.Add("height", "215px");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                CloseDB();
            }
        }

        protected void btnSaveAsClose_Click(object sender, EventArgs e)
        {
            this.ModalPopupExtenderSaveAs.Hide();
        }

        /// <summary>
        /// Creates a copy of the stored report with a new id, the name, description and sharing
        /// from the dialog, and, for type "F", the dialog's periods and cycles; it then copies
        /// every detail row under the new id.
        /// </summary>
        protected void btnSaveAsNew_Click(object sender, EventArgs e)
        {
            // Save As New Template
            try
            {
                // Opened before the checks, so the early returns below still reach CloseDB in the
                // finally block.
                OpenDB();

                // Without a stored report, for instance after the session expired or the page had
                // no report id, the dialog is simply closed.
                if (Session["SaveAsReportWriterItem"] == null)
                {
                    ModalPopupExtenderSaveAs.Hide();
                    return;
                }

                if (string.IsNullOrEmpty(txtSaveAsReportName.Text) || string.IsNullOrEmpty(txtSaveAsReportDescr.Text))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "New Report Name and Description cannot be blank.", false);
                    ModalPopupExtenderSaveAs.Show();
                    return;
                }

                // Validation: Check for non-duplication template name
                ReportWriterProfileItem item = new ReportWriterProfileItem();
                item.UserId = sUserId;
                item.ReportName = txtSaveAsReportName.Text.ToString().Trim();
                item.ReportType = "T','F";
                // A false result means the name is already taken or the check failed. The
                // connection's ErrMsg is shown when it has text, otherwise the duplicate-name
                // message.
                if (!adpReportWriter.CheckReportMainTable(ref DbConn, false, item))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, (!string.IsNullOrEmpty(DbConn.ErrMsg)) ? DbConn.ErrMsg : "The report name already exists!", false);
                    ModalPopupExtenderSaveAs.Show();
                    return;
                }

                item = (ReportWriterProfileItem)Session["SaveAsReportWriterItem"];
                // The new id is taken before any insert; it is assigned to the item only after the
                // next line.
                int newReportId = adpReportWriter.GetReportMainIdByFilter(ref DbConn, false);
                // Must run while item.ReportId still holds the source report's id, so that the
                // detail rows loaded are those of the original.
                adpReportWriter.OpenReportDetailTable(ref DbConn, false, item, "ReportDetail");

                item.ReportId = newReportId;
                item.ReportName = txtSaveAsReportName.Text;
                item.ReportDescr = txtSaveAsReportDescr.Text;
                item.IsShared = int.Parse(ddlSaveAsIsShared.SelectedValue);
                item.UserId = sUserId;
                // For other types, the periods and cycles loaded from the source report are copied
                // unchanged.
                if (ddlSaveAsRptType.SelectedValue == "F")
                {
                    item.FPeriodFrom = ddlSaveAsPeriodFrom.SelectedValue;
                    item.FPeriodTo = ddlSaveAsPeriodTo.SelectedValue;
                    item.FCycle = GetChkCycle(chkSaveAsCycle1, chkSaveAsCycle2, chkSaveAsCycle3, chkSaveAsCycle4, chkSaveAsCycle5, chkSaveAsCycle6, chkSaveAsCycle7, chkSaveAsCycle8, chkSaveAsCycle9);
                }

                // A false result raises an exception only when the connection carries an error
                // message; otherwise execution goes on to the detail copy.
                if (!adpReportWriter.InsertReportMainTable(ref DbConn, false, item))
                {
                    if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                        throw new Exception("Failed to Insert Report Main. \r\n " + DbConn.ErrMsg);
                }

                // With no detail rows, only the main record is created.
                if (DbConn.dbDataSet.Tables["ReportDetail"] != null && DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count > 0)
                {
                    foreach (DataRow dr in DbConn.dbDataSet.Tables["ReportDetail"].Rows)
                    {
                        // Loads each source row into item under the new ReportId, and the
                        // following insert writes it. The same item object is reused for every
                        // row.
                        adpReportWriter.GetReportDetailInfo(item.ReportId, dr, ref item);
                        adpReportWriter.InsertReportDetailTable(ref DbConn, false, item, "REPORTDETAIL");
                    }
                }

                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Report Template has been saved successfully.", false);
                // Kept open after saving so the user sees the result and can save again under
                // another name.
                ModalPopupExtenderSaveAs.Show();
            }
            catch (Exception)
            {
                // Exceptions propagate unchanged after the finally block closes the connection.
                throw;
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Unchecks each box passed in. A null array returns at once, and an empty one does
        /// nothing.
        /// </summary>
        private void ResetChkCycles(params CheckBox[] chkCycles)
        {
            if (chkCycles == null)
                return;
            foreach (CheckBox chkCycle in chkCycles)
                chkCycle.Checked = false;
        }
    }
}
