/*
 * Runs the overtime process page: it shows the session's period, cycle and query, lists overtime
 * entry groups, and lets the user transfer overtime into payroll and then process it, or clear the
 * run. Page_Load calls PayrollRunAdapter.InitializeData, which fills the query, connection and
 * company fields through ref arguments; the progress task, the clear handler, NewConnection and
 * ClearPayRoll all read those fields. Processing moves from pbProcessStatus_RunTask (overtime
 * transfer) into ExecuteEngine (employee checks, then one PAYROLL_MAIN transfer per employee). It
 * hands results back through session keys such as PROCESSED, MESSAGELOGIDTRX, ERRORMSG and
 * procesingEmp. The next Page_Load reads those keys to show status and an error report.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.UserAccessService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Core;
using FlexCel.XlsAdapter;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.Customization.SolraLor
{
    public partial class OTProcess : EPayrollBasePage
    {
        /// <summary>
        /// Period and cycle shown on the page, plus query fragments that InitializeData fills.
        /// Session overrides can replace PERIOD and CYCLE later in Page_Load.
        /// </summary>
        string PERIOD, CYCLE, XQUERY, UQUERY, DBNAME;
        int iYEAR, iMONTH;
        /// <summary>
        /// Connection object built by NewConnection from the server, database and user fields, and
        /// closed by EndConnection.
        /// </summary>
        Lorrerex.PayrollCore.Connection.myDBConnect DB;

        /// <summary>
        /// Active connection of DB. TRANSACTIONS stays null, so the _TABLE_REF built in the
        /// progress task runs without a transaction.
        /// </summary>
        System.Data.IDbConnection CONNECTIONS;
        System.Data.IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Read from the SkipTransactionInProcess app setting at the end of Page_Load and passed on
        /// to PAYROLL_MAIN in ExecuteEngine.
        /// </summary>
        bool IsSkipTransactionInProcess = false;

        /// <summary>
        /// Employees loaded from the reference table in the progress task; ExecuteEngine transfers
        /// them one by one, in row order.
        /// </summary>
        DataTable tblEmployee;

        string BQUERY;
        string BATCH_GROUP;

        DataTable tblBatch;
        Lorrerex.PayrollCore.DataAccess._TABLE_REF tableRef;
        /// <summary>
        /// Gathers per-employee status text across ExecuteEngine's loops. It is stored in session
        /// as procesingEmp and shown in txtStatus after processing.
        /// </summary>
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        /// <summary>
        /// Counters passed by ref into PAYROLL_MAIN.TransferStart. Both are reset to zero at the
        /// start of each run.
        /// </summary>
        private int iProcessCount, iNotProcessed;
        PayrollRunAdapter Run_Obj;
        /// <summary>
        /// One row per employee attempted, with that employee's status text. It is saved to session
        /// as EMPSTATS.
        /// </summary>
        DataTable dtEmpStatus;
        bool isFullCasualPayroll = false;
        /// <summary>
        /// Extra employees that the reconciliation loop transfers after the main list. They are
        /// read from the RECONCILE_EMP session key.
        /// </summary>
        DataTable dtReconcileEmployees;
        DataTable dtBatchGroup = new DataTable();

        /// <summary>
        /// Filled by InitializeData through ref arguments and used to open separate connections and
        /// PAYROLL_MAIN instances.
        /// </summary>
        string _sDBName;
        string _sCountry;
        string _sCompanyCode;
        string _sCompanyName;
        string _sUser;
        string _sUserId;
        string _sServer;
        string sCustomizedTORMENEX;
        /// <summary>
        /// Message log id taken before processing starts; log entries with a later id belong to the
        /// current run.
        /// </summary>
        int iMessageLogID;
        int iNewMessageLogID;

        /// <summary>
        /// Setup runs on every request, but labels, grid binding, access checks and session cleanup
        /// run only on the first load. Run_Obj is opened and closed several times here and set to
        /// null at the end, so each handler makes its own adapter.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Core.BaseAdapter Ba = new Core.BaseAdapter();
            // The full_casual_payroll setup value "1" selects the full-casual variant of the clear
            // routine.
            isFullCasualPayroll = Ba.LoadSetupParam("full_casual_payroll", "ePayroll") == "1" ? true : false;
            menu_process.Attributes.Add("class", "nav-link active");
            if (!IsPostBack)
            {
                // Uses the query code from the session token, or "ALL" when the token has none.
                string strQuery = !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).QueryCode) ? ((EPayrollToken)Session["EPayrollToken"]).QueryCode : "ALL";
                hfSelectQuery.Value = "QUERY: " + strQuery.ToUpper().Trim();
                lblQuerySelect.Text = strQuery;
                lblCompanySelect.Text = EPayrollSession.sCompanyCode;
                lblPeriod.Text = Lorrerex.WebUtil.LoginSession.Period;
                // Cycle codes "1" to "5" are shown as "W1" to "W5"; any other code is shown
                // unchanged. CYCLE is later read back from this label.
                if (Lorrerex.WebUtil.LoginSession.Cycle == "1")
                {
                    lblCycle.Text = "W1";
                }
                else if (Lorrerex.WebUtil.LoginSession.Cycle == "2")
                {
                    lblCycle.Text = "W2";
                }
                else if (Lorrerex.WebUtil.LoginSession.Cycle == "3")
                {
                    lblCycle.Text = "W3";
                }
                else if (Lorrerex.WebUtil.LoginSession.Cycle == "4")
                {
                    lblCycle.Text = "W4";
                }
                else if (Lorrerex.WebUtil.LoginSession.Cycle == "5")
                {
                    lblCycle.Text = "W5";
                }
                else { lblCycle.Text = Lorrerex.WebUtil.LoginSession.Cycle; }
            }
            PERIOD = lblPeriod.Text;
            CYCLE = lblCycle.Text;
            JqueryConfirmDialog(85);
            System.GC.Collect();

            EO.Web.Runtime.DebugLevel = 0;

            Run_Obj = new PayrollRunAdapter();
            Run_Obj.OpenDB();


            BATCH_GROUP = "DEFAULT";


            // InitializeData fills the period, query, country, database and user fields through
            // ref arguments. A failure only shows an error prompt, so the rest of the load still
            // runs.
            if (!Run_Obj.InitializeData("E", BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref BQUERY, ref _sCountry,
            ref _sDBName, ref _sCompanyCode, ref _sCompanyName,
            ref _sUser, ref _sUserId, ref _sServer))
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, "INITIALIZE DATA FAILED: " + Run_Obj.ErrMsg);

            // With access-right filtering on, the user's own query is appended to XQUERY, which
            // narrows every employee set built from it.
            if (EPayrollSession.CasualImportByAccessRight == "1")
                XQUERY += EMSGlobal.UserQuery();

            // A period or cycle stored in session by the import process takes priority over the
            // login values, but only when it is non-empty.
            PERIOD = ((Session["PERIODIMPORTPROC"] != null) && (!string.IsNullOrEmpty(Session["PERIODIMPORTPROC"].ToString()))) ? Session["PERIODIMPORTPROC"].ToString() : PERIOD;
            CYCLE = ((Session["CYCLEIMPORTPROC"] != null) && (!string.IsNullOrEmpty(Session["CYCLEIMPORTPROC"].ToString()))) ? Session["CYCLEIMPORTPROC"].ToString() : CYCLE;

            // The reconciliation list is loaded only on a first load, only for cycle "E", and only
            // when the customization flag is "1". ExecuteEngine then reads it from session.
            if (CYCLE == "E" && !Page.IsPostBack && EPayrollSession.Payroll_Custom_TORMENEX == "1")
            {
                dtReconcileEmployees = new DataTable();
                Run_Obj.GetTRXTableAllEmployeeNotEndInTransfer(PERIOD, ref dtReconcileEmployees);
                Session["RECONCILE_EMP"] = dtReconcileEmployees;
            }
            if (!Page.IsPostBack)
            {
                // Binds the grid to overtime entry groups for the period and cycle, limited by the
                // query that GetAllQueryToLastPaymentDate builds from the session queries.
                dtBatchGroup = Run_Obj.LoadOTEntryGroupByPeriod(PERIOD, CYCLE, GetAllQueryToLastPaymentDate(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()));
                gvProcessList.DataSource = dtBatchGroup;
                gvProcessList.DataBind();
                UserAccess();
            }
            Run_Obj.CloseDB();
            // PROCESSED is set by the progress task when a run ends. It is reset here, so the
            // finish message appears once.
            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"])
            {
                lblProcessStatus.Text = "Processing finished!";
                Session["PROCESSED"] = false;

                DataTable dtErrorLog = null;
                int iMessageLogCount = 0;
                if (Session["procesingEmp"] != null)
                {
                    txtStatus.Text = (string)Session["procesingEmp"];
                }
                if (Session["transfermsg"] != null)
                {
                    txtMessage.Text = Session["transfermsg"].ToString();
                }

                Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                Run_Obj.OpenDB();


                // Prefers the baseline log id that ExecuteEngine stored in session. If that id is
                // missing, it takes the current last id, so no new entries will be found.
                if (Session["MESSAGELOGIDTRX"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString())) iMessageLogID = (Session["MESSAGELOGIDTRX"] != null) && (!string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString())) ? Convert.ToInt32(Session["MESSAGELOGIDTRX"].ToString()) : 0;
                else iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);

                iNewMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);

                Run_Obj.CloseDB();

                // The error report opens only on a postback, and only if log entries newer than
                // the baseline exist or ExecuteEngine left an ERRORMSG value.
                if ((iNewMessageLogID > iMessageLogID || Session["ERRORMSG"] != null) && Page.IsPostBack)
                {
                    if (Run_Obj == null)
                        Run_Obj = new PayrollRunAdapter();
                    Run_Obj.OpenDB();
                    // "INVALID EMPLOYEE" means the employee checks failed, so the CASUAL/TABLE_REF
                    // log is reported. Any other case reports PROCESS log entries after the
                    // baseline id.
                    if (Session["ERRORMSG"] != null && !string.IsNullOrEmpty(Session["ERRORMSG"].ToString()) && Session["ERRORMSG"].ToString().Trim().ToUpper() == "INVALID EMPLOYEE")
                    {
                        dtErrorLog = Run_Obj.GetMessageLog(PERIOD, CYCLE, "CASUAL", "TABLE_REF");
                        iMessageLogCount = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "CASUAL", "TABLE_REF");
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Error(s) found, process transfer aborted!");
                    }
                    else
                    {
                        dtErrorLog = Run_Obj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
                        iMessageLogCount = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "PROCESS", iMessageLogID);
                    }

                    // The built workbook goes into session for the ErrorReport page the popup
                    // loads. Both session keys are then cleared so the report does not repeat.
                    Session["MESSAGELOGIDCASUAL"] = GenerateErrorReport(dtErrorLog);
                    Session["casualError"] = true;
                    ShowDialogPopup(Page, "../../Reports/ErrorReport.aspx", true, false, true, true, false, 1100, 600);
                    Session["MESSAGELOGIDTRX"] = null;
                    Session["ERRORMSG"] = null;
                    Run_Obj.CloseDB();
                }
                MsgBoxPayroll(Page, MessageIcon.Success, "Processing Finished!", 400, false);
            }

            hfPeriod.Value = PERIOD;
            hfCycle.Value = CYCLE;

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]) != null)
                sCustomizedTORMENEX = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX;

            // A fresh page visit clears leftover results from an earlier run.
            if (!Page.IsPostBack)
            {
                Session["MESSAGELOGIDTRX"] = null;
                Session["ERRORMSG"] = null;
                Session["transfermsg"] = null;
                Session["procesingEmp"] = null;
            }

            // Counters from a run that left employees unprocessed are reset, so they are not shown
            // again.
            if (Session["INOTPROCESSED"] != null && (int)Session["INOTPROCESSED"] > 0)
            {
                Session["INOTPROCESSED"] = 0;
                Session["IPROCESSCOUNT"] = 0;
            }
            bool bCondition = false;
            // CheckLockPeriod calls into Run_Obj, so it must run before Run_Obj is set to null
            // below.
            CheckLockPeriod(bCondition);

            JqueryAlertBox(MessageIcon.Warning, "Validation");

            Run_Obj = null;
            IsSkipTransactionInProcess = ConfigurationManager.AppSettings["SkipTransactionInProcess"] != null && ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1" ? true : false;
        }

        /// <summary>
        /// Fills the ErrorReport.xls template with FlexCel. The header parameters are company name,
        /// "PERIOD/CYCLE", user id and ErrorCount, which is the row count of dtErrorLog. The rows
        /// of dtErrorLog are bound as the table "dtErrorLog". The caller must pass a non-null
        /// table, and the returned workbook goes into session.
        /// </summary>
        protected XlsFile GenerateErrorReport(System.Data.DataTable dtErrorLog)
        {
            string reportFile = Server.MapPath("../../Payroll/Reports/ErrorReport.xls");
            // Prepare the data .............
            XlsFile xls = new XlsFile(reportFile);

            using (FlexCel.Report.FlexCelReport frt = new FlexCel.Report.FlexCelReport())
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>()
                {
                    {"CompanyName", GetCompanyName()},
                    {"Period",PERIOD + "/" + CYCLE},
                    {"UserID", EPayrollSession.sUserId },
                    {"ErrorCount", dtErrorLog.Rows.Count.ToString() }
                };
                Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.BindReportParameterToFlexCel(frt, parameters);
                frt.AddTable("dtErrorLog", dtErrorLog);
                frt.Run(xls);

                return xls;
            }

        }


        /// <summary>
        /// Opens the base connection and reads the COMPANY column of the first row in the company
        /// profile table. It returns an empty string if that table cannot be loaded.
        /// </summary>
        public string GetCompanyName()
        {
            base.OpenDB();
            string CompanyName = string.Empty;
            CompanynameAdapter Comp = new CompanynameAdapter();
            bool bRetrieveCompName = Comp.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bRetrieveCompName)
            {

                return "";
            }
            else
            {
                DataRow drW = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

                CompanyName = drW["COMPANY"].ToString().Trim();

                base.CloseDB();
                return CompanyName;
            }

        }
        /// <summary>
        /// Disables the process button when the company, country and period have a lock value above
        /// zero. For company "ALL" the lock prompt appears on every request; for other companies it
        /// appears only on the first load.
        /// </summary>
        protected void CheckLockPeriod(bool bCondition)
        {
            if (Run_Obj.GetLockPeriodValue(EPayrollSession.sCompanyCode, EPayrollSession.Country, PERIOD) > 0)
            {
                btnProcess.Enabled = false;
                if (EPayrollSession.sCompanyCode.ToUpper().Trim() == "ALL")
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Pay Period is locked!");
                else if (!Page.IsPostBack)
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Pay Period is locked!");
            }
            else
            {
                btnProcess.Enabled = true;
            }
        }

        /// <summary>
        /// Requires _sDBName, _sServer, _sUser and _sUserId to be filled by InitializeData in
        /// Page_Load first.
        /// </summary>
        protected void NewConnection()
        {
            DB = new Lorrerex.PayrollCore.Connection.myDBConnect();

            DB.SDATABASE = _sDBName;
            DB.SSERVER = _sServer;
            DB.SUSER = _sUser;
            DB.SUSERID = _sUserId;
            DB.OpenDB();
            CONNECTIONS = DB.ActiveConnection;
            TRANSACTIONS = null;
        }

        protected void EndConnection()
        {
            DB.CloseDB();
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a single-quoted SQL literal; for example
        /// AB'C becomes AB''C. Null is returned as null.
        /// </summary>
        private string SqlText(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Runs as the progress bar's task in two stages. First it transfers overtime entries into
        /// payroll, then it calls ExecuteEngine. Each stage has its own try block, so processing
        /// still runs when the transfer stage fails and logs its error.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            #region OT Transfer
            try
            {
                iNotProcessed = 0;
                pbProcessStatus.Value = 0;
                Run_Obj = new PayrollRunAdapter();

                // This local builder is separate from the sb field that ExecuteEngine appends to.
                StringBuilder sb = new StringBuilder();
                e.UpdateProgress(1, "Prepare data for processing....");

                string _sOTHoursRateType = ddlAddOnOT.SelectedValue;
                // An empty add-on box counts as zero. Text that is not a number throws, and the
                // catch below logs it to the message log.
                double _dAddOnOT = txtAddOnOT.Text.Trim() != string.Empty ? Convert.ToDouble(txtAddOnOT.Text.Trim()) : 0;

                PayrollAdapter P_OT = new PayrollAdapter();
                base.OpenDB();

                // Transfers overtime data using the chosen hours rate type and add-on value, for
                // the login period and cycle, limited by the last-payment-date query.
                P_OT.ProcessOTDataSolraLorTransfer(DbConn, _sOTHoursRateType, _dAddOnOT, Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Cycle, EPayrollSession.sUserId, GetAllQueryToLastPaymentDate(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()));
                base.CloseDB();

                NewConnection();
                tblEmployee = new DataTable();

                // Loads the employees for this run from the reference table, filtered by XQUERY,
                // on the connection NewConnection just opened.
                tableRef = new Lorrerex.PayrollCore.DataAccess._TABLE_REF(CONNECTIONS, TRANSACTIONS);
                if (tableRef.LoadAllByEmployees(XQUERY))
                {
                    tblEmployee = tableRef.GetDataSet.Tables[0];
                }
                if (tblEmployee != null && tblEmployee.Rows.Count >= 0)
                {
                    if (this.pbProcessStatus.Visible)
                    {
                        this.pbProcessStatus.Maximum = tblEmployee.Rows.Count;
                    }
                }

                // Reconciliation employees apply only to cycle "E", and only when the session list
                // has rows.
                if (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0)
                    dtReconcileEmployees = (DataTable)Session["RECONCILE_EMP"];
                else
                    dtReconcileEmployees = null;

                // The progress maximum counts reconciliation employees too, matching the total
                // ExecuteEngine loops over.
                if (tblEmployee != null && tblEmployee.Rows.Count >= 0)
                {
                    if (this.pbProcessStatus.Visible)
                    {
                        if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                            this.pbProcessStatus.Maximum = tblEmployee.Rows.Count + dtReconcileEmployees.Rows.Count;
                        else
                            this.pbProcessStatus.Maximum = tblEmployee.Rows.Count;
                    }
                }
                tableRef = null;
                EndConnection();



                if (sb.ToString() != string.Empty)
                {
                    string TotalOTZero = "Total amount 0$ found in overtime entry record for following employee(s).\r\n" +
                                          "--------------------------------------------------------------------\r\n" +
                                          sb.ToString();
                    Session["transfermsg"] = TotalOTZero;
                }

            }
            catch (Exception ex)
            {
                MESSAGELOG Msg = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                Msg.LogThis(ex.Message, 0, "OVERTIMEPROCESS.ASPX", PERIOD, CYCLE, "OVERTIME", "OVERTIME");
            }
            #endregion


            #region OT Processing
            // Any exception from ExecuteEngine is logged, Run_Obj's transaction is rolled back,
            // and PROCESSED is set so the next Page_Load still reports a finished run.
            try
            {

                ExecuteEngine(e);
            }
            catch (Exception ex)
            {
                if (Run_Obj == null)
                    Run_Obj.OpenDB();
                DataTable dtMessage = new DataTable();

                MESSAGELOG Msg = new MESSAGELOG(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS);
                Msg.LogThis(ex.Message, 0, "PROCESS.ASPX", PERIOD, CYCLE, "", "PROCESS");
                Msg = null;

                Run_Obj.DB.TransRollback();
                Run_Obj.DB.CloseConnection();
                Run_Obj.CloseDB();
                Run_Obj = null;
                Session["PROCESSED"] = true;
            }
            #endregion
        }
        /// <summary>
        /// Checks that reference employees exist and are still active, then runs one PAYROLL_MAIN
        /// transfer per employee, skipping locked ones. It then transfers reconciliation employees,
        /// writes an audit row and clears the reference table. Results and flags go into session
        /// for the next Page_Load.
        /// </summary>
        protected void ExecuteEngine(EO.Web.ProgressTaskEventArgs e)
        {
            Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();
            iNotProcessed = 0; iProcessCount = 0;
            bool CPF_20_PERCENT = this.chkTransferCPFMax.Checked;
            Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
            Run_Obj.OpenDB();

            // Stores the current last PROCESS log id in session, so Page_Load can later report
            // only the entries written by this run.
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDTRX"] = iMessageLogID;

            Run_Obj.CloseDB();
            DataRow dr;
            DataTable dtErrorLog = new DataTable();
            // This local shadows the field; it is filled from session only when the list has rows.
            DataTable dtReconcileEmployees = ((Session["RECONCILE_EMP"] != null) && (((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0)) ? (DataTable)Session["RECONCILE_EMP"] : null;
            dtErrorLog.Columns.Add("EMP_NO", Type.GetType("System.String"));
            dtErrorLog.Columns.Add("FIELD", Type.GetType("System.String"));
            dtErrorLog.Columns.Add("STATUS", Type.GetType("System.String"));
            dtErrorLog.Columns.Add("MESSAGE", Type.GetType("System.String"));
            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));

            try
            {
                // PERIOD starts with a four-digit year and a two-digit month. If parsing fails,
                // the year falls back to 1950 and the month to 1.
                iYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
            }
            catch
            {
                iYEAR = 1950;
            }
            try
            {
                iMONTH = Convert.ToInt32(PERIOD.Substring(4, 2));
            }
            catch
            {
                iMONTH = 1;
            }
            try
            {
                // Uses the database named in the session's DbToken, or the SqlDatabase app setting
                // when there is no token.
                if (((Lorrerex.DbUtil.DbToken)Session["DbToken"]) != null)
                    DBNAME = ((Lorrerex.DbUtil.DbToken)Session["DbToken"]).Database;
                else
                    DBNAME = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                int iActualEmployees = 0;


                Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                Run_Obj.OpenDB();

                // CHECKING EMPLOYEES EXIST IN REFERENCE. IF NOT EXITS RETURN ERROR.
                Lorrerex.PayrollCore.DataAccess._TABLE_REF _TRREF = new Lorrerex.PayrollCore.DataAccess._TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                // Clears earlier TABLE_REF/CASUAL log entries, so the invalid-employee report
                // lists only this run's findings.
                Run_Obj.DeleteMessageLog(PERIOD, CYCLE, "CASUAL", "TABLE_REF");

                // Logs each reference employee that is missing from the employee data and flags
                // the run with ERRORMSG "INVALID EMPLOYEE". iActualEmployees counts the rows
                // found.
                if (_TRREF.LoadNonExistentEmployees())
                {
                    DataTable dtActualEmployees = _TRREF.GetDataSet.Tables[0];
                    iActualEmployees = dtActualEmployees.Rows.Count;
                    MESSAGELOG Msg = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    for (int i = 0; i < dtActualEmployees.Rows.Count; i++)
                    {
                        _TRREF.EMP_NO = dtActualEmployees.Rows[i]["EMP_NO"].ToString().Trim();
                        Msg.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(_TRREF.EMP_NO) ? _TRREF.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!", 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "TABLE_REF", "CASUAL");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";

                }

                if (_TRREF != null && _TRREF.RowCount > 0)
                    _TRREF.ClearDataSet();

                string sPeriod = PERIOD;
                // Start of the pay period: the first day of PERIOD's month. A PERIOD shorter than
                // six characters gives a fixed fallback date.
                DateTime dStartPayPeriod = (!string.IsNullOrEmpty(sPeriod) && sPeriod.Length >= 6) ? lib.ResetDateTime(sPeriod.Substring(4, 2), "01", sPeriod.Substring(0, 4)) : Convert.ToDateTime("01/01/1900");
                // Logs reference employees already terminated by the period start. If this load
                // succeeds, its row count replaces the earlier one in iActualEmployees.
                if (_TRREF.LoadNonActiveEmployees(dStartPayPeriod, ""))
                {
                    DataTable dtActualEmployees = _TRREF.GetDataSet.Tables[0];
                    iActualEmployees = dtActualEmployees.Rows.Count;
                    MESSAGELOG Msg = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    for (int i = 0; i < dtActualEmployees.Rows.Count; i++)
                    {
                        _TRREF.EMP_NO = dtActualEmployees.Rows[i]["EMP_NO"].ToString().Trim();
                        Msg.LogThis("EMP_NO: " + (!string.IsNullOrEmpty(_TRREF.EMP_NO) ? _TRREF.EMP_NO.Trim() : "") + " ALREADY TERMINATED!", 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "TABLE_REF", "CASUAL");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }

                // CHECKING ENDS HERE.
                string _sBornedByEr = string.Empty;
                string _sBornedByEe = string.Empty;
                string _LUMP_SUM_EE_ER = string.Empty;
                // CPF borne-by-employer and employee-deduction settings come from the first row of
                // the casual allowance table. LUMP_EE_ER is read only when that column exists.
                Lorrerex.eSolution.ePayroll.DAL.CasualAllowanceDAL casualDAL = new Lorrerex.eSolution.ePayroll.DAL.CasualAllowanceDAL();
                base.OpenDB();
                DataTable Dt = casualDAL.LoadData(base.DbConn);
                base.CloseDB();
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    _sBornedByEr = Dt.Rows[0]["BORNED_BY_EMP"].ToString();
                    _sBornedByEe = Dt.Rows[0]["CPF_DEDUCT"].ToString();
                    if (Dt.Columns.Contains("LUMP_EE_ER"))
                        _LUMP_SUM_EE_ER = Dt.Rows[0]["LUMP_EE_ER"].ToString().Trim();

                }
                Dt.Dispose();
                _TRREF = null;
                Run_Obj.CloseDB();

                // Transfers run only when neither check left rows. Otherwise the else branch just
                // marks the run finished, and Page_Load shows the invalid-employee report.
                if (iActualEmployees == 0)
                {
                    PAYROLL_MAIN obj = new PAYROLL_MAIN(PERIOD, CYCLE, DBNAME, _sUser, _sUserId, _sServer);
                    obj.CPF_20_PERCENT = CPF_20_PERCENT;
                    obj.CTYPE = string.Empty;
                    obj.RELOADBASIC = true;
                    obj.RECALC = false;
                    obj.TRIAL_RUN = false;
                    obj.BATCH_GROUP = BATCH_GROUP;
                    obj.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    obj.IsSkipTransactionInProcess = IsSkipTransactionInProcess;
                    obj.ISENCRYPT = EPayrollSession.IsEncrypt;
                    obj.FULL_CASUAL_PAYROLL = isFullCasualPayroll;
                    obj.PROCESSTYPE = "0";
                    obj.KEEP_USER_NPL = true;
                    // Falls back to "SINGAPORE" when the session token is missing or has no
                    // country.
                    if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                        obj.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                    else
                        obj.COUNTRY = "SINGAPORE";
                    int i = 1;
                    int iTotalEmployees = tblEmployee.Rows.Count;
                    if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0) iTotalEmployees += dtReconcileEmployees.Rows.Count;
                    // A maximum of 100 makes every progress value a percentage.
                    pbProcessStatus.Maximum = 100;
                    obj._CPF_BORNED_BY_ER = _sBornedByEr;
                    obj._CPF_BORNED_BY_EE = _sBornedByEe;
                    obj.LumpSumEeAndEr = _LUMP_SUM_EE_ER;
                    obj.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

                    // COPY CONNECTION of THE PAYROLL_MAIN
                    if (Run_Obj == null)
                        Run_Obj = new PayrollRunAdapter();
                    // Run_Obj borrows PAYROLL_MAIN's connection and transaction, so lock checks
                    // and per-employee clears share that transaction.
                    Run_Obj.DB.dbConn = obj.CONNECTIONS;
                    Run_Obj.DB.dbTrans = obj.TRANSACTIONS;


                    #region Transfer w/ blocking
                    // The loop counter is 1-based, so row i - 1 is the current employee. Blocking
                    // is checked first at company level (only for "ALL"), then per employee.
                    for (i = 1; i <= tblEmployee.Rows.Count; i++)
                    {
                        bool isBlock = false;
                        if (EPayrollSession.sCompanyCode != null && !string.IsNullOrEmpty(EPayrollSession.sCompanyCode) && EPayrollSession.sCompanyCode.Trim().ToUpper() == "ALL")
                        {
                            if (Run_Obj.GetLockPeriodValue(EPayrollSession.sCompanyCode, EPayrollSession.CountryCode, PERIOD, tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                isBlock = true;
                        }
                        if (!isBlock)
                        {
                            if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                isBlock = true;
                        }

                        if (isBlock)
                        {
                            // A skipped employee lowers the processed count by one, but never
                            // below zero.
                            if (obj.ProcessedEmployees > 0)
                                obj.ProcessedEmployees -= 1;
                            dr = dtEmpStatus.NewRow();
                            // This branch divides by the main table's row count; for example, i =
                            // 2 of 4 rows gives 2 * 100 / 4 = 50.
                            int iPrg = Convert.ToInt32((i * pbProcessStatus.Maximum / tblEmployee.Rows.Count));
                            e.UpdateProgress(iPrg, "@" + i.ToString() + " Employee# : " + tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED)\r\n");
                            sb.Append("@" + i.ToString() + " Employee# : " + tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED)\r\n\r\n");

                            dtEmpStatus.Rows.Add(dr);
                        }
                        else
                        {
                            obj.RELOADBASIC = true;
                            // Integer percentage of all employees, reconciliation included. For
                            // example, i = 3 with 8 in total gives 3 * 100 / 8 = 37.
                            int iPrg = Convert.ToInt32((i * pbProcessStatus.Maximum / iTotalEmployees));
                            // When a transfer fails, that employee's period and cycle data is
                            // cleared inside the shared transaction. The EMP_NO value is quoted
                            // through SqlText.
                            if (!obj.TransferStart(ref iProcessCount, ref iNotProcessed, tblEmployee.Rows[i - 1]["EMP_NO"].ToString(), null))
                            {
                                Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, " AND EMPLOYEE.EMP_NO IN ('" + SqlText(tblEmployee.Rows[i - 1]["EMP_NO"].ToString()) + "')", Run_Obj.DB.dbTrans);
                            }

                            dr = dtEmpStatus.NewRow();
                            dr["STATUS"] = obj.sEmpStatus;
                            dtEmpStatus.Rows.Add(dr);
                            e.UpdateProgress(iPrg, "Processing @" + iPrg.ToString() + " : " + obj.sEmpStatus);
                            sb.Append(obj.sEmpStatus + "\r\n\r\n");
                        }
                    }

                    Session["procesingEmp"] = sb.ToString();

                    #endregion
                    #region Reconciliation(TORMENEX)

                    // The reconciliation loop continues the progress count after the main list
                    // while r walks the reconciliation table from its first row. With 5 main and 2
                    // extra employees, i runs 6 to 7 while r runs 1 to 2. The processed count is
                    // saved here and restored afterwards, so these transfers do not change the
                    // reported total.
                    int iProcessedEmployees = obj.ProcessedEmployees;
                    int r = 1;
                    for (i = tblEmployee.Rows.Count + 1; i <= iTotalEmployees; i++)
                    {
                        obj.RELOADBASIC = true;
                        int iPrg = Convert.ToInt32((i * pbProcessStatus.Maximum / iTotalEmployees));

                        if (!obj.TransferStart(ref iProcessCount, ref iNotProcessed, dtReconcileEmployees.Rows[r - 1]["EMP_NO"].ToString(), null))
                        {
                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, " AND EMPLOYEE.EMP_NO IN ('" + SqlText(dtReconcileEmployees.Rows[r - 1]["EMP_NO"].ToString()) + "')", Run_Obj.DB.dbTrans);
                        }

                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = obj.sEmpStatus;
                        dtEmpStatus.Rows.Add(dr);

                        r++;
                        e.UpdateProgress(iPrg, "Processing @" + iPrg.ToString() + " : " + obj.sEmpStatus);
                    }
                    obj.ProcessedEmployees = iProcessedEmployees;
                    #endregion
                    // These keys are what Page_Load and other pages read to show results;
                    // PROCESSED triggers the finish handling.
                    HttpContext.Current.Session["EMPSTATS"] = dtEmpStatus;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = obj.ProcessedEmployees;
                    HttpContext.Current.Session["INOTPROCESSED"] = obj.INOTPROCESSED;
                    HttpContext.Current.Session["IPROCESSCOUNT"] = iProcessCount;
                    HttpContext.Current.Session["PROCESSED"] = true;

                    // INSERT AUDIT
                    if (obj.CONNECTIONS.State == ConnectionState.Open == false) obj.CONNECTIONS.Open();
                    Lorrerex.PayrollCore.DataAccess._AUDIT audit = new Lorrerex.PayrollCore.DataAccess._AUDIT(obj.CONNECTIONS, obj.TRANSACTIONS);
                    audit.AddNew();
                    audit.TABLENAME = "P_HTRX";
                    audit.FIELDNAME = "PROCESS CASUAL RUN (" + CYCLE + ")";
                    audit.OLD_VALUE = " ";
                    audit.NEW_VALUE = EPayrollSession.XQuery != string.Empty ? "XQUERY" : "";
                    audit.USERID = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : "";
                    audit.TRANSTAMP = System.DateTime.Now;
                    audit.EMP_NO = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                    audit.OP = "PROCESS";
                    audit.OP_DESC = "PROCESS CASUAL RUN";
                    audit.OTHER_DESC = "PROCESS CASUAL RUN";
                    audit.PERIOD = PERIOD;
                    audit.CYCLE = CYCLE;
                    audit.Save();
                    audit = null;
                    // INSERT END
                    if (obj.CONNECTIONS.State == ConnectionState.Open == false) obj.CONNECTIONS.Open();

                    // PROCESSED was set just above, so the reference table is emptied here. A
                    // failure is logged to the message log and not thrown.
                    if ((bool)Session["PROCESSED"])
                    {
                        // CLEAR REF TABLE TO PREVENT - CANNOT OPEN EMPLOYEE TABLE 
                        try
                        {
                            Lorrerex.PayrollCore.DataAccess._TABLE_REF dArsdelete = new Lorrerex.PayrollCore.DataAccess._TABLE_REF(obj.CONNECTIONS, obj.TRANSACTIONS);
                            dArsdelete.DeleteAll();
                        }
                        catch (Exception exc)
                        {
                            MESSAGELOG msg = new MESSAGELOG(obj.CONNECTIONS, obj.TRANSACTIONS);
                            msg.LogThis(exc.Message, 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                        }
                    }
                    Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                    if (obj.CONNECTIONS.State == ConnectionState.Open == false) obj.CONNECTIONS.Open();
                    Run_Obj.DB.dbConn = obj.CONNECTIONS;
                    Run_Obj.DB.dbTrans = obj.TRANSACTIONS;

                    // Sets ERRORMSG to "1" when bank-check entries were logged for this page, so
                    // Page_Load shows the PROCESS error report.
                    Session["ERRORMSG"] = (Run_Obj.GetMessageLogBankCheck(PERIOD, CYCLE, "PROCESS", "CASUALPROCESS.ASPX") > 0) ? "1" : null;

                    obj.CONNECTIONS.Close();
                    obj = null;
                }
                else
                {
                    HttpContext.Current.Session["EMPSTATS"] = null;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = 0;
                    HttpContext.Current.Session["INOTPROCESSED"] = 0;
                    HttpContext.Current.Session["IPROCESSCOUNT"] = 0;
                    HttpContext.Current.Session["PROCESSED"] = true;
                    Session["transfermsg"] = "";
                }

            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Wraps _RunObj, which is a separate field from the Run_Obj used by the handlers.
        /// </summary>
        public PayrollRunAdapter RunObj
        {
            get { return _RunObj; }
            set { _RunObj = value; }
        }
        PayrollRunAdapter _RunObj;
        /// <summary>
        /// Writes an audit row, then clears the period and cycle in one transaction, limited by
        /// XQUERY, BQUERY and a last-payment filter. The full-casual setting chooses which clear
        /// routine runs. A failed clear is rolled back, and other errors are shown in a prompt.
        /// </summary>
        protected void ClearPayRoll()
        {
            Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();
            string _sCOUNTRY = EPayrollSession.Country;
            System.DateTime t1, t2;
            t1 = lib.ResetDateTime("01", "01", PERIOD.Substring(0, 4));
            t2 = lib.ResetDateTime("12", "31", PERIOD.Substring(0, 4));

            string sDate1 = t1.ToString("yyyy-MM-dd");
            // Keeps employees whose last payment date falls on or after the start of PERIOD's
            // year, or is null, or equals the fallback sentinel date.
            String strQuery0 = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sDate1 + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            try
            {


                Lorrerex.PayrollCore.Core.PAYROLL_MAIN obj = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);


                Dictionary<string, object> dicParam = new Dictionary<string, object>();

                obj.BATCH_GROUP = BATCH_GROUP;
                obj.COUNTRY = _sCOUNTRY;

                //AUDIT
                Lorrerex.PayrollCore.DataAccess._AUDIT audit = new Lorrerex.PayrollCore.DataAccess._AUDIT(obj.CONNECTIONS, obj.TRANSACTIONS);
                // With an ad-hoc query the audit records the query text and a SETTINGS
                // description. Without one it records a mid-month or end-month description, chosen
                // by cycle "M".
                if (!string.IsNullOrEmpty(EPayrollSession.XQuery))
                {
                    audit.AddNew();
                    audit.TABLENAME = "P_HTRX";
                    audit.FIELDNAME = "CLEAR CASUAL RUN(" + CYCLE + ")";
                    audit.NEW_VALUE = "XQUERY";
                    audit.OLD_VALUE = "";
                    audit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    audit.TRANSTAMP = System.DateTime.Now;
                    audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    audit.OP = "PROCESS";
                    if (CYCLE.Trim() == "M")
                        audit.OP_DESC = "CLEAR SETTINGS M";
                    else
                        audit.OP_DESC = "CLEAR SETTINGS E";
                    audit.OTHER_DESC = XQUERY + UQUERY;
                    audit.PERIOD = PERIOD;
                    audit.CYCLE = CYCLE;
                    audit.Save();
                }
                else
                {
                    audit.AddNew();
                    audit.TABLENAME = "P_HTRX";
                    audit.FIELDNAME = "CLEAR CASUAL RUN(" + CYCLE + ")";
                    audit.OLD_VALUE = "";
                    audit.NEW_VALUE = "";
                    audit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    audit.TRANSTAMP = System.DateTime.Now;
                    audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    audit.OP = "PROCESS";
                    if (CYCLE.Trim() == "M")
                        audit.OP_DESC = "CLEAR MID MONTH";
                    else
                        audit.OP_DESC = "CLEAR END MONTH";
                    audit.OTHER_DESC = "CASUAL PROCESS";
                    audit.PERIOD = PERIOD;
                    audit.CYCLE = CYCLE;
                    audit.Save();


                }
                audit = null;
                // INSERT END


                try
                {
                    Run_Obj = new PayrollRunAdapter();
                    Run_Obj.OpenDB();
                    Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                    if (isFullCasualPayroll)
                    {
                        Run_Obj.ExecuteClearFullCasualPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + BQUERY + strQuery0, Run_Obj.DB.dbTrans);
                    }
                    else
                    {
                        Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + BQUERY + strQuery0, Run_Obj.DB.dbTrans);
                    }

                    Run_Obj.DB.dbTrans.Commit();
                    Run_Obj.CloseDB();
                }
                catch
                {
                    if (Run_Obj != null && Run_Obj.DB.dbTrans != null)
                        Run_Obj.DB.dbTrans.Rollback();
                }


                obj.CONNECTIONS.Close();
                obj = null;
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);
            }
        }
        /// <summary>
        /// Clears the run after a password check and a period lock check. Companies and employees
        /// that are locked are kept out of the clear, and the rest are cleared in one transaction
        /// with the status written to txtStatus.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {

            if (inputpassword.Value.Trim() == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Please enter password.", false, null);
            }
            else
            {
                Lorrerex.eSolution.ePayroll.BO.User User = new User();
                UserAccessBALClient UserClient = new UserAccessBALClient();
                User.UserID = EPayrollSession.sUserId;
                User.Profile.Code = "";
                // The stored password is compared with the encrypted form of the typed one. When
                // the skip setting is "1", both are replaced by the same placeholder, so the
                // comparison always matches.
                string pwd = UserClient.GetUserPassword(User, GetAccessToken());
                string inputpwd = Lorrerex.WebUtil.CryptorEngine.Encrypt(inputpassword.Value.Trim(), true);
                if (System.Configuration.ConfigurationManager.AppSettings["skip-password-confirmation-clear-payroll"] == "1")
                {
                    pwd = "******";
                    inputpwd = "******";
                }
                if (pwd != inputpwd)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid Password.", false, null);
                }
                else
                {
                    string _sCOMPANY_CODE = EPayrollSession.sCompanyCode;
                    string _sCOUNTRY = EPayrollSession.Country;

                    System.DateTime t1, t2;
                    t1 = Convert.ToDateTime(Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-01-01");
                    t2 = Convert.ToDateTime(Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-12-31");

                    string sDate1 = t1.ToString("yyyy-MM-dd");
                    // Limits the clear to employees hired by the end of PERIOD's year whose last
                    // payment date is on or after the start of that year, or is null or the
                    // sentinel date.
                    String strQuery0 = " AND EMPLOYEE.HIRED_DATE <= '" + t2.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sDate1 + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

                    Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter LockObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
                    LockObj.OpenDB();
                    if (LockObj.GetLockPeriodValue(_sCOMPANY_CODE, _sCOUNTRY, PERIOD) > 0)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period is locked!", false, null);
                        LockObj.CloseDB();
                    }
                    else
                    {
                        try
                        {

                            Run_Obj = new PayrollRunAdapter();
                            Session["ProcessStatus"] = null;

                            Lorrerex.PayrollCore.Core.PAYROLL_MAIN obj = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
                            obj.BATCH_GROUP = BATCH_GROUP;
                            obj.COUNTRY = _sCOUNTRY;

                            // AUDIT
                            Lorrerex.PayrollCore.DataAccess._AUDIT audit = new Lorrerex.PayrollCore.DataAccess._AUDIT(obj.CONNECTIONS, obj.TRANSACTIONS);
                            audit.AddNew();
                            audit.TABLENAME = "P_HTRX";
                            audit.FIELDNAME = "CLEAR CASUAL RUN";
                            audit.OLD_VALUE = audit.OLD_VALUE;
                            audit.NEW_VALUE = audit.NEW_VALUE;
                            audit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                            audit.TRANSTAMP = System.DateTime.Now;
                            audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                            audit.OP = "PROCESS CASUAL";
                            if (CYCLE.Trim() == "M")
                                audit.OP_DESC = "CLEAR CASUAL MID MONTH";
                            else
                                audit.OP_DESC = "CLEAR CASUAL END MONTH";
                            audit.OTHER_DESC = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                            audit.PERIOD = PERIOD;
                            audit.CYCLE = CYCLE;
                            audit.Save();

                            // A second audit row records the query fragments, written only when
                            // both XQUERY and UQUERY are non-empty.
                            if (!string.IsNullOrEmpty(XQUERY) && !string.IsNullOrEmpty(UQUERY))
                            {
                                audit.AddNew();
                                audit.TABLENAME = "P_HTRX";
                                audit.FIELDNAME = "CLEAR CASUAL QUERY.";
                                audit.OLD_VALUE = !string.IsNullOrEmpty(UQUERY) && UQUERY.Trim() != "" ? "UQUERY" : "";
                                audit.NEW_VALUE = !string.IsNullOrEmpty(XQUERY) && XQUERY.Trim() != "" ? "XQUERY" : "";
                                audit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                                audit.TRANSTAMP = System.DateTime.Now;
                                audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                                audit.OP = "PROCESS CASUAL";
                                if (CYCLE.Trim() == "M")
                                    audit.OP_DESC = "CLEAR CASUAL SETTINGS M";
                                else
                                    audit.OP_DESC = "CLEAR CASUAL SETTINGS E";
                                audit.OTHER_DESC = XQUERY + UQUERY;
                                audit.PERIOD = PERIOD;
                                audit.CYCLE = CYCLE;
                                audit.Save();
                            }
                            audit = null;

                            try
                            {
                                Run_Obj = new PayrollRunAdapter();
                                Run_Obj.OpenDB();
                                Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                                // The success text is set early and replaced if the catch below
                                // runs.
                                txtStatus.Text = "Cleared successfully!";
                                String strSource = string.Empty;
                                DataTable dt = new DataTable();


                                // For company "ALL", reads the lock flag of every company that has
                                // employees in the query for this period and country. Locked
                                // companies come first in the results.
                                if (EPayrollSession.sCompanyCode == "ALL")
                                {
                                    strSource = "SELECT COMPANY_CODE,LOCK FROM COMPANIES_COUNTRIES_LOCK \r\n" +
                                                " WHERE COMPANY_CODE IN (SELECT DISTINCT (COMPANY_CODE) COMPANY_CODE FROM EMPLOYEE \r\n" +
                                                " WHERE EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + strQuery0 + ")) \r\n" +
                                                " AND LOCKPERIOD = '" + SqlText(PERIOD) + "' \r\n" +
                                                " AND COUNTRY = '" + SqlText(EPayrollSession.Country) + "' ORDER BY LOCK DESC,COMPANY_CODE";
                                    if (!Run_Obj.DB.FillTable(strSource, true, ref dt))
                                    {
                                        Run_Obj.Rollback();
                                        throw new Exception(Run_Obj.ErrMsg);
                                    }
                                }

                                StringBuilder sb = new StringBuilder();
                                String _COMPANY_CODE = string.Empty;
                                String _EMP_NO = string.Empty;
                                DataTable dtLockedEmployees = new DataTable();
                                DataTable dtLockedEmp = new DataTable();
                                string strLockedCompanyCodes = string.Empty;
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    for (int c = 0; c < dt.Rows.Count; c++)
                                    {
                                        _COMPANY_CODE = dt.Rows[c]["COMPANY_CODE"].ToString().Trim();
                                        if (Convert.ToBoolean(dt.Rows[c]["LOCK"]))
                                        {
                                            sb.Append("@" + (c + 1) + " : Company Code [" + _COMPANY_CODE + "] : Skipped (LOCKED)\r\n");
                                            // Locked company codes build up as code',' pieces, and
                                            // the loop below trims them into a NOT IN list.
                                            strLockedCompanyCodes = strLockedCompanyCodes + SqlText(_COMPANY_CODE) + "','";
                                        }
                                        else
                                        {
                                            // For each unlocked company, collects employees whose
                                            // year-to-date record is locked for this period and
                                            // cycle, and merges them into one table.
                                            strSource = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + SqlText(PERIOD) + "' AND CYCLE ='" + SqlText(CYCLE) + "' and IS_LOCK = 1 \r\n" +
                                                        " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + strQuery0 + "\r\n" +
                                                        " AND COMPANY_CODE = '" + SqlText(_COMPANY_CODE) + "')";
                                            if (!Run_Obj.GetLockedEmployee(ref dtLockedEmp, strSource, true))
                                                {
                                                Run_Obj.Rollback();
                                                throw new Exception(Run_Obj.ErrMsg);
                                            }
                                            // Makes sure the combined table has an EMP_CODE column
                                            // before the first merge.
                                            if (dtLockedEmployees == null || dtLockedEmployees.Columns.Count == 0)
                                            {
                                                DataColumn clmn = new DataColumn("EMP_CODE", typeof(string));

                                                dtLockedEmployees.Columns.Add(clmn);
                                            }
                                            dtLockedEmployees.Merge(dtLockedEmp);
                                        }
                                    }
                                }
                                else
                                {
                                    // A single company goes straight to its locked-employee query.
                                    _COMPANY_CODE = EPayrollSession.sCompanyCode;
                                    strSource = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + SqlText(PERIOD) + "' AND CYCLE ='" + SqlText(CYCLE) + "' and IS_LOCK = 1 \r\n" +
                                                        " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + strQuery0 + "\r\n" +
                                                        " AND COMPANY_CODE = '" + SqlText(_COMPANY_CODE) + "')";
                                    if (!Run_Obj.GetLockedEmployee(ref dtLockedEmployees, strSource, true))
                                    {
                                        Run_Obj.Rollback();
                                        throw new Exception(Run_Obj.ErrMsg);
                                    }
                                }
                                if(strLockedCompanyCodes != string.Empty)
                                {
                                    txtStatus.Text = "Clear successful.But some of Company(s) is locked.\r\n-------------------------------------------------\r\n" + sb.ToString();
                                }
                                if (dtLockedEmployees != null && dtLockedEmployees.Rows.Count > 0)
                                {
                                    sb.Clear();bool isLockedEmpLoyee = false;
                                    // Joins the locked codes with "','". For example, E1 and E2
                                    // give " AND EMPLOYEE.EMP_NO NOT IN ('E1','E2')".
                                    String strLockedEmployee = String.Join("','", dtLockedEmployees.AsEnumerable().Select(x => SqlText(x.Field<string>("EMP_CODE").ToString().Trim())).ToArray());
                                    _EMP_NO = " AND EMPLOYEE.EMP_NO NOT IN ('" + strLockedEmployee + "')";
                                    for (int iEmp = 0; iEmp < dtLockedEmployees.Rows.Count; iEmp++)
                                    { 
                                        sb.Append("@" + (iEmp + 1) + " : Employee [" + dtLockedEmployees.Rows[iEmp]["EMP_CODE"].ToString().Trim()  + "] : Skipped (LOCKED)\r\n");
                                        isLockedEmpLoyee = true;
                                    }
                                    if(isLockedEmpLoyee)
                                        txtStatus.Text = txtStatus.Text + "\r\n\r\nClear successful.But some of Employee(s) is locked.\r\n-------------------------------------------------\r\n" + sb.ToString();
                                }
                                if(strLockedCompanyCodes !=string.Empty)
                                {
                                    // Drops the trailing "','" (three characters). For example,
                                    // "A','B','" becomes "A','B", which wraps to NOT IN('A','B').
                                    strLockedCompanyCodes = strLockedCompanyCodes.Substring(0, strLockedCompanyCodes.Length - 3);
                                    _EMP_NO = _EMP_NO + " AND EMPLOYEE.COMPANY_CODE NOT IN('"+ strLockedCompanyCodes +"')";
                                }

                                // Each overtime employee in the query is cleared one by one, with
                                // the locked-employee and locked-company exclusions appended. All
                                // clears share one transaction that commits only after the loop.
                                DataTable dtAllOTWMEntry = Run_Obj.LoadAllOTEmployee(Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Cycle, XQUERY + UQUERY + BQUERY + strQuery0);
                                if (dtAllOTWMEntry != null && dtAllOTWMEntry.Rows.Count > 0)
                                {
                                    foreach (DataRow row in dtAllOTWMEntry.Rows)
                                    {
                                        Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, " AND EMPLOYEE.EMP_NO IN ('" + SqlText(row["EMP_NO"].ToString().Trim()) + "')" + _EMP_NO, Run_Obj.DB.dbTrans);
                                    }
                                }
                                Run_Obj.DB.dbTrans.Commit();
                                Run_Obj.CloseDB();
                            }
                            catch (Exception exClear)
                            {
                                txtStatus.Text = "Clear failed: " + exClear.Message;
                                // The rollback's own errors are swallowed, so the connection still
                                // closes and the message still shows.
                                try { Run_Obj.DB.dbTrans.Rollback(); } catch { }
                                Run_Obj.CloseDB();
                                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, exClear.Message);
                            }
                            txtMessage.Text = string.Empty;
                            obj.CONNECTIONS.Close();
                            obj = null;
                            Session["PROCESSED"] = null;
                        }
                        catch (Exception ex)
                        {
                            Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);
                        }
                    }
                }
            }
        }
        #region user access


        /// <summary>
        /// Hides a menu link when the session's access table has a row for that parent and node
        /// with ALLOW_VIEW 'F'. One DataView is reused by swapping its filter. Nothing is hidden
        /// when the session token is missing.
        /// </summary>
        private void UserAccess()
        {
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter Ba = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            if (((EPayrollToken)Session["EPayrollToken"]) != null)
            {

                DataTable dt1 = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).DtUserAccess;
                DataView dtView = new DataView(dt1);
                string _sFilter;
                _sFilter = "PARENT_ID = '10080000' AND NODE_ID='10080010' AND ALLOW_VIEW='F'";
                dtView.RowFilter = _sFilter;
                if (dtView.Count > 0)
                {
                    menu_otsetup.Visible = false;
                }
                _sFilter = "PARENT_ID = '10080000' AND NODE_ID='10080020' AND ALLOW_VIEW='F'";
                dtView.RowFilter = _sFilter;
                if (dtView.Count > 0)
                {
                    menu_dataentry.Visible = false;
                }
                _sFilter = "PARENT_ID = '10080000' AND NODE_ID='10080030' AND ALLOW_VIEW='F'";
                dtView.RowFilter = _sFilter;
                if (dtView.Count > 0)
                {
                    menu_process.Visible = false;
                }

                _sFilter = "PARENT_ID = '10080000' AND NODE_ID='10080040' AND ALLOW_VIEW='F'";
                dtView.RowFilter = _sFilter;
                if (dtView.Count > 0)
                {
                    menu_report.Visible = false;
                }
            }
        }
        #endregion
    }
}
