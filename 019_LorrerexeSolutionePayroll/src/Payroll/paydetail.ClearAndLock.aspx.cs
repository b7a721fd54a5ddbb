/*
 * Clears one employee's pay record for the current period and cycle, then rebuilds the page around
 * the result. ClearExpiredEmployee first saves an audit row through a PAYROLL_MAIN connection. It
 * then runs the clear in its own transaction on a PayrollRunAdapter, and on success reloads the
 * hidden-wage list, grid, period list and Session values. CheckLockPeriod and CheckNavButtons only
 * set button visibility, enabled state and styles. CheckLockPeriod runs on the page-level
 * CONNECTIONS and TRANSACTIONS, so NewConnection must come before it and EndConnection after, as
 * ClearExpiredEmployee does.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {

        /// <summary>
        /// Does nothing when EMPCODE is null or empty; no audit is written and no message is shown
        /// in that case.
        /// </summary>
        protected void ClearExpiredEmployee()
        {
            // Stays 0 and is stored as Session["currentIDX"] further down, so after a clear,
            // navigation treats the first row as current.
            int iCurIdx = 0;
            if (!string.IsNullOrEmpty(EMPCODE))
            {
                try
                {
                    // Filter clause for the clear, appended after XQUERY, UQUERY and BQUERY;
                    // single quotes are doubled, so a code O'NEIL becomes 'O''NEIL' inside the SQL
                    // literal.
                    string QUERY = " AND EMPLOYEE.EMP_NO = '" + EMPCODE.Replace("'", "''") + "' ";

                    // core is used for its connection and transaction to save the audit row, which
                    // happens before the clear and apart from the adapter's transaction opened
                    // below.
                    var core = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
                    var paramsPass = new System.Collections.Generic.Dictionary<string, object>();

                    core.ISENCRYPT = EPayrollSession.IsEncrypt;
                    core.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                    core.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
                    core.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    core.BATCH_GROUP = this.BATCH_GROUP;
                    core.COUNTRY = _sCountry;
                    core.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                    core.IS_PROCESS = false;
                    core.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

                    _AUDIT AUDITOBJ = new _AUDIT(core.CONNECTIONS, core.TRANSACTIONS);
                    AUDITOBJ.AddNew();
                    AUDITOBJ.TABLENAME = "P_HTRX";
                    AUDITOBJ.FIELDNAME = "CLEAR EMPLOYEE";
                    AUDITOBJ.OLD_VALUE = AUDITOBJ.OLD_VALUE;
                    AUDITOBJ.NEW_VALUE = AUDITOBJ.NEW_VALUE;
                    // If the session has no EPayrollToken, the cast yields null and reading
                    // SUserId throws, which the outer catch rethrows.
                    AUDITOBJ.USERID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                    AUDITOBJ.TRANSTAMP = System.DateTime.Now;
                    AUDITOBJ.EMP_NO = EMPCODE;
                    AUDITOBJ.OP = "PAY RECORD";
                    // Only cycle "M" is recorded as MID; every other cycle value, for example "B",
                    // is recorded as END.
                    if (CYCLE.Trim() == "M")
                    {
                        AUDITOBJ.OP_DESC = "CLEAR EMPLOYEE MID";
                    }
                    else
                    {
                        AUDITOBJ.OP_DESC = "CLEAR EMPLOYEE END";
                    }
                    AUDITOBJ.OTHER_DESC = "CLEAR EMPLOYEE PAY RECORD";
                    AUDITOBJ.PERIOD = PERIOD;
                    AUDITOBJ.CYCLE = CYCLE;
                    AUDITOBJ.Save();
                    AUDITOBJ = null;

                    try
                    {
                        RunObj = new PayrollRunAdapter();
                        RunObj.OpenDB();
                        ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbTrans = ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbConn.BeginTransaction();
                        // The clear runs on the adapter's own connection inside a transaction
                        // begun just above, so a failure part way leaves nothing applied once the
                        // catch rolls back.
                        RunObj.ExecuteClearPeriodCyle(PERIOD, CYCLE, _sCountry, BATCH_GROUP, XQUERY + UQUERY + BQUERY + QUERY, ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbTrans);
                        ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbTrans.Commit();
                        RunObj.CloseDB();
                        MsgBoxPayroll(this.Page, MessageIcon.Success, EMPCODE + " cleared successfully! ");
                    }
                    catch (Exception)
                    {
                        // Any failure in the clear rolls it back, shows an error and skips the
                        // reload below.
                        ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbTrans.Rollback();
                        RunObj.CloseDB();
                        core.CONNECTIONS.Close();
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "An error occured! Please try again.");
                        return;
                    }

                    // The PAYROLL_MAIN connection is closed here once the clear has succeeded.
                    core.CONNECTIONS.Close();
                    core = null;

                    // A fresh adapter is opened to reload the hidden-wage employees; a failed load
                    // only shows an error and the reload continues.
                    RunObj = new PayrollRunAdapter();
                    RunObj.OpenDB();
                    if (!RunObj.GetHideWageEmployees(WQUERY, ref _dtHideWageEmployees))
                    {

                        MsgBoxPayroll(this.Page, MessageIcon.Error, "An error occured! Please try again.");
                    }
                    else
                    {
                        // The session cache is replaced only when the load succeeds, so after a
                        // failure it keeps its earlier value.
                        Session["dtHideWageEmployees"] = _dtHideWageEmployees;
                    }
                    RunObj.CloseDB();

                    // Opens the page-level connection without a transaction; CheckLockPeriod below
                    // runs on it, and EndConnection closes it at the end.
                    NewConnection(false);

                    InitializeGrid();
                    FillEmployees();

                    // Sets EMPNAME from the name box before the grid and display are refreshed;
                    // otherwise it is cleared.
                    if (txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
                    {
                        EMPNAME = txtName.Value.Trim();
                    }
                    else
                    {
                        EMPNAME = "";
                    }

                    Lorrerex.PayrollCore.Lib.Library pLib = new Lorrerex.PayrollCore.Lib.Library();

                    // The first four characters of PERIOD are parsed as a year, so a PERIOD
                    // starting with 2024 lists that year's periods; a PERIOD shorter than four
                    // characters throws here.
                    ddlPeriod1.DataSource = pLib.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
                    ddlPeriod1.DataBind();
                    ddlPeriod1.Text = PERIOD;
                    pLib = null;

                    // Leaves the page out of row-editing mode after the reload.
                    Session["bRowEditing"] = false;

                    Refresh();
                    RefreshDisplay();


                    // Unlike the earlier check, an empty name box now falls back to looking up the
                    // name by EMPCODE rather than leaving it blank.
                    if (txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
                    {
                        EMPNAME = txtName.Value.Trim();
                    }
                    else
                    {
                        EMPNAME = GetEmployeeName(EMPCODE);
                    }

                    SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

                    // ddlPeriod1.Text was set to PERIOD above, so this stores the same period the
                    // clear used.
                    Session["PERIOD"] = ddlPeriod1.Text;
                    Session["EMPCODE"] = EMPCODE;

                    Session["currentIDX"] = iCurIdx;
                    Session["empIDSelected"] = EMPCODE;
                    CheckNavButtons();
                    // Passing true shows the lock warning even though this is a postback.
                    CheckLockPeriod(true);

                    EndConnection();
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown as a plain Exception carrying only the original
                    // message.
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Hides the confirmation popup, then runs the clear for the current EMPCODE.
        /// </summary>
        protected void btnDeleteEmployeeOK_Click(object sender, EventArgs e)
        {
            mpePopupDeleteEmployeeTrx.Hide();

            ClearExpiredEmployee();
        }

        /// <summary>
        /// Treats the period as locked when either the company-and-country lookup or the
        /// per-employee cycle lookup returns true; bFlag only matters on postback, where it decides
        /// whether the warning appears.
        /// </summary>
        protected void CheckLockPeriod(bool bFlag)
        {
            // Reuses an existing adapter and points it and its DB at the page's CONNECTIONS and
            // TRANSACTIONS, so the lock lookups run on the connection NewConnection opened.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
            ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbConn = CONNECTIONS;
            ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbTrans = TRANSACTIONS;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            // check if the pay period is locked
            if (RunObj.GetLockPeriodValue(((EPayrollToken)Session["EPayrollToken"]).SCompanyCode, ((EPayrollToken)Session["EPayrollToken"]).Country, PERIOD, EMPCODE) ||
                RunObj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, EMPCODE))
            {
                // Locking hides these buttons, while CheckNavButtons only changes their enabled
                // state, so both settings together decide what the user sees.
                btnCancel.Visible = false;
                btnRecalculate.Visible = false;
                btnOK.Visible = false;
                btnBank1.Visible = false;
                btnProrate.Visible = false;
                btnTrialConvert.Visible = false;
                btnSaveRemark.Enabled = false;
                if (!this.Page.IsPostBack)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!");
                }
                else
                {
                    if (bFlag == true)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!");
                    }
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
        /// Sets navigation and action buttons from the position in Session["currentIDX"] within
        /// Session["tblEmployee"]; a missing index counts as -1.
        /// </summary>
        protected void CheckNavButtons()
        {
            int currentIndex;
            if (Session["currentIDX"] != null)
            {
                currentIndex = (int)Session["currentIDX"];
            }
            else
            {
                currentIndex = -1;
            }

            DataTable tblEdit = (DataTable)Session["tblEmployee"];

            // Defaults that the branches below override.
            btnBank1.Enabled = true;
            btnProrate.Enabled = true;
            btnOK.Enabled = true;
            btnCancel.Enabled = true;
            btnRecalculate.Enabled = true;

            // Trial conversion is enabled only for cycle "B" in trial mode 'T'.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                btnTrialConvert.Enabled = true;
            else
                btnTrialConvert.Enabled = false;

            // No rows: action buttons are disabled and every navigation button gets its greyed
            // style, but only Next and Previous are disabled here.
            if (tblEdit == null || tblEdit.Rows.Count < 1)
            {
                btnNext.Enabled = false;
                btnPrevious.Enabled = false;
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
            else if (currentIndex == 0 && tblEdit.Rows.Count == 1)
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
                btnTrialConvert.Enabled = CYCLE.Trim() == "B" && TRIALMODE == 'T';
            }
            else if (currentIndex == (tblEdit.Rows.Count - 1))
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
                btnTrialConvert.Enabled = CYCLE.Trim() == "B" && TRIALMODE == 'T';
            }
            else if (currentIndex == 0)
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
                btnTrialConvert.Enabled = CYCLE.Trim() == "B" && TRIALMODE == 'T';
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
                btnTrialConvert.Enabled = CYCLE.Trim() == "B" && TRIALMODE == 'T';
            }

            // casual labour system
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                chkIsAdjustBasic.Visible = false;
                chkIsAdjustBasic.Checked = false;
                btnProrate.Enabled = false;
                btnTrialConvert.Enabled = false;
            }

            // For companies other than "LORVEBEX", the popup message button is hidden but still
            // follows btnOK's enabled state.
            if (EPayrollSession.Customize_Company != "LORVEBEX")
            {
                btnPopupMessage.Visible = false;
                btnPopupMessage.Enabled = btnOK.Enabled;
            }
        }

        /// <summary>
        /// Replaces DB and CONNECTIONS with a new open connection; TRANSACTIONS is reset to null so
        /// an earlier transaction is not reused, and a new one is begun only when bWithTrans is
        /// true.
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
            if (bWithTrans == true)
            {
                TRANSACTIONS = CONNECTIONS.BeginTransaction();
            }
        }

        /// <summary>
        /// Only closes DB; any transaction opened by NewConnection is not committed here.
        /// </summary>
        protected void EndConnection()
        {
            DB.CloseDB();
        }
    }
}
