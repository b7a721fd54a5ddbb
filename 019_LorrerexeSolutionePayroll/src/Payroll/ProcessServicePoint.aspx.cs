/*
 * Loads the employees with service points for the login period, works out each one's award
 * amounts, writes those amounts as allowance rows into a reference table, and then runs the
 * payroll engine so the award is posted. Page_Load checks whether the period already has processed
 * payroll rows and binds the grid. btnCalculate_Click gathers the grid rows, calls the adapter's
 * calculation, writes gross, nett, prorated and NPL values back into the grid, and enables the
 * process and report buttons. The progress bar's RunTask inserts reference rows from the grid's
 * nett amounts and then runs ExecuteEngine. Results go into session keys, which
 * btnLoadAfterProcessed_Click and the report popup read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Lib;
using System.Globalization;
using System.Net;
using Renci.SshNet;
using Renci.SshNet.Common;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Configuration;
using System.Web;
using Lorrerex.Solution.Shared;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.ePayroll.Bank;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class ProcessServicePoint : EPayrollBasePage
    {
        /// <summary>
        /// Both are refreshed from LoginSession at the start of every request, so every handler,
        /// including the progress task, sees the current period and cycle.
        /// </summary>
        private string PERIOD = string.Empty;
        private string CYCLE = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            PERIOD = LoginSession.Period;
            CYCLE = LoginSession.Cycle;

            if (!IsPostBack)
            {
                // The connection has to be open before IsPayrollProcess and BindGrid, because both
                // read through DbConn.
                OpenDB();
                this.IsPayrollProcess();
                this.BindGrid();
                CloseDB();

                // An empty query code means no filter is applied, so the label shows "ALL".
                if (EPayrollSession.QueryCode == string.Empty)
                {
                    this.lblQuerySelection.Text = "ALL";
                }
                else
                {
                    this.lblQuerySelection.Text = EPayrollSession.QueryCode;
                }

                this.lblCompanySelection.Text = EPayrollSession.sCompanyCode;

                this.hfPeriod.Value = PERIOD;

                // The period is expected as yyyyMM, and appending "01" gives the first day of the
                // month. For example, "202402" becomes 1 Feb 2024, and DaysInMonth gives 29 as the
                // default working days. ParseExact throws if the period does not match that form.
                DateTime BeginDate = DateTime.ParseExact(LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                this.txtWorkingDay.Text = DateTime.DaysInMonth(BeginDate.Year, BeginDate.Month).ToString();
                
                // The hidden field was set just above by IsPayrollProcess, and an empty value
                // means no processed rows were found. This is only a warning, so the page stays
                // usable.
                if (this.hfPeriodProcessed.Value == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay period not processed yet.", false, null);
                }

                // The report stays off until a calculation has filled the grid amounts.
                btnGenerateReport.Enabled = false;

                // These keys are cleared on first load so that a report opened later can't pick up
                // a dataset or parameters left from an earlier visit.
                Session["LsaReportDataSet"] = null;
                Session["spReportDataSet"] = null;
                Session["spReportObjParam"] = null;
                
            }

            // These calls sit outside the IsPostBack check, so they run on every request.
            JqueryConfirmDialog(85);
            JqueryAlertBox(MessageIcon.Error, "ValidationChecking");
        }

        /// <summary>
        /// The hidden field is cleared first, so a null or empty result leaves it empty, and it is
        /// set to "1" only when at least one row comes back. It requires DbConn to be open.
        /// </summary>
        private void IsPayrollProcess()
        {
            this.hfPeriodProcessed.Value = "";

            PayrollAdapter adpPAY = new PayrollAdapter();
            
            DataTable dtPAY = adpPAY.IsPayrollProcessed(LoginSession.Period,LoginSession.Cycle, DbConn);
            if (dtPAY != null && dtPAY.Rows.Count > 0)
            {
                this.hfPeriodProcessed.Value = "1";
            }
        }

        /// <summary>
        /// The employee query is built from the period, the session XQuery and the user query. Four
        /// computed columns are added so the grid can bind them before any calculation exists.
        /// Calculate is enabled only when at least one employee was loaded.
        /// </summary>
        private void BindGrid()
        {
            PayrollAdapter adapter = new PayrollAdapter();

            
            string strSQL = GetAllQuery(LoginSession.Period,Lorrerex.eSolution.ePayroll.EPayrollSession.XQuery, Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());

            DataTable dt = adapter.LoadServicePointEmployee(strSQL, DbConn);
            dt.Columns.Add("GrossAmt", typeof(decimal)).DefaultValue = 0;
            dt.Columns.Add("NettAmt", typeof(decimal)).DefaultValue = 0;
            dt.Columns.Add("ProratedDays", typeof(int)).DefaultValue = 0;
            dt.Columns.Add("NplDay", typeof(int)).DefaultValue = 0;


            gvEmployees.DataSource = dt;

            gvEmployees.DataBind();

            if (dt.Rows.Count == 0)
            {
                this.btnCalculate.Enabled = false;
            }
            else
            {
                this.btnCalculate.Enabled = true;
            }
        }

        /// <summary>
        /// These totals build up across the RowDataBound calls of one DataBind. The page instance
        /// is new on each request, so they start at zero each time.
        /// </summary>
        private int employeeCount = 0;
        private decimal totalServicePoint = 0;

        protected void gvEmployees_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Only data rows are counted, but the labels below are updated for every row type,
                // so after the footer is bound they hold the final totals.
                employeeCount++;


                decimal servicePoint;
                // A SERVICE_POINT that does not parse, such as the empty text of DBNull, is left
                // out of the total instead of stopping the bind.
                if (decimal.TryParse(DataBinder.Eval(e.Row.DataItem, "SERVICE_POINT").ToString(), out servicePoint))
                {
                    totalServicePoint += servicePoint;
                }
            }

            this.lblEmployeeCount.Text = "Total Employee: " + employeeCount.ToString();
            // N2 gives two decimals with group separators; for example, 1234.5 becomes "1,234.50"
            // under an English culture.
            this.lblServiceCount.Text = "Total Service Point: " + totalServicePoint.ToString("N2");
        }

        protected void btnClear_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Collects one status block per employee during ExecuteEngine. It is a per-request field,
        /// so each run starts empty.
        /// </summary>
        private StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Shows the run log that ExecuteEngine left in session, then clears the key so a repeated
        /// click doesn't show the same log again.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {

            if (Session["procesingEmp"] != null)
            {
                this.txtStatus.Text = Session["procesingEmp"].ToString();
            }
            Session["procesingEmp"] = null;
        }


        /// <summary>
        /// The order matters here. Reference rows are inserted first, so ExecuteEngine's checks and
        /// its engine run see them. The processed-payroll list is then read on a separate
        /// connection, and it decides which employees the engine touches.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            ProcessServiceAward();

            OpenDB();
            PayrollAdapter adapter = new PayrollAdapter();
            DataTable dtProcessed = adapter.IsPayrollProcessed(LoginSession.Period, LoginSession.Cycle, DbConn);
            CloseDB();

            ExecuteEngine(e, dtProcessed);
        }

        /// <summary>
        /// Opens its own connection and records the latest message log id in session. It then
        /// checks the reference rows for unknown and terminated employees, logging each one it
        /// finds. Only when the last check finds none does it run MAL_MAIN per employee present in
        /// dtProcessed, publish the results to session, add an audit row and delete every reference
        /// row.
        /// </summary>
        protected void ExecuteEngine(EO.Web.ProgressTaskEventArgs e, DataTable dtProcessed)
        {
            PayrollRunAdapter adapter = new PayrollRunAdapter();
            Library libPayroll = new Library();

            int processed = 0;
            int overflow = 0;
            int MESSAGELOGID = 0;

            bool bBPCalc = false;

            adapter = adapter ?? new PayrollRunAdapter();

            adapter.OpenDB();
            MESSAGELOGID = adapter.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDTRX"] = MESSAGELOGID;

            DataTable dtMsgLog = new DataTable();
            DataRow drMsgLog;
            // RECONCILE_EMP is used here only to enlarge the divisor for the progress percentage.
            DataTable dtEmployee = ((Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0) ? (DataTable)Session["RECONCILE_EMP"] : null);
            dtMsgLog.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            dtMsgLog.Columns.Add("FIELD", System.Type.GetType("System.String"));
            dtMsgLog.Columns.Add("STATUS", System.Type.GetType("System.String"));
            dtMsgLog.Columns.Add("MESSAGE", System.Type.GetType("System.String"));


            // Holds one STATUS row per employee visited, and is later stored in session as
            // EMPSTATS.
            DataTable ProcessedStatus = new DataTable();
            ProcessedStatus.Columns.Add("STATUS");

            try
            {
                int iYear = Convert.ToInt32(PERIOD.Substring(0, 4));
            }
            catch
            {
            }

            try
            {
                int iMonth = Convert.ToInt32(PERIOD.Substring(4, 2));
            }
            catch
            {
            }

            try
            {
                int InvalidEmployeeCount = 0;
                _TABLE_REF Data = new _TABLE_REF(adapter.DB.CONNECTIONS, adapter.DB.TRANSACTIONS);
                // Removes earlier log entries for this period, cycle and table, so the checks
                // below log against a clean set.
                adapter.DeleteMessageLog(PERIOD, CYCLE, "LSAWARD", "TABLE_REF");

                // Each row returned is logged as an invalid employee number, and the count blocks
                // the engine run further down.
                if (Data.LoadNonExistentEmployees())
                {
                    DataTable dt = Data.GetDataSet.Tables[0];
                    InvalidEmployeeCount = dt.Rows.Count;

                    MESSAGELOG clsLog = new MESSAGELOG(adapter.DB.CONNECTIONS, adapter.DB.TRANSACTIONS);

                    for (int idx = 0; idx < dt.Rows.Count; idx++)
                    {
                        Data.EMP_NO = dt.Rows[idx]["EMP_NO"].ToString().Trim();
                        clsLog.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(Data.EMP_NO) ? Data.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!", 0, "ProcessServicePoint.ASPX", PERIOD, CYCLE, "TABLE_REF", "LSA");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }
                // Clears the loaded rows so the second query below starts from an empty dataset on
                // the same object.
                if ((Data != null) && (Data.RowCount > 0))
                {
                    Data.ClearDataSet();
                }

                string y = PERIOD;
                // Builds the first day of the period from month, day "01" and year. For example,
                // "202403" gives month "03" and year "2024". A period shorter than six characters
                // falls back to 1 Jan 1900.
                DateTime dtePeriodBeg = !string.IsNullOrEmpty(y) && y.Length >= 6 ? libPayroll.ResetDateTime(y.Substring(4, 2), "01", y.Substring(0, 4)) : Convert.ToDateTime("01/01/1900");

                // Each row returned is logged as already terminated. This count replaces the one
                // from the first check, so this result decides whether the engine runs.
                if (Data.LoadNonActiveEmployees(dtePeriodBeg, ""))
                {
                    DataTable dt = Data.GetDataSet.Tables[0];
                    InvalidEmployeeCount = dt.Rows.Count;

                    MESSAGELOG clsLog = new MESSAGELOG(adapter.DB.CONNECTIONS, adapter.DB.TRANSACTIONS);

                    for (int idx = 0; idx < dt.Rows.Count; idx++)
                    {
                        Data.EMP_NO = dt.Rows[idx]["EMP_NO"].ToString().Trim();
                        clsLog.LogThis("EMP_NO: " + (!string.IsNullOrEmpty(Data.EMP_NO) ? Data.EMP_NO.Trim() : "") + " ALREADY TERMINATED!", 0, "ProcessServicePoint.ASPX", PERIOD, CYCLE, "TABLE_REF", "LSA");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }
                Data = null;

                // The engine's connection details come from the session DbToken when it is
                // present, and from the SqlDatabase, SqlUser, SqlPassword and SqlServer app
                // settings otherwise. A missing setting makes ToString throw.
                string dbname = string.Empty;
                string userid = string.Empty;
                string password = string.Empty;
                string servername = string.Empty;
                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null)
                    dbname = ((DbToken)HttpContext.Current.Session["DbToken"]).Database.Trim();
                else
                    dbname = ConfigurationManager.AppSettings["SqlDatabase"].ToString();

                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).User != null)
                    userid = ((DbToken)HttpContext.Current.Session["DbToken"]).User.Trim();
                else
                    userid = ConfigurationManager.AppSettings["SqlUser"].ToString();

                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Id != null)
                    password = ((DbToken)HttpContext.Current.Session["DbToken"]).Id.Trim();
                else
                    password = ConfigurationManager.AppSettings["SqlPassword"].ToString();

                if (Session["DbToken"] != null && ((DbToken)Session["DbToken"]).Database != null)
                    servername = ((DbToken)HttpContext.Current.Session["DbToken"]).Server.Trim();
                else
                    servername = ConfigurationManager.AppSettings["SqlServer"].ToString();

                DataTable dtEmployee1 = new DataTable();
                _TABLE_REF TableRef = new _TABLE_REF(adapter.DB.CONNECTIONS, adapter.DB.TRANSACTIONS);
                // The employee set for the run is the active and this-year-resigned employees
                // filtered by the same session query as the grid. When the load fails, the table
                // stays empty and the loop below does nothing.
                if (TableRef.LoadAllByEmployees(GetAllQueryActiveAndThisYearResigned(LoginSession.Period, Lorrerex.eSolution.ePayroll.EPayrollSession.XQuery, EMSGlobal.UserQuery())))
                {
                    dtEmployee1 = TableRef.GetDataSet.Tables[0];
                }

                if (dtEmployee1 != null && dtEmployee1.Rows.Count >= 0)
                {
                    if (pbProcessStatus.Visible)
                    {
                        pbProcessStatus.Maximum = dtEmployee1.Rows.Count;
                    }
                }
                TableRef = null;

                // When invalid employees were found, the engine is skipped. The session statistics
                // are then reset to zero, but PROCESSED is still set to true.
                if (InvalidEmployeeCount == 0)
                {
                    // The engine is configured as a real run in the DEFAULT batch group, without
                    // reloading basic pay and without recalculating.
                    MAL_MAIN Payroll = new MAL_MAIN(PERIOD, CYCLE, dbname, userid, password, servername);
                    Payroll.CPF_20_PERCENT = bBPCalc;
                    Payroll.cType = "";
                    Payroll.ReloadBasic = false;
                    Payroll.ReCalc = false;
                    Payroll.TRIAL_RUN = false;
                    Payroll.BATCH_GROUP = "DEFAULT";
                    Payroll.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    // Falls back to "MALAYSIA" when the token is missing or its country is null or
                    // empty.
                    Payroll.Country = HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null 
                        ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "MALAYSIA";

                    int N = 1;

                    int iSizeOfDataSet = dtEmployee1.Rows.Count;
                    if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                    {
                        iSizeOfDataSet += dtEmployee.Rows.Count;
                    }

                    // With the maximum fixed at 100, the value passed to UpdateProgress is a plain
                    // percentage.
                    pbProcessStatus.Maximum = 100;
                    int totProcessed = 0;

                    Payroll.CUSTOMIZE_COMPANY = Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company;
                    for (N = 1; N <= dtEmployee1.Rows.Count; N++)
                    {
                        string sEmpNo = dtEmployee1.Rows[N - 1]["EMP_NO"].ToString().Trim();

                        // Single quotes are doubled for the Select expression; for example, O'NEIL
                        // becomes 'O''NEIL'.
                        DataRow[] rProcessed = dtProcessed.Select("EMP_CODE='" + sEmpNo.Replace("'", "''") + "'");

                        Payroll.ReloadBasic = false;

                        // Uses integer division. For example, the 3rd of 8 employees gives 300/8 =
                        // 37. When RECONCILE_EMP adds rows to the divisor, the loop ends below 100
                        // until the final update sets it to 100. An empty set never enters the
                        // loop, so the divisor is never zero.
                        int percent = Convert.ToInt32(((N * (int)pbProcessStatus.Maximum) / iSizeOfDataSet));

                        if (rProcessed != null && rProcessed.Length > 0)
                        {
                            // When TransferStart returns false, the adapter takes over the
                            // engine's connection and transaction, clears the period and cycle for
                            // the same employee query, and commits.
                            if (!Payroll.TransferStart(ref overflow, ref processed, sEmpNo))
                            {
                                adapter = adapter ?? new PayrollRunAdapter();
                                adapter.DB.dbConn = Payroll.CONNECTIONS;
                                adapter.DB.dbTrans = Payroll.TRANSACTIONS;

                                adapter.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, "DEFAULT", GetAllQueryActiveAndThisYearResigned(LoginSession.Period, Lorrerex.eSolution.ePayroll.EPayrollSession.XQuery, EMSGlobal.UserQuery()), adapter.DB.dbTrans);
                                adapter.DB.dbTrans.Commit();
                            }

                            drMsgLog = ProcessedStatus.NewRow();

                            drMsgLog["STATUS"] = Payroll.sEmpStatus;
                            ProcessedStatus.Rows.Add(drMsgLog);


                            e.UpdateProgress(percent, "Processing @" + N.ToString() + " : " + Payroll.sEmpStatus);

                            sb.Append(Payroll.sEmpStatus + "\r\n\r\n");
                            // An employee counts as successful only when the engine's status text
                            // contains "- OK!".
                            if (Payroll.sEmpStatus.Contains("- OK!"))
                            {
                                totProcessed = totProcessed + 1;
                            }
                        }
                        else
                        {
                            // Employees without a processed payroll row for the period are not
                            // sent to the engine; they are only recorded as skipped.
                            drMsgLog = ProcessedStatus.NewRow();

                            drMsgLog["STATUS"] = "Processing @" + N.ToString() + " : Employee Code[" + sEmpNo + "] - Skip, not process yet";
                            ProcessedStatus.Rows.Add(drMsgLog);


                            e.UpdateProgress(percent, "Processing @" + N.ToString() + " : Employee Code[" + sEmpNo + "] - Skip, not process yet");

                            sb.Append("Processing @" + N.ToString() + " : Employee Code[" + sEmpNo + "] - Skip, not process yet\r\n\r\n");
                        }

                    }

                    e.UpdateProgress(100, "Total Processed [" + dtEmployee1.Rows.Count + "] employee(s) successful!");

                    // Puts a summary header before the per-employee lines; for example, 10
                    // employees with 8 successful gives "Total Employee(s) [10]" and "Total
                    // Processed [8]".
                    sb.Insert(0, "Total Employee(s) [" + dtEmployee1.Rows.Count + "]\r\n" + "Total Processed [" + totProcessed + "] employee(s) successful!\r\n-----------------------------------------------\r\n");
                    Session["procesingEmp"] = sb.ToString();

                    HttpContext.Current.Session["EMPSTATS"] = ProcessedStatus;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = Payroll.ProcessedEmployees;
                    HttpContext.Current.Session["INOTPROCESSED"] = Payroll.iNotProcessed;
                    HttpContext.Current.Session["IPROCESSCOUNT"] = overflow;
                    HttpContext.Current.Session["PROCESSED"] = true;

                    // The audit save runs on the engine's connection, so the connection is
                    // reopened if the engine left it closed.
                    if (Payroll.CONNECTIONS.State != ConnectionState.Open)
                    {
                        Payroll.CONNECTIONS.Open();
                    }
                    _AUDIT AUDIT = new _AUDIT(Payroll.CONNECTIONS, Payroll.TRANSACTIONS);
                    AUDIT.AddNew();
                    AUDIT.TABLENAME = "P_HTRX";
                    AUDIT.FIELDNAME = "Process Service Point (" + CYCLE + ")";
                    AUDIT.OLD_VALUE = " ";
                    // Records "XQUERY" when the run used a custom query filter, and a blank value
                    // otherwise.
                    AUDIT.NEW_VALUE = Lorrerex.eSolution.ePayroll.EPayrollSession.XQuery != string.Empty ? "XQUERY" : "";
                    AUDIT.USERID = Lorrerex.eSolution.ePayroll.EPayrollSession.sUserId;
                    AUDIT.TRANSTAMP = DateTime.Now;
                    AUDIT.EMP_NO = Lorrerex.eSolution.ePayroll.EPayrollSession.Empno;
                    AUDIT.OP = "PROCESS";
                    AUDIT.OP_DESC = "Process Service Point Run";
                    AUDIT.OTHER_DESC = "Process Service Point Run";
                    AUDIT.PERIOD = PERIOD;
                    AUDIT.CYCLE = CYCLE;
                    AUDIT.Save();

                    if (Payroll.CONNECTIONS.State != ConnectionState.Open)
                    {
                        Payroll.CONNECTIONS.Open();
                    }


                    // PROCESSED was set to true just above, so every reference row is deleted
                    // after a completed run. A failed delete is logged instead of thrown, so the
                    // run still finishes.
                    if ((bool)Session["PROCESSED"])
                    {
                        try
                        {
                            new _TABLE_REF(Payroll.CONNECTIONS, Payroll.TRANSACTIONS).DeleteAll();
                        }
                        catch (Exception ex)
                        {
                            new MESSAGELOG(Payroll.CONNECTIONS, Payroll.TRANSACTIONS).LogThis(ex.Message, 0, "ProcessServicePoint.aspx", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                        }
                    }

                    Payroll.CONNECTIONS.Close();
                    Payroll = null;
                }
                else
                {
                    // Clearing these keys keeps statistics from an earlier run from showing after
                    // a run that was blocked by invalid employees.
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

            // Closes the connection that was opened at the start of this method.
            adapter.CloseDB();
            adapter = null;

        }

        /// <summary>
        /// Form inputs that do not parse become 0. Each grid row is turned into a model using cell
        /// 0 for the employee number and cell 2 for the service point, so these column positions
        /// must match the grid markup. Results are matched back to grid rows by employee number.
        /// </summary>
        protected void btnCalculate_Click(object sender, EventArgs e)
        {
            try
            {
                PayrollAdapter adapter = new PayrollAdapter();

                ServicePointModel model;
                decimal amt;
                int day;

                model = new ServicePointModel
                {
                    CalcuationMethod = ddlCalcuationMethod.SelectedValue,
                    Amount = decimal.TryParse(this.txtCalculation.Text, out amt) ? amt : 0,
                    ProrateMethod = ddlProrateServicePoint.SelectedValue,
                    WorkingDay = int.TryParse(this.txtWorkingDay.Text, out day) ? day : 0,
                    Cycle = rdoPayCycle.SelectedValue,
                    Period = LoginSession.Period,
                };

                List<ServicePointEmpModel> empList = new List<ServicePointEmpModel>();

                for (int i = 0; i < gvEmployees.Rows.Count; i++)
                {
                    GridViewRow empRow = gvEmployees.Rows[i];

                    ServicePointEmpModel emp = new ServicePointEmpModel();
                    emp.EmpNo = empRow.Cells[0].Text.Trim();
                    // The grid's DataKeys must include HIRED_DATE and TERMINATION_DATE. A null or
                    // unparseable value leaves the model's date at its default.
                    if (this.gvEmployees.DataKeys[i].Values["HIRED_DATE"] is object value1 && DateTime.TryParse(value1.ToString(), out var hiredDate))
                    {
                        emp.HiredDate = hiredDate;
                    }

                    if (this.gvEmployees.DataKeys[i].Values["TERMINATION_DATE"] is object value2 && DateTime.TryParse(value2.ToString(), out var termDate))
                    {
                        emp.TerminationDate = termDate;
                    }

                    decimal servicePoint;
                    if (decimal.TryParse(empRow.Cells[2].Text, out servicePoint))
                    {
                        emp.ServicePoint = servicePoint;
                    }


                    empList.Add(emp);
                }

                this.OpenDB();
                List<ServicePointEmpModel> returnList = adapter.CalculateServicePoint(model, empList, DbConn);
                this.CloseDB();


                for (int i = 0; i < gvEmployees.Rows.Count; i++)
                {
                    GridViewRow empRow = gvEmployees.Rows[i];

                    string empNo = empRow.Cells[0].Text.Trim();

                    // An employee missing from the result keeps whatever the grid showed before.
                    // If an employee number appears twice, the first match is used.
                    var returnEmp = returnList.FirstOrDefault(x => x.EmpNo == empNo);

                    if (returnEmp != null)
                    {
                        TextBox txtGrossAmt = (TextBox)empRow.FindControl("txtGrossAmt");
                        if (txtGrossAmt != null)
                        {
                            txtGrossAmt.Text = returnEmp.GrossAmt.ToString("N2");
                        }


                        TextBox txtNettAmt = (TextBox)empRow.FindControl("txtNettAmt");
                        if (txtNettAmt != null)
                        {
                            txtNettAmt.Text = returnEmp.NettAmt.ToString("N2");
                        }

                        // A zero is shown as blank, so 12 shows "12" and 0 shows nothing.
                        // GetGridViewData later reads a blank cell back as 0.
                        empRow.Cells[5].Text = returnEmp.ProratedDays > 0 ? returnEmp.ProratedDays.ToString() : "";
                        empRow.Cells[6].Text = returnEmp.NplDay > 0 ? returnEmp.NplDay.ToString() : "";
                    }
                }

                // Processing and the report become available only after a calculation has
                // succeeded.
                btnProcess.Disabled = false;
                btnGenerateReport.Enabled = true;
            }
            catch (Exception ex)
            {
                // Any failure in reading inputs, calculating or writing the grid is shown to the
                // user instead of being thrown.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Inserts one allowance row per grid row into the reference table for P_HTRX. Each row
        /// carries the employee number, the service point code as the field, the login period, the
        /// selected cycle, SGD, rate type AT and the nett amount as ValueEE.
        /// </summary>
        private DataTable ProcessServiceAward()
        {
            PayrollRunAdapter adapter = new PayrollRunAdapter();
            adapter.OpenDB();
            DataTable TransferDT = new DataTable();

            for (int i = 0; i < gvEmployees.Rows.Count; i++)
            {


                // The nett text written by the calculation, such as "1,234.50", parses back to
                // 1234.50 under the current culture. Empty or non-numeric text makes
                // Convert.ToDecimal throw, which stops the progress task.
                decimal amt = Convert.ToDecimal(((TextBox)this.gvEmployees.Rows[i].FindControl("txtNettAmt")).Text);
                TableRef clsTable = new TableRef();
                    clsTable.Frequency = 0;
                    clsTable.ValueEE = 0;
                    clsTable.Field = this.txtServicePointCode.Text;
                    clsTable.Period.Value = LoginSession.Period;
                    clsTable.Cycle = this.rdoPayCycle.SelectedValue;
                    clsTable.TableName = "P_HTRX";
                    clsTable.Rate = 0;
                    clsTable.CurrCode = "SGD";
                    clsTable.TempType = "ALLOWANCE";
                    clsTable.DocName = "ServicePoint";
                    clsTable.UserID = EPayrollSession.sUserId;
                    clsTable.Employee.No = gvEmployees.Rows[i].Cells[0].Text.ToString().Trim();
                    clsTable.ValueEE = Convert.ToDouble(amt);
                    clsTable.RateType = "AT";
            
                adapter.InsertTableRefFromLongServiceAward(clsTable);
            }
            
            adapter.CloseDB();
            return TransferDT;
        }

        /// <summary>
        /// Copies the grid as it is currently shown into a table named ServiceAward, with the same
        /// columns as the bound data. Any cell or text box that doesn't parse becomes 0.
        /// </summary>
        private DataTable GetGridViewData()
        {
            // Buat DataTable baru untuk menyimpan data GridView
            DataTable dt = new DataTable("ServiceAward");

            // Tambahkan kolom sesuai struktur GridView kamu
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("EMP_NAME", typeof(string));
            dt.Columns.Add("SERVICE_POINT", typeof(decimal));
            dt.Columns.Add("GrossAmt", typeof(decimal));
            dt.Columns.Add("NettAmt", typeof(decimal));
            dt.Columns.Add("ProratedDays", typeof(int));
            dt.Columns.Add("NplDay", typeof(int));

            // Looping semua row di GridView
            foreach (GridViewRow row in gvEmployees.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    DataRow drow = dt.NewRow();

                    drow["EMP_NO"] = row.Cells[0].Text.Trim();
                    drow["EMP_NAME"] = row.Cells[1].Text.Trim();

                    decimal servicePoint;
                    drow["SERVICE_POINT"] = decimal.TryParse(row.Cells[2].Text, out servicePoint) ? servicePoint : 0;

                    TextBox txtGross = (TextBox)row.FindControl("txtGrossAmt");
                    decimal gross;
                    drow["GrossAmt"] = txtGross != null && decimal.TryParse(txtGross.Text, out gross) ? gross : 0;

                    TextBox txtNett = (TextBox)row.FindControl("txtNettAmt");
                    decimal nett;
                    drow["NettAmt"] = txtNett != null && decimal.TryParse(txtNett.Text, out nett) ? nett : 0;

                    int proratedDays;
                    drow["ProratedDays"] = int.TryParse(row.Cells[5].Text, out proratedDays) ? proratedDays : 0;

                    int nplDay;
                    drow["NplDay"] = int.TryParse(row.Cells[6].Text, out nplDay) ? nplDay : 0;

                    dt.Rows.Add(drow);
                }
            }

            return dt;

        }

        /// <summary>
        /// Uses the dropdowns' display text, not their values, so the report shows readable method
        /// names. The dataset and the positional parameter array go into the session keys that
        /// Page_Load clears on first load. The order of values in the array sets what sits at each
        /// index.
        /// </summary>
        protected void btnGenerateReport_Click(object sender, EventArgs e)
        {

            DataSet ds = new DataSet();
            ds.Tables.Add(GetGridViewData());

            
            ServicePointModel model;
            decimal amt;
            int day;

            model = new ServicePointModel
            {
                CalcuationMethod = ddlCalcuationMethod.SelectedItem.Text,
                Amount = decimal.TryParse(this.txtCalculation.Text, out amt) ? amt : 0,
                ProrateMethod = ddlProrateServicePoint.SelectedItem.Text,
                WorkingDay = int.TryParse(this.txtWorkingDay.Text, out day) ? day : 0,
                Cycle = rdoPayCycle.SelectedValue,
                Period = LoginSession.Period,
            };

            object[] objParam =
               {
                    rdoPayCycle.SelectedValue,
                    model.CalcuationMethod,
                    model.Amount,
                    model.ProrateMethod,
                    model.WorkingDay
                };

            Session["spReportDataSet"] = ds;
            Session["spReportObjParam"] = objParam;

            // Opens the report page in a popup, and that page reads the session keys just set.
            ShowDialogPopup(
                this.Page,
                "../ReportFlex/GeneralFlexcelReport.aspx?",
                false
            );
        }
    }
}
