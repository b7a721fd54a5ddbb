/*
 * Payroll processing page logic that blocks changes to a locked pay period, finds employees with
 * pay rows that fall outside their employment, and clears the ones the user ticks. CheckLockPeriod
 * enables or disables the process and clear buttons from the period's lock value.
 * CheckIncorrectPayroll fills the gvIncorrect grid, and the row-created and pre-render handlers
 * wire each row to a client-side checkbox script. The clear handler checks the lock again, writes
 * audit rows, then deletes every ticked employee inside one database transaction, taking employee,
 * period and cycle from the grid's data keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    /// <summary>
    /// Process Payroll Page
    /// </summary>
    public partial class process : EPayrollBasePage
    {
        #region Global variable definition

        public int ShowBankNotTally = 0;
        public string ShowBankNotTallyUrl = string.Empty;

        bool DO_SPEED_UP_CPF = false;
        bool IsSkipTransactionInProcess = false;

        #endregion

        /// <summary>
        /// Check the lock period is lock or not
        /// If the period value is 1, the process button will disabled and shows message "Pay Period Is Lock !"
        /// </summary>
        protected void CheckLockPeriod()
        {
            // Both scripts call client functions defined in the page, and only one of them is
            // registered per request, depending on the lock.
            string st = "<script language=JavaScript>\nDisableBtnColor();\n</script>";
            string st2 = "<script language=JavaScript>\nEnableBtnColor();\n</script>";

            // A lock value above zero counts as locked; zero or below leaves both buttons enabled.
            if (RunObj.GetLockPeriodValue(SessionManager.getEPayrollToken().SCompanyCode, SessionManager.getEPayrollToken().Country, PERIOD) > 0)
            {
                btnProcess.Disabled = true;
                btnClear.Enabled = false;
                // With company code ALL the warning shows on every request; for a single company
                // it shows only on first load, not on postbacks.
                if (SessionManager.getEPayrollToken().SCompanyCode.ToUpper().Trim() == "ALL")
                    MsgBox.MsgPrompt(Page, "Pay Period is locked!");
                else if (!Page.IsPostBack)
                    MsgBox.MsgPrompt(Page, "Pay Period is locked!");
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Enabled_Locking", st);
            }
            else
            {
                btnProcess.Disabled = false;
                btnClear.Enabled = true;
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Disabled_Locking", st2);

            }
        }

        protected void chkUseAdhocQuery_CheckedChanged(object sender, EventArgs e)
        {
        }

        protected void btnRemoveAll_Click(object sender, EventArgs e)
        {
        }

        protected void btnSelectAll_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Lists the employees whose pay rows lie after their last payment date (or who are paid
        /// in a period before their hire), within the ad-hoc and user queries, so they can be
        /// cleared before the run; the grid shows only when there are any.
        /// </summary>
        protected void CheckIncorrectPayroll()
        {
            DataTable dt = new DataTable();
            // The user's ad-hoc query and the saved user query are joined into one filter string,
            // which is passed twice to the lookup.
            string strQuery = EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            PayrollRunAdapter RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            // An empty or null batch group is sent as DEFAULT.
            if (RunObj.GetIncorrectPayrollEmployee(string.IsNullOrEmpty(BATCH_GROUP) ? "DEFAULT" : BATCH_GROUP, PERIOD, CYCLE, ref dt, strQuery, strQuery, false))
            {
                gvIncorrect.DataSource = dt;
                gvIncorrect.DataBind();
            }
            RunObj.CloseDB();
            // When the lookup returns false the grid is not rebound, so its visibility follows
            // whatever rows it already holds.
            divGrid.Visible = gvIncorrect.Rows.Count > 0;
        }

        protected void gvIncorrect_RowCreated(object sender, GridViewRowEventArgs e)
        {

            // Header, footer and pager rows get no handlers; only data rows become clickable.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chk = e.Row.FindControl("chkSelectMain") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                // The row and its checkbox both call the same client function with the row's
                // zero-based index.
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex.ToString() + ")");
                chk.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex.ToString() + ")");
            }
        }

        protected void gvIncorrect_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager csm = this.Page.ClientScript;
            // Builds the client array chkSelectMain from each row checkbox's client ID in row
            // order, the same order as the RowIndex values the row scripts pass.
            foreach (GridViewRow row in gvIncorrect.Rows)
            {
                CheckBox chkSelect = (CheckBox)row.FindControl("chkSelectMain");
                csm.RegisterArrayDeclaration("chkSelectMain", "'"
                + chkSelect.ClientID + "'");
            }
        }

        /// <summary>
        /// Clear the selected employee
        /// </summary>
        protected void btnClearByEmpNo_Click(object sender, EventArgs e)
        {

            PayrollRunAdapter obj = new PayrollRunAdapter();
            obj.OpenDB();
            // This check returns true when the period is locked for clearing; nothing is deleted
            // and the connection is closed.
            if (obj.GetLockPeriodForClearPayroll(sCountry, PERIOD))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period is locked!", false);
                obj.CloseDB();
            }
            else
            {


                try
                {
                    // Resets the stored process status before the clear starts.
                    Session["ProcessStatus"] = null;

                    // In this handler PAYROLL_MAIN supplies the connection and transaction used by
                    // the audit writer, and that connection is closed after the deletions or on a
                    // failed delete.
                    PAYROLL_MAIN objResult = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);

                    Dictionary<string, object> dicMessage = new Dictionary<string, object>();
                    objResult.BATCH_GROUP = BATCH_GROUP;
                    objResult.COUNTRY = sCountry;
                    objResult.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

                    // The first audit row records the clear itself and notes whether an ad-hoc
                    // query was in force.
                    _AUDIT insAudit = new _AUDIT(objResult.CONNECTIONS, objResult.TRANSACTIONS);
                    insAudit.AddNew();
                    insAudit.TABLENAME = "P_HTRX";
                    insAudit.FIELDNAME = "CLEAR NORMAL RUN";
                    insAudit.OLD_VALUE = insAudit.OLD_VALUE;
                    insAudit.NEW_VALUE = insAudit.NEW_VALUE;
                    insAudit.USERID = SessionManager.getEPayrollToken().SUserId;
                    insAudit.TRANSTAMP = DateTime.Now;
                    insAudit.EMP_NO = SessionManager.getEPayrollToken().Empno;
                    insAudit.OP = "PROCESS";

                    // A trimmed cycle of M labels the entry as a mid-month clear; any other value
                    // is labelled end-month.
                    if (CYCLE.Trim() == "M")
                        insAudit.OP_DESC = "CLEAR MID MONTH (INCORRECT PAYROLL)";
                    else
                        insAudit.OP_DESC = "CLEAR END MONTH (INCORRECT PAYROLL)";


                    insAudit.OTHER_DESC = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                    insAudit.PERIOD = PERIOD;
                    insAudit.CYCLE = CYCLE;
                    insAudit.Save();

                    //Log Query
                    if (!string.IsNullOrEmpty(XQUERY) && !string.IsNullOrEmpty(UQUERY))
                    {
                        // A second audit row is written only when both queries are set; its old
                        // and new values hold the markers UQUERY and XQUERY, a query of only
                        // spaces leaves its marker empty, and the other description holds the two
                        // queries joined.
                        insAudit.AddNew();
                        insAudit.TABLENAME = "P_HTRX";
                        insAudit.FIELDNAME = "CLEAR QUERY.";
                        insAudit.OLD_VALUE = !string.IsNullOrEmpty(UQUERY) && UQUERY.Trim() != "" ? "UQUERY" : "";
                        insAudit.NEW_VALUE = !string.IsNullOrEmpty(XQUERY) && XQUERY.Trim() != "" ? "XQUERY" : "";

                        insAudit.USERID = SessionManager.getEPayrollToken().SUserId;
                        insAudit.TRANSTAMP = DateTime.Now;
                        insAudit.EMP_NO = SessionManager.getEPayrollToken().Empno;
                        insAudit.OP = "PROCESS";
                        if (CYCLE.Trim() == "M")
                            insAudit.OP_DESC = "CLEAR SETTINGS M  (INCORRECT PAYROLL)";
                        else
                            insAudit.OP_DESC = "CLEAR SETTINGS E  (INCORRECT PAYROLL)";

                        insAudit.OTHER_DESC = XQUERY + UQUERY;
                        insAudit.PERIOD = PERIOD;
                        insAudit.CYCLE = CYCLE;
                        insAudit.Save();
                    }
                    insAudit = null;


                    try
                    {
                        // The deletions run on a fresh adapter connection, separate from the audit
                        // connection.
                        obj.CloseDB();
                        obj = new PayrollRunAdapter();
                        obj.OpenDB();
                        // The transaction is kept on obj.DB, and the rollback and commit below act
                        // on it.
                        obj.DB.dbTrans = obj.DB.dbConn.BeginTransaction();

                        string strEmpNo = string.Empty;
                        // Unticked rows are skipped, so with nothing ticked the transaction
                        // commits without deleting anything.
                        for (int i = 0; i < gvIncorrect.Rows.Count; i++)
                        {
                            CheckBox chkSelect = (CheckBox)gvIncorrect.Rows[i].FindControl("chkSelectMain");
                            if (chkSelect.Checked)
                            {
                                // Employee, period and cycle come from each row's data keys, so
                                // each row is cleared for its own period and cycle rather than the
                                // page's.
                                string EmpNo = ((IDictionary)gvIncorrect.DataKeys[i].Values)["EMP_NO"].ToString().Trim();
                                string Period = ((IDictionary)gvIncorrect.DataKeys[i].Values)["PERIOD"].ToString().Trim();
                                string Cycle = ((IDictionary)gvIncorrect.DataKeys[i].Values)["CYCLE"].ToString().Trim();

                                // A failed delete rolls back and closes the connection, and the
                                // clear stops there.
                                if (!obj.DeleteIncorrectPayrollEmployee(EmpNo, Period, Cycle, BATCH_GROUP, true))
                                {
                                    MsgBoxPayroll(Page, MessageIcon.Error, DB.ErrMsg, false);
                                    obj.DB.TransRollback();
                                    obj.CloseDB();
                                    objResult.CONNECTIONS.Close();
                                    return;
                                }


                            }

                        }
                        // All ticked employees are committed together; a failure on any row undoes
                        // the deletes already made for earlier rows in this click.
                        obj.DB.dbTrans.Commit();
                    }
                    catch { obj.DB.dbTrans.Rollback(); obj.CloseDB(); throw; }



                    // After a clear the three run options are disabled and the first one is
                    // selected.
                    rblist1.Items[0].Enabled = false;
                    rblist1.Items[1].Enabled = false;
                    rblist1.Items[2].Enabled = false;
                    rblist1.SelectedIndex = 0;


                    // The stored performance data and its grid are emptied.
                    Session["PERFORMANCE"] = null;
                    gvPerformance.DataSource = null;
                    gvPerformance.DataBind();


                    objResult.CONNECTIONS.Close();
                    objResult = null;

                    lblProcessStatus.Text = "Cleared successfully!";
                    obj.CloseDB();

                }
                catch (Exception ex)
                {
                    // Errors rethrown from the delete block, after its rollback, end up here and
                    // are shown as a message.
                    MsgBox.ErrPrompt(Page, ex.Message);
                }

            }
        }

        /// <summary>
        /// Check null value or convert the format of Date Time
        /// </summary>
        /// <param name="value">Date Field</param>
        /// <returns>Formatted String</returns>
        public string GetDateFormat(object value)
        {
            // DBNull, null and DateTime.MinValue give an empty string. The 1900 test compares the
            // short-date text, so 1 January 1900 is blanked only where the culture writes it as
            // 01/01/1900, as in dd/MM/yyyy or MM/dd/yyyy.
            if (value != DBNull.Value && value != null && Convert.ToDateTime(value) != DateTime.MinValue && Convert.ToDateTime(value).ToShortDateString() != "01/01/1900")
            {
                return Convert.ToDateTime(value).ToShortDateString();
            }
            else return "";
        }

        /// <summary>
        /// Check the values of Drop Down List set to all in case of filter company
        /// </summary>
        /// <returns>If true, Select Company will need to set, vice versa</returns>
        private bool ValidateCompanySelect()
        {
            string isFilterCompany;
            Core.BaseAdapter obj = new Core.BaseAdapter();
            isFilterCompany = obj.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll");
            // Company filtering applies only when the setup parameter IS_FILTER_COMPANY is exactly
            // "1"; any other value passes.
            if (isFilterCompany == "1")
            {
                // This passes only when a session token exists with a company code that is not
                // blank and not ALL; for example " all " trims and upper-cases to ALL and fails.
                if ((Session["EPayrollToken"] != null) && (SessionManager.getEPayrollToken().SCompanyCode != null) && (SessionManager.getEPayrollToken().SCompanyCode.Trim() != "") && (SessionManager.getEPayrollToken().SCompanyCode.Trim().ToUpper() != "ALL"))
                {
                    return true;
                }
                else
                    return false;
            }
            return true;
        }
    }
}
