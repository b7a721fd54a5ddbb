/*
 * Runs an overtime payroll pass for one period and cycle, and clears it again on request.
 * Page_Load works out the period, cycle and SQL filter fragments from the login session, any
 * import overrides and PayrollRunAdapter.InitializeData, then binds the batch-group grid. The
 * progress-bar task pbProcessStatus_RunTask first hands the batch groups to ProcessOTTransfer and
 * loads the employee list, then ExecuteEngine checks the reference table and calls
 * PAYROLL_MAIN.TransferStart once per employee. Results cross requests through Session keys such
 * as PROCESSED, procesingEmp, MESSAGELOGIDTRX, ERRORMSG and RECONCILE_EMP, so the Page_Load that
 * follows a run shows the status text and the error report. btnClear_Click checks the password and
 * lock state, then clears payroll rows for overtime employees, skipping locked companies and
 * employees.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.Customization.EllevexInternal
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Windows.Forms;
    using FlexCel.Report;
    using FlexCel.XlsAdapter;
    using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
    using EO.Web;
    using Lorrerex.DbUtil;
    using Lorrerex.PayrollCore.BusinessLogic;
    using Lorrerex.PayrollCore.DataAccess;
    using Lorrerex.PayrollCore.Lib;

    using Lorrerex.WebUtil;
    using Lorrerex.PayrollCore.Connection;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.PayrollCore.Core;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.DAL;
    using Lorrerex.eSolution.ePayroll.Reports.Payslip;
    using Lorrerex.eSolution.ePayroll.UserAccessService;

    public partial class OverTimeProcess : EPayrollBasePage
    {
        /// <summary>
        /// Set on every request from the setup parameter "full_casual_payroll". It chooses the
        /// full-casual branch in ClearPayRoll and is passed on to PAYROLL_MAIN.
        /// </summary>
        bool isFullCasualPayroll = false;
        /// <summary>
        /// Set at the end of every Page_Load from the app setting SkipTransactionInProcess, and
        /// copied onto PAYROLL_MAIN in ExecuteEngine.
        /// </summary>
        private bool IsSkipTransactionInProcess = false;
        /// <summary>
        /// ExecuteEngine reads PERIOD as year in characters 0–3 and month in characters 4–5. CYCLE
        /// holds either the W1–W5 label or the raw cycle code, or a session override.
        /// </summary>
        private string PERIOD, CYCLE;
        /// <summary>
        /// SQL filter fragments that start with " AND ...". InitializeData fills them, and they are
        /// pasted directly into the WHERE clauses used when loading and clearing employees.
        /// </summary>
        private string XQUERY, UQUERY;
        /// <summary>
        /// Taken from the session DbToken when one exists, otherwise from the SqlDatabase app
        /// setting. It is passed to the PAYROLL_MAIN constructor.
        /// </summary>
        private string DBNAME;
        /// <summary>
        /// Parsed from PERIOD in ExecuteEngine. They fall back to 1950 and 1 when parsing fails.
        /// </summary>
        private int iYEAR, iMONTH;
        /// <summary>
        /// NewConnection creates this connection wrapper and EndConnection closes it. It is used
        /// only for loading the employee list.
        /// </summary>
        myDBConnect DB;
        /// <summary>
        /// NewConnection always sets TRANSACTIONS to null, so _TABLE_REF reads run without a
        /// transaction.
        /// </summary>
        IDbConnection CONNECTIONS;
        IDbTransaction TRANSACTIONS;

        // tbl for employee list
        DataTable tblEmployee;
        /// <summary>
        /// Gathers one status block per employee during ExecuteEngine. Page_Load shows the result
        /// in txtStatus after it is stored under Session "procesingEmp".
        /// </summary>
        StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Batch filter fragment from InitializeData. It is appended after XQUERY and UQUERY in the
        /// clear queries.
        /// </summary>
        string BQUERY;
        /// <summary>
        /// Set to "DEFAULT" on every load. It is passed to PAYROLL_MAIN and to every
        /// ExecuteClearPeriodCyle call.
        /// </summary>
        string BATCH_GROUP;
        DataTable tblBatch;
        /// <summary>
        /// Loads the employee list in the progress task and is set back to null before that
        /// connection closes.
        /// </summary>
        _TABLE_REF tableRef;
        /// <summary>
        /// Counters passed by ref into every TransferStart call. iProcessCount ends up in Session
        /// IPROCESSCOUNT.
        /// </summary>
        int iProcessCount;
        int iNotProcessed;
        /// <summary>
        /// Rebuilt whenever it is null. Page_Load sets it to null at the end, so the progress task
        /// builds its own adapter.
        /// </summary>
        private PayrollRunAdapter Run_Obj;
        /// <summary>
        /// Has one STATUS row per employee in the processing order, including locked employees,
        /// whose STATUS stays empty. It is published as Session EMPSTATS.
        /// </summary>
        private DataTable dtEmpStatus; //store StringBuilder output into a datatable adapter
        /// <summary>
        /// Employees returned by GetTRXTableAllEmployeeNotEndInTransfer. Only cycle E loads them,
        /// and only with the customization flag on; they are kept in Session RECONCILE_EMP so the
        /// progress task can read them later.
        /// </summary>
        DataTable dtReconcileEmployees;
        #region

        /// <summary>
        /// Batch groups from LoadOTDataGroupByBatch. They are bound to gvProcessList on first load
        /// and reloaded at the start of each run for ProcessOTTransfer.
        /// </summary>
        private DataTable dtBatchGroup = new DataTable();
        /// <summary>
        /// These _s* values are filled by ref from InitializeData. NewConnection and every
        /// PAYROLL_MAIN constructor use them, so those calls need Page_Load to have run first.
        /// </summary>
        private string _sDBName;
        private string _sCountry;
        private string _sCompanyCode;
        private string _sCompanyName;
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        /// <summary>
        /// Read from the session token in Page_Load.
        /// </summary>
        private string sCustomizedTORMENEX;
        /// <summary>
        /// iMessageLogID is the last PROCESS message-log id before a run, saved as Session
        /// MESSAGELOGIDTRX. iNewMessageLogID is read after the run, and a larger value means the
        /// run wrote messages.
        /// </summary>
        private int iMessageLogID;
        private int iNewMessageLogID;
        /// <summary>
        /// Backing field for the public RunObj property. It is separate from Run_Obj, which the
        /// page uses itself.
        /// </summary>
        private PayrollRunAdapter _RunObj;

        #endregion

        /// <summary>
        /// Standard Code
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region [set isfullcasualpayroll value from syssetup]
            // Only the exact value "1" turns the full-casual mode on. Any other value, including a
            // missing one, leaves it false.
            BaseAdapter adap = new BaseAdapter();
            isFullCasualPayroll = adap.LoadSetupParam("full_casual_payroll", "ePayroll") == "1" ? true : false;
            #endregion
            // Marks the Process tab as the active menu item on every request.
            menu_process.Attributes.Add("class", "nav-link active"); //added menu selection
            // The labels are filled only on the first load. On postbacks they keep their
            // view-state values, which is where PERIOD and CYCLE are read from below.
            if (!IsPostBack)
            {
                string strQuery;
                // The cast assumes an EPayrollToken is in session. An empty QueryCode is shown as
                // "ALL".
                if (!string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).QueryCode))
                    strQuery = ((EPayrollToken)Session["EPayrollToken"]).QueryCode;
                else
                    strQuery = "ALL";

                // For example, a code of " sales " becomes "QUERY: SALES" in the hidden field,
                // while the label keeps the untrimmed text.
                hfSelectQuery.Value = "QUERY: " + strQuery.ToUpper().Trim();
                lblQuerySelect.Text = strQuery;
                lblCompanySelect.Text = EPayrollSession.sCompanyCode;
                lblPeriod.Text = LoginSession.Period;
                // Cycle codes "1" to "5" are shown as W1 to W5. Any other code, such as "E", is
                // shown unchanged, and later comparisons such as CYCLE == "E" depend on that.
                if (LoginSession.Cycle == "1")
                {
                    lblCycle.Text = "W1";
                }
                else if (LoginSession.Cycle == "2")
                {
                    lblCycle.Text = "W2";
                }
                else if (LoginSession.Cycle == "3")
                {
                    lblCycle.Text = "W3";
                }
                else if (LoginSession.Cycle == "4")
                {
                    lblCycle.Text = "W4";
                }
                else if (LoginSession.Cycle == "5")
                {
                    lblCycle.Text = "W5";
                }
                else
                {
                    lblCycle.Text = LoginSession.Cycle;
                }
            }

            #region [NEW code to call from model helper]
            // Read back from the labels so that postbacks, including the progress task request,
            // keep the values chosen on first load.
            PERIOD = lblPeriod.Text;
            CYCLE = lblCycle.Text;
            JqueryConfirmDialog(85);
            System.GC.Collect();

            // Turns off EO.Web runtime debug output.
            EO.Web.Runtime.DebugLevel = int.Parse("0");
            // This connection serves InitializeData, the reconcile lookup and the grid binding,
            // and is closed after them.
            Run_Obj = new PayrollRunAdapter(); //new Run_Obj
            Run_Obj.OpenDB();

            // Every run and clear on this page uses the single DEFAULT batch group.
            BATCH_GROUP = "DEFAULT"; //hardcoded

            //OVERTIME
            if (!Run_Obj.InitializeData("E", BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref BQUERY, ref _sCountry, ref _sDBName, ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
                MsgBox.ErrPrompt(Page, "INITIALIZE DATA FAILED: " + Run_Obj.ErrMsg);

            // With casual import by access right on, the user's own access query is appended to
            // XQUERY. This narrows the employees that the progress task loads.
            if (EPayrollSession.CasualImportByAccessRight == "1")
                XQUERY += EMSGlobal.UserQuery();

            // A non-empty period or cycle left in session by the import process replaces the
            // values taken from the labels and InitializeData.
            PERIOD = Session["PERIODIMPORTPROC"] != null && !string.IsNullOrEmpty(Session["PERIODIMPORTPROC"].ToString()) ? Session["PERIODIMPORTPROC"].ToString() : PERIOD;
            CYCLE = Session["CYCLEIMPORTPROC"] != null && !string.IsNullOrEmpty(Session["CYCLEIMPORTPROC"].ToString()) ? Session["CYCLEIMPORTPROC"].ToString() : CYCLE;

            // The reconcile list is built only on the first load for cycle E with the
            // customization flag set to "1". Otherwise Session RECONCILE_EMP keeps whatever it
            // held before.
            if (CYCLE == "E")
            {
                if (!Page.IsPostBack)
                {
                    if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                    {
                        dtReconcileEmployees = new DataTable();
                        Run_Obj.GetTRXTableAllEmployeeNotEndInTransfer(PERIOD, ref dtReconcileEmployees);
                        Session["RECONCILE_EMP"] = dtReconcileEmployees;
                    }
                }
            }

            if (!IsPostBack)
            {
                // The progress task repeats this call with the same filter, so the grid shows the
                // batch groups that a run will transfer.
                dtBatchGroup = Run_Obj.LoadOTDataGroupByBatch(PERIOD, CYCLE, GetAllQueryToLastPaymentDate(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()));
                //grid: dtBatchGroup
                gvProcessList.DataSource = dtBatchGroup;
                gvProcessList.DataBind();

                //check user access right
                UserAccess();
            }

            // Closes the connection opened above. Run_Obj stays set until the end of Page_Load
            // because CheckLockPeriod uses it.
            Run_Obj.CloseDB();

            // Both the progress task and ExecuteEngine set PROCESSED to true, so the first load
            // after a run lands here. It is reset to false at once so the results appear only
            // once.
            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"])
            {
                lblProcessStatus.Text = "Processing finished!";
                Session["PROCESSED"] = false;

                DataTable tblMessageLog = null;
                int dMessageLog = 0;
                if (Session["procesingEmp"] != null)
                {
                    // Per-employee status text collected by ExecuteEngine in sb.
                    txtStatus.Text = (string)Session["procesingEmp"];
                }
                if (Session["transfermsg"] != null)
                {
                    txtMessage.Text = Session["transfermsg"].ToString();
                }

                if (Run_Obj == null)
                    Run_Obj = new PayrollRunAdapter();
                Run_Obj.OpenDB();
                // The baseline is the id that ExecuteEngine saved before the run when it exists,
                // otherwise the current last id, which makes the comparison below false.
                if (Session["MESSAGELOGIDTRX"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString()))
                    iMessageLogID = Session["MESSAGELOGIDTRX"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString()) ? Convert.ToInt32(Session["MESSAGELOGIDTRX"].ToString()) : 0;
                else
                    iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                // For example, a baseline of 120 and a current id of 123 mean the run logged three
                // or more new PROCESS messages, and the report is shown.
                iNewMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                Run_Obj.CloseDB();

                // The report is shown only on a postback, and only when new log entries exist or
                // ExecuteEngine set ERRORMSG.
                if ((iNewMessageLogID > iMessageLogID || Session["ERRORMSG"] != null)
                    && Page.IsPostBack)
                {
                    //SAVE LOG REPORT
                    if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                    Run_Obj.OpenDB();

                    // "INVALID EMPLOYEE" means the reference-table checks failed and no employee
                    // was run. The report then reads the CASUAL/TABLE_REF messages written during
                    // those checks.
                    if (Session["ERRORMSG"] != null && !string.IsNullOrEmpty(Session["ERRORMSG"].ToString()) && Session["ERRORMSG"].ToString().Trim().ToUpper() == "INVALID EMPLOYEE")
                    {
                        tblMessageLog = Run_Obj.GetMessageLog(PERIOD, CYCLE, "CASUAL", "TABLE_REF");
                        dMessageLog = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "CASUAL", "TABLE_REF");
                        MsgBox.MsgPrompt(Page, "Error(s) found, process transfer aborted!");
                    }
                    else
                    {
                        // Otherwise the report reads the PROCESS messages logged after the
                        // baseline id.
                        tblMessageLog = Run_Obj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
                        dMessageLog = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "PROCESS", iMessageLogID);
                    }

                    // The workbook is kept in session for ErrorReport.aspx, which opens as a
                    // 1100×600 popup.
                    Session["MESSAGELOGIDCASUAL"] = GenerateErrorReport(tblMessageLog);
                    Session["casualError"] = true;
                    ShowDialogPopup(Page, "../Reports/ErrorReport.aspx", true, false, true, true, false, 1100, 600);
                    // Clearing both keys stops the report from opening again on the next postback.
                    Session["MESSAGELOGIDTRX"] = null;
                    Session["ERRORMSG"] = null;
                    Run_Obj.CloseDB();
                }

                // The success popup is shown whenever PROCESSED was set, including after the error
                // report has been queued.
                MsgBoxPayroll(Page, MessageIcon.Success, "Processing Finished!", 400, false);
            }

            // Sends the period and cycle actually in use to client script.
            hfPeriod.Value = PERIOD;
            hfCycle.Value = CYCLE;

            if ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"] != null)
                sCustomizedTORMENEX = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX;
            // A fresh page visit discards status and error keys left over from an earlier run.
            if (!Page.IsPostBack)
            {
                Session["MESSAGELOGIDTRX"] = null;
                Session["ERRORMSG"] = null;
                Session["transfermsg"] = null;
                Session["procesingEmp"] = null;
            }

            #region [default session for number of process emp to 0]
            // When the previous run left unprocessed employees, both counters go back to 0 for the
            // next run.
            if (Session["INOTPROCESSED"] != null && Convert.ToInt32(Session["INOTPROCESSED"]) > 0)
            {
                Session["INOTPROCESSED"] = 0;
                Session["IPROCESSCOUNT"] = 0;
            }
            #endregion

            #region [pg lock enable/disable]
            // CheckLockPeriod enables or disables btnProcess on every request from the current
            // period lock. It needs Run_Obj, so it has to run before Run_Obj is set to null.
            bool isPGLocked = false;
            CheckLockPeriod(isPGLocked);
            #endregion

            // Setting it to null makes the progress task and ExecuteEngine build a fresh adapter.
            Run_Obj = null;
            // Only the exact value "1" turns this on.
            IsSkipTransactionInProcess =
                System.Configuration.ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1";
            #endregion
        }

        /// <summary>
        /// Generate Error Report for PayRun
        /// </summary>
        /// <param name="dtErrorLog"></param>
        /// <returns>(XlsFile)</returns>
        protected XlsFile GenerateErrorReport(DataTable dtErrorLog)
        {
            // The template path is resolved relative to this page. FlexCel fills the template's
            // tags in place within this XlsFile.
            XlsFile Result;
            string sTemplatePath = Server.MapPath("../Payroll/Reports/ErrorReport.xls");
            Result = new XlsFile(sTemplatePath);

            using (FlexCelReport fr = new FlexCelReport())
            {
                // The template can use four constants: CompanyName; Period as PERIOD/CYCLE, for
                // example "202403/W2"; UserID; and ErrorCount, the number of log rows. A null
                // dtErrorLog throws here.
                Dictionary<string, string> sConstantList = new Dictionary<string, string>();
                sConstantList.Add("CompanyName", GetCompanyName());
                sConstantList.Add("Period", PERIOD + "/" + CYCLE);
                sConstantList.Add("UserID", EPayrollSession.sUserId);
                sConstantList.Add("ErrorCount", dtErrorLog.Rows.Count.ToString());

                FlexcelUtility.BindReportParameterToFlexCel(fr, sConstantList);
                // Exposes the log rows to the template under the name dtErrorLog.
                fr.AddTable("dtErrorLog", dtErrorLog);
                fr.Run(Result);
                // The filled workbook is returned, and Page_Load stores it in session.
                return Result;
            }
        }
        public string GetCompanyName()
        {
            // Uses the base-page connection DbConn, into which the company profile is loaded under
            // the table name "CompanyTable".
            base.OpenDB();
            string CompanyName = string.Empty;
            CompanynameAdapter puAdap = new CompanynameAdapter();
            bool bSucc = puAdap.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bSucc)
            {
                // When loading fails, the report gets an empty company name.
                return "";
            }

            // Takes the first profile row; an empty table would throw here.
            DataRow drYear = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            CompanyName = drYear["COMPANY"].ToString().Trim();
            base.CloseDB();
            return CompanyName;
        }

        protected void CheckLockPeriod(bool bCondition)
        {
            // Any lock value above 0 counts as locked and disables btnProcess for the whole page.
            if (Run_Obj.GetLockPeriodValue(EPayrollSession.sCompanyCode, EPayrollSession.Country, PERIOD) > 0)
            {
                btnProcess.Enabled = false;

                // For company "ALL" the prompt appears on every request. For a single company it
                // appears only on first load, so postbacks do not repeat it.
                if (EPayrollSession.sCompanyCode.ToUpper().Trim() == "ALL")
                    MsgBox.MsgPrompt(Page, "Pay Period is locked!");
                else
                {
                    if (!Page.IsPostBack)
                        MsgBox.MsgPrompt(Page, "Pay Period is locked!");
                }
            }
            else
            {
                btnProcess.Enabled = true;
            }
        }

        protected void NewConnection()
        {
            // Builds a separate connection from the values InitializeData returned, so it must be
            // called after Page_Load on the same page instance.
            DB = new myDBConnect();
            DB.SDATABASE = _sDBName;    // DATABASE
            DB.SSERVER = _sServer;      // SERVER IP_ADDRESS
            DB.SUSER = _sUser;          // USER NAME
            DB.SUSERID = _sUserId;      // USER ID
            DB.OpenDB();                // CONNECTION OBJ
            CONNECTIONS = DB.ActiveConnection;
            TRANSACTIONS = null;
        }

        protected void EndConnection()
        {
            // Pairs with NewConnection and closes the connection it opened.
            DB.CloseDB();
        }

        // Processing "Transfer" in new thread-task
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            // Stage one prepares the data. Its errors are logged, and stage two still runs
            // afterwards.
            try
            {
                iNotProcessed = 0;
                pbProcessStatus.Value = 0;

                Run_Obj = new PayrollRunAdapter();
                Run_Obj.OpenDB();
                // Reloads the batch groups with the same filter as the grid, so the transfer works
                // on current data rather than on the grid as first loaded.
                dtBatchGroup = Run_Obj.LoadOTDataGroupByBatch(PERIOD, CYCLE, GetAllQueryToLastPaymentDate(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()));
                Run_Obj.CloseDB();

                StringBuilder sbMissingRate = new StringBuilder();

                //1 for preparing data
                e.UpdateProgress(1, "Prepare data for processing....");
                // ProcessOTTransfer receives the batch groups, the login period and cycle, the
                // user id and the employee filter on the base-page connection. It finishes before
                // the employee list is read.
                PayrollAdapter payrollAdap = new PayrollAdapter();
                base.OpenDB();
                payrollAdap.ProcessOTTransfer(DbConn, dtBatchGroup, LoginSession.Period, LoginSession.Cycle, EPayrollSession.sUserId,
                    GetAllQueryToLastPaymentDate(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()));
                base.CloseDB();

                // gets data-list of all employees to process
                NewConnection();
                // If LoadAllByEmployees(XQUERY) returns false, tblEmployee stays an empty table,
                // and ExecuteEngine's main loop then has nothing to process.
                tblEmployee = new DataTable();
                tableRef = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
                if (tableRef.LoadAllByEmployees(XQUERY))
                {
                    tblEmployee = tableRef.GetDataSet.Tables[0];
                }

                // A first maximum from the employee count, which is replaced below once the
                // reconcile list is known.
                if (tblEmployee != null && tblEmployee.Rows.Count >= 0 && pbProcessStatus.Visible)
                {
                    pbProcessStatus.Maximum = tblEmployee.Rows.Count;
                }

                // Reconcile employees are used only for cycle E when the session list has rows; in
                // every other case the field is cleared.
                if (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0)
                    dtReconcileEmployees = (DataTable)Session["RECONCILE_EMP"];
                else
                    dtReconcileEmployees = null;

                if (tblEmployee != null && tblEmployee.Rows.Count >= 0 && pbProcessStatus.Visible)
                {
                    // For example, 40 employees and 5 reconcile employees give a progress maximum
                    // of 45.
                    if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                        pbProcessStatus.Maximum = tblEmployee.Rows.Count + dtReconcileEmployees.Rows.Count;
                    else
                        pbProcessStatus.Maximum = tblEmployee.Rows.Count;
                }
                // The list has already been copied into tblEmployee, so the loader and its
                // connection can be released.
                tableRef = null;
                EndConnection();

                // The zero-amount notice reaches transfermsg, and so txtMessage, only when
                // sbMissingRate has text.
                if (sbMissingRate.ToString() != string.Empty)
                {
                    string sTransferMsg = "Total amount 0$ found in overtime entry record for following employee(s).\r\n--------------------------------------------------------------------\r\n" + sbMissingRate.ToString();
                    Session["transfermsg"] = sTransferMsg;
                }
            }
            catch (Exception ex)
            {
                // Logged under OVERTIMEPROCESS.ASPX with the OVERTIME module and type, using the
                // adapter created at the top of the try block.
                MESSAGELOG msgLog = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                msgLog.LogThis(ex.Message, 0, "OVERTIMEPROCESS.ASPX", PERIOD, CYCLE, "OVERTIME", "OVERTIME");
            }

            // Stage two runs whatever happened in stage one.
            try
            {
                //2 for Processing data
                ExecuteEngine(e);
            }
            catch (Exception ex)
            {
                if (Run_Obj == null) Run_Obj.OpenDB();
                DataTable dtMessageLog = new DataTable();
                // Exception Error Log
                MESSAGELOG msgLog = new MESSAGELOG(Run_Obj.CONNECTIONS, Run_Obj.TRANSACTIONS);
                // Failures in stage two are logged under PROCESS.ASPX and type PROCESS, separately
                // from stage-one messages.
                msgLog.LogThis(ex.Message, 0, "PROCESS.ASPX", PERIOD, CYCLE, "", "PROCESS");
                msgLog = null;

                // Rolls back the adapter's transaction and closes it. PROCESSED is set so the next
                // Page_Load still shows the finish message and the error report.
                Run_Obj.DB.TransRollback();
                Run_Obj.DB.CloseConnection();
                Run_Obj.CloseDB();
                Run_Obj = null;
                Session["PROCESSED"] = true;
            }
        }

        protected void ExecuteEngine(ProgressTaskEventArgs e)
        {
            Library lxLib = new Library();
            iNotProcessed = 0;
            iProcessCount = 0;

            // Check TRANSFER CPF MAX 20%
            bool CPF20 = chkTransferCPFMax.Checked;

            // Reuses the adapter from the progress task when one exists.
            Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
            Run_Obj.OpenDB();
            // Records the last PROCESS message id before any work. Page_Load compares it with the
            // id after the run to decide whether to show the error report.
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDTRX"] = iMessageLogID;
            Run_Obj.CloseDB();

            DataRow dr;
            DataTable dtErrorLog = new DataTable();
            // A local copy that hides the field, read from the same Session RECONCILE_EMP list as
            // in the progress task.
            DataTable dtReconcileEmployees = (Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0) ? (DataTable)Session["RECONCILE_EMP"] : null;
            dtErrorLog.Columns.Add("EMP_NO", Type.GetType("System.String"));
            dtErrorLog.Columns.Add("FIELD", Type.GetType("System.String"));
            dtErrorLog.Columns.Add("STATUS", Type.GetType("System.String"));
            dtErrorLog.Columns.Add("MESSAGE", Type.GetType("System.String"));

            // Has one STATUS column that receives PAY_MAIN.sEmpStatus for each employee.
            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));

            //retrieve year, month from session
            try
            {
                // For example, PERIOD "202403" gives iYEAR 2024 and iMONTH 3. A period that is too
                // short or not numeric falls back to 1950 and 1.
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
                // GET DB NAME
                if ((DbToken)Session["DbToken"] != null)
                    DBNAME = ((DbToken)Session["DbToken"]).Database;
                else
                    DBNAME = System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString();

                #region [casual - check employee existance]
                // dError adds up the rows from both reference-table checks, and any non-zero total
                // skips the whole payroll run.
                int dError = 0;
                if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                Run_Obj.OpenDB();
                _TABLE_REF tableref = new _TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);

                // Deletes old CASUAL/TABLE_REF messages so the report after this run lists only
                // the problems this run found.
                Run_Obj.DeleteMessageLog(PERIOD, CYCLE, "CASUAL", "TABLE_REF");

                //check if employee is empty
                if (tableref.LoadNonExistentEmployees())
                {
                    // Each employee number in the reference table that has no employee record is
                    // logged. ERRORMSG is set to "INVALID EMPLOYEE", which makes Page_Load read
                    // this log.
                    DataTable tblEx = tableref.GetDataSet.Tables[0];
                    dError = tblEx.Rows.Count;

                    MESSAGELOG ms = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    for (int i = 0; i < tblEx.Rows.Count; i++)
                    {
                        tableref.EMP_NO = tblEx.Rows[i]["EMP_NO"].ToString().Trim();
                        ms.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(tableref.EMP_NO) ? tableref.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!", 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "TABLE_REF", "CASUAL");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }

                // Empties the loader's dataset before it is reused for the next check.
                if (tableref != null && tableref.RowCount > 0) tableref.ClearDataSet();
                string sYEARMONTH = PERIOD;
                // The first day of the period month, so PERIOD "202403" gives
                // ResetDateTime("03","01","2024"). A period shorter than six characters falls back
                // to 01/01/1900.
                DateTime sDATE = !(string.IsNullOrEmpty(sYEARMONTH) || sYEARMONTH.Length < 6) ? lxLib.ResetDateTime(sYEARMONTH.Substring(4, 2), "01", sYEARMONTH.Substring(0, 4)) : Convert.ToDateTime("01/01/1900");

                //check if resigned
                if (tableref.LoadNonActiveEmployees(sDATE, ""))
                {
                    // Employees who are no longer active on that date are logged as terminated and
                    // added to dError.
                    DataTable tblEx = tableref.GetDataSet.Tables[0];
                    dError += tblEx.Rows.Count;

                    MESSAGELOG ms = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    for (int i = 0; i < tblEx.Rows.Count; i++)
                    {
                        tableref.EMP_NO = tblEx.Rows[i]["EMP_NO"].ToString().Trim();
                        ms.LogThis("EMP_NO: " + (!string.IsNullOrEmpty(tableref.EMP_NO) ? tableref.EMP_NO.Trim() : "") + " ALREADY TERMINATED!", 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "TABLE_REF", "CASUAL");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }

                // The first row of the casual allowance settings gives who bears CPF and the
                // deduction flag, plus the lump-sum flag when that column exists. All three stay
                // empty when there are no rows.
                string sBornedByEr = string.Empty;
                string sBornedByEe = string.Empty;
                string sLumpEEER = string.Empty;
                CasualAllowanceDAL casualAllowDAL = new CasualAllowanceDAL();
                base.OpenDB();
                DataTable dt = casualAllowDAL.LoadData(DbConn);
                base.CloseDB();

                if (dt != null && dt.Rows.Count > 0)
                {
                    sBornedByEr = dt.Rows[0]["BORNED_BY_EMP"].ToString();
                    sBornedByEe = dt.Rows[0]["CPF_DEDUCT"].ToString();
                    if (dt.Columns.Contains("LUMP_EE_ER"))
                        sLumpEEER = dt.Rows[0]["LUMP_EE_ER"].ToString().Trim();
                }
                dt.Dispose();
                tableref = null;
                Run_Obj.CloseDB();
                #endregion

                // The payroll runs only when neither check found a row. Otherwise the else branch
                // publishes zero counts.
                if (dError == 0)
                {
                    // Built from the same period, cycle, database and user values as the page. Its
                    // CONNECTIONS and TRANSACTIONS are shared with Run_Obj below.
                    PAYROLL_MAIN PAY_MAIN = new PAYROLL_MAIN(PERIOD, CYCLE, DBNAME, _sUser, _sUserId, _sServer);
                    PAY_MAIN.CPF_20_PERCENT = CPF20; //TRANSFER MAX CPF

                    // These settings make it a real run rather than a trial or a recalculation:
                    // basic pay is reloaded, and NPL entered by users is kept.
                    PAY_MAIN.CTYPE = "";
                    PAY_MAIN.RELOADBASIC = true;
                    PAY_MAIN.RECALC = false;
                    PAY_MAIN.TRIAL_RUN = false;
                    PAY_MAIN.BATCH_GROUP = BATCH_GROUP;
                    PAY_MAIN.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    PAY_MAIN.IsSkipTransactionInProcess = IsSkipTransactionInProcess;
                    PAY_MAIN.ISENCRYPT = EPayrollSession.IsEncrypt;
                    PAY_MAIN.FULL_CASUAL_PAYROLL = isFullCasualPayroll;
                    PAY_MAIN.PROCESSTYPE = "0";
                    PAY_MAIN.KEEP_USER_NPL = true;

                    // Uses the country from the session token, or SINGAPORE when the token has no
                    // country.
                    if (HttpContext.Current.Session["EPayrollToken"] != null &&
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                        PAY_MAIN.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                    else
                        PAY_MAIN.COUNTRY = "SINGAPORE";

                    //Progressbar
                    int i = 1;
                    int intProgress = 0;
                    // iReconcileEmp is the total number of employees in both loops and is the
                    // denominator for progress.
                    int iReconcileEmp = tblEmployee.Rows.Count;
                    if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                        iReconcileEmp = iReconcileEmp + dtReconcileEmployees.Rows.Count;

                    // Progress is reported as a percentage. For example, with 4 employees and 2
                    // reconcile employees, employee 3 reports 3×100/6 = 50.
                    pbProcessStatus.Maximum = 100;
                    PAY_MAIN._CPF_BORNED_BY_ER = sBornedByEr;
                    PAY_MAIN._CPF_BORNED_BY_EE = sBornedByEe;
                    PAY_MAIN.LumpSumEeAndEr = sLumpEEER; //LUMP SUM EE and ER

                    PAY_MAIN.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

                    if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                    // Sharing PAY_MAIN's connection and transaction makes each per-employee clear
                    // part of the run's own transaction.
                    Run_Obj.DB.dbConn = PAY_MAIN.CONNECTIONS;
                    Run_Obj.DB.dbTrans = PAY_MAIN.TRANSACTIONS;

                    #region Processing Transer - Step TransferStart
                    i = 1;
                    // i counts from 1 for the progress messages, so the current row is at index
                    // i−1.
                    for (; i <= tblEmployee.Rows.Count; i++)
                    {
                        bool bPGLocked = false;
                        // For company "ALL", each employee's own company lock is checked first.
                        // The per-employee lock for this cycle is checked only when that company
                        // check does not already lock the employee.
                        if (!string.IsNullOrEmpty(EPayrollSession.sCompanyCode) && EPayrollSession.sCompanyCode.Trim().ToUpper() == "ALL")
                        {
                            if (Run_Obj.GetLockPeriodValue(EPayrollSession.sCompanyCode, EPayrollSession.CountryCode, PERIOD, tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                bPGLocked = true;
                        }
                        if (!bPGLocked)
                        {
                            if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                                bPGLocked = true;
                        }

                        if (bPGLocked)
                        {
                            // A locked employee is skipped without calling TransferStart and
                            // lowers ProcessedEmployees by one when it is above zero. The status
                            // row is added with an empty STATUS.
                            if (PAY_MAIN.ProcessedEmployees > 0) PAY_MAIN.ProcessedEmployees -= 1;
                            dr = dtEmpStatus.NewRow();
                            intProgress = Convert.ToInt32((i * pbProcessStatus.Maximum) / tblEmployee.Rows.Count);

                            e.UpdateProgress(intProgress, "@" + i.ToString() + " Employee# : " + tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED)\r\n");

                            // Locked employees appear in the status text as "Skipped (LOCKED)".
                            sb.Append("@" + i.ToString() + " Employee# : " + tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED)\r\n\r\n");
                            dtEmpStatus.Rows.Add(dr);
                        }
                        else
                        {
                            PAY_MAIN.RELOADBASIC = true;

                            intProgress = Convert.ToInt32((i * pbProcessStatus.Maximum) / iReconcileEmp);

                            // When TransferStart returns false, this employee's rows for the
                            // period and cycle are cleared within the run transaction. The
                            // employee number is escaped inside the IN filter.
                            if (!PAY_MAIN.TransferStart(ref iProcessCount, ref iNotProcessed, tblEmployee.Rows[i - 1]["EMP_NO"].ToString(), null))
                            {
                                Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE,
                                ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, " AND EMPLOYEE.EMP_NO IN ('" + EscapeSql(tblEmployee.Rows[i - 1]["EMP_NO"].ToString()) + "')", Run_Obj.DB.dbTrans);
                            }

                            dr = dtEmpStatus.NewRow();
                            // sEmpStatus holds the message TransferStart produced for this
                            // employee.
                            dr["STATUS"] = PAY_MAIN.sEmpStatus;
                            dtEmpStatus.Rows.Add(dr);

                            e.UpdateProgress(intProgress, "Processing @" + intProgress.ToString() + " : " + PAY_MAIN.sEmpStatus);
                            sb.Append(PAY_MAIN.sEmpStatus + "\r\n\r\n");
                        }
                    }

                    // Stores only the main-loop text; reconcile employees are not added to sb.
                    Session["procesingEmp"] = sb.ToString();
                    #endregion

                    #region Processing Reconcile Employee - Step TransferStart (only for CYCLE = E, normal employee only)
                    // ProcessedEmployees is saved here and restored after the reconcile loop, so
                    // reconcile employees do not change the count published as EMPSTATSCOUNT.
                    int iProcessEmp = (int)PAY_MAIN.ProcessedEmployees;

                    int j = 1;
                    // Progress carries on from the main count, while j indexes the reconcile rows
                    // from 1. When there is no reconcile list, iReconcileEmp equals the main count
                    // and the loop does not run.
                    i = tblEmployee.Rows.Count + 1;
                    for (; i <= iReconcileEmp; i++)
                    {
                        PAY_MAIN.RELOADBASIC = true;
                        intProgress = Convert.ToInt32((i * pbProcessStatus.Maximum) / iReconcileEmp);

                        if (!PAY_MAIN.TransferStart(ref iProcessCount, ref iNotProcessed, dtReconcileEmployees.Rows[j - 1]["EMP_NO"].ToString(), null))
                        {
                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE,
                            ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, " AND EMPLOYEE.EMP_NO IN ('" + EscapeSql(dtReconcileEmployees.Rows[j - 1]["EMP_NO"].ToString()) + "')", Run_Obj.DB.dbTrans);
                        }

                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = PAY_MAIN.sEmpStatus;
                        dtEmpStatus.Rows.Add(dr);

                        j++;
                        e.UpdateProgress(intProgress, "Processing @" + intProgress.ToString() + " : " + PAY_MAIN.sEmpStatus);
                    }

                    PAY_MAIN.ProcessedEmployees = iProcessEmp; //retrieve back to current process related employees
                    #endregion

                    // Publishes the run results to session; Page_Load resets INOTPROCESSED and
                    // IPROCESSCOUNT after it has shown them.
                    HttpContext.Current.Session["EMPSTATS"] = dtEmpStatus;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = PAY_MAIN.ProcessedEmployees;
                    HttpContext.Current.Session["INOTPROCESSED"] = PAY_MAIN.INOTPROCESSED;
                    HttpContext.Current.Session["IPROCESSCOUNT"] = iProcessCount;
                    HttpContext.Current.Session["PROCESSED"] = true;

                    #region [Insert table audit]
                    // Reopens PAY_MAIN's connection if it was closed before writing the audit row.
                    if (!(PAY_MAIN.CONNECTIONS.State == ConnectionState.Open)) PAY_MAIN.CONNECTIONS.Open();
                    // The audit row records the cycle in FIELDNAME and, when an ad-hoc query was
                    // used, the marker "XQUERY" rather than the query text.
                    _AUDIT auditx = new _AUDIT(PAY_MAIN.CONNECTIONS, PAY_MAIN.TRANSACTIONS);
                    auditx.AddNew();
                    auditx.TABLENAME = "P_HTRX";
                    auditx.FIELDNAME = "PROCESS CASUAL RUN (" + CYCLE + ")";
                    auditx.OLD_VALUE = " ";
                    auditx.NEW_VALUE = EPayrollSession.XQuery != string.Empty ? "XQUERY" : "";
                    auditx.USERID = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : "";
                    auditx.TRANSTAMP = DateTime.Now;
                    auditx.EMP_NO = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                    auditx.OP = "PROCESS";
                    auditx.OP_DESC = "PROCESS CASUAL RUN";
                    auditx.OTHER_DESC = "PROCESS CASUAL RUN";
                    auditx.PERIOD = PERIOD;
                    auditx.CYCLE = CYCLE;
                    auditx.Save();
                    auditx = null;
                    if (!(PAY_MAIN.CONNECTIONS.State == ConnectionState.Open)) PAY_MAIN.CONNECTIONS.Open();

                    // After a completed run the reference table is emptied. A failure here is only
                    // logged, so the run still counts as done.
                    if ((bool)Session["PROCESSED"])
                    {
                        try
                        {
                            _TABLE_REF objTableRef = new _TABLE_REF(PAY_MAIN.CONNECTIONS, PAY_MAIN.TRANSACTIONS);
                            //delete all records
                            objTableRef.DeleteAll();
                        }
                        catch (Exception ery)
                        {
                            MESSAGELOG msgLog = new MESSAGELOG(PAY_MAIN.CONNECTIONS, PAY_MAIN.TRANSACTIONS);
                            msgLog.LogThis(ery.Message, 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                        }
                    }

                    if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                    if (!(PAY_MAIN.CONNECTIONS.State == ConnectionState.Open)) PAY_MAIN.CONNECTIONS.Open();
                    Run_Obj.DB.dbConn = PAY_MAIN.CONNECTIONS;
                    Run_Obj.DB.dbTrans = PAY_MAIN.TRANSACTIONS;
                    // ERRORMSG becomes "1" when PROCESS bank-check messages exist for this page.
                    // Because it is not "INVALID EMPLOYEE", Page_Load then builds the report from
                    // the PROCESS log.
                    Session["ERRORMSG"] = Run_Obj.GetMessageLogBankCheck(PERIOD, CYCLE, "PROCESS", "CASUALPROCESS.ASPX") > 0 ? "1" : null;
                    #endregion

                    // Closes the run's connection once the audit and bank check have finished.
                    PAY_MAIN.CONNECTIONS.Close();
                    PAY_MAIN = null;
                }
                else
                {
                    // Validation failed, so counts are zeroed and PROCESSED is still set.
                    // Page_Load then shows the CASUAL/TABLE_REF error report.
                    HttpContext.Current.Session["EMPSTATS"] = null;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = 0;
                    HttpContext.Current.Session["INOTPROCESSED"] = 0;
                    HttpContext.Current.Session["IPROCESSCOUNT"] = 0;
                    HttpContext.Current.Session["PROCESSED"] = true;
                    Session["transfermsg"] = "";
                }
            }
            catch (Exception ex)
            {
                // Rethrows to the progress task's second catch, which logs the error and rolls
                // back.
                throw ex;
            }
        }

        /// <summary>
        /// Exposes _RunObj to other code; it has no link to the Run_Obj field that this page uses.
        /// </summary>
        public PayrollRunAdapter RunObj
        {
            get { return _RunObj; }
            set { _RunObj = value; }
        }

        //CLEAR PAYROLL
        protected void ClearPayRoll()
        {
            // The whole-year window comes from the first four characters of PERIOD, so PERIOD must
            // have at least four characters.
            Library lxLib = new Library();
            string sCountry = EPayrollSession.Country;
            DateTime dtFrom = lxLib.ResetDateTime("01", "01", PERIOD.Substring(0, 4));
            DateTime dtTo = lxLib.ResetDateTime("12", "31", PERIOD.Substring(0, 4));
            string dtStartDt = dtFrom.ToString("yyyy-MM-dd");

            // Keeps employees whose last payment date falls in or after the start of the year, or
            // is null or 01/01/1900. For example, PERIOD "202403" gives '2024-01-01'.
            string queryLH = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + dtStartDt + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            try
            {
                // PAY_MAIN provides the connection for writing the audit rows, and is closed at
                // the end.
                PAYROLL_MAIN PAY_MAIN = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
                //CASUAL
                Dictionary<string, object> paramsList = new Dictionary<string, object>();
                PAY_MAIN.BATCH_GROUP = BATCH_GROUP;
                PAY_MAIN.COUNTRY = sCountry;

                // AUDIT - USER ACCESS CONTROL
                _AUDIT field = new _AUDIT(PAY_MAIN.CONNECTIONS, PAY_MAIN.TRANSACTIONS);

                // With an ad-hoc query, the audit stores the XQUERY and UQUERY text in OTHER_DESC.
                // Without one, it records "CASUAL PROCESS".
                if (!string.IsNullOrEmpty(EPayrollSession.XQuery))
                {
                    field.AddNew();
                    field.TABLENAME = "P_HTRX";
                    field.FIELDNAME = "CLEAR CASUAL RUN(" + CYCLE + ")";
                    field.NEW_VALUE = "XQUERY";
                    field.OLD_VALUE = "";
                    field.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    field.TRANSTAMP = DateTime.Now;
                    field.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    field.OP = "PROCESS";
                    // Cycle "M" is logged as mid-month, and every other cycle as end-of-month.
                    if (CYCLE.Trim() == "M") field.OP_DESC = "CLEAR SETTINGS M"; else field.OP_DESC = "CLEAR SETTINGS E";
                    field.OTHER_DESC = XQUERY + UQUERY;
                    field.PERIOD = PERIOD;
                    field.CYCLE = CYCLE;
                    field.Save();
                }
                else
                {
                    field.AddNew();
                    field.TABLENAME = "P_HTRX";
                    field.FIELDNAME = "CLEAR CASUAL RUN(" + CYCLE + ")";
                    field.OLD_VALUE = "";
                    field.NEW_VALUE = "";
                    field.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    field.TRANSTAMP = DateTime.Now;
                    field.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    field.OP = "PROCESS";
                    if (CYCLE.Trim() == "M") field.OP_DESC = "CLEAR MID MONTH"; else field.OP_DESC = "CLEAR END MONTH";
                    field.OTHER_DESC = "CASUAL PROCESS";
                    field.PERIOD = PERIOD;
                    field.CYCLE = CYCLE;
                    field.Save();
                }
                field = null;

                //execute clear
                PayrollRunAdapter runObj = null;
                try
                {
                    runObj = new PayrollRunAdapter();
                    runObj.OpenDB();
                    // An explicit transaction makes the clear all-or-nothing: it commits below or
                    // rolls back in the catch.
                    runObj.DB.dbTrans = runObj.DB.dbConn.BeginTransaction();

                    // In full-casual mode a separate clear routine runs. Both paths use the filter
                    // XQUERY + BQUERY + the year window.
                    if (isFullCasualPayroll)
                    {
                        runObj.ExecuteClearFullCasualPeriodCyle(PERIOD, CYCLE,
                            ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + BQUERY + queryLH, runObj.DB.dbTrans);
                    }
                    else
                    {
                        runObj.ExecuteClearPeriodCyle(PERIOD, CYCLE,
                            ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + BQUERY + queryLH, runObj.DB.dbTrans);
                    }

                    runObj.DB.dbTrans.Commit();
                    runObj.CloseDB();
                }
                catch
                {
                    // A failed clear is rolled back and closed without any message to the user.
                    if (runObj != null && runObj.DB.dbTrans != null) runObj.DB.dbTrans.Rollback();
                    if (runObj != null) runObj.CloseDB();
                }

                PAY_MAIN.CONNECTIONS.Close();
                PAY_MAIN = null;
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(Page, ex.Message);
            }
        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
            // An empty password stops the clear before any lookup.
            if (inputpassword.Value.Trim() == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Please enter password.", false, null);
            }
            else
            {
                User user = new User();
                UserAccessBALClient userBAL = new UserAccessBALClient();

                user.UserID = EPayrollSession.sUserId;
                user.Profile.Code = "";
                // The stored password is compared with CryptorEngine.Encrypt of the typed value,
                // so the two encrypted strings must match exactly.
                string realpwd = userBAL.GetUserPassword(user, GetAccessToken());
                string inputpwd = CryptorEngine.Encrypt(inputpassword.Value.Trim(), true);

                // With this app setting at "1", both sides are set to the same text, so the
                // comparison below always passes.
                if (System.Configuration.ConfigurationManager.AppSettings["skip-password-confirmation-clear-payroll"] == "1")
                {
                    realpwd = "******";
                    inputpwd = "******";
                }

                if (realpwd != inputpwd)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid Password.", false, null);
                }
                else
                {
                    //check if period locked
                    string sCompanyCode = EPayrollSession.sCompanyCode;
                    string sCountry = EPayrollSession.Country;
                    // Year bounds from the login period. The filter keeps employees hired by 31
                    // December who were last paid in or after that year, or have no real last
                    // payment date.
                    DateTime dtFrom = Convert.ToDateTime(LoginSession.Period.Substring(0, 4) + "-01-01");
                    DateTime dtTo = Convert.ToDateTime(LoginSession.Period.Substring(0, 4) + "-12-31");
                    string dtStartDt = dtFrom.ToString("yyyy-MM-dd");

                    string query = " AND EMPLOYEE.HIRED_DATE <= '" + dtTo.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + dtStartDt + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

                    PayrollRunAdapter objAdap = new PayrollRunAdapter();
                    objAdap.OpenDB();
                    // A lock on the whole period for this company and country blocks the clear
                    // entirely.
                    if (objAdap.GetLockPeriodValue(sCompanyCode, sCountry, PERIOD) > 0)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period is locked!", false, null);
                        objAdap.CloseDB();
                    }
                    else
                    {
                        try
                        {
                            objAdap = new PayrollRunAdapter();
                            Session["ProcessStatus"] = null;

                            // PAY_MAIN is used here only for its connection, to write the audit
                            // rows.
                            PAYROLL_MAIN PAY_MAIN = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);

                            PAY_MAIN.BATCH_GROUP = BATCH_GROUP;
                            PAY_MAIN.COUNTRY = sCountry;
                            // AUDIT
                            _AUDIT field = new _AUDIT(PAY_MAIN.CONNECTIONS, PAY_MAIN.TRANSACTIONS);
                            field.AddNew();
                            field.TABLENAME = "P_HTRX";
                            field.FIELDNAME = "CLEAR CASUAL RUN";
                            field.OLD_VALUE = field.OLD_VALUE;
                            field.NEW_VALUE = field.NEW_VALUE;
                            field.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                            field.TRANSTAMP = DateTime.Now;
                            field.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                            field.OP = "PROCESS CASUAL";
                            if (CYCLE.Trim() == "M") field.OP_DESC = "CLEAR CASUAL MID MONTH"; else field.OP_DESC = "CLEAR CASUAL END MONTH";
                            // Only records whether an ad-hoc query was in use, not its text.
                            field.OTHER_DESC = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                            field.PERIOD = PERIOD;
                            field.CYCLE = CYCLE;
                            field.Save();

                            // A second audit row, carrying the filter text, is written only when
                            // both XQUERY and UQUERY are non-empty.
                            if (!string.IsNullOrEmpty(XQUERY) && !string.IsNullOrEmpty(UQUERY))
                            {
                                field.AddNew();
                                field.TABLENAME = "P_HTRX";
                                field.FIELDNAME = "CLEAR CASUAL QUERY.";
                                field.OLD_VALUE = !string.IsNullOrEmpty(UQUERY) && UQUERY.Trim() != "" ? "UQUERY" : "";
                                field.NEW_VALUE = !string.IsNullOrEmpty(XQUERY) && XQUERY.Trim() != "" ? "XQUERY" : "";
                                field.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                                field.TRANSTAMP = DateTime.Now;
                                field.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                                field.OP = "PROCESS CASUAL";
                                if (CYCLE.Trim() == "M") field.OP_DESC = "CLEAR CASUAL SETTINGS M"; else field.OP_DESC = "CLEAR CASUAL SETTINGS E";
                                field.OTHER_DESC = XQUERY + UQUERY;
                                field.PERIOD = PERIOD;
                                field.CYCLE = CYCLE;
                                field.Save();
                            }
                            field = null;

                            //execute clear
                            try
                            {
                                objAdap = new PayrollRunAdapter();
                                objAdap.OpenDB();
                                // All clears below share this transaction. txtStatus is set to
                                // success early and overwritten by the exception message if
                                // anything fails.
                                objAdap.DB.dbTrans = objAdap.DB.dbConn.BeginTransaction();
                                txtStatus.Text = "Cleared successfully!";

                                string sSql = string.Empty;
                                DataTable dt = new DataTable();

                                #region [PLMAL-1669 clear period]
                                // For company "ALL", this fetches the lock flag for each company
                                // with matching employees in this period and country, locked
                                // companies first.
                                if (EPayrollSession.sCompanyCode == "ALL")
                                {
                                    sSql = @"SELECT COMPANY_CODE,LOCK FROM COMPANIES_COUNTRIES_LOCK 
 WHERE COMPANY_CODE IN (SELECT DISTINCT (COMPANY_CODE) COMPANY_CODE FROM EMPLOYEE 
 WHERE EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + query + @")) 
 AND LOCKPERIOD = '" + EscapeSql(PERIOD) + @"' 
 AND COUNTRY = '" + EscapeSql(EPayrollSession.Country) + "' ORDER BY LOCK DESC,COMPANY_CODE";

                                    // A failed lookup rolls back and throws into the catch below,
                                    // which shows the error.
                                    if (!objAdap.DB.FillTable(sSql, true, ref dt))
                                    {
                                        objAdap.Rollback();
                                        throw new Exception(objAdap.ErrMsg);
                                    }
                                }

                                StringBuilder sbLockComp = new StringBuilder();
                                string sCompCode = string.Empty;
                                string strNotInIDs = string.Empty;
                                DataTable dtLockEmpnoCode = new DataTable();
                                DataTable dtLockEmpno = new DataTable();
                                string sLockCompCode = string.Empty;

                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                    {
                                        sCompCode = dt.Rows[i]["COMPANY_CODE"].ToString().Trim();
                                        // A locked company is added to the exclusion list. For an
                                        // unlocked company, its employees locked in YTDEMPL for
                                        // this period and cycle are collected instead.
                                        if (Convert.ToBoolean(dt.Rows[i]["LOCK"]))
                                        {
                                            sbLockComp.Append("@" + (i + 1).ToString() + " : Company Code [" + sCompCode + "] : Skipped (LOCKED)\r\n");
                                            // Builds "code','" pieces. For example, locked A and B
                                            // give "A','B','", which is trimmed later to "A','B".
                                            sLockCompCode = sLockCompCode + EscapeSql(sCompCode) + "','";
                                        }
                                        else
                                        {
                                            sSql = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + EscapeSql(PERIOD) + @"' AND CYCLE ='" + EscapeSql(CYCLE) + @"' and IS_LOCK = 1 
 AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + query + @"
 AND COMPANY_CODE = '" + EscapeSql(sCompCode) + "')";

                                            if (!objAdap.GetLockedEmployee(ref dtLockEmpno, sSql, true))
                                            {
                                                objAdap.Rollback();
                                                throw new Exception(objAdap.ErrMsg);
                                            }

                                            // Adds the EMP_CODE column once, so Merge can add rows
                                            // from each company into one table.
                                            if (dtLockEmpnoCode == null || dtLockEmpnoCode.Columns.Count == 0)
                                            {
                                                DataColumn dc = new DataColumn("EMP_CODE", typeof(string));
                                                dtLockEmpnoCode.Columns.Add(dc);
                                            }
                                            dtLockEmpnoCode.Merge(dtLockEmpno);
                                        }
                                    }
                                }
                                else
                                {
                                    // For a single company, the locked employees of that company
                                    // are loaded directly into dtLockEmpnoCode.
                                    sCompCode = EPayrollSession.sCompanyCode;
                                    sSql = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + EscapeSql(PERIOD) + @"' AND CYCLE ='" + EscapeSql(CYCLE) + @"' and IS_LOCK = 1 
 AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " + XQUERY + UQUERY + BQUERY + query + @"
 AND COMPANY_CODE = '" + EscapeSql(sCompCode) + "')";

                                    if (!objAdap.GetLockedEmployee(ref dtLockEmpnoCode, sSql, true))
                                    {
                                        objAdap.Rollback();
                                        throw new Exception(objAdap.ErrMsg);
                                    }
                                }

                                if (sLockCompCode != string.Empty)
                                {
                                    txtStatus.Text = "Clear successful." + "But some of Company(s) is locked.\r\n-------------------------------------------------\r\n" + sbLockComp.ToString();
                                }

                                if (dtLockEmpnoCode != null && dtLockEmpnoCode.Rows.Count > 0)
                                {
                                    sbLockComp.Clear();
                                    bool found = false;

                                    // Locked employee codes are escaped and joined. For example,
                                    // E1 and E2 give " AND EMPLOYEE.EMP_NO NOT IN ('E1','E2')".
                                    string IDs = string.Join("','", dtLockEmpnoCode.AsEnumerable().Select(x => EscapeSql(x.Field<string>("EMP_CODE").ToString().Trim())).ToArray());
                                    strNotInIDs = " AND EMPLOYEE.EMP_NO NOT IN ('" + IDs + "')";

                                    for (int i = 0; i < dtLockEmpnoCode.Rows.Count; i++)
                                    {
                                        sbLockComp.Append("@" + (i + 1).ToString() + " : Employee [" + dtLockEmpnoCode.Rows[i]["EMP_CODE"].ToString().Trim() + "] : Skipped (LOCKED)\r\n");
                                        found = true;
                                    }

                                    if (found)
                                        txtStatus.Text = txtStatus.Text + "\r\n\r\n" + "Clear successful." + "But some of Employee(s) is locked.\r\n-------------------------------------------------\r\n" + sbLockComp.ToString();
                                }

                                if (sLockCompCode != string.Empty)
                                {
                                    // Removing the trailing three characters "','" leaves a list
                                    // that fits inside NOT IN('...').
                                    sLockCompCode = sLockCompCode.Substring(0, sLockCompCode.Length - 3);
                                    strNotInIDs = strNotInIDs + " AND EMPLOYEE.COMPANY_CODE NOT IN('" + sLockCompCode + "')";
                                }

                                //Clear Payroll
                                DataTable dtOTEmp = objAdap.LoadAllOTEmployee(LoginSession.Period, LoginSession.Cycle, XQUERY + UQUERY + BQUERY + query);
                                // Each overtime employee is cleared separately with the exclusions
                                // appended. A locked employee's filter becomes IN ('E1') AND NOT
                                // IN ('E1',...) and matches nothing.
                                if (dtOTEmp != null && dtOTEmp.Rows.Count > 0)
                                {
                                    foreach (DataRow drEmp in dtOTEmp.Rows)
                                    {
                                        objAdap.ExecuteClearPeriodCyle(PERIOD, CYCLE,
                                            ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, " AND EMPLOYEE.EMP_NO IN ('" + EscapeSql(drEmp["EMP_NO"].ToString().Trim()) + "')" + strNotInIDs, objAdap.DB.dbTrans);
                                    }
                                }
                                #endregion

                                // The clears are committed only after every employee has been
                                // processed.
                                objAdap.DB.dbTrans.Commit();
                                objAdap.CloseDB();
                            }
                            catch (Exception exClear)
                            {
                                txtStatus.Text = exClear.Message;
                                MsgBox.ErrPrompt(Page, exClear.Message);
                                // Errors from the rollback itself are ignored so the original
                                // message stays on screen.
                                try { objAdap.DB.dbTrans.Rollback(); } catch { }
                            }

                            txtMessage.Text = string.Empty;
                            PAY_MAIN.CONNECTIONS.Close();
                            PAY_MAIN = null;
                            // Removing PROCESSED stops the next Page_Load from showing the
                            // "Processing finished" results.
                            Session["PROCESSED"] = null;
                        }
                        catch (Exception ex)
                        {
                            MsgBox.ErrPrompt(Page, ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Null is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs on first load only. For each of four child nodes under one parent, a matching
        /// access row with ALLOW_VIEW 'F' hides the related menu tab; with no session token,
        /// nothing is hidden.
        /// </summary>
        private void UserAccess()
        {
            BaseAdapter objAdap = new BaseAdapter();
            //to check any user access to new menu added2
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                DataTable dtAccessRights = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvAccessRights = new DataView(dtAccessRights);
                // The same view is filtered again for each node, and a non-zero Count means the
                // user is denied that tab.
                string strFilterCol = "PARENT_ID = '10080000' AND NODE_ID='10080010' AND ALLOW_VIEW='F'";
                dvAccessRights.RowFilter = strFilterCol;

                if (dvAccessRights.Count > 0)
                {
                    menu_otsetup.Visible = false;
                }

                strFilterCol = "PARENT_ID = '10080000' AND NODE_ID='10080020' AND ALLOW_VIEW='F'";
                dvAccessRights.RowFilter = strFilterCol;

                if (dvAccessRights.Count > 0)
                {
                    menu_dataentry.Visible = false;
                }

                strFilterCol = "PARENT_ID = '10080000' AND NODE_ID='10080030' AND ALLOW_VIEW='F'";
                dvAccessRights.RowFilter = strFilterCol;

                if (dvAccessRights.Count > 0)
                {
                    menu_process.Visible = false;
                }

                strFilterCol = "PARENT_ID = '10080000' AND NODE_ID='10080040' AND ALLOW_VIEW='F'";
                dvAccessRights.RowFilter = strFilterCol;

                if (dvAccessRights.Count > 0)
                {
                    menu_batch.Visible = false;
                }
            }
        }
    }
}
