/*
 * Drives a reimbursement payroll page: it lists reimbursement claims fetched through the pay
 * engine service, pulls the listed claims into payroll, runs the payroll engine over each
 * employee, and reports paid claims to an external API. Page_Load reads period and cycle from the
 * login session and, on first load, binds the claim grid, the API status grid and the period and
 * cycle drop-downs. The progress bar's RunTask handler clears staging rows, transfers every claim
 * shown in gvMain, then calls ExecuteEngine, which checks employees, processes each one and leaves
 * results in session keys that btnLoadAfterProcessed_Click shows. btnCallApi_Click sends one
 * request per paid claim through ImportReimburseAPI, marks those claims Uploaded and refreshes the
 * grid BindApiStatus builds.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Text;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Core;
using Lorrerex.eSolution.Class.DAL;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EO.Web;
using System.Linq;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class Reimbursement : EPayrollBasePage
    {
        /// <summary>
        /// Period code from the login session, read on every request; its first four characters are
        /// parsed as the year and the next two as the month.
        /// </summary>
        string PERIOD;
        /// <summary>
        /// Cycle code from the login session; it is matched against the cycle drop-down and written
        /// into audit rows.
        /// </summary>
        string CYCLE;
        /// <summary>
        /// BindData fills this with the claim list, while the run handler refills it with the
        /// employee rows from the reference table.
        /// </summary>
        System.Data.DataTable tblEmployee;
        /// <summary>
        /// Set by NewConnection from the connection it opens; TRANSACTIONS is reset to null there,
        /// so the _TABLE_REF built in the run handler is handed a null transaction.
        /// </summary>
        System.Data.IDbConnection CONNECTIONS;
        System.Data.IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Backing field for RunObj, read only in ClearPayRoll's rollback path.
        /// </summary>
        PayrollRunAdapter _RunObj;
        /// <summary>
        /// Collects one status line per processed employee in ExecuteEngine; its text goes to
        /// session and, with a header inserted, becomes the status report.
        /// </summary>
        StringBuilder sb = new StringBuilder();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Re-read on every request, postbacks included, because page fields do not survive
            // between requests and every handler relies on them.
            PERIOD = Lorrerex.WebUtil.LoginSession.Period;
            CYCLE = Lorrerex.WebUtil.LoginSession.Cycle;
            if (!Page.IsPostBack)
            {
                // An empty query code is shown as ALL.
                if (EPayrollSession.QueryCode == string.Empty) lblQuerySelection.Text = "ALL"; else lblQuerySelection.Text = EPayrollSession.QueryCode;
                lblPeriod.Text = PERIOD;
                lblCycle.Text = CYCLE;
                lblCompanySelection.Text = EPayrollSession.sCompanyCode;
                hfPeriod.Value = PERIOD;
                this.BindData(ddlFilterBy.SelectedValue);

                BindApiStatus();

                Library objLibrary = new Library();
                // Period choices for the year taken from the first four characters of PERIOD.
                ddlPeriod1.DataSource = objLibrary.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
                ddlPeriod1.DataBind();
                if (ddlPeriod1.Items != null && ddlPeriod1.Items.Count > 0)
                {
                    // Linear search preselects the item whose trimmed text equals PERIOD; when
                    // none matches, the default selection stays.
                    for (int I = 0; I < ddlPeriod1.Items.Count; I++)
                        if (ddlPeriod1.Items[I].Text.Trim() == PERIOD.Trim())
                        {
                            ddlPeriod1.SelectedIndex = I;
                            break;
                        }
                }

                // Fixed list of cycle codes; the current CYCLE is preselected the same way as the
                // period.
                List<string> lstCycle = new List<string>();
                lstCycle.Add("E");
                lstCycle.Add("S");
                lstCycle.Add("M");
                lstCycle.Add("B");
                lstCycle.Add("1");
                lstCycle.Add("2");
                lstCycle.Add("3");
                lstCycle.Add("4");
                lstCycle.Add("5");
                ddlCycle.DataSource = lstCycle;
                ddlCycle.DataBind();
                if (ddlCycle.Items != null && ddlCycle.Items.Count > 0)
                {
                    for (int I = 0; I < ddlCycle.Items.Count; I++)
                        if (ddlCycle.Items[I].Text.Trim() == CYCLE.Trim())
                        {
                            ddlCycle.SelectedIndex = I;
                            break;
                        }
                }
            }
            // Called outside the first-load block, so it runs on postbacks too.
            base.JqueryConfirmDialog();
        }

        /// <summary>
        /// Fills gvApiStatus with the status rows stored for the processreimbursement API in this
        /// period, rewriting each row's stored JSON into readable text before binding.
        /// </summary>
        private void BindApiStatus()
        {
            base.OpenDB();
            WebAPIStatusDAL webApiStatusDAL = new WebAPIStatusDAL(DbConn);
            // Same name ImportReimburseAPI sends its requests under.
            DataTable dtApiStatus = webApiStatusDAL.LoadByApiNameAndPeriod("processreimbursement", PERIOD, DbConn);
            foreach (DataRow dataRow in dtApiStatus.Rows)
            {
                string argument = dataRow["ARGUMENT"].ToString().Trim();
                // ARGUMENT is deserialized as a request without any check, and the row value is
                // replaced with the request's formatted text.
                EVVIRIOReimburseAPIRequest apiRequest = JsonConvert.DeserializeObject<EVVIRIOReimburseAPIRequest>(argument);
                dataRow["ARGUMENT"] = apiRequest.ConvertToFormattedString();

                argument = dataRow["RESPONSE_JSON"].ToString().Trim();
                // The response shape is told apart by key: a body containing expense_data is read
                // as the full response, one containing unique_id as a single expense response; any
                // other body stays as stored.
                if (argument.Contains("\"expense_data\":"))
                {
                    EVVIRIOReimburseAPIResponse apiResponse = JsonConvert.DeserializeObject<EVVIRIOReimburseAPIResponse>(argument);
                    dataRow["RESPONSE_JSON"] = apiResponse.ConvertToFormattedString();
                }
                else if (argument.Contains("\"unique_id\":"))
                {
                    EVVIRIOReimburseAPIExpenseResponse apiExpenseResponse = JsonConvert.DeserializeObject<EVVIRIOReimburseAPIExpenseResponse>(argument);
                    dataRow["RESPONSE_JSON"] = apiExpenseResponse.ConvertToFormattedString();
                }
            }
            // Marks the rewritten rows unchanged, so the table is a display copy with no pending
            // edits.
            dtApiStatus.AcceptChanges();
            // Closed before binding, since the table is already filled in memory.
            base.CloseDB();

            gvApiStatus.DataSource = dtApiStatus;
            gvApiStatus.DataBind();
        }

        /// <summary>
        /// Loads the claim list for gvMain from the pay engine service. The filter value is wrapped
        /// in single quotes, so Paid is sent as 'Paid', the same form btnQuery_Click and
        /// btnCallApi_Click use for their fixed statuses.
        /// </summary>
        private void BindData(string filterBy)
        {
            SingaporePayEngineBALClient client = new SingaporePayEngineBALClient();
            ReimbursementList model = new ReimbursementList();
            model.ParentStatus = "'" + filterBy + "'";
            // TableName P with ChildStatus 1 is the same pair btnQuery_Click sends;
            // btnCallApi_Click uses API instead.
            model.TableName = "P";
            model.ChildStatus = "1";
            // Restricts the list with the query built from the period, the session's extra query
            // and the user query.
            model.Query.cQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());
            DataSet result = client.GetReimbursementList(model, GetAccessTokenDB());
            // Only the first table is used; its rows feed gvMain, whose lblParentId and lblEmpNo
            // labels the run handler later reads.
            tblEmployee = result.Tables[0];
            gvMain.DataSource = tblEmployee;
            gvMain.DataBind();
        }

        /// <summary>
        /// Page method called from client script to expand one claim: it fetches the items of a
        /// single applied expense and returns them as an HTML table string. Being static, it has no
        /// page instance, so it builds its access token from session values instead of calling
        /// GetAccessTokenDB. A null param yields an empty string; a param without a parentId key
        /// throws from the dictionary indexer.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string GetChildTableData(Dictionary<string, object> param)
        {
            if (param == null) return string.Empty;

            StringBuilder sb = new StringBuilder();
            SingaporePayEngineBALClient client = new SingaporePayEngineBALClient();
            ReimbursementList model = new ReimbursementList();
            model.AppliedExpenseId = param["parentId"].ToString();
            AccessTokenDB accessToken = new AccessTokenDB();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            DataSet result = client.GetReimbursementList(model, accessToken);
            DataTable dynTable = new DataTable();
            // With a null result or no tables the empty table keeps the loop from running, so only
            // the header row is returned.
            if (result != null && result.Tables.Count > 0) dynTable = result.Tables[0];

            sb.Append("<table width='100%' border='0' cellpadding='4'>");
            // Header row; the ten cells appended per row below must stay in the same order as
            // these headings.
            sb.Append("<tr style='background-color:#EBEBE4'><td style='width:8%;'>Item Id</td><td style='width:8%;'>Item</td><td style='width:8%;'>Amount</td><td style='width:15%;'>Description</td><td style='width:8%;'>Date</td><td style='width:15%;'>ClaimType</td><td style='width:8%;'>Ledger</td><td style='width:8%;'>Category</td><td style='width:8%;'>Code</td><td style='width:8%;'>Invoice</td></tr>");
            foreach (DataRow dynRow in dynTable.Rows)
            {
                sb.Append("<tr>");
                // Each value is HTML-encoded before it goes into the markup, so a description
                // containing < or & shows literally instead of changing the table.
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["ExpenseItemId"].ToString()) + "</td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["ItemCode"].ToString()) + "</td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["ApprovedAmount"].ToString()) + "</td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["Description"].ToString()) + "</td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["DateofExpense"].ToString()) + "</td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["ClaimType"].ToString()) + "</td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["Ledger"].ToString()) + "</td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["ExpenseCategory"].ToString()) + "</td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["ProjectCode"].ToString()) + "</td>");
                sb.Append("<td>" + HttpUtility.HtmlEncode(dynRow["InvoiceNumber"].ToString()) + "</td>");
                sb.Append("</tr>");
            }
            sb.Append("</table>");
            return sb.ToString();
        }

        /// <summary>
        /// Opens a new database connection for the run handler. Each setting comes from the
        /// session's DbToken when it is present, else from the matching appSettings key. The open
        /// connection is kept in CONNECTIONS for callers that build _TABLE_REF, and the myDBConnect
        /// is returned so the caller can close it.
        /// </summary>
        protected myDBConnect NewConnection()
        {
            string sDatabase = string.Empty;
            string sUserID = string.Empty;
            string sPassword = string.Empty;
            string sServer = string.Empty;
            if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null) sDatabase = ((DbToken)HttpContext.Current.Session["DbToken"]).Database.Trim();
            else sDatabase = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
            if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).User != null) sUserID = ((DbToken)HttpContext.Current.Session["DbToken"]).User.Trim();
            else sUserID = ConfigurationManager.AppSettings["SqlUser"].ToString();
            if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Id != null) sPassword = ((DbToken)HttpContext.Current.Session["DbToken"]).Id.Trim();
            else sPassword = ConfigurationManager.AppSettings["SqlPassword"].ToString();
            if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null) sServer = ((DbToken)HttpContext.Current.Session["DbToken"]).Server.Trim();
            else sServer = ConfigurationManager.AppSettings["SqlServer"].ToString();

            myDBConnect DB = new myDBConnect();
            DB.SDATABASE = sDatabase;
            DB.SSERVER = sServer;
            DB.SUSER = sUserID;
            // The value read from DbToken.Id or SqlPassword goes into SUSERID.
            DB.SUSERID = sPassword;
            DB.OpenDB();
            CONNECTIONS = DB.ActiveConnection;
            TRANSACTIONS = null;
            return DB;
        }

        /// <summary>
        /// Runs the reimbursement process behind the progress bar. The first try clears staging
        /// rows, transfers each claim shown in gvMain and sizes the bar; an exception there is only
        /// logged, and the second try still calls ExecuteEngine. When ExecuteEngine throws, the
        /// catch logs against runObj's connection, rolls back, closes it and sets PROCESSED.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            myDBConnect DB = NewConnection();
            PayrollRunAdapter runObj = new PayrollRunAdapter();
            try
            {
                _TABLE_REF TAB_REF = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
                // Bar reset to zero before any work is reported.
                pbProcessStatus.Value = 0;

                #region Populate From SG HCM
                StringBuilder sb = new StringBuilder();

                // One token shared by every TransferReimbursement call below.
                AccessToken accessToken = new AccessToken();
                accessToken = GetAccessToken();

                SingaporePayEngineBALClient client = new SingaporePayEngineBALClient();

                ReimbursementList model = new ReimbursementList();
                // Period and cycle travel on the model so the transferred claims belong to this
                // run.
                model.Period.Value = PERIOD;
                model.Period.sCycle = CYCLE;
                // Here the query is the plain concatenation of the session's extra query and the
                // user query, without the period wrapper BindData uses; whether it is empty
                // decides how staging is cleared.
                model.Query.cQuery = EPayrollSession.XQuery + EMSGlobal.UserQuery();

                e.UpdateProgress(0, "Prepare data for processing....");
                // With no query, every reference row for the current user is deleted; otherwise
                // only the P_HTRX rows of the employees listed in the grid are removed, leaving
                // other employees' rows.
                if (model.Query.cQuery.Trim() == string.Empty)
                {
                    TAB_REF.DeleteAll(EPayrollSession.sUserId);
                }
                else
                {
                    if (gvMain.Rows.Count > 0)
                    {
                        // Distinct numbers taken from each row's lblEmpNo label, so an employee
                        // with several claims is cleared once: rows for E1, E1 and E2 give two
                        // deletions.
                        List<string> empNoList = gvMain.Rows.Cast<GridViewRow>().Select(row => ((Label)row.FindControl("lblEmpNo")).Text.Trim()).Distinct().ToList();
                        for (int i = 0; i < empNoList.Count; i++)
                        {
                            TAB_REF.DeletePerTableByEmpNo("P_HTRX", empNoList[i].Trim());
                        }
                    }
                }
                // One TransferReimbursement call per grid row, in grid order, using the applied
                // expense id held in lblParentId.
                for (int i = 0; i < gvMain.Rows.Count; i++)
                {
                    Label lblParentId = (Label)gvMain.Rows[i].FindControl("lblParentId");
                    model.AppliedExpenseId = lblParentId.Text.Trim();
                    client.TransferReimbursement(model, accessToken);
                }
                #endregion

                #region Count Employee
                tblEmployee = new System.Data.DataTable();
                // The count comes from the reference table for the same query; the bar's maximum
                // is set only while the bar is visible.
                if (TAB_REF.LoadAllByEmployees(model.Query.cQuery))
                {
                    tblEmployee = TAB_REF.GetDataSet.Tables[0];
                }
                if (tblEmployee != null && tblEmployee.Rows.Count >= 0 && this.pbProcessStatus.Visible)
                {
                    pbProcessStatus.Maximum = tblEmployee.Rows.Count;
                }
                #endregion
                // The reference object is dropped and this connection closed before ExecuteEngine,
                // which opens its own.
                TAB_REF = null;
                DB.CloseConnection();
                // A non-empty builder becomes the transfermsg session message under a fixed
                // heading.
                if (sb.ToString() != string.Empty)
                {
                    string strmsg = "Total amount 0$ found in casual record for following employee(s).\r\n--------------------------------------------------------------------\r\n" + sb.ToString();
                    Session["transfermsg"] = strmsg;
                }
            }
            catch (Exception ex)
            {
                // Logged on the connection NewConnection opened, under the casual process labels;
                // processing then goes on to the engine.
                MESSAGELOG msgLog = new MESSAGELOG(DB.CONNECTIONS, DB.TRANSACTIONS);
                msgLog.LogThis(ex.Message, 0, "CASUALPROCESS.ASPX", PERIOD, CYCLE, "CASUAL", "CASUAL");
            }

            try
            {
                this.ExecuteEngine(e);
            }
            catch (Exception ex)
            {
                if (runObj == null) runObj.OpenDB();
                DataTable errTable = new DataTable();
                MESSAGELOG msgLog = new MESSAGELOG(runObj.CONNECTIONS, runObj.TRANSACTIONS);
                msgLog.LogThis(ex.Message, 0, "PROCESS.ASPX", PERIOD, CYCLE, "", "PROCESS");
                msgLog = null;
                runObj.DB.TransRollback();
                runObj.DB.CloseConnection();
                runObj.CloseDB();
                runObj = null;
                // Marks the run finished so the results can be collected even after a failure.
                Session["PROCESSED"] = true;
            }
        }
        /// <summary>
        /// Processes every employee in the reference table through PAYROLL_MAIN with type REIMB. It
        /// records the latest message log id, logs employees missing from or terminated in the
        /// reference table, and runs the main loop only when that count is zero. Results go to
        /// several session keys read after the run; exceptions propagate to
        /// pbProcessStatus_RunTask.
        /// </summary>
        protected void ExecuteEngine(ProgressTaskEventArgs e)
        {
            PayrollRunAdapter runObj = new PayrollRunAdapter();
            Library lib = new Library();
            int MAXNO = 0;
            int MAXNO2 = 0;
            int messageLogID = 0;
            int myYear = 0;
            int myMonth = 0;
            bool bMCPF2CPF = false;

            #region Messagelog ID
            // runObj was just created, so the same instance is kept; this opens the connection
            // used for the log lookup and the checks below.
            runObj = (runObj == null) ? new PayrollRunAdapter() : runObj;
            runObj.OpenDB();
            // The latest PROCESS log id for this period and cycle is kept in session under
            // MESSAGELOGIDTRX.
            messageLogID = runObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDTRX"] = messageLogID;
            #endregion
            #region DataTable Cloumns
            DataRow dr;
            DataTable dtStatus = new DataTable();
            // Employees held in RECONCILE_EMP only enlarge the total used for progress
            // percentages; the loop does not process them.
            DataTable reconcileTable = (Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0) ? (DataTable)Session["RECONCILE_EMP"] : null;
            dtStatus.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            dtStatus.Columns.Add("FIELD", System.Type.GetType("System.String"));
            dtStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));
            dtStatus.Columns.Add("MESSAGE", System.Type.GetType("System.String"));
            DataTable tblEmployeeStatus = new DataTable();
            // One STATUS row per processed employee goes here, later stored as EMPSTATS.
            tblEmployeeStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));

            #endregion
            try
            {
                // Year from the first four characters of PERIOD; a failed parse falls back to
                // 1950, and the month below falls back to 1.
                myYear = Convert.ToInt32(PERIOD.Substring(0, 4));
            }
            catch
            {
                myYear = 1950;
            }
            try
            {
                myMonth = Convert.ToInt32(PERIOD.Substring(4, 2));
            }
            catch
            {
                myMonth = 1;
            }
            try
            { // Check if the employee exists in the table_ref before processing to avoid foreign key conflict when updating master table.
                int nonARRemployeeCount = 0;
                _TABLE_REF tblRef = new _TABLE_REF(runObj.DB.CONNECTIONS, runObj.DB.TRANSACTIONS);
                // Earlier REIMB entries for TABLE_REF in this period and cycle are removed first,
                // so the log shows only problems from this run.
                runObj.DeleteMessageLog(PERIOD, CYCLE, "REIMB", "TABLE_REF");
                #region Invalid Employees
                // Each reference-table employee that does not exist is logged as INVALID EMP_NO
                // and ERRORMSG is set; the row count becomes the count that gates the main run.
                if (tblRef.LoadNonExistentEmployees())
                {
                    DataTable tblTemp = tblRef.GetDataSet.Tables[0];
                    nonARRemployeeCount = tblTemp.Rows.Count;
                    MESSAGELOG msgLog = new MESSAGELOG(runObj.DB.CONNECTIONS, runObj.DB.TRANSACTIONS);
                    for (int I = 0; I < tblTemp.Rows.Count; I++)
                    {
                        tblRef.EMP_NO = tblTemp.Rows[I]["EMP_NO"].ToString().Trim();
                        msgLog.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(tblRef.EMP_NO) ? tblRef.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!", 0, "LongServiceAward.ASPX", PERIOD, CYCLE, "TABLE_REF", "LSA");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }
                // The loaded data is cleared before the next load reuses tblRef.
                if (tblRef != null && tblRef.RowCount > 0) tblRef.ClearDataSet();
                #endregion
                #region Non-Active Employees
                string sPeriod = PERIOD;
                // The cutoff date is built from the period's month and year through ResetDateTime;
                // a null or shorter-than-six-character period falls back to 01/01/1900.
                DateTime dtLastDayOfaPeriod = (!string.IsNullOrEmpty(sPeriod) && sPeriod.Length >= 6) ? lib.ResetDateTime(sPeriod.Substring(4, 2), "01", sPeriod.Substring(0, 4)) : Convert.ToDateTime("01/01/1900");
                // Employees terminated by the cutoff are logged and flagged the same way; when
                // this load returns rows, its count replaces the one from the invalid check.
                if (tblRef.LoadNonActiveEmployees(dtLastDayOfaPeriod, ""))
                {
                    DataTable tblTemp = tblRef.GetDataSet.Tables[0];
                    nonARRemployeeCount = tblTemp.Rows.Count;
                    MESSAGELOG msgLog = new MESSAGELOG(runObj.DB.CONNECTIONS, runObj.DB.TRANSACTIONS);
                    for (int I = 0; I < tblTemp.Rows.Count; I++)
                    {
                        tblRef.EMP_NO = tblTemp.Rows[I]["EMP_NO"].ToString().Trim();
                        msgLog.LogThis("EMP_NO: " + (!string.IsNullOrEmpty(tblRef.EMP_NO) ? tblRef.EMP_NO.Trim() : "") + " ALREADY TERMINATED!", 0, "LongServiceAward.ASPX", PERIOD, CYCLE, "TABLE_REF", "LSA");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }
                #endregion
                tblRef = null;
                #region connection
                // Same DbToken-or-appSettings lookup as NewConnection, kept as strings because
                // they are passed to PAYROLL_MAIN, whose CONNECTIONS is used from then on.
                string sDatabase = string.Empty;
                string sUserID = string.Empty;
                string sPassword = string.Empty;
                string sServer = string.Empty;
                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null) sDatabase = ((DbToken)HttpContext.Current.Session["DbToken"]).Database.Trim();
                else sDatabase = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).User != null) sUserID = ((DbToken)HttpContext.Current.Session["DbToken"]).User.Trim();
                else sUserID = ConfigurationManager.AppSettings["SqlUser"].ToString();
                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Id != null) sPassword = ((DbToken)HttpContext.Current.Session["DbToken"]).Id.Trim();
                else sPassword = ConfigurationManager.AppSettings["SqlPassword"].ToString();
                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null) sServer = ((DbToken)HttpContext.Current.Session["DbToken"]).Server.Trim();
                else sServer = ConfigurationManager.AppSettings["SqlServer"].ToString();
                #endregion
                #region Count Employee
                System.Data.DataTable tblEmployee = new System.Data.DataTable();
                _TABLE_REF TAB_REF = new _TABLE_REF(runObj.DB.CONNECTIONS, runObj.DB.TRANSACTIONS);
                // The employee list for the run comes from GetAllQueryActiveAndThisYearResigned
                // over the session and user queries.
                if (TAB_REF.LoadAllByEmployees(GetAllQueryActiveAndThisYearResigned(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery())))
                {
                    tblEmployee = TAB_REF.GetDataSet.Tables[0];
                }
                if (tblEmployee != null && tblEmployee.Rows.Count >= 0 && this.pbProcessStatus.Visible)
                {
                    pbProcessStatus.Maximum = tblEmployee.Rows.Count;
                }
                TAB_REF = null;
                #endregion
                // The engine runs only when the gating count is zero; otherwise the else branch
                // zeroes the results.
                if (nonARRemployeeCount == 0)
                {
                    #region Main Process
                    // Settings fixed before the loop: type REIMB, RELOADBASIC on, RECALC and
                    // TRIAL_RUN off, and the batch group chosen on the page.
                    PAYROLL_MAIN obj = new PAYROLL_MAIN(PERIOD, CYCLE, sDatabase, sUserID, sPassword, sServer);
                    obj.CPF_20_PERCENT = bMCPF2CPF;
                    obj.CTYPE = "REIMB";
                    obj.RELOADBASIC = true;
                    obj.RECALC = false;
                    obj.TRIAL_RUN = false;
                    obj.BATCH_GROUP = ddlBatchGroup.SelectedValue;
                    obj.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    obj.ISENCRYPT = EPayrollSession.IsEncrypt;
                    // Country comes from the session's EPayrollToken when it is set and non-empty,
                    // else defaults to SINGAPORE.
                    if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null) { obj.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country; }
                    else { obj.COUNTRY = "SINGAPORE"; }
                    int nStart = 1;
                    int ntotalEmployees = tblEmployee.Rows.Count;
                    if (reconcileTable != null && reconcileTable.Rows.Count > 0) ntotalEmployees += reconcileTable.Rows.Count;

                    // The bar switches to a 0 to 100 scale, so progress is reported as a percent
                    // from here on.
                    pbProcessStatus.Maximum = 100;
                    obj.ResponderComment = txtProcessingComments.Text;
                    obj.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                    int counter = 0;
                    nStart = 1;
                    #endregion
                    for (; nStart <= tblEmployee.Rows.Count; nStart++)
                    {
                        obj.RELOADBASIC = true;
                        // Percent done with integer division: employee 3 of 12 gives 3 * 100 / 12
                        // = 25. When reconcile rows enlarge the total, the loop ends below 100 and
                        // the final call sets 100. The loop runs only with at least one employee,
                        // so the divisor is never zero inside it.
                        int pcprogress = System.Convert.ToInt32(nStart * pbProcessStatus.Maximum / ntotalEmployees);
                        // MAXNO and MAXNO2 are carried from call to call by reference. When
                        // TransferStart returns false, ExecuteClearPeriodCyle runs for this period
                        // and cycle and is committed.
                        if (!obj.TransferStart(ref MAXNO, ref MAXNO2, tblEmployee.Rows[nStart - 1]["EMP_NO"].ToString(), null))
                        {
                            if (runObj == null) runObj = new PayrollRunAdapter();
                            // runObj's DB is pointed at the engine's connection and transaction,
                            // so the clear and the commit happen in the engine's unit of work.
                            runObj.DB.dbConn = obj.CONNECTIONS; runObj.DB.dbTrans = obj.TRANSACTIONS;
                            runObj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, ddlBatchGroup.SelectedValue, GetAllQueryActiveAndThisYearResigned(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()), runObj.DB.dbTrans);
                            runObj.DB.dbTrans.Commit();
                        }
                        dr = tblEmployeeStatus.NewRow();
                        dr["STATUS"] = obj.sEmpStatus;
                        tblEmployeeStatus.Rows.Add(dr);
                        counter++;
                        e.UpdateProgress(pcprogress, "Processing @" + nStart.ToString() + " : " + obj.sEmpStatus);
                        // The same status text goes to the bar and to sb, separated by blank
                        // lines.
                        sb.Append(obj.sEmpStatus + "\r\n\r\n");
                    }
                    // Copy of the per-employee lines taken before the header is inserted.
                    Session["procesingEmp"] = sb.ToString(); //persist to another use.
                    e.UpdateProgress(100, "Total Processed [" + counter.ToString() + "] employee(s) successful!");
                    // Header prepended; counter counts loop passes while ActualProcessEmpNo is the
                    // engine's own count, so the two figures can differ.
                    sb.Insert(0, "Total Employee(s) [" + counter.ToString() + "]\r\n" +
                                 "Total Processed [" + obj.ActualProcessEmpNo.ToString() + "] employee(s) successful!\r\n" +
                                 "-----------------------------------------------\r\n");
                    // The StringBuilder itself is stored; btnLoadAfterProcessed_Click reads it
                    // with ToString and then clears the key.
                    Session["ProcessStatus"] = sb;
                    HttpContext.Current.Session["EMPSTATS"] = tblEmployeeStatus;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = obj.ProcessedEmployees;
                    HttpContext.Current.Session["INOTPROCESSED"] = obj.INOTPROCESSED;
                    // MAXNO as left by the last TransferStart call is kept as IPROCESSCOUNT.
                    HttpContext.Current.Session["IPROCESSCOUNT"] = MAXNO;
                    HttpContext.Current.Session["PROCESSED"] = true;

                    // The engine's connection is reopened if it was closed before the audit row is
                    // written.
                    if (obj.CONNECTIONS.State != ConnectionState.Open) obj.CONNECTIONS.Open();
                    _AUDIT audit = new _AUDIT(obj.CONNECTIONS, obj.TRANSACTIONS);
                    audit.AddNew();
                    audit.TABLENAME = "P_HTRX";
                    audit.FIELDNAME = "Process Reimbursement (" + CYCLE + ")";
                    audit.OLD_VALUE = " ";
                    // NEW_VALUE records XQUERY only when an extra session query limited the run.
                    audit.NEW_VALUE = (EPayrollSession.XQuery != string.Empty) ? "XQUERY" : "";
                    audit.USERID = EPayrollSession.sUserId;
                    audit.TRANSTAMP = System.DateTime.Now;
                    audit.EMP_NO = EPayrollSession.Empno;
                    audit.OP = "PROCESS";
                    audit.OP_DESC = "Process Reimbursement Run";
                    audit.OTHER_DESC = "Process Reimbursement Run";
                    audit.PERIOD = PERIOD;
                    audit.CYCLE = CYCLE;
                    audit.Save();
                    audit = null;

                    if (obj.CONNECTIONS.State != ConnectionState.Open) obj.CONNECTIONS.Open();
                    // PROCESSED was set just above, so in this branch the reference table is
                    // emptied; a failure there is logged and does not stop the run.
                    if ((bool)Session["PROCESSED"])
                    {
                        try
                        {
                            _TABLE_REF tab = new _TABLE_REF(obj.CONNECTIONS, obj.TRANSACTIONS);
                            tab.DeleteAll();
                        }
                        catch (Exception myex)
                        {
                            MESSAGELOG lg = new MESSAGELOG(obj.CONNECTIONS, obj.TRANSACTIONS);
                            lg.LogThis(myex.Message, 0, "LongServiceAward.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                        }
                    }
                    // Validate if there are any errors happened during this process...
                    runObj = (runObj == null) ? new PayrollRunAdapter() : runObj;
                    if (obj.CONNECTIONS.State != ConnectionState.Open) obj.CONNECTIONS.Open();
                    runObj.DB.dbConn = obj.CONNECTIONS; runObj.DB.dbTrans = obj.TRANSACTIONS;
                    // ERRORMSG becomes 1 when the log check finds entries for this period, cycle
                    // and page label, and null otherwise, replacing the flag set by the checks
                    // above.
                    Session["ERRORMSG"] = ((runObj.GetMessageLogBankCheck(PERIOD, CYCLE, "PROCESS", "LongServiceAward.ASPX") > 0) ? "1" : null);
                    obj.CONNECTIONS.Close();
                    obj = null;
                }
                else
                {
                    // Nothing was processed, so the result keys are zeroed while PROCESSED is
                    // still set so the page can finish.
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
                throw ex;
            }
            // Closes the connection opened at the top; skipped when an exception propagates.
            runObj.CloseDB();
            runObj = null;
        }
        /// <summary>
        /// Exposes _RunObj, which ClearPayRoll uses when its clear fails.
        /// </summary>
        public PayrollRunAdapter RunObj
        {
            get
            {
                return _RunObj;
            }
            set
            {
                _RunObj = value;
            }
        }

        /// <summary>
        /// Clears the reimbursement run for the current period and cycle. It writes one audit row,
        /// worded by whether an extra session query is set, then runs ExecuteClearPeriodCyle in a
        /// new transaction on its own adapter and commits. Errors are shown to the user through
        /// MsgBox.ErrPrompt.
        /// </summary>
        protected void ClearPayRoll()
        {
            Library lib = new Library();
            string country = EPayrollSession.Country;
            // Calendar-year bounds from the period's year; the start, formatted yyyy-MM-dd, goes
            // into strResign.
            DateTime dtFrom = lib.ResetDateTime("01", "01", PERIOD.Substring(0, 4));
            DateTime dtTo = lib.ResetDateTime("12", "31", PERIOD.Substring(0, 4));
            string sDtFrom = dtFrom.ToString("yyyy-MM-dd");
            string strResign = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sDtFrom + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";
            try
            {
                string sDatabase = string.Empty;
                string sUserID = string.Empty;
                string sPassword = string.Empty;
                string sServer = string.Empty;
                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null) sDatabase = ((DbToken)HttpContext.Current.Session["DbToken"]).Database.Trim();
                else sDatabase = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).User != null) sUserID = ((DbToken)HttpContext.Current.Session["DbToken"]).User.Trim();
                else sUserID = ConfigurationManager.AppSettings["SqlUser"].ToString();
                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Id != null) sPassword = ((DbToken)HttpContext.Current.Session["DbToken"]).Id.Trim();
                else sPassword = ConfigurationManager.AppSettings["SqlPassword"].ToString();
                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null) sServer = ((DbToken)HttpContext.Current.Session["DbToken"]).Server.Trim();
                else sServer = ConfigurationManager.AppSettings["SqlServer"].ToString();

                PAYROLL_MAIN main = new PAYROLL_MAIN(PERIOD, CYCLE, sDatabase, sUserID, sPassword, sServer);
                Dictionary<string, object> empTypeParams = new Dictionary<string, object>();
                main.BATCH_GROUP = ddlBatchGroup.SelectedValue;
                main.COUNTRY = country;
                _AUDIT auditTable = new _AUDIT(main.CONNECTIONS, main.TRANSACTIONS);
                // With an extra session query the audit records XQUERY and the combined queries;
                // otherwise it records a plain run.
                if (!string.IsNullOrEmpty(EPayrollSession.XQuery))
                {
                    auditTable.AddNew();
                    auditTable.TABLENAME = "P_HTRX";
                    auditTable.FIELDNAME = "CLEAR REIMBURSEMENT RUN(" + CYCLE + ")";
                    auditTable.NEW_VALUE = "XQUERY";
                    auditTable.OLD_VALUE = "";
                    auditTable.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    auditTable.TRANSTAMP = System.DateTime.Now;
                    auditTable.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    auditTable.OP = "PROCESS";
                    // Cycle M is labelled CLEAR SETTINGS M here and CLEAR MID MONTH below; any
                    // other cycle gets the E and end month labels.
                    if (CYCLE.Trim() == "M") auditTable.OP_DESC = "CLEAR SETTINGS M";
                    else auditTable.OP_DESC = "CLEAR SETTINGS E";
                    auditTable.OTHER_DESC = EPayrollSession.XQuery + "-" + EMSGlobal.UserQuery();
                    auditTable.PERIOD = PERIOD;
                    auditTable.CYCLE = CYCLE;
                    auditTable.Save();
                }
                else
                {
                    #region Auditing For Reimbursement Run
                    auditTable.AddNew();
                    auditTable.TABLENAME = "P_HTRX";
                    auditTable.FIELDNAME = "CLEAR REIMBURSEMENT RUN(" + CYCLE + ")";
                    auditTable.OLD_VALUE = "";
                    auditTable.NEW_VALUE = "";
                    auditTable.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    auditTable.TRANSTAMP = System.DateTime.Now;
                    auditTable.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    auditTable.OP = "PROCESS";
                    if (CYCLE.Trim() == "M") auditTable.OP_DESC = "CLEAR MID MONTH";
                    else auditTable.OP_DESC = "CLEAR END MONTH";
                    auditTable.OTHER_DESC = "REIMBURSEMENT PROCESS";
                    auditTable.PERIOD = PERIOD;
                    auditTable.CYCLE = CYCLE;
                    auditTable.Save();
                    #endregion
                }
                auditTable = null;

                try
                {
                    PayrollRunAdapter objAdapter = new PayrollRunAdapter();
                    objAdapter.OpenDB();
                    // The transaction is begun here and passed to ExecuteClearPeriodCyle
                    // explicitly, so the clear is committed as one unit.
                    objAdapter.DB.dbTrans = objAdapter.DB.dbConn.BeginTransaction();
                    objAdapter.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, ddlBatchGroup.SelectedValue, GetAllQueryActiveAndThisYearResigned(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()), objAdapter.DB.dbTrans);
                    objAdapter.DB.dbTrans.Commit();
                    objAdapter.CloseDB();
                }
                catch
                {
                    RunObj.DB.dbTrans.Rollback();
                }

                main.CONNECTIONS.Close();
                main = null; ;
            }
            catch (Exception ex)
            {
                // Any error above, including from building PAYROLL_MAIN, is shown as a prompt
                // instead of propagating.
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Shows the outcome once the progress task ends. The status text is red when
        /// Is_error_process is T and black otherwise, and a success box appears when it is
        /// completed. Both session keys are cleared at the end, so a second click shows nothing
        /// new.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            if (Session["ProcessStatus"] != null)
            {
                txtStatus.Text = Session["ProcessStatus"].ToString();
                if (Session["Is_error_process"] != null)
                {
                    if (Session["Is_error_process"].ToString() == "T")
                        txtStatus.ForeColor = System.Drawing.Color.Red;
                    else
                        txtStatus.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    txtStatus.ForeColor = System.Drawing.Color.Black;
                }
            }
            if (Session["Is_error_process"] != null)
                if (Session["Is_error_process"].ToString() == "completed")
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Process completed.");
            Session["ProcessStatus"] = null;
            Session["Is_error_process"] = null;
        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
        }

        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {
        }

        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// With both dates filled, lists claims pending for processing in that range; with either
        /// box empty, falls back to BindData with the filter drop-down. Convert.ToDateTime throws
        /// on text it cannot parse.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            if (txtFromDate.Text != string.Empty && txtToDate.Text != string.Empty)
            {
                SingaporePayEngineBALClient client = new SingaporePayEngineBALClient();
                ReimbursementList model = new ReimbursementList();
                model.ParentStatus = "'Pending for processing'";
                model.TableName = "P";
                model.ChildStatus = "1";
                model.FromDate = Convert.ToDateTime(txtFromDate.Text);
                model.ToDate = Convert.ToDateTime(txtToDate.Text);
                DataSet result = client.GetReimbursementList(model, GetAccessTokenDB());
                // The whole DataSet is bound; with no DataMember set the grid uses its first
                // table.
                gvMain.DataSource = result;
                gvMain.DataBind();
            }
            else this.BindData(ddlFilterBy.SelectedValue);
            
        }

        /// <summary>
        /// Reports paid claims to the external reimbursement API. It loads Paid claims from the API
        /// table, reads the API key, sends one request per claim, then marks all sent claims
        /// Uploaded and refreshes the status grid. Any exception, including a missing key, is shown
        /// as an error box.
        /// </summary>
        protected void btnCallApi_Click(object sender, EventArgs e)
        {
            try
            {
                // Must come first: the key lookup, the status update and ImportReimburseAPI all
                // use DbConn.
                OpenDB();

                List<WebApiResponse<EVVIRIOReimburseAPIResponse>> responses = new List<WebApiResponse<EVVIRIOReimburseAPIResponse>>();
                SingaporePayEngineBALClient client = new SingaporePayEngineBALClient();
                ReimbursementList model = new ReimbursementList();
                SQLDAL dal = new SQLDAL();
                model.ParentStatus = "'Paid'";
                model.TableName = "API";
                model.Query.cQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());
                // An empty date box leaves that bound at DateTime.MinValue instead of failing.
                model.FromDate = (string.IsNullOrEmpty(txtFromDate.Text)) ? new DateTime() : Convert.ToDateTime(txtFromDate.Text);
                model.ToDate = (string.IsNullOrEmpty(txtToDate.Text)) ? new DateTime() : Convert.ToDateTime(txtToDate.Text);
                DataTable dtReimbursement = client.GetReimbursementList(model, GetAccessTokenDB()).Tables[0];
                // With no rows the user is told and nothing is sent.
                if (!(dtReimbursement.Rows.Count > 0))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "No data retrieved.");
                    return;
                }

                List<EVVIRIOReimburseAPIExpense> expenses = new List<EVVIRIOReimburseAPIExpense>();
                List<string> reimbIds = new List<string>();

                WebAPIDAL webAPIDAL = new WebAPIDAL(DbConn);
                DateTime today = DateTime.Now;
                // Today's date, formatted day-month-year, is sent in the reaccrual_row_item_id
                // field of every expense.
                string CT_DATE = today.ToString("dd-MM-yyyy");

                // The key is stored as a parameter of this API and client; the inner exception
                // carries the hint for setting it.
                string apiKey = webAPIDAL.GetParamValue("processreimbursement", "EVVIRIO", "APIKEY", DbConn);
                if (string.IsNullOrEmpty(apiKey))
                    throw new Exception("API Key is not found in the database.", new Exception("Known Solution: Set the API Key in Param table"));

                foreach (DataRow row in dtReimbursement.Rows)
                {
                    string emp_no = row["EmpNo"].ToString().Trim();
                    string reimb_code = row["requestId"].ToString().Trim();
                    string qty = "1";
                    // A claim is reported as Paid only when PayPeriod is non-blank; otherwise as
                    // Yet to be Paid.
                    string tran_status = (!string.IsNullOrEmpty(row["PayPeriod"].ToString().Trim())) ? "Paid" : "Yet to be Paid";
                    string reimb_tran_code = row["transId"].ToString().Trim();
                    string rejected_expense_items = row["rejected_expense_items"].ToString().Trim();
                    string reaccrual_row_item_id = CT_DATE;
                    string rejected_expense_reason = row["comments"].ToString().Trim();
                    EVVIRIOReimburseAPIExpense expense = new EVVIRIOReimburseAPIExpense(emp_no, reimb_code, qty, rejected_expense_items, "", tran_status, reimb_tran_code, reaccrual_row_item_id, rejected_expense_reason);
                    expenses.Add(expense);
                    // Each request wraps a single expense, so N claims mean N POST calls.
                    EVVIRIOReimburseAPIRequest request = new EVVIRIOReimburseAPIRequest(apiKey, new List<EVVIRIOReimburseAPIExpense> { expense });
                    ImportReimburseAPI<EVVIRIOReimburseAPIRequest, EVVIRIOReimburseAPIResponse>("EVVIRIO", request, ref responses);
                    // The code is recorded after the call returns, so a call that throws stops the
                    // loop before its claim is marked.
                    reimbIds.Add(reimb_code);
                }
                if (reimbIds.Count > 0)
                {
                    // Codes are joined with ',' between them, so A1 and B2 become A1','B2; no
                    // outer quotes are added here.
                    string reimbIdsStr = string.Join("','", reimbIds);
                    dal.UpdateReimbursementStatusByReimbCode(reimbIdsStr, "Uploaded", DbConn);
                }

                CloseDB();

                // The status grid is rebound only when at least one response was collected.
                if (responses != null && responses.Count > 0)
                {
                    BindApiStatus();
                }

                MsgBoxPayroll(this.Page, MessageIcon.Success, "The Darwinbox API is called. Please check the log for more detail.");
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, true, ex);
            }
        }

        /// <summary>
        /// Sends one JSON POST to the processreimbursement endpoint of the named client, using a
        /// fresh access token and the page's open connection, period and cycle, and appends the
        /// typed response to the caller's list. responses is passed by ref, so the caller's list
        /// grows with each call. Any error is rethrown wrapped with the same message.
        /// </summary>
        protected void ImportReimburseAPI<TObject, TResponse>(string clientName, TObject request, ref List<WebApiResponse<TResponse>> responses)
            where TObject : class
            where TResponse : class
        {
            try
            {
                #region Get Access Token
                AccessToken token = GetAccessToken();
                #endregion

                WebAPIAdapter apiAdapter = new WebAPIAdapter(clientName, DbConn, token, PERIOD, CYCLE, WebApiType.Payroll);

                WebApiResponse<TResponse> response = apiAdapter.SendRequest<TObject, TResponse>("processreimbursement", WebApiRequestMethod.POST, request, WebApiContentType.Json, null, null);
                responses.Add(response);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Changing the filter rebinds the grid with the new status value.
        /// </summary>
        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData(ddlFilterBy.SelectedValue);
        }
    }
}
