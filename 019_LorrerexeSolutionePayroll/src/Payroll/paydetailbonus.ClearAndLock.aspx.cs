/*
 * Clears one employee's pay record for the selected period and cycle, then reloads the page so the
 * grid, navigation buttons and lock state match the remaining data. Confirming the delete popup
 * starts the flow. An audit row is written on the payroll object's connection, and the clear runs
 * on a separate adapter transaction. Only if the clear succeeds does the page reload the
 * hidden-wage list, grid, employee list, period list and display. The session keys tblEmployee and
 * currentIDX link the reload to the navigation-button logic. CheckLockPeriod reuses the connection
 * opened by NewConnection, so it must run before EndConnection closes it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution.Controls;
using Lorrerex.DbUtil;
using EO.Web;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Does nothing when EMPCODE is empty. A failure in the clear is caught by the inner
        /// handler, which shows an error and returns. Any other exception, from the audit or the
        /// reload, is rethrown as a plain Exception carrying only the original message.
        /// </summary>
        protected void ClearExpiredEmployee()
        {
            // Stays 0 and is stored in Session["currentIDX"], so after a clear the navigation
            // buttons treat the position as the first row.
            int iCurrentIDX = 0;

            if (!string.IsNullOrEmpty(EMPCODE))
            {
                try
                {
                    #region --- Pay Employee ---

                    // Doubling single quotes keeps the code inside the quoted literal; for
                    // example, O'NEIL becomes 'O''NEIL'. The fragment is appended after the page's
                    // XQUERY, UQUERY and BQUERY filters.
                    string sQuery = " AND EMPLOYEE.EMP_NO = '" + EMPCODE.Replace("'", "''") + "' ";

                    // Built from the period, the cycle and the page's database settings. Its
                    // CONNECTIONS and TRANSACTIONS carry the audit row, and its connection is
                    // closed on both the failure path and the success path of the clear.
                    PAYROLL_MAIN ePayroll = new PAYROLL_MAIN(PERIOD, CYCLE, this._sDBName, this._sUser, this._sUserId, this._sServer);

                    ePayroll.BATCH_GROUP = BATCH_GROUP;
                    ePayroll.COUNTRY = _sCountry;
                    ePayroll.ISENCRYPT = EPayrollSession.IsEncrypt;
                    ePayroll.IS_PROCESS = false;
                    ePayroll.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                    ePayroll.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
                    ePayroll.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                    #region --- start pay record audit ---
                    // The audit row is saved on the payroll object's transaction, not the adapter
                    // transaction used for the clear, so the rollback in the inner catch does not
                    // apply to it.
                    _AUDIT SysAudit = new _AUDIT(ePayroll.CONNECTIONS, ePayroll.TRANSACTIONS);
                    SysAudit.AddNew();
                    SysAudit.TABLENAME = "P_HTRX";
                    SysAudit.FIELDNAME = "CLEAR EMPLOYEE";
                    SysAudit.OLD_VALUE = SysAudit.OLD_VALUE;
                    SysAudit.NEW_VALUE = SysAudit.NEW_VALUE;
                    SysAudit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    SysAudit.TRANSTAMP = DateTime.Now;
                    SysAudit.EMP_NO = EMPCODE;

                    SysAudit.OP = "PAY RECORD";
                    // CYCLE is trimmed before the compare, so "M " still counts as mid. Any other
                    // value, for example "B", is recorded as END.
                    if (CYCLE.ToString().Trim() == "M")
                        SysAudit.OP_DESC = "CLEAR EMPLOYEE MID";
                    else
                        SysAudit.OP_DESC = "CLEAR EMPLOYEE END";
                    SysAudit.OTHER_DESC = "CLEAR EMPLOYEE PAY RECORD";
                    SysAudit.PERIOD = PERIOD;
                    SysAudit.CYCLE = CYCLE;
                    SysAudit.Save();
                    SysAudit = null;
                    #endregion --- end pay record audit ---

                    #region --- Delete Pay Record Adapter ---

                    // The clear runs on its own adapter connection and transaction. A failure
                    // rolls back only that transaction, shows an error and skips the reload below.
                    try
                    {
                        RunObj = new PayrollRunAdapter();
                        RunObj.OpenDB();
                        RunObj.DB.dbTrans = RunObj.DB.dbConn.BeginTransaction();
                        // The clear receives the combined filter string; with all three page
                        // filters empty, it gets only the single-employee condition.
                        RunObj.ExecuteClearPeriodCyle(PERIOD, CYCLE, _sCountry, BATCH_GROUP, XQUERY + UQUERY + BQUERY + sQuery, RunObj.DB.dbTrans);
                        // The commit comes before CloseDB, and the success message appears only
                        // after both complete.
                        RunObj.DB.dbTrans.Commit();
                        RunObj.CloseDB();

                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EMPCODE + " cleared successfully! ", false);
                    }
                    catch
                    {
                        RunObj.DB.dbTrans.Rollback();
                        RunObj.CloseDB();
                        ePayroll.CONNECTIONS.Close();
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "An error occured! Please try again.", false);
                        return;
                    }

                    // This line is reached only after a successful clear; the failure path closes
                    // the connection itself before returning.
                    ePayroll.CONNECTIONS.Close();
                    ePayroll = null;
                    #endregion
                    #endregion
                    #region --- Bank ---
                    RunObj = new PayrollRunAdapter();
                    RunObj.OpenDB();

                    // Fills _dtHideWageEmployees by reference using WQUERY. If it returns false,
                    // an error shows, the session keeps its previous table and the reload still
                    // continues.
                    if (!RunObj.GetHideWageEmployees(WQUERY, ref _dtHideWageEmployees))
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "An error occured! Please try again.", false);
                    else
                        Session["dtHideWageEmployees"] = _dtHideWageEmployees;

                    RunObj.CloseDB();

                    // Opens a fresh connection without a transaction and stores it in CONNECTIONS.
                    // CheckLockPeriod below points its adapter at it, and EndConnection closes it
                    // at the end.
                    NewConnection(false);
                    InitializeGrid();

                    FillEmployees();

                    // EMPNAME is set from the name box before FillEmployees results are refreshed
                    // and set again after the refresh, where an empty box falls back to a lookup
                    // by EMPCODE.
                    if (this.txtName.Value != null && !String.IsNullOrEmpty(this.txtName.Value))
                        EMPNAME = this.txtName.Value.Trim();
                    else
                        EMPNAME = "";

                    Library lib = new Library();
                    // The year comes from the first four characters of PERIOD. A PERIOD shorter
                    // than four characters, or one whose first four characters are not digits,
                    // throws here and reaches the outer catch.
                    ddlPeriod1.DataSource = lib.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
                    ddlPeriod1.DataBind();
                    // Set after DataBind so the rebuilt list shows the current period again.
                    ddlPeriod1.Text = PERIOD;
                    lib = null;

                    Session["bRowEditing"] = false;

                    Refresh();
                    RefreshDisplay();

                    if (this.txtName.Value != null && !String.IsNullOrEmpty(this.txtName.Value))
                        EMPNAME = this.txtName.Value.Trim();
                    else
                        EMPNAME = GetEmployeeName(EMPCODE);

                    // Recomputed for EMPCODE because the clear may have changed what the employee
                    // has on record.
                    SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

                    // Reads the list text, which was set to PERIOD above, so the two match.
                    Session["PERIOD"] = this.ddlPeriod1.Text;
                    Session["EMPCODE"] = EMPCODE;
                    Session["currentIDX"] = iCurrentIDX;
                    Session["empIDSelected"] = EMPCODE;

                    // Runs after Session["currentIDX"] is set to 0, so it chooses between the
                    // single-row case and the first-record case.
                    CheckNavButtons();
                    // Passing true makes the lock warning appear on this postback as well.
                    CheckLockPeriod(true);
                    EndConnection();
                    #endregion
                }
                catch (Exception ex)
                {
                    // Only the message is kept; the original exception type and stack trace are
                    // lost.
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Hides the confirmation popup before the clear; ClearExpiredEmployee shows its own
        /// success or error message.
        /// </summary>
        protected void btnDeleteEmployeeOK_Click(object sender, EventArgs e)
        {
            mpePopupDeleteEmployeeTrx.Hide();
            ClearExpiredEmployee();
        }

        /// <summary>
        /// Creates an adapter only if RunObj is null, then points it at the page's CONNECTIONS and
        /// TRANSACTIONS, so NewConnection must have run first. The period counts as locked if
        /// either the company and country check or the cycle and employee check returns true. When
        /// locked, the edit buttons are hidden and saving remarks is disabled. The warning always
        /// appears on first load, but on a postback only when bFlag is true. When the period is not
        /// locked and EMPCODE is empty, button visibility is left as it was.
        /// </summary>
        protected void CheckLockPeriod(bool bFlag)
        {
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;

            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            if (RunObj.GetLockPeriodValue(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode, ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country, PERIOD, EMPCODE) ||
                RunObj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, EMPCODE))
            {
                btnCancel.Visible = false;
                btnRecalculate.Visible = false;
                btnOK.Visible = false;
                btnBank1.Visible = false;
                btnProrate.Visible = false;
                btnTrialConvert.Visible = false;
                btnSaveRemark.Enabled = false;
                if (!Page.IsPostBack)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Pay Period is locked!", false);
                    return;
                }
                else if (bFlag)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Pay Period is locked!", false);
                    return;
                }
            }
            else if (!string.IsNullOrEmpty(EMPCODE))
            {
                btnCancel.Visible = true;
                btnRecalculate.Visible = true;
                btnOK.Visible = true;
                btnBank1.Visible = true;
                btnProrate.Visible = true;
                btnTrialConvert.Visible = true;
                btnSaveRemark.Enabled = true;
            }
        }

        /// <summary>
        /// Reads currentIDX from the session (-1 if absent) and the employee table. No rows
        /// disables navigation and all actions. One row at index 0 disables navigation only. Other
        /// cases depend on the index: with 5 rows, index 4 takes the last-record branch, 0 takes
        /// the first-record branch, and 2 enables every arrow. An index of -1 with several rows
        /// also reaches the final branch.
        /// </summary>
        protected void CheckNavButtons()
        {
            var sCurrentIDX = Session["currentIDX"] != null ? (int)Session["currentIDX"] : -1;
            var tblEmployee = (DataTable)Session["tblEmployee"];

            btnBank1.Enabled = true;
            btnProrate.Enabled = true;
            btnOK.Enabled = true;
            btnCancel.Enabled = true;
            btnRecalculate.Enabled = true;

            // Trial convert is enabled only when the trimmed CYCLE is "B" and TRIALMODE is 'T'.
            // Each non-empty branch repeats this test, while the empty-table branch turns it off.
            if (this.CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                btnTrialConvert.Enabled = true;
            else
                btnTrialConvert.Enabled = false;

            if ((tblEmployee == null) || (tblEmployee.Rows.Count < 1))
            {
                btnNext.Enabled = false;
                btnPrevious.Enabled = false;

                // Each arrow switches between a plain CSS class and its Bw-suffixed variant. In
                // this branch, MoveFirst and MoveLast get the Bw class, but their Enabled value is
                // left as it was.
                btnNext.CssClass = "moveNextBw";
                btnPrevious.CssClass = "movePreviousBw";
                btnMoveFirst.CssClass = "moveFirstBw";
                btnMoveLast.CssClass = "moveLastBw";

                btnBank1.Enabled = false;
                btnProrate.Enabled = false;
                btnOK.Enabled = false;
                btnCancel.Enabled = false;
                btnRecalculate.Enabled = false;
                btnTrialConvert.Enabled = false;
            }
            else
                if ((sCurrentIDX == 0) && (tblEmployee.Rows.Count == 1))
                {
                    btnNext.Enabled = false;
                    btnPrevious.Enabled = false;
                    btnMoveFirst.Enabled = false;
                    btnMoveLast.Enabled = false;

                    btnNext.CssClass = "moveNextBw";
                    btnPrevious.CssClass = "movePreviousBw";
                    btnMoveFirst.CssClass = "moveFirstBw";
                    btnMoveLast.CssClass = "moveLastBw";

                    btnBank1.Enabled = true;
                    btnProrate.Enabled = true;
                    btnOK.Enabled = true;
                    btnCancel.Enabled = true;
                    btnRecalculate.Enabled = true;

                    if (this.CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                        btnTrialConvert.Enabled = true;
                    else
                        btnTrialConvert.Enabled = false;
                }
                else
                    if (sCurrentIDX == (tblEmployee.Rows.Count - 1)) //last record
                    {
                        btnNext.Enabled = false;
                        btnNext.CssClass = "moveNextBw";
                        btnMoveLast.CssClass = "moveLastBw";

                        btnPrevious.CssClass = "movePrevious";
                        btnMoveFirst.CssClass = "moveFirst";

                        btnPrevious.Enabled = true;
                        btnMoveFirst.Enabled = true;

                        btnMoveLast.Enabled = false;
                        btnNewAllow.Enabled = true;
                        btnProrate.Enabled = true;
                        btnBank1.Enabled = true;
                        btnOK.Enabled = true;
                        btnCancel.Enabled = true;
                        btnRecalculate.Enabled = true;

                        if (this.CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                            btnTrialConvert.Enabled = true;
                        else
                            btnTrialConvert.Enabled = false;
                    }
                    else
                        if (sCurrentIDX == 0) //first record
                        {
                            btnNext.Enabled = true;
                            btnPrevious.Enabled = false;
                            btnMoveFirst.Enabled = false;

                            btnNext.CssClass = "moveNext";
                            btnMoveLast.CssClass = "moveLast";
                            btnPrevious.CssClass = "movePreviousBw";
                            btnMoveFirst.CssClass = "moveFirstBw";

                            btnMoveLast.Enabled = true;
                            btnNewAllow.Enabled = true;
                            btnProrate.Enabled = true;
                            btnBank1.Enabled = true;
                            btnOK.Enabled = true;
                            btnCancel.Enabled = true;
                            btnRecalculate.Enabled = true;

                            if (this.CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                                btnTrialConvert.Enabled = true;
                            else
                                btnTrialConvert.Enabled = false;
                        }
                        else
                        {
                            btnNext.CssClass = "moveNext";
                            btnPrevious.CssClass = "movePrevious";
                            btnMoveFirst.CssClass = "moveFirst";
                            btnMoveLast.CssClass = "moveLast";

                            btnNext.Enabled = true;
                            btnPrevious.Enabled = true;
                            btnMoveFirst.Enabled = true;
                            btnMoveLast.Enabled = true;
                            btnProrate.Enabled = true;
                            btnNewAllow.Enabled = true;
                            btnBank1.Enabled = true;
                            btnOK.Enabled = true;
                            btnCancel.Enabled = true;
                            btnRecalculate.Enabled = true;

                            if (this.CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                                btnTrialConvert.Enabled = true;
                            else
                                btnTrialConvert.Enabled = false;
                        }

            // Popup Message only available for one customised company
            if (EPayrollSession.Customize_Company != "LORVEBEX")
                btnPopupMessage.Visible = false;

            // Copies the OK button's final enabled state from the branches above.
            btnPopupMessage.Enabled = btnOK.Enabled;
        }

        /// <summary>
        /// Replaces DB and CONNECTIONS on every call. TRANSACTIONS is reset to null unless
        /// bWithTrans is true, so an earlier transaction is dropped from the field without being
        /// committed here.
        /// </summary>
        protected void NewConnection(bool bWithTrans)
        {
            DB = new myDBConnect();
            DB.SDATABASE = _sDBName;
            DB.SUSER = _sUser;
            DB.SUSERID = _sUserId;
            DB.SSERVER = _sServer;
            DB.OpenDB();
            CONNECTIONS = DB.ActiveConnection;

            TRANSACTIONS = null;
            if (bWithTrans) { TRANSACTIONS = CONNECTIONS.BeginTransaction(); }
        }

        /// <summary>
        /// Closes only the connection held by DB; the TRANSACTIONS field keeps whatever
        /// NewConnection last set.
        /// </summary>
        protected void EndConnection()
        {
            DB.CloseDB();
        }         
    }
}
