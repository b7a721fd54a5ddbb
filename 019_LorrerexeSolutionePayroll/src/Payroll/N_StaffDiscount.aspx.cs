/*
 * Runs the half-yearly staff discount (reimbursement) payroll job for the logged-in period, lets
 * the user clear what it wrote, and exports a staff discount report as Excel or PDF. Page_Load
 * fills the period, cycle and six-month window fields from the login session. The EO progress bar
 * task pbProcessStatus_RunTask reads those fields, loads employees into the table reference
 * through a service, rejects the run if any employee number is invalid, and passes each employee
 * through PAYROLL_MAIN.TransferStart. The page and the task talk only through Session keys:
 * PROCESSED, PERFORMANCE, processing_discount_emp, login_error_period and ERRORMSG are set by the
 * task and read and reset by Page_Load or btnLoadAfterProcessed_Click on a later request.
 * PrePareData calls the report service and CreateReport fills a FlexCel template, and the three
 * export handlers stream that workbook back to the browser.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.Misc;
    using Lorrerex.PayrollCore.BusinessLogic;
    using Lorrerex.PayrollCore.Core;
    using Lorrerex.PayrollCore.DataAccess;
    using Lorrerex.PayrollCore.Lib;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.ePayroll.ReportService;
    using System.Text;
    using FlexCel.Render;
    using FlexCel.Pdf;
    using FlexCel.Core;
    using FlexCel.AspNet;
    using FlexCel.Report;
    using FlexCel.XlsAdapter;
    using System.IO;
    using System.Data.SqlClient;
    using ICSharpCode.SharpZipLib.Zip;
    using System.Globalization;

    /// <summary>
    /// Reimbursement Processing page.
    /// </summary>
    public partial class N_StaffDiscount : EPayrollBasePage
    {
        #region Fields

        /// <summary>
        /// Access token fetched again on every Page_Load and passed to the audit service calls in
        /// btnClear_Click.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Collects one line per processed employee during pbProcessStatus_RunTask. At the end of
        /// the run its text is copied to Session["processing_discount_emp"], which
        /// btnLoadAfterProcessed_Click then shows in txtStatus. It is a field of the page instance,
        /// so it starts empty for each request.
        /// </summary>
        StringBuilder sb = new StringBuilder();

        #endregion Fields

        #region Methods

        /// <summary>
        /// When the page is first loaded.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">EventArgs e.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Refreshed on postbacks too, so the button handlers always hold a token for the
            // current request.
            this.accesstoken = GetAccessToken();

            // pbProcessStatus_RunTask sets PROCESSED to true when a run ends. The next load binds
            // the performance table to the grid once and then clears both keys, so the grid and
            // the success box appear only once per run.
            if (this.Session["PROCESSED"] != null && Convert.ToBoolean(this.Session["PROCESSED"]) == true)
            {
                divPerformance.Visible = true;
                // The task puts a DataTable here only when it actually ran employees. A run
                // stopped by the invalid-employee branch sets PROCESSED without storing a table.
                gvPerformance.DataSource = (DataTable)this.Session["PERFORMANCE"];
                gvPerformance.DataBind();
                this.Session["PERFORMANCE"] = null;
                this.MsgBoxPayroll(Page, MessageIcon.Success, "Processing Finished!");
                this.Session["PROCESSED"] = null;
            }

            // Set by the task when the login month is neither 08 nor 02. The error shows on the
            // next load and the key is cleared, so the message appears once.
            if (this.Session["login_error_period"] != null && (bool)this.Session["login_error_period"] == true)
            {
                this.MsgBoxPayroll(Page, MessageIcon.Error, "Reimbursement can process for August & Feburary only.<br>Please select correct period.");
                this.Session["login_error_period"] = null;
            }

            if (!this.IsPostBack)
            {
                // Resets the bar before a run. The bar is driven from the server through
                // e.UpdateProgress.
                pbProcessStatus.Value = 0;

                // Puts the login period at the top of the list. PrePareData later reads this
                // list's selected value as both report periods.
                ddlFromPeriod.Items.Insert(0, new ListItem(LoginSession.Period, LoginSession.Period));
                lblPeriod.Text = LoginSession.Period;
                lblCycle.Text = LoginSession.Cycle;
                // Default window for months other than 08 and 02 is the login period alone. The
                // task refuses to run in those months anyway.
                txtFromPeriod.Text = lblPeriod.Text;
                txtToPeriod.Text = lblPeriod.Text;

                // The window is the six months before the run month. In month 08 of year Y it
                // covers Y01 to Y06. In month 02 it covers (Y-1)07 to (Y-1)12, because Year is
                // decremented as a number and the month is appended as text.
                if (LoginSession.Month == "08" || LoginSession.Month == "02")
                {
                    if (LoginSession.Month == "08")
                    {
                        txtFromPeriod.Text = LoginSession.Year + "01";
                        txtToPeriod.Text = LoginSession.Year + "06";
                    }
                    else
                    {
                        txtFromPeriod.Text = (Convert.ToInt32(LoginSession.Year) - 1).ToString() + "07";
                        txtToPeriod.Text = (Convert.ToInt32(LoginSession.Year) - 1).ToString() + "12";
                    }
                }
                // From month 08 onward the selection moves to the Year + "08" entry. The month
                // string must be numeric here, or Convert.ToInt32 throws.
                if (Convert.ToInt32(LoginSession.Month) >= 8)
                    ddlFromPeriod.SelectedValue = LoginSession.Year + "08";

                // Carries the login period to the browser in a hidden field.
                hfPeriod.Value = LoginSession.Period;
                lblCompanySelection.Text = EPayrollSession.sCompanyCode;
                // An empty query code is shown as "ALL", meaning no employee filter was chosen.
                if (EPayrollSession.QueryCode == string.Empty)
                    lblQuerySelection.Text = "ALL";
                else
                    lblQuerySelection.Text = EPayrollSession.QueryCode;
                txtStatus.Text = string.Empty;
                // Clears any log from an earlier run and sets PROCESSED to false, so the finish
                // branch at the top of Page_Load stays quiet until a new run completes.
                this.Session["processing_discount_emp"] = null;
                this.Session["PROCESSED"] = false;
            }
            JqueryConfirmDialog(85);
            // The task scales every increment by this Maximum. With 100, each increment is a
            // percentage of totRow.
            pbProcessStatus.Maximum = 100;
            JqueryConfirmDialog(85);

            // The three boxes only display values computed above. The readonly attribute stops
            // typing in the browser, but the values are still posted back and read by the task and
            // by btnClear_Click.
            txtAllowanceCode.Attributes.Add("readonly", "readonly");
            txtFromPeriod.Attributes.Add("readonly", "readonly");
            txtToPeriod.Attributes.Add("readonly", "readonly");
        }

        /// <summary>
        /// Indicates the progress bar run the process.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">EventArgs e.</param>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            // The job is allowed only in months 08 and 02. Otherwise the flag tells the next
            // Page_Load to show the period error, and the method returns before any data is
            // touched or PROCESSED is set.
            if (LoginSession.Month != "08" && LoginSession.Month != "02")  //skip process for certain month
            {
                this.Session["login_error_period"] = true;
                return;
            }

            var accesstokenDB = GetAccessTokenDB();

            this.Session["ProcessStatus"] = null;
            txtStatus.ForeColor = System.Drawing.Color.Black;

            // Period and cycle are copied from the login session once. The lock checks and the
            // second audit record use these copies, while other calls read LoginSession directly.
            string period = LoginSession.Period;
            string cycle = LoginSession.Cycle;
            // Builds the employee selection from the ad-hoc query and the user's own query. The
            // same pair is used for the clear and the report.
            string query = GetAllQuery(period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

            // A progress of 0 changes only the status text. The bar starts moving in the
            // per-employee loop.
            e.UpdateProgress(0, "Retrieving data and import to Table Ref...\r\n");

            Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient serviceclient = new eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
            // Each period box holds yyyyMM. Appending "01" gives the first day of that month.
            // ParseExact throws FormatException if a box does not hold six digits.
            var dateFrom = DateTime.ParseExact(txtFromPeriod.Text + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            var dateTo = DateTime.ParseExact(txtToPeriod.Text + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            // Adding one month and subtracting one day gives the last day of the to-month. For
            // example, a to-period ending in 06 becomes the first of month 07, then the last day
            // of month 06.
            dateTo = dateTo.AddMonths(1);

            var hellodatahello = dateTo.AddDays(-1);

            // The service fills the table reference for the allowance code and date range. Its
            // first table becomes the list of employees to process.
            var data = serviceclient.InsertIntoTableRef(query, txtAllowanceCode.Text, dateFrom, hellodatahello, period, cycle, accesstokenDB);

            e.UpdateProgress(0, "Processing start...\r\n");
            DataTable filteredEmployees = new DataTable();
            PayrollRunAdapter payrollRunAdapter = new PayrollRunAdapter();
            // This logger is bound to the adapter's connection and transaction before the database
            // is opened. Each error path below builds a fresh one after OpenDB.
            MESSAGELOG objErrLog = new MESSAGELOG(payrollRunAdapter.DB.CONNECTIONS, payrollRunAdapter.DB.TRANSACTIONS);
            int iMessageLogID = 0;
            string sXQuery = EPayrollSession.XQuery;
            string sUQuery = EMSGlobal.UserQuery();
            DataTable dt = new DataTable();
            string salaryBatch = string.Empty;

            // When the service returns nothing, the method ends here without setting PROCESSED.
            // The page therefore never reports the run as finished.
            if (data != null && data.Tables.Count > 0)
            {
                filteredEmployees = data.Tables[0];
                DataTable dt2 = new DataTable();
                // Holds the title and value pairs for the timing summary. It is stored in
                // Session["PERFORMANCE"] and bound to gvPerformance by Page_Load.
                dt2 = new DataTable("PERFORMANCE1");
                dt2.Columns.Add("PERFTITLE", Type.GetType("System.String"));
                dt2.Columns.Add("PERFVALUE", Type.GetType("System.String"));

                Library objLibrary = new Library();
                int totalRecords = 0;
                int iSkippedEmployess = 0;

                bool skipCPFRecalc;
                payrollRunAdapter = payrollRunAdapter == null ? (payrollRunAdapter = new PayrollRunAdapter()) : payrollRunAdapter;
                payrollRunAdapter.OpenDB();
                // Remembers the last PROCESS message log id for this period and cycle in the
                // session before this run adds entries.
                iMessageLogID = payrollRunAdapter.GetLastMessageLogID(false, "PROCESS", LoginSession.Period, LoginSession.Cycle);
                Session["MESSAGELOGIDTRX"] = iMessageLogID;
                payrollRunAdapter.CloseDB();
                // An app setting of exactly "1" turns on IsSkipTransactionInProcess for
                // PAYROLL_MAIN. A missing key or any other value leaves it off.
                bool bSkipTransactionInProcess = System.Configuration.ConfigurationManager.AppSettings["SkipTransactionInProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1" ? true : false;
                skipCPFRecalc = false;

                DataRow dr;
                DataTable dtSkippedEmployees = new DataTable();
                // Reconcile employees are collected elsewhere into the session. An empty table is
                // treated like a missing one, so later checks only need a null test.
                DataTable dt_reconcile = this.Session["RECONCILE_EMP"] != null && ((DataTable)this.Session["RECONCILE_EMP"]).Rows.Count > 0 ? (DataTable)this.Session["RECONCILE_EMP"] : null;

                dtSkippedEmployees.Columns.Add("EMP_NO", Type.GetType("System.String"));
                dtSkippedEmployees.Columns.Add("FIELD", Type.GetType("System.String"));
                dtSkippedEmployees.Columns.Add("STATUS", Type.GetType("System.String"));
                dtSkippedEmployees.Columns.Add("MESSAGE", Type.GetType("System.String"));

                // Receives one STATUS row per employee, holding either the lock notice, an error
                // line or PAYROLL_MAIN's sEmpStatus text.
                DataTable dtStatus = new DataTable();
                dtStatus.Columns.Add("STATUS", Type.GetType("System.String"));

                int iYear = 0;
                int iMonth = 0;

                // The period is expected as yyyyMM. A short or non-numeric value falls back to
                // year 1950 and month 1 instead of throwing.
                try
                {
                    iYear = Convert.ToInt32(LoginSession.Period.Substring(0, 4));
                }
                catch
                {
                    iYear = 1950;
                }
                try
                {
                    iMonth = Convert.ToInt32(LoginSession.Period.Substring(4, 2));
                }
                catch
                {
                    iMonth = 1;
                }
                // Each database setting comes from the DbToken in the session when that token and
                // its field exist. Otherwise it comes from the matching app setting, where a
                // missing key throws on ToString. The four values open PAYROLL_MAIN's connection
                // below.
                string DBName = string.Empty;
                string DBUser = string.Empty;
                string DBPwd = string.Empty;
                string DBServer = string.Empty;

                if (((DbToken)this.Session["DbToken"]) != null && ((DbToken)this.Session["DbToken"]).Database != null)
                    DBName = ((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database.Trim();
                else
                    DBName = System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString();

                if (((DbToken)this.Session["DbToken"]) != null && ((DbToken)this.Session["DbToken"]).User != null)
                    DBUser = ((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).User.Trim();
                else
                    DBUser = System.Configuration.ConfigurationManager.AppSettings["SqlUser"].ToString();

                if (((DbToken)this.Session["DbToken"]) != null && ((DbToken)this.Session["DbToken"]).Id != null)
                    DBPwd = ((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Id.Trim();
                else
                    DBPwd = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"].ToString();

                if (((DbToken)this.Session["DbToken"]) != null && ((DbToken)this.Session["DbToken"]).Database != null)
                    DBServer = ((DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Server.Trim();
                else
                    DBServer = System.Configuration.ConfigurationManager.AppSettings["SqlServer"].ToString();
                // Any invalid employee number found below makes this count non-zero, and then no
                // employee is processed at all.
                int iIncorrectEmpNoRecordCount = 0;

                if (payrollRunAdapter == null)
                    payrollRunAdapter = new PayrollRunAdapter();

                payrollRunAdapter.OpenDB();
                _TABLE_REF ttr = new _TABLE_REF(payrollRunAdapter.DB.CONNECTIONS, payrollRunAdapter.DB.TRANSACTIONS);
                // Removes earlier IMPORT entries for TABLE_REF in this period and cycle before
                // logging new ones, so the log reflects only this run.
                payrollRunAdapter.DeleteMessageLog(LoginSession.Period, LoginSession.Cycle, "IMPORT", "TABLE_REF");

                // When the table reference holds employee numbers that the check reports, each one
                // is logged as an invalid EMP_NO. ERRORMSG is then set, and the count blocks
                // processing at the branch further down.
                if (ttr.LoadNonExistentEmployees())
                {
                    DataTable dtInvalidEmployees = ttr.GetDataSet.Tables[0];
                    iIncorrectEmpNoRecordCount = dtInvalidEmployees.Rows.Count;
                    objErrLog = new MESSAGELOG(payrollRunAdapter.DB.CONNECTIONS, payrollRunAdapter.DB.TRANSACTIONS);
                    for (int r = 0; r < dtInvalidEmployees.Rows.Count; r++)
                    {
                        ttr.EMP_NO = dtInvalidEmployees.Rows[r]["EMP_NO"].ToString().Trim();
                        objErrLog.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(ttr.EMP_NO) ? ttr.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!", 0, "PAYROLLTRANSFER.ASPX", LoginSession.Period, LoginSession.Cycle, "TABLE_REF", "IMPORT");
                    }
                    this.Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }

                // Frees the loaded rows before the object is dropped.
                if (ttr != null && ttr.RowCount > 0)
                    ttr.ClearDataSet();

                string sPeriod2 = LoginSession.Period;
                DateTime dtmPeriod2 = !string.IsNullOrEmpty(sPeriod2) && sPeriod2.Length >= 6 ? objLibrary.ResetDateTime(sPeriod2.Substring(4, 2), "01", sPeriod2.Substring(0, 4)) : Convert.ToDateTime("01/01/1900");
                string sUserID = string.Empty;

                // When transfers follow the user query, the user id is passed to TransferStart and
                // to DeleteAll below, so only this user's part of the table reference is handled.
                if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                    sUserID = EPayrollSession.sUserId;

                ttr = null;

                // Only the 02 run loads staff discount data, from the previous year's 08 salary
                // batch; for year Y that is (Y-1)08. In an 08 run dt stays an empty table. A
                // failed load logs the adapter's error and ends the task without setting
                // PROCESSED.
                if (LoginSession.Month == "02")
                {
                    salaryBatch = (Convert.ToInt32(LoginSession.Year) - 1).ToString() + "08";
                    if (filteredEmployees != null && filteredEmployees.Rows.Count > 0)
                    {
                        if (!payrollRunAdapter.GetStaffDiscountData(filteredEmployees, ref dt, salaryBatch, false))
                        {
                            objErrLog = new MESSAGELOG(payrollRunAdapter.DB.CONNECTIONS, payrollRunAdapter.DB.TRANSACTIONS);
                            objErrLog.LogThis("ERRROR FOUND." + payrollRunAdapter.DB.ErrMsg, 0, "PAYROLLTRANSFER.ASPX", LoginSession.Period, LoginSession.Cycle, "TABLE_REF", "IMPORT");
                            return;
                        }
                    }

                    // Reconcile employees get their discount data the same way. Merging it into dt
                    // gives PAYROLL_MAIN one table covering both lists.
                    if (dt_reconcile != null && dt_reconcile.Rows.Count > 0)
                    {
                        DataTable tempDtInfo = new DataTable();
                        //Reconcile Employees.
                        if (!payrollRunAdapter.GetStaffDiscountData(dt_reconcile, ref tempDtInfo, salaryBatch, false))
                        {
                            objErrLog = new MESSAGELOG(payrollRunAdapter.DB.CONNECTIONS, payrollRunAdapter.DB.TRANSACTIONS);
                            objErrLog.LogThis("ERRROR FOUND." + payrollRunAdapter.DB.ErrMsg, 0, "PAYROLLTRANSFER.ASPX", LoginSession.Period, LoginSession.Cycle, "TABLE_REF", "IMPORT");
                            return;
                        }
                        dt.Merge(tempDtInfo);
                        tempDtInfo.Dispose();
                    }
                }

                // The adapter's own connection is closed here. From this point PAYROLL_MAIN's
                // CONNECTIONS carries the work, and the adapter is later pointed at it.
                payrollRunAdapter.CloseDB();
                // Processing happens only when no invalid employee number was found. Otherwise the
                // else branch marks the run as processed without touching any employee, and the
                // invalid numbers remain in the message log.
                if (iIncorrectEmpNoRecordCount == 0)
                {
                    PAYROLL_MAIN processing = new PAYROLL_MAIN(LoginSession.Period, LoginSession.Cycle, DBName, DBUser, DBPwd, DBServer);
                    processing.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
                    processing.CPF_20_PERCENT = skipCPFRecalc;
                    processing.CTYPE = string.Empty;
                    processing.RELOADBASIC = true;
                    processing.RECALC = false;
                    processing.TRIAL_RUN = false;
                    processing.BATCH_GROUP = "DEFAULT";
                    processing.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    processing.ISENCRYPT = EPayrollSession.IsEncrypt;
                    processing.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                    // Country comes from the EPayrollToken when it is set and not empty, and
                    // defaults to "SINGAPORE". It is also used by the company-wide lock check in
                    // the loop.
                    if (System.Web.HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country != null)
                        processing.COUNTRY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country;
                    else
                        processing.COUNTRY = "SINGAPORE";

                    string strCompanyCode = EPayrollSession.sCompanyCode;
                    processing.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                    processing.RELOADBASIC = true;
                    processing.IsSkipTransactionInProcess = bSkipTransactionInProcess;

                    // Hands over the staff discount rows, which are empty in an 08 run, and
                    // switches PAYROLL_MAIN into staff discount mode for every TransferStart call.
                    processing.dtStaffDis = dt;
                    processing.IsStaffDiscount = true;
                    int siProcessCount = 0;
                    int i = 1;
                    // totRow counts the filtered employees plus the reconcile employees. It is the
                    // denominator for every progress increment and the total reported at the end.
                    int totRow = filteredEmployees.Rows.Count;
                    int nProgress = 0;
                    string sEmp1 = string.Empty;
                    string sEmp2 = string.Empty;
                    string sEmp3 = string.Empty;
                    string sEmp4 = string.Empty;

                    //Reconcile Employees.
                    if (dt_reconcile != null && dt_reconcile.Rows.Count > 0)
                        totRow = totRow + dt_reconcile.Rows.Count;

                    int progressCount = 0;
                    i = 1;

                    // i is 1-based so the progress text reads naturally, and the row index is i -
                    // 1.
                    for (; i <= filteredEmployees.Rows.Count; i++)
                    {
                        progressCount += 1;
                        sEmp1 = filteredEmployees.Rows[i - 1]["EMP_NO"].ToString();
                        // A stop request closes both connections and ends the task.
                        if (e.IsStopped)
                        {
                            // The run ends without setting PROCESSED or storing a performance
                            // table, so the next Page_Load shows neither the grid nor the finish
                            // message.
                            this.Session["PERFORMANCE"] = null;
                            processing.CONNECTIONS.Close();
                            payrollRunAdapter.CloseDB();
                            return;
                        }

                        //CHECKING PAY FIREZE OR NOT
                        bool lockProcessByCompCountryBatch = false;

                        // With company code "ALL", the lock is checked by company, country, period
                        // and employee. If that reports no lock, or the company is not "ALL", the
                        // employee's own cycle and period lock is checked. Either one skips the
                        // employee.
                        if (!string.IsNullOrEmpty(strCompanyCode) && strCompanyCode.Trim().ToUpper() == "ALL")
                        {
                            if (payrollRunAdapter.GetLockPeriodValue(strCompanyCode, processing.COUNTRY, period, sEmp1))
                                lockProcessByCompCountryBatch = true;
                        }
                        if (!lockProcessByCompCountryBatch)
                        {
                            if (payrollRunAdapter.GetLockPeriodValueByEmpNo(cycle, period, sEmp1))
                                lockProcessByCompCountryBatch = true;
                        }

                        // Progress is the share of rows handled so far, scaled to Maximum. For
                        // example, 3 of 8 gives 37.5, which Convert.ToInt32 rounds to the even 38.
                        // totRow cannot be zero inside this loop.
                        int increment = Convert.ToInt32((Convert.ToDecimal(progressCount) / Convert.ToDecimal(totRow)) * pbProcessStatus.Maximum);

                        if (lockProcessByCompCountryBatch)
                        {
                            // Lowers ProcessedEmployees by one for a skipped employee, but never
                            // below zero.
                            if (processing.ProcessedEmployees > 0)
                                processing.ProcessedEmployees -= 1;
                            dr = dtStatus.NewRow();
                            e.UpdateProgress(increment, "Processing @" + (i).ToString() + " Employee Code : " + sEmp1.Trim() + " - Skipped (LOCKED)" + Environment.NewLine);
                            sb.Append("Processing @" + (i).ToString() + " Employee Code : " + sEmp1.Trim() + " - Skipped (LOCKED)" + Environment.NewLine);
                            dr["STATUS"] = "Processing @" + (i).ToString() + " Employee Code : " + sEmp1.Trim() + " - Skipped (LOCKED)" + Environment.NewLine;
                            dtStatus.Rows.Add(dr);
                        }
                        else
                        {
                            // TransferStart runs the payroll for one employee number. A false
                            // result becomes an error line in the status table, the progress text
                            // and sb. A true result records PAYROLL_MAIN's sEmpStatus instead.
                            if (!processing.TransferStart(ref iSkippedEmployess, ref totalRecords, filteredEmployees.Rows[i - 1]["EMP_NO"].ToString(), sUserID))
                            {
                                if (processing.ProcessedEmployees > 0)
                                    processing.ProcessedEmployees -= 1;
                                dr = dtStatus.NewRow();
                                dr["STATUS"] = (sEmp1 + " Error occured! ");
                                dtStatus.Rows.Add(dr);
                                increment = Convert.ToInt32((Convert.ToDecimal(progressCount) / Convert.ToDecimal(totRow)) * pbProcessStatus.Maximum);
                                e.UpdateProgress(increment, "Error occurred @" + (i).ToString() + ":" + sEmp1);
                                sb.Append("Error occurred @" + (i).ToString() + ":" + sEmp1 + "\r\n\r\n");
                            }
                            else
                            {
                                dr = dtStatus.NewRow();
                                dr["STATUS"] = processing.sEmpStatus;
                                dtStatus.Rows.Add(dr);
                                e.UpdateProgress(increment, "Processing @" + (i).ToString() + " : " + processing.sEmpStatus);
                                sb.Append(processing.sEmpStatus + Environment.NewLine);
                            }
                        }

                        // Counts every row handled, including locked and failed ones. This count
                        // is what the run audit records as NEW_VALUE.
                        siProcessCount++;
                    }
                    int ProcessedEmployees = processing.ProcessedEmployees;
                    i = 1;

                    //Reconcile Employees.
                    for (i = filteredEmployees.Rows.Count + 1; i <= totRow; i++)
                    {
                        progressCount += 1;
                        sEmp1 = dt_reconcile.Rows[i - filteredEmployees.Rows.Count - 1]["EMP_NO"].ToString();
                        sEmp2 = string.Empty;
                        int increment = Convert.ToInt32((Convert.ToDecimal(progressCount) / Convert.ToDecimal(totRow)) * pbProcessStatus.Maximum);
                        // Unlike the first loop, this one has no lock or stop check. A successful
                        // status goes to the progress text and dtStatus but not to sb.
                        if (!processing.TransferStart(ref iSkippedEmployess, ref totalRecords, dt_reconcile.Rows[i - filteredEmployees.Rows.Count - 1]["EMP_NO"].ToString(), sUserID))
                        {
                            if (processing.ProcessedEmployees > 0)
                                processing.ProcessedEmployees -= 1;
                            dr = dtStatus.NewRow();
                            dr["STATUS"] = sEmp1 + " Error occured! ";
                            dtStatus.Rows.Add(dr);
                            increment = Convert.ToInt32((Convert.ToDecimal(progressCount) / Convert.ToDecimal(totRow)) * pbProcessStatus.Maximum);
                            e.UpdateProgress(increment, "Error occurred @" + (i).ToString() + ":" + sEmp1);
                            sb.Append("Error occurred @" + (i).ToString() + ":" + sEmp1 + "\r\n\r\n");
                        }
                        else
                        {
                            dr = dtStatus.NewRow();
                            dr["STATUS"] = processing.sEmpStatus;
                            dtStatus.Rows.Add(dr);
                            e.UpdateProgress(increment, "Processing @" + (i).ToString() + " : " + processing.sEmpStatus);
                        }

                        siProcessCount++;
                    }

                    sb.Append(Environment.NewLine);
                    // Reports totRow, so locked and failed employees are included in the total.
                    sb.Append("Total [ " + totRow.ToString() + " ] process done.!");

                    // Setting PROCESSED to true makes the next Page_Load show the performance
                    // grid. The saved sb text is what btnLoadAfterProcessed_Click puts in the
                    // status box.
                    HttpContext.Current.Session["PROCESSED"] = true;
                    this.Session["processing_discount_emp"] = sb.ToString();

                    // The audit rows are written through PAYROLL_MAIN's connection and
                    // transaction, so the connection is reopened if TransferStart left it closed.
                    if (processing.CONNECTIONS.State != System.Data.ConnectionState.Open)
                        processing.CONNECTIONS.Open();

                    // One audit row records the run with the number of rows handled, the acting
                    // user id and employee number (blank when the token lacks them), the period
                    // and the cycle.
                    _AUDIT audit = new _AUDIT(processing.CONNECTIONS, processing.TRANSACTIONS);
                    audit.AddNew();
                    audit.TABLENAME = "P_HTRX";
                    audit.FIELDNAME = "PROCESS TRANSFER RUN (" + LoginSession.Cycle + ")";
                    audit.OLD_VALUE = "";
                    audit.NEW_VALUE = siProcessCount.ToString();
                    audit.USERID = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId : "";
                    audit.TRANSTAMP = DateTime.Now;
                    audit.EMP_NO = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                    audit.OP = "PROCESS";
                    audit.OP_DESC = "PROCESS TRANSFER RUN";
                    audit.OTHER_DESC = "PROCESS TRANSFER RUN";
                    audit.PERIOD = LoginSession.Period;
                    audit.CYCLE = LoginSession.Cycle;
                    audit.Save();


                    // A second audit row is written only when both queries are non-empty. Inside
                    // it OLD_VALUE is "UQUERY" and NEW_VALUE is "XQUERY" unless one query is only
                    // whitespace, and OTHER_DESC keeps the full query text.
                    if (!string.IsNullOrEmpty(sXQuery) && !string.IsNullOrEmpty(sUQuery))
                    {
                        audit.AddNew();
                        audit.TABLENAME = "P_HTRX";
                        audit.FIELDNAME = "QUERY FILTERED.";
                        audit.OLD_VALUE = !string.IsNullOrEmpty(sUQuery) && sUQuery.Trim() != "" ? "UQUERY" : "";
                        audit.NEW_VALUE = !string.IsNullOrEmpty(sXQuery) && sXQuery.Trim() != "" ? "XQUERY" : "";
                        audit.USERID = ((EPayrollToken)this.Session["EPayrollToken"]).SUserId;
                        audit.TRANSTAMP = DateTime.Now;
                        audit.EMP_NO = ((EPayrollToken)this.Session["EPayrollToken"]).Empno;
                        audit.OP = "PROCESS";
                        // The description depends on the cycle: M is the mid run, E the end run,
                        // and any other cycle is recorded as a special run.
                        if (LoginSession.Cycle == "M")
                            audit.OP_DESC = "PROCESS TRANSFER MID RUN";
                        else if (LoginSession.Cycle == "E")
                            audit.OP_DESC = "PROCESS TRANSFER END RUN";
                        else
                            audit.OP_DESC = "PROCESS TRANSFER SPE RUN";
                        audit.OTHER_DESC = sXQuery + sUQuery;
                        audit.PERIOD = period;
                        audit.CYCLE = cycle;
                        audit.Save();
                    }

                    audit = null;

                    if (processing.CONNECTIONS.State != System.Data.ConnectionState.Open)
                        processing.CONNECTIONS.Open();


                    // PROCESSED was set to true above, so the table reference is emptied after
                    // each completed run, by user id when transfers follow the user query. A
                    // failure here is only logged and does not stop the summary.
                    if ((bool)HttpContext.Current.Session["PROCESSED"])
                    {
                        try
                        {
                            _TABLE_REF tmptr = new _TABLE_REF(processing.CONNECTIONS, processing.TRANSACTIONS);

                            if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                                tmptr.DeleteAll(EPayrollSession.sUserId);
                            else
                                tmptr.DeleteAll();
                        }
                        catch (Exception ex)
                        {
                            objErrLog = new MESSAGELOG(processing.CONNECTIONS, processing.TRANSACTIONS);
                            objErrLog.LogThis(ex.Message, 0, "PAYROLLTRANSFER.ASPX", period, cycle, "TABLE_REF", "PROCESS");
                        }
                    }

                    // The phase timings come from PAYROLL_MAIN. Most rows show only the Minutes,
                    // Seconds and Milliseconds parts, so a phase of 75 seconds reads "1 min(s) 15
                    // sec(s)", and anything beyond an hour shows only in the Total Execution row.
                    TimeSpan tsTime = processing.TOTALEXECUTIONTIME;
                    TimeSpan tsTime2 = processing.TOTALINITIALIZATION;
                    TimeSpan tsTime3 = processing.TOTALBASIC;
                    TimeSpan tsTime5 = processing.CALCNPLOTGRP;
                    TimeSpan tsTime4 = processing.B4PAYTRX;
                    TimeSpan tsTime6 = processing.TOTALCPF;
                    TimeSpan tsTime7 = processing.TOTALGRP;
                    TimeSpan tsTime8 = processing.TOTALALLOW;
                    TimeSpan tsTime9 = processing.TOTALLEAVE;
                    TimeSpan tsTime10 = processing.TEST;
                    TimeSpan tsTime11 = processing.CLEANUP;
                    TimeSpan tsTime12 = processing.TOTALRESTDAY;
                    TimeSpan tsTime13 = processing.TOTALSHIFT;
                    int _totalrecord = totRow;

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Initialization Time: ";
                    dr["PERFVALUE"] = " " + tsTime2.Minutes + " min(s) " + tsTime2.Seconds + " sec(s) " + tsTime2.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Basic Salary Time: ";
                    dr["PERFVALUE"] = " " + tsTime3.Minutes + " min(s) " + tsTime3.Seconds + " sec(s) " + tsTime3.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Cal Pre OT Time: ";
                    dr["PERFVALUE"] = " " + processing.TOTALCAL_OT.Minutes + " min(s) " + processing.TOTALCAL_OT.Seconds + " sec(s) " + processing.TOTALCAL_OT.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Process OT Time: ";
                    dr["PERFVALUE"] = " " + processing.TOTALPRO_OT.Minutes + " min(s) " + processing.TOTALPRO_OT.Seconds + " sec(s) " + processing.TOTALPRO_OT.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total OT Time: ";
                    dr["PERFVALUE"] = " " + tsTime5.Minutes + " min(s) " + tsTime5.Seconds + " sec(s) " + tsTime5.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Pay Transaction Time: ";
                    dr["PERFVALUE"] = " " + tsTime4.Minutes + " min(s) " + tsTime4.Seconds + " sec(s) " + tsTime4.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total CPF Time: ";
                    dr["PERFVALUE"] = " " + tsTime6.Minutes + " min(s) " + tsTime6.Seconds + " sec(s) " + tsTime6.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total GRP Time: ";
                    dr["PERFVALUE"] = " " + tsTime7.Minutes + " min(s) " + tsTime7.Seconds + " sec(s) " + tsTime7.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Allowance Time: ";
                    dr["PERFVALUE"] = " " + tsTime8.Minutes + " min(s) " + tsTime8.Seconds + " sec(s) " + tsTime8.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Restday Time: ";
                    dr["PERFVALUE"] = " " + tsTime12.Minutes + " min(s) " + tsTime12.Seconds + " sec(s) " + tsTime12.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Shift Time: ";
                    dr["PERFVALUE"] = " " + tsTime13.Minutes + " min(s) " + tsTime13.Seconds + " sec(s) " + tsTime13.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Leave Time: ";
                    dr["PERFVALUE"] = " " + tsTime9.Minutes + " min(s) " + tsTime9.Seconds + " sec(s) " + tsTime9.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    // The test timing is printed only when rows were processed; otherwise it reads
                    // "0 sec(s)".
                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Test Time: ";
                    if (_totalrecord > 0)
                        dr["PERFVALUE"] = tsTime10.Minutes + " min(s) " + tsTime10.Seconds + " sec(s) " + tsTime10.Milliseconds + " milli(s) ";
                    else
                        dr["PERFVALUE"] = "0 sec(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Number of Employees: ";
                    dr["PERFVALUE"] = _totalrecord.ToString() + " record(s) ";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Total Execution Time: ";
                    dr["PERFVALUE"] = " " + tsTime.Hours + " hr(s)  " + tsTime.Minutes + " min(s) " + tsTime.Seconds + " sec(s)" + tsTime.Milliseconds + " milli(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Unaccounted Time: ";
                    // Unaccounted time is the total seconds minus nine phases: initialization,
                    // basic, OT group, pay transaction, CPF, GRP, allowance, leave and rest day.
                    // Pre-OT, process-OT, shift, test and clean-up are not subtracted. For
                    // example, a total of 100 with those nine phases summing to 80 gives 20.
                    dr["PERFVALUE"] = " " + (tsTime.TotalSeconds - (tsTime2.TotalSeconds + tsTime3.TotalSeconds + tsTime5.TotalSeconds + tsTime4.TotalSeconds + tsTime6.TotalSeconds + tsTime7.TotalSeconds + tsTime8.TotalSeconds + tsTime9.TotalSeconds + tsTime12.TotalSeconds)) + " sec(s) ";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Clean-up Time: ";
                    dr["PERFVALUE"] = " " + tsTime11.Minutes + "min(s) " + tsTime11.Seconds + " sec(s) " + tsTime11.Milliseconds + " milli(s) ";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Average Processing Time: ";
                    // The average divides total seconds by totRow, formatted to two decimals. For
                    // example, 90 seconds over 4 employees gives "22.50". The zero check keeps the
                    // division away from an empty run.
                    if (_totalrecord > 0)
                        dr["PERFVALUE"] = string.Format("{0:n2}", Convert.ToDouble(tsTime.TotalSeconds / _totalrecord)) + " sec(s) ";
                    else
                        dr["PERFVALUE"] = "0 sec(s)";
                    dt2.Rows.Add(dr);

                    dr = dt2.NewRow();
                    dr["PERFTITLE"] = "Error Count: ";
                    dr["PERFVALUE"] = processing.ERRORCOUNT.ToString();
                    dt2.Rows.Add(dr);

                    if (processing.ERRORCOUNT > 0)
                    {
                        // Error messages are read from ErrMsg starting at index 1, so ErrMsg[1]
                        // through ErrMsg[ERRORCOUNT] become numbered rows.
                        for (int j = 1; j <= processing.ERRORCOUNT; j++)
                        {
                            dr = dt2.NewRow();
                            dr["PERFTITLE"] = "Error #" + j.ToString();
                            dr["PERFVALUE"] = processing.ErrMsg[j];
                            dt2.Rows.Add(dr);
                        }
                    }

                    // Page_Load binds this table on the next request and then removes it from the
                    // session.
                    this.Session["PERFORMANCE"] = dt2;
                    payrollRunAdapter = payrollRunAdapter == null ? (payrollRunAdapter = new PayrollRunAdapter()) : payrollRunAdapter;
                    if (processing.CONNECTIONS.State != System.Data.ConnectionState.Open)
                        processing.CONNECTIONS.Open();
                    // The adapter borrows PAYROLL_MAIN's connection and transaction for the
                    // message log count. ERRORMSG becomes "1" when matching entries exist and null
                    // otherwise.
                    payrollRunAdapter.DB.dbConn = processing.CONNECTIONS;
                    payrollRunAdapter.DB.dbTrans = processing.TRANSACTIONS;
                    this.Session["ERRORMSG"] = payrollRunAdapter.GetMessageLogBankCheck(LoginSession.Cycle, LoginSession.Cycle, "PROCESS", "PAYROLLTRANSFER.ASPX") > 0 ? "1" : null;

                    // Closes the processing connection once the summary and message check are
                    // done.
                    processing.CONNECTIONS.Close();
                    processing = null;
                }
                else
                {
                    // The invalid-employee path still reports the run as finished, so the page
                    // leaves its waiting state even though nothing was processed.
                    HttpContext.Current.Session["PROCESSED"] = true;
                }

            }
        }

        /// <summary>
        /// Called by Javascript event.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">EventArgs e.</param>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            // Copies the log text saved by the task into the status box. It stays unchanged when
            // no run has stored one.
            if (this.Session["processing_discount_emp"] != null)
            {
                this.txtStatus.Text = this.Session["processing_discount_emp"].ToString();
            }
            this.Session["ProcessStatus"] = null;
        }

        /// <summary>
        /// Indicates the event for clear button.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">EventArgs e.</param>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            // Clears the processed results for the login period and cycle. It refuses if the pay
            // period is locked for the country, records the clear through the audit service, and
            // then runs the clear inside one transaction.
            string country = EPayrollSession.Country;
            string period = LoginSession.Period;
            string cycle = LoginSession.Cycle;
            string group = "DEFAULT";

            string xQuery = EPayrollSession.XQuery;
            string uQuery = EMSGlobal.UserQuery();
            string sWhere = string.Empty;
            string sEmpBank = string.Empty;

            PayrollRunAdapter payrollRunAdapter = new PayrollRunAdapter();
            payrollRunAdapter.OpenDB();

            // A locked period ends the handler with a warning before anything is audited or
            // cleared.
            if (payrollRunAdapter.GetLockPeriodForClearPayroll(country, period))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period is locked!");
                payrollRunAdapter.CloseDB();
                return;
            }

            System.Data.DataTable dtEMPLOYEE_MASTER = new DataTable();

            // tmpGroup and sEmpBank stay empty, so they add nothing to the filter passed to the
            // clear.
            string tmpFilter = string.Empty;
            string tmpGroup = string.Empty;
            string tmpEmp = string.Empty;
            string tmpEmpBank = string.Empty;
            string tmpEmpCode = string.Empty;

            // One audit record notes the clear and the allowance code. A second is added when
            // either query is set, which is a looser test than the run audit, where both must be
            // set.
            eSolution.ePayroll.AuditService.AuditBALClient sra_ser = new eSolution.ePayroll.AuditService.AuditBALClient();
            eSolution.ePayroll.BO.Audit sra_BO = new eSolution.ePayroll.BO.Audit();

            sra_BO.Period.Value = LoginSession.Period;
            sra_BO.Cycle.Code = LoginSession.Cycle;
            sra_BO.TableName = "P_HTRX";
            sra_BO.FieldName = "CLEAR STAFF DISCOUNT (" + LoginSession.Cycle + ")";
            sra_BO.NewValue = "ALLOWANCE CODE: " + txtAllowanceCode.Text.Trim();
            sra_BO.User.UserID = EPayrollSession.sUserId;
            sra_BO.TranStamp = DateTime.Now;
            sra_BO.Operation = "CLEAR";
            sra_BO.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
            sra_ser.InsertAuditMain(sra_BO, this.accesstoken);

            if (EPayrollSession.XQuery != string.Empty || EMSGlobal.UserQuery() != string.Empty)
            {
                sra_BO = new eSolution.ePayroll.BO.Audit();
                sra_BO.Period.Value = LoginSession.Period;
                sra_BO.Cycle.Code = LoginSession.Cycle;
                sra_BO.TableName = "P_HTRX";
                sra_BO.FieldName = "QUERY FILTERED.";
                sra_BO.OldValue = !string.IsNullOrEmpty(EPayrollSession.UQuery) && EPayrollSession.UQuery.Trim() != "" ? "UQUERY" : "";
                sra_BO.NewValue = !string.IsNullOrEmpty(EPayrollSession.XQuery) && EPayrollSession.XQuery.Trim() != "" ? "XQUERY" : "";
                sra_BO.User.UserID = EPayrollSession.sUserId;
                sra_BO.TranStamp = DateTime.Now;
                sra_BO.Operation = "CLEAR";
                sra_BO.Otherdesciption = EMSGlobal.UserQuery() + EPayrollSession.XQuery;
                sra_ser.InsertAuditMain(sra_BO, accesstoken);
            }

            // The year text becomes the first of January, written back as yyyy-MM-dd for the SQL
            // text. A year Y gives ">= 'Y-01-01'".
            DateTime First_Day_Date = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime First_Day_Date2 = Convert.ToDateTime(LoginSession.Year + "-12-31");

            string First_Day_Date3 = First_Day_Date.ToString("yyyy-MM-dd");


            // The extra filter keeps employees paid during or after the login year, or whose last
            // payment date is null or 01/01/1900. It is appended to the ad-hoc and user queries
            // for ExecuteClearPeriodCyle.
            sWhere = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + First_Day_Date3 +
                     "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            sWhere += sEmpBank;
            try
            {
                payrollRunAdapter = new PayrollRunAdapter();
                Session["ProcessStatus"] = null;

                try
                {
                    // The clear runs in its own transaction. It is committed only when
                    // ExecuteClearPeriodCyle returns; on any exception it is rolled back and the
                    // exception is rethrown to the outer catch, which shows the message.
                    payrollRunAdapter = new PayrollRunAdapter();
                    payrollRunAdapter.OpenDB();
                    payrollRunAdapter.DB.dbTrans = payrollRunAdapter.DB.dbConn.BeginTransaction();
                    payrollRunAdapter.ExecuteClearPeriodCyle(period, cycle, country, group, xQuery + uQuery + tmpGroup + sWhere, payrollRunAdapter.DB.dbTrans);
                    payrollRunAdapter.DB.dbTrans.Commit();
                    payrollRunAdapter.CloseDB();
                }
                catch
                {
                    payrollRunAdapter.DB.dbTrans.Rollback();
                    throw;
                }

                // Drops any stored performance table so a later Page_Load cannot show results that
                // were just cleared.
                this.Session["PERFORMANCE"] = null;
                txtStatus.Text = "Cleared successfully!";
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Indicates the event when PDF export button is clicked.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">EventArgs e.</param>
        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {
            // Despite its name, this handler sends the report as an Excel file named
            // BonusDueReport.xls. Nothing is sent when PrePareData returns null, and CreateReport
            // has then already queued a message.
            ExcelFile xls = PrePareData();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Row heights are fitted to their content on every sheet before saving, so
                    // wrapped cells show in full.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);

                    ms.Position = 0;
                    this.Response.Clear();
                    this.Response.AddHeader("Content-Disposition", "attachment; filename=BonusDueReport.xls");
                    this.Response.AddHeader("Content-Length", ms.Length.ToString());
                    this.Response.ContentEncoding = Encoding.UTF8;
                    this.Response.ContentType = "application/ms-excel";
                    this.Response.BinaryWrite(ms.ToArray());

                    // Returns the hidden TokenValue to the browser in a cookie named
                    // fileDownloadToken. Response.End then stops the request so no page markup
                    // follows the file.
                    this.Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                    this.Response.Flush();
                    this.Response.End();
                }
            }
        }

        /// <summary>
        /// Builds the report filter from the allowance code, the selected period and the cycle,
        /// asks the report service for the staff discount data, and turns it into a workbook.
        /// </summary>
        private ExcelFile PrePareData()
        {
            ReportBALClient serviceclient = new ReportBALClient();
            AccessTokenDB accesstokenDB = GetAccessTokenDB();

            FilterBy filter = new FilterBy();
            filter.Code = txtAllowanceCode.Text;
            filter.FromPeriod = ddlFromPeriod.SelectedValue;
            filter.ToPeriod = ddlFromPeriod.SelectedValue;
            filter.Period.sCycle = LoginSession.Cycle;
            // In a 02 run PeriodIn holds two periods joined by "','": the previous year's 08
            // period, matching the salary batch the task used, and the login period. Other months
            // hold only the login period.
            if (LoginSession.Month == "02")
                filter.PeriodIn = (Convert.ToInt32(LoginSession.Year) - 1).ToString() + "08','" +
                                  LoginSession.Period;
            else
                filter.PeriodIn = LoginSession.Period;
            // Uses the same query combination as the processing run, so the report covers the same
            // employees.
            filter.Query.XQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());
            DataSet dataSet = serviceclient.GetStaffDiscountReport(filter, accesstokenDB);
            return CreateReport(dataSet);
        }
        /// <summary>
        /// Looks up the company name for the selected company code through the company service,
        /// with a freshly fetched access token.
        /// </summary>
        protected string GetCompanyName()
        {
            AccessToken accesstoken = GetAccessToken();

            eSolution.ePayroll.CompanyService.CompanyBALClient companyServiceClient =
                new eSolution.ePayroll.CompanyService.CompanyBALClient();
            eSolution.ePayroll.BO.Company company = new eSolution.ePayroll.BO.Company();
            company.Code = EPayrollSession.sCompanyCode;

            return companyServiceClient.LoadNamebyCode(company, accesstoken);
        }

        /// <summary>
        /// Fills the StaffReimbursement template with every table of the dataset plus five named
        /// values. The capping and percentage come from the first row of the second table, so a
        /// missing table or row throws and ends in the catch.
        /// </summary>
        private ExcelFile CreateReport(System.Data.DataSet dataSet)
        {
            try
            {
                DataTable dtRpt = dataSet.Tables[1];
                string path = "../Upload/Template/StaffReimbursement.xls";
                XlsFile report = new XlsFile();
                report.AllowOverwritingFiles = true;

                if (!string.IsNullOrEmpty(path))
                {
                    // The template path is relative to this page and is mapped to a server path
                    // before opening.
                    report.Open(MapPath(path));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // AddTable makes each table of the dataset available to the template
                            // by name. The SetValue calls supply the single values the template
                            // refers to.
                            fr.AddTable(dataSet);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Date", DateTime.Now);
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            fr.SetValue("Capping", dtRpt.Rows[0]["DIS_CAPP"]);
                            fr.SetValue("DisPercent", dtRpt.Rows[0]["DIS_REIMBUST"]);
                        }
                        else
                        {
                            return null;
                        }
                        // Run writes the filled template into report. The workbook stays usable
                        // after the FlexCelReport is disposed and is returned to the caller.
                        fr.Run(report);
                        return report;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised by its message text and answered with a
                // garbage collection and a hint to shorten the range. Every other error shows its
                // message. Both paths return null, so the export handlers send nothing.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    return null;
                }
            }

        }

        /// <summary>
        /// Indicates the event when Excel export button is clicked.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">EventArgs e.</param>
        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {
            // The message box is only queued; the report is still built and sent below when
            // PrePareData succeeds.
            if (Session["ds_bonus_due"] == null)
                MsgBoxPayroll(Page, MessageIcon.Info, "Record not found.");
            ExcelFile xls = PrePareData();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);

                    ms.Position = 0;
                    this.Response.Clear();
                    // Same streaming as the other Excel handler, but the file is named
                    // StaffDiscountReport.xls.
                    this.Response.AddHeader("Content-Disposition", "attachment; filename=StaffDiscountReport.xls");
                    this.Response.AddHeader("Content-Length", ms.Length.ToString());
                    this.Response.ContentEncoding = Encoding.UTF8;
                    this.Response.ContentType = "application/ms-excel";
                    this.Response.BinaryWrite(ms.ToArray());

                    this.Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                    this.Response.Flush();
                    this.Response.End();
                }
            }
        }
        /// <summary>
        /// Indicates the event when PDF export button is clicked.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">EventArgs e.</param>
        protected void btnGeneratePDF_Click1(object sender, EventArgs e)
        {
            // Turns the report workbook into a single A4 PDF. Every font is replaced by a standard
            // PDF font, and the first sheet is exported.
            ExcelFile xls = PrePareData();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                    {
                        pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                        xls.ActiveSheet = 1;
                        pdf.Workbook = xls;
                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        // PrintToFit with vertical pages set to 0 fits the sheet to the page width
                        // and lets it run over as many pages down as needed.
                        pdf.Workbook.PrintToFit = true;
                        pdf.Workbook.PrintNumberOfVerticalPages = 0;

                        // BeginExport, ExportSheet and EndExport must run in this order to produce
                        // a complete PDF in the memory stream before it is rewound and written
                        // out.
                        pdf.BeginExport(ms);
                        pdf.ExportSheet();
                        pdf.EndExport();

                        ms.Position = 0;
                        this.Response.Clear();
                        this.Response.AddHeader("Content-Disposition", "attachment; filename=StaffDiscountReport.pdf");
                        this.Response.AddHeader("Content-Length", ms.Length.ToString());
                        this.Response.ContentEncoding = Encoding.UTF8;
                        this.Response.ContentType = "application/pdf";
                        this.Response.BinaryWrite(ms.ToArray());

                        // Sends the same fileDownloadToken cookie as the Excel exports before
                        // Response.End stops the request.
                        this.Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                        this.Response.Flush();
                        this.Response.End();
                    }
                }
            }
        }
        #endregion Methods
    }
}
