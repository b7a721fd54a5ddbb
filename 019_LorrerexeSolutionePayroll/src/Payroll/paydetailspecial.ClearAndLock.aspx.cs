/*
 * Clears one employee's pay record for the current period and cycle, then rebuilds the page around
 * that employee. ClearExpiredEmployee saves an audit row and runs the clear in its own transaction
 * on a PayrollRunAdapter. After a successful clear it reloads the hidden-wage list and opens the
 * page connection through NewConnection. It then refills the grid, employee list and period list
 * and resets the session keys. CheckNavButtons and CheckLockPeriod run last, before EndConnection.
 * Both depend on earlier steps: CheckNavButtons reads Session "currentIDX" and "tblEmployee", and
 * CheckLockPeriod reuses the page's CONNECTIONS and TRANSACTIONS.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.Core;
using System.Web.UI.WebControls;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Web.SessionState;
using Lorrerex.PayrollCore.Lib;
using System.Net.Mail;
using Infragistics.WebUI.WebDataInput;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, ICallbackEventHandler
    {
        /// <summary>
        /// Does nothing when EMPCODE is null or empty. Any exception from the outer block is
        /// rethrown as a plain Exception that carries only the original message.
        /// </summary>
        protected void ClearExpiredEmployee()
        {
            // This stays 0 and is stored in Session "currentIDX" below, so CheckNavButtons treats
            // the cleared employee as the first row of the list.
            int iCurrentIDX = 0;
            if (string.IsNullOrEmpty(EMPCODE) == false)
            {
                try
                {
                    // Single quotes are doubled so the code can sit inside a SQL string literal,
                    // so O'NEIL becomes O''NEIL. The clause is appended after XQUERY, UQUERY and
                    // BQUERY so the clear is limited to this employee.
                    string sWherePK = " AND EMPLOYEE.EMP_NO = '" + EMPCODE.Replace("'", "''") + "' ";

                    // This object is used here only for its connection and transaction to the
                    // audit and for closing that connection. Its settings are copied from the
                    // session.
                    PAYROLL_MAIN ayrMain = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
                    Dictionary<string, object> dic = new Dictionary<string, object>();

                    ayrMain.ISENCRYPT = EPayrollSession.IsEncrypt;
                    ayrMain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                    ayrMain.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
                    ayrMain.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                    ayrMain.BATCH_GROUP = BATCH_GROUP;
                    ayrMain.COUNTRY = _sCountry;
                    ayrMain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    ayrMain.IS_PROCESS = false;
                    ayrMain.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                    
                    // The audit row is saved before the clear is tried, so it is written even when
                    // the clear later fails.
                    _AUDIT audit = new _AUDIT(ayrMain.CONNECTIONS, ayrMain.TRANSACTIONS);
                    audit.AddNew();
                    audit.TABLENAME = "P_HTRX";
                    audit.FIELDNAME = "CLEAR EMPLOYEE";
                    audit.OLD_VALUE = audit.OLD_VALUE;
                    audit.NEW_VALUE = audit.NEW_VALUE;
                    // A missing session token gives a null cast result and then a
                    // NullReferenceException when SUserId is read.
                    audit.USERID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    audit.TRANSTAMP = DateTime.Now;
                    audit.EMP_NO = EMPCODE;
                    audit.OP = "PAY RECORD";

                    // Only cycle "M" gets the MID description; every other cycle value is logged
                    // as END.
                    if (CYCLE.Trim() == "M")
                    {
                        audit.OP_DESC = "CLEAR EMPLOYEE MID";
                    }
                    else
                    {
                        audit.OP_DESC = "CLEAR EMPLOYEE END";
                    }

                    audit.OTHER_DESC = "CLEAR EMPLOYEE PAY RECORD";
                    audit.PERIOD = PERIOD;
                    audit.CYCLE = CYCLE;
                    audit.Save();
                    audit = null;

                    try
                    {
                        // The clear uses a separate adapter with its own opened connection, and
                        // its transaction is begun explicitly on that connection.
                        RunObj = new PayrollRunAdapter();
                        RunObj.OpenDB();

                        // BEGIN TRANSACTION
                        RunObj.DB.dbTrans = RunObj.DB.dbConn.BeginTransaction();

                        RunObj.ExecuteClearPeriodCyle(PERIOD, CYCLE, _sCountry, BATCH_GROUP, (this.XQUERY + this.UQUERY + this.BQUERY + sWherePK), RunObj.DB.dbTrans);
                        // The clear is committed before the connection is closed; the success
                        // message shows only after the commit returns.
                        RunObj.DB.dbTrans.Commit();
                        RunObj.CloseDB();

                        MsgBoxPayroll(this.Page, MessageIcon.Success, EMPCODE + " cleared successfully! ", false, null);
                    }
                    catch
                    {
                        // Any failure in the clear rolls it back, shows an error and skips the
                        // reload below.
                        RunObj.DB.dbTrans.Rollback();
                        // On failure both the adapter connection and ayrMain's connection are
                        // closed, so neither is left open by the early return.
                        RunObj.CloseDB();
                        ayrMain.CONNECTIONS.Close();
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "An error occured! Please try again.", false, null);
                        return;
                    }

                    // On the success path ayrMain's connection is closed only here, after the
                    // clear has been committed.
                    ayrMain.CONNECTIONS.Close();
                    ayrMain = null;

                    // A fresh adapter is opened for the reload, because the one above was closed.
                    RunObj = new PayrollRunAdapter();
                    RunObj.OpenDB();

                    //GET HIDE WAGE EMPLOYEE WITH CONSTRAINT
                    if (!RunObj.GetHideWageEmployees(WQUERY, ref _dtHideWageEmployees))
                    {
                        // A failure here only shows a message and the refresh still goes on, so
                        // Session "dtHideWageEmployees" keeps its earlier value.
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "An error occured! Please try again.", false, null);
                    }
                    else
                        Session["dtHideWageEmployees"] = _dtHideWageEmployees;

                    RunObj.CloseDB();

                    // Opens the page connection without a transaction, so TRANSACTIONS is null
                    // when CheckLockPeriod later passes it to RunObj.
                    NewConnection(false);
                    InitializeGrid();
                    FillEmployees();

                    if (txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
                    {
                        EMPNAME = txtName.Value.Trim();
                    }
                    else
                    {
                        EMPNAME = "";
                    }

                    Library lb = new Library();
                    // The first four characters of PERIOD are read as the year, so "202403" loads
                    // the periods of 2024 and then selects PERIOD. A shorter or non-numeric PERIOD
                    // throws here.
                    ddlPeriod1.DataSource = lb.PeriodInAYear(System.Convert.ToInt32(PERIOD.Substring(0, 4)));
                    ddlPeriod1.DataBind();
                    ddlPeriod1.Text = PERIOD;
                    lb = null;

                    Session["bRowEditing"] = false;

                    Refresh();
                    RefreshDisplay();

                    // When the name box is empty, the name is looked up from the employee code.
                    EMPNAME = (txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
                        ? txtName.Value.Trim()
                        : GetEmployeeName(EMPCODE);
                    SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

                    // These keys must be set before CheckNavButtons, which reads "currentIDX" and
                    // the employee table from the session.
                    Session["PERIOD"] = ddlPeriod1.Text;
                    Session["EMPCODE"] = EMPCODE;
                    Session["currentIDX"] = iCurrentIDX;
                    Session["empIDSelected"] = EMPCODE;

                    CheckNavButtons();
                    // Passing true makes the locked warning appear on this postback as well.
                    CheckLockPeriod(true);

                    // Closes the page connection opened by NewConnection above.
                    EndConnection();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        #region "EVENTS"

        #region "BUTTONS - EVENT HANDLER"

        /// <summary>
        /// The confirmation popup is hidden first, then the clear runs.
        /// </summary>
        protected void btnDeleteEmployeeOK_Click(object sender, System.EventArgs e)
        {
            mpePopupDeleteEmployeeTrx.Hide();
            ClearExpiredEmployee();
        }

        #endregion

        #endregion

        #region "OTHER FUNCTIONS"

        /// <summary>
        /// The period counts as locked when either check is true: the one by company, country,
        /// period and employee, or the one by cycle, period and employee. On first load the locked
        /// warning always shows; on a postback it shows only when bFlag is true. When the period is
        /// not locked and EMPCODE is empty, button visibility is left unchanged.
        /// </summary>
        protected void CheckLockPeriod(bool bFlag)
        {
            // An existing RunObj is reused, and it is always rewired to the page's current
            // connection and transaction before the lock lookups.
            RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            if (RunObj.GetLockPeriodValue(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode,
                                        ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country,
                                        PERIOD,
                                        EMPCODE)
                || RunObj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, EMPCODE))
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
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!", false, null);
                }
                else
                {
                    if (bFlag)
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!", false, null);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(EMPCODE))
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
        }

        /// <summary>
        /// Sets navigation and action buttons from the stored row index. A missing "currentIDX"
        /// becomes -1, which matches none of the first-row or last-row branches. For example, with
        /// three rows and index -1 the code reaches the final else, and every navigation button is
        /// enabled.
        /// </summary>
        protected void CheckNavButtons()
        {
            int iCurrentIDX;
            if (Session["currentIDX"] != null)
            {
                iCurrentIDX = (int)Session["currentIDX"];
            }
            else
            {
                iCurrentIDX = -1;
            }


            DataTable tmpTable = (DataTable)Session["tblEmployee"];
            btnBank1.Enabled = true;
            btnProrate.Enabled = true;

            btnOK.Enabled = true;
            btnCancel.Enabled = true;
            btnRecalculate.Enabled = true;
            // Trial conversion is offered only for cycle "B" while TRIALMODE is 'T'; each branch
            // below checks this again.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                btnTrialConvert.Enabled = true;
            }
            else
            {
                btnTrialConvert.Enabled = false;
            }

            // With no table or no rows, navigation and every action button are disabled. MoveFirst
            // and MoveLast only get the greyed styles; their Enabled state is left as it was.
            if (tmpTable == null || tmpTable.Rows.Count < 1)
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
            else if (iCurrentIDX == 0 && tmpTable.Rows.Count == 1)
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
                btnTrialConvert.Enabled = ((CYCLE.Trim() == "B" && TRIALMODE == 'T')) ? true : false;
            }
            else if (iCurrentIDX == tmpTable.Rows.Count - 1)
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
                btnTrialConvert.Enabled = ((CYCLE.Trim() == "B" && TRIALMODE == 'T')) ? true : false;
            }
            else if (iCurrentIDX == 0)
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
                btnTrialConvert.Enabled = ((CYCLE.Trim() == "B" && TRIALMODE == 'T')) ? true : false;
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
                btnTrialConvert.Enabled = ((CYCLE.Trim() == "B" && TRIALMODE == 'T')) ? true : false;
            }

            // This check comes after the branches, so under the casual labour setting Prorate and
            // trial conversion are always switched off, whatever the branch set.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                btnProrate.Enabled = false;
                btnTrialConvert.Enabled = false;
            }

            // The popup message button is shown only for the "LORVEBEX" customization.
            if (EPayrollSession.Customize_Company != "LORVEBEX")
            {
                btnPopupMessage.Visible = false;
            }

            // The popup button follows the final state of OK, so this line must stay after every
            // branch above.
            btnPopupMessage.Enabled = btnOK.Enabled;
        }

        /// <summary>
        /// Replaces DB with a new connection object and opens it. TRANSACTIONS is reset to null
        /// unless bWithTrans asks for a transaction to be begun.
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

            if (bWithTrans)
            {
                TRANSACTIONS = CONNECTIONS.BeginTransaction();
            }
        }

        /// <summary>
        /// Only closes DB; it does not commit or roll back any transaction begun by NewConnection.
        /// </summary>
        protected void EndConnection()
        {
            DB.CloseDB();
        }

        #endregion
    }
}
