/*
 * Runs a payroll engine pass over a filtered list of employees for the login period and selected
 * cycle, inside the progress bar's server task, and hands the results back to the page through
 * session state. Page_Load fills the period and cycle controls. pbProcessStatus_RunTask gets its
 * employees from GetValidEmployeeToProcess, configures PAYROLL_MAIN from pay parameters and
 * validates employee data. It then either stops with an error log or processes each unlocked
 * employee, writing audit entries and a timing table. It leaves its log in
 * Session["ProcessStatus"], a flag in Session["Is_error_process"] and timing rows in
 * Session["PERFORMANCE"], which btnLoadAfterProcessed_Click later shows and clears. btnClear_Click
 * checks the period lock, writes audit entries and clears computed results for the period and
 * cycle in one transaction.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;
using Exception = System.Exception;

#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class TransferClaim : EPayrollBasePage
    {
        /// <summary>
        /// Obtained again on every request in Page_Load and passed to each audit insert made by the
        /// process and clear handlers.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Refreshed from the login session on every request; the handlers below read
        /// LoginSession.Period directly.
        /// </summary>
        private string PERIOD = string.Empty;

        /// <summary>
        /// On first load, fills the read-only period, cycle, company and query labels and wipes the
        /// session flags left by an earlier run, so an old log or completion message is not shown
        /// again. On every request, including postbacks, it refreshes the token, reports a pending
        /// number_empty flag once and registers the dialog scripts again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            PERIOD = LoginSession.Period;

            if (!IsPostBack)
            {
                ViewState["dt_emp_process_claim"] = null;

                lblCycle.Text = LoginSession.Cycle;
                hfPeriod.Value = LoginSession.Period;
                lblPeriod.Text = LoginSession.Period;

                lblCompanySelection.Text = EPayrollSession.sCompanyCode;
                // An empty query code means no filter is applied, so the label reads ALL.
                if (EPayrollSession.QueryCode == string.Empty)
                    lblQuerySelection.Text = "ALL";
                else
                    lblQuerySelection.Text = EPayrollSession.QueryCode;

                txtStatus.Text = string.Empty;
                Session["ProcessStatus"] = null;
                Session["Is_error_process"] = null;

                // The period list gets exactly one item, the session period, and is disabled, so
                // processing runs against the login period.
                ddlPeriod.Items.Insert(0, new ListItem(LoginSession.Period, LoginSession.Period));
                ddlPeriod.Enabled = false;

                // If the session cycle is not among the dropdown values, the empty value is
                // selected instead. RunTask later passes ddlCycle.SelectedValue to the engine and
                // to the lock checks, so this selection decides the cycle that is processed.
                ddlCycle.SelectedValue = ddlCycle.Items.FindByValue(LoginSession.Cycle) != null
                    ? LoginSession.Cycle
                    : "";
            }

            // The flag is consumed here, so the warning shows on one request only.
            if (Session["Is_error_process"] != null && Session["Is_error_process"].ToString() == "number_empty")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No of Day Encashment cannot be blank.");
                Session["Is_error_process"] = null;
            }

            // Progress values reported by the task are percentages of this maximum, and the
            // per-row progress formulas divide by it.
            pbProcessStatus.Maximum = 100;

            JqueryConfirmDialog(85);
            JqueryAlertBox(MessageIcon.Warning);
        }

        /// <summary>
        /// Runs as the progress bar's server task: each e.UpdateProgress call pushes a percentage
        /// and a line of text to the bar while work is under way. The task first validates the
        /// employee list, then runs PAYROLL_MAIN once per employee, and finally leaves its log,
        /// flag and timing table in session for btnLoadAfterProcessed_Click. A stop request from
        /// the client is seen through e.IsStopped between employees.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            // Flags from an earlier run are cleared first, so an empty or failed run cannot leave
            // a stale completion message behind.
            Session["ProcessStatus"] = null;
            Session["Is_error_process"] = null;
            txtStatus.ForeColor = System.Drawing.Color.Black;

            // ************************** start validation ***********************************


            var is_error_number = string.Empty;
            if (is_error_number != string.Empty)
            {
                Session["ProcessStatus"] = is_error_number;
                Session["Is_error_process"] = "T";
                return;
            }

            // A null or empty list ends the task with a negative progress value and the
            // employeenotfound text, before any connection is opened.
            var ds_employee = GetValidEmployeeToProcess();
            if (ds_employee == null || ds_employee.Rows.Count == 0)
            {
                e.UpdateProgress(-999, "employeenotfound");
                return;
            }

            // Declaration Section
            var period = LoginSession.Period;
            // The cycle comes from the dropdown, while the period comes from the login session.
            var cycle = ddlCycle.SelectedValue;

            // One adapter's connection and transaction are shared by everything below: the
            // parameter loaders, PAYROLL_MAIN and the lock checks all use adapter.CONNECTIONS and
            // adapter.TRANSACTIONS.
            var adapter = new PayrollRunAdapter();
            adapter.OpenDB();

            // Two-column timing table, filled after the run and stored in Session["PERFORMANCE"]
            // for gvPerformance.
            var PERFORMANCE = new DataTable("PERFORMANCE1");
            PERFORMANCE.Columns.Add("PERFTITLE", Type.GetType("System.String"));
            PERFORMANCE.Columns.Add("PERFVALUE", Type.GetType("System.String"));

            // Gets one row per employee; rows for locked employees get no status value.
            var STATUS = new DataTable();
            STATUS.Columns.Add("STATUS", Type.GetType("System.String"));

            // Keyed by employee code, holding the engine's EMPLOYEERESULTS after each employee.
            var dict_allresults = new Dictionary<string, string>();

            // The engine for this period and cycle; everything assigned to it below has to be set
            // before the first Process call.
            var _pmain = new PAYROLL_MAIN(period, cycle, adapter.DB);

            string companyprofilecode = EPayrollSession.sCompanyProfileCode;
            _pmain.DO_SPEED_UP_CPF = true;
            // Enabled only when the session custom flag is exactly the string 1.
            _pmain.TORMENEX_ENABLED = EPayrollSession.Payroll_Custom_TORMENEX == "1" ? true : false;

            // The company OT table is assigned only when LoadAll succeeds; otherwise
            // COMPANYOTTABLE keeps the engine's own value.
            var _ppara_ot = new _PPARA_OT(adapter.CONNECTIONS, adapter.TRANSACTIONS);
            if (_ppara_ot.LoadAll(companyprofilecode))
            {
                _pmain.COMPANYOTTABLE = _ppara_ot.GetDataSet.Tables[0];
            }

            _ppara_ot.Dispose();


            // Retrieving parameters from Sys-Pay-Parameters File 
            var payparam = new _PAYPARA1(adapter.CONNECTIONS, adapter.TRANSACTIONS);
            // The profile code has to be non-null and non-empty before LoadByKey is tried. If
            // either test fails or no row loads, the else branch sets blank and zero defaults
            // instead.
            if (companyprofilecode != null && (companyprofilecode != "" && payparam.LoadByKey(companyprofilecode)))
            {
                _pmain.HIRE_TERMINATE_PRORATE = payparam.HIRE_TERMINATE_PRORATE.Trim();
                _pmain.HIRE_TRMT_FLATDAY = payparam.HIRE_TRMT_FLATDAY;
                _pmain.IS_HIRE_TRMT_PRORATE = payparam.IS_HIRE_TRMT_PRORATE.Trim();
                _pmain.MVC = payparam.MVC.Trim();
                _pmain.SUBJECT_NPL = payparam.SUBJECT_NPL.Trim();
                _pmain.AUDIT = payparam.AUDIT;
                _pmain.CODE1 = payparam.CODE1.Trim();
                // CODE10 and ENABLE_CFUND are checked for null or empty before trimming; the other
                // string parameters are trimmed as loaded.
                _pmain.CODE10 = !string.IsNullOrEmpty(payparam.CODE10) ? payparam.CODE10.Trim() : "";
                _pmain.OT_CEILING_BASIC = payparam.OT_CEILING_BASIC.Trim();
                _pmain.OT_CEILING_MAX = payparam.OT_CEILING_MAX;
                _pmain.OT_CEILING_MIN = payparam.OT_CEILING_MIN;
                _pmain.CODE6 = payparam.CODE6.Trim();
                _pmain.CODE7 = payparam.CODE7.Trim();
                _pmain.PREMIUM = payparam.PREMIUM.ToString();
                _pmain.CP38_CODE = payparam.CP38_CODE.Trim();
                _pmain.PRORATE_ALLW_FMLR = payparam.PRORATE_ALLW_FMLR.Trim();
                _pmain.CODE15 = payparam.CODE15.Trim();
                _pmain.CODE12 = payparam.CODE12.Trim();
                _pmain.DEDUCT_MID_CPF = payparam.DEDUCT_MID_CPF.Trim();
                _pmain.ISINCPREFIXS = payparam.ISINCPREFIXS.Trim();
                _pmain.CODE4 = payparam.CODE4.Trim();
                _pmain.CODE2 = payparam.CODE2.Trim();
                _pmain.OEA_IRA = payparam.OEA_IRA.Trim();
                _pmain.MSOMAX = payparam.MSOMAX;
                _pmain.MSOADDMAX = payparam.MSOADDMAX;
                _pmain.ADD_FUND = payparam.ADDFUND.Trim();
                _pmain.IS_FIX_GRP = payparam.IS_FIX_GRP.Trim();
                _pmain.IS_FIX_NPL = payparam.IS_FIX_NPL.Trim();
                _pmain.SHF_AVG_MTH = payparam.SHF_AVG_MTH;
                _pmain.IS_PREMIUM_GRP = payparam.IS_PREMIUM_GRP.Trim();
                _pmain.RESTDAY_OT = payparam.RESTDAY_OT.Trim();
                _pmain.RESTDAY_FUND = payparam.RESTDAY_FUND.Trim();
                _pmain.RESTDAY_NPL = payparam.RESTDAY_NPL.Trim();
                _pmain.OT_HRS_CEILING = payparam.OT_HRS_CEILING;

                // Both flags come from setup parameters in the ePayroll section, not from the
                // pay-parameter row; only the exact string 1 turns a flag on.
                var objadap_IS_CUSTOM_COMPANY_OT_CAPPING = new Core.BaseAdapter();
                _pmain.IS_CUSTOM_COMPANY_OT_CAPPING = objadap_IS_CUSTOM_COMPANY_OT_CAPPING.LoadSetupParam("company_ot_capping", "ePayroll") == "1";

                _pmain.IS_USE_EMPLOYEE_WORKINGHOURS = objadap_IS_CUSTOM_COMPANY_OT_CAPPING.LoadSetupParam("is_use_employee_workinghours", "ePayroll") == "1";

                _pmain.LINK_LEAVE = payparam.LINK_LEAVE;
                _pmain.LINK_CLAIM = payparam.LINK_CLAIM;
                _pmain.CODE5 = payparam.CODE5.Trim();
                _pmain.IS_MALAYSIA_PAYROLL = payparam.IS_MALAYSIA_PAYROLL.Trim();
                // Formula scripts run only when ENABLE_SC_INJECT trims to an uppercase T. This
                // flag later triggers a second Process call for flagged employees.
                _pmain.SCRIPT_RUN = payparam.ENABLE_SC_INJECT.Trim() == "T";
                _pmain.ANNUALCODE = payparam.ANNUALCODE.Trim();
                _pmain.NVCROUND = payparam.NVCROUND;
                _pmain.LOCAL_CURR_CODE = payparam.LOCAL_CURR_CODE.Trim();
                _pmain.DAYS_PER_USER = payparam.CODE16.Trim() == string.Empty
                    ? 0
                    : Convert.ToDouble(payparam.CODE16);
                _pmain.Auto_BAOT = payparam.AUTO_BAOT;
                _pmain.IS_XMONTH = Convert.ToBoolean(payparam.IS_XMONTH);
                _pmain.PRORATE_ALLW_FMLRX = payparam.PRORATE_ALLW_FMLRX.Trim();
                _pmain.ENABLE_CFUND = payparam.ENABLE_CFUND != null ? payparam.ENABLE_CFUND.Trim() : string.Empty;

                _pmain.DEDUCT_CODE1 = payparam.EXTRA_CODE1;
                _pmain.DEDUCT_CODE2 = payparam.EXTRA_CODE2;
                _pmain.DEDUCT_CODE3 = payparam.EXTRA_CODE3;
                _pmain.DEDUCT_CODE4 = payparam.EXTRA_CODE4;
                _pmain.DEDUCT_CODE5 = payparam.EXTRA_CODE5;

            }
            else
            {
                // Fields this branch does not assign keep whatever PAYROLL_MAIN already holds.
                // These include CODE7, DAYS_PER_USER, IS_FIX_NPL, Auto_BAOT, the two
                // setup-parameter flags and the DEDUCT_CODE values.
                _pmain.HIRE_TERMINATE_PRORATE = "";
                _pmain.HIRE_TRMT_FLATDAY = 0;
                _pmain.IS_HIRE_TRMT_PRORATE = "";
                _pmain.MVC = "";
                _pmain.SUBJECT_NPL = "";
                _pmain.AUDIT = "";
                _pmain.CODE1 = "";
                _pmain.OT_CEILING_BASIC = "";
                _pmain.OT_CEILING_MAX = 0;
                _pmain.OT_CEILING_MIN = 0;
                _pmain.CODE6 = "";
                _pmain.PREMIUM = "";
                _pmain.CP38_CODE = "";
                _pmain.PRORATE_ALLW_FMLR = "";
                _pmain.CODE15 = "";
                _pmain.CODE12 = "";
                _pmain.DEDUCT_MID_CPF = "";
                _pmain.ISINCPREFIXS = "";
                _pmain.CODE4 = "";
                _pmain.CODE2 = "";
                _pmain.CODE10 = "";
                _pmain.OEA_IRA = "";
                _pmain.MSOMAX = 0;
                _pmain.MSOADDMAX = 0;
                _pmain.ADD_FUND = "";
                _pmain.IS_FIX_GRP = "";
                _pmain.SHF_AVG_MTH = 0;
                _pmain.IS_PREMIUM_GRP = "";
                _pmain.RESTDAY_OT = "";
                _pmain.RESTDAY_FUND = "";
                _pmain.RESTDAY_NPL = "";
                _pmain.OT_HRS_CEILING = 0;
                
                _pmain.LINK_LEAVE = "";
                _pmain.LINK_CLAIM = "";
                _pmain.CODE5 = "";
                _pmain.IS_MALAYSIA_PAYROLL = "";
                _pmain.SCRIPT_RUN = false;
                _pmain.ANNUALCODE = "";
                _pmain.NVCROUND = 0;
                _pmain.LOCAL_CURR_CODE = "";
                _pmain.ENABLE_CFUND = string.Empty;
                _pmain.IS_XMONTH = false;
                _pmain.PRORATE_ALLW_FMLRX = "";
            }

            // Disposed only after every value has been copied into the engine.
            payparam.Dispose();

            var counter = 0;

            int i;

            // Run-wide settings. Several are assigned twice in this block, and the later
            // assignment is the one the engine sees.
            _pmain.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
            _pmain.CONNECTIONS = adapter.CONNECTIONS;
            _pmain.TRANSACTIONS = adapter.TRANSACTIONS;
            _pmain.ISENCRYPT = EPayrollSession.IsEncrypt;
            _pmain.COUNTRY = EPayrollSession.Country;
            _pmain.CTYPE = string.Empty;

            _pmain.TRIAL_RUN = false;
            // The batch group DEFAULT is also passed to the formula-run check below and to the
            // employee query.
            _pmain.BATCH_GROUP = "DEFAULT";
            //NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL 
            _pmain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            _pmain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            _pmain.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            _pmain.PROCESSTYPE = "0";
            _pmain.CTYPE = "";
            _pmain.RECALC = false;
            _pmain.TRIAL_RUN = false;
            _pmain.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

            _pmain.COMPANY = EPayrollSession.sCompanyCode;
            _pmain.COMPANYCODE = EPayrollSession.sCompanyCode;

            _pmain.DO_SPEED_UP_CPF = true;
            _pmain.ISGROSS = false;
            _pmain.CUSTOMID = "$TCF";

            // This overrides the session value set a few lines above, so the engine always runs
            // with an empty CUSTOMIZE_COMPANY.
            _pmain.CUSTOMIZE_COMPANY = "";

            // The loop bounds give exactly one pass; i is reused below as the 1-based employee
            // position.
            for (i = 1; i <= 1; i++)
            {
                _pmain.LoginCompany = LoginSession.Company;
                _pmain.DeptMapField = LoginSession.DeptMapField;
                _pmain.USERID = EPayrollSession.sUserId;

                _pmain.RELOADBASIC = true;

                // sbResults gathers the text that later fills txtStatus; dt_checkcalendar is
                // reused in turn for each validation table.
                var sbResults = new StringBuilder();
                var dt_checkcalendar = new DataTable();

                var dsCheck = new DataSet();
                var bErrcalendar = false;

                e.UpdateProgress(0, "Data validation in progress..\r\n----------------------------------------");
                sbResults.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");

                // Fills dsCheck with named tables of offending employees: dt_calendar, dt_fund,
                // dt_bank, and for multi-currency dt_Currency and dt_ExRate. A false return means
                // the check itself failed, so the connection is closed and the adapter's message
                // is thrown out of the task. Data problems, by contrast, are only logged.
                if (!adapter.ValidateEmployeeBeforeProcess(ds_employee, ref dsCheck, period, EPayrollSession.Country,
                        EPayrollSession.sMultiCurrency, false, cycle))
                {
                    adapter.CloseDB();
                    throw new Exception(adapter.ErrMsg);
                }

                #region "Basic key fields content checking"

                // Each check below writes its header and one line per employee twice: a short form
                // to the live progress text and a double-spaced form to sbResults, which becomes
                // the error log. Any hit sets bErrcalendar, which blocks the whole run.
                if (dsCheck.Tables.Count > 0)
                {
                    dt_checkcalendar = dsCheck.Tables["dt_calendar"];
                    if (dt_checkcalendar.Rows.Count > 0)
                    {
                        sbResults.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                        e.UpdateProgress(0, "Employee working calendar missing.\r\n--------------------------------------------\r\n");
                       
                        for (var iBlnk = 0; iBlnk <= dt_checkcalendar.Rows.Count - 1; iBlnk++)
                        {
                            sbResults.Append("@" + (iBlnk + 1) + " : Employee Code [" +
                                             dt_checkcalendar.Rows[iBlnk]["EMP_NO"].ToString().Trim() +
                                             "] : Calendar is not defined.\r\n\r\n");

                            // Progress restarts for each check and climbs to 100 across that
                            // table's rows; with 4 rows it reports 25, 50, 75 and 100.
                            var progress =
                                Convert.ToInt32((iBlnk + 1) * pbProcessStatus.Maximum / dt_checkcalendar.Rows.Count);


                            e.UpdateProgress(progress,
                                "@" + (iBlnk + 1) + " : Employee Code [" +
                                dt_checkcalendar.Rows[iBlnk]["EMP_NO"].ToString().Trim() +
                                "] : Calendar is not defined.\r\n");

                            bErrcalendar = true;

                        }
                    }

                    dt_checkcalendar = new DataTable();
                    // Same pattern as the calendar check, for employees whose CPF/levy setting is
                    // blank.
                    dt_checkcalendar = dsCheck.Tables["dt_fund"];
                    if (dt_checkcalendar.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        sbResults.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                       
                        for (var iBlnk = 0; iBlnk <= dt_checkcalendar.Rows.Count - 1; iBlnk++)
                        {
                            sbResults.Append("@" + (iBlnk + 1) + " : Employee Code [" +
                                             dt_checkcalendar.Rows[iBlnk]["EMP_NO"].ToString().Trim() +
                                             "] : Cpf/Levy is blank.\r\n\r\n");

                            var progress =
                                Convert.ToInt32((iBlnk + 1) * pbProcessStatus.Maximum / dt_checkcalendar.Rows.Count);

                            e.UpdateProgress(progress,
                                "@" + (iBlnk + 1) + " : Employee Code [" +
                                dt_checkcalendar.Rows[iBlnk]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n");

                            bErrcalendar = true;

                        }
                    }

                    dt_checkcalendar = new DataTable();
                    // Employees whose bank allocation percentages do not add up to 100.
                    dt_checkcalendar = dsCheck.Tables["dt_bank"];
                    if (dt_checkcalendar.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        sbResults.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");

                        for (var iBlnk = 0; iBlnk <= dt_checkcalendar.Rows.Count - 1; iBlnk++)
                        {
                            sbResults.Append("@" + (iBlnk + 1) + " : Employee Code [" +
                                             dt_checkcalendar.Rows[iBlnk]["EMP_NO"].ToString().Trim() +
                                             "] : Bank percent is not 100%.\r\n\r\n");

                            var progress =
                                Convert.ToInt32((iBlnk + 1) * pbProcessStatus.Maximum / dt_checkcalendar.Rows.Count);

                            e.UpdateProgress(progress,
                                "@" + (iBlnk + 1) + " : Employee Code [" +
                                dt_checkcalendar.Rows[iBlnk]["EMP_NO"].ToString().Trim() +
                                "] : Bank percent is not 100%.\r\n");

                            bErrcalendar = true;

                        }
                    }

                    // The currency and exchange-rate checks apply only when the session's
                    // multi-currency setting is exactly MULTI.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dt_checkcalendar = new DataTable();
                        dt_checkcalendar = dsCheck.Tables["dt_Currency"];
                        if (dt_checkcalendar.Rows.Count > 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            sbResults.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");

                            for (var iBlnk = 0; iBlnk <= dt_checkcalendar.Rows.Count - 1; iBlnk++)
                            {
                                sbResults.Append("@" + (iBlnk + 1) + " : Employee Code [" +
                                                 dt_checkcalendar.Rows[iBlnk]["EMP_NO"].ToString().Trim() +
                                                 "] : Currency Code not found.\r\n\r\n");

                                var progress =
                                    Convert.ToInt32((iBlnk + 1) * pbProcessStatus.Maximum / dt_checkcalendar.Rows.Count);


                                e.UpdateProgress(progress,
                                    "@" + (iBlnk + 1) + " : Employee Code [" +
                                    dt_checkcalendar.Rows[iBlnk]["EMP_NO"].ToString().Trim() +
                                    "] : Currency Code not found.\r\n");

                                bErrcalendar = true;

                            }
                        }

                        dt_checkcalendar = new DataTable();
                        dt_checkcalendar = dsCheck.Tables["dt_ExRate"];
                        // Here the test runs the other way: a missing or empty table is the error,
                        // because its rows mean an exchange rate exists for the period. No
                        // per-employee lines are written.
                        if (dt_checkcalendar == null || dt_checkcalendar.Rows.Count == 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            sbResults.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");

                            bErrcalendar = true;
                        }
                    }

                }

                #endregion

                // Any validation hit ends the task without processing anyone. The log, with a
                // closing instruction, goes to Session["ProcessStatus"] as the StringBuilder
                // itself, and the T flag makes btnLoadAfterProcessed_Click show it in red.
                if (bErrcalendar)
                {
                    sbResults.Append(
                        "\r\n*Please update employee data accordingly and re-process the payroll. Remember to double check the affected employee’s payroll");
                    Session["ProcessStatus"] = sbResults;
                    adapter.CloseDB();
                    Session["Is_error_process"] = "T";
                }
                else
                {
                    e.UpdateProgress(0, "...");
                    e.UpdateProgress( 0, "\r\nData validation process completed...\r\n");
                    e.UpdateProgress(0, "Payroll processing start...\r\n");
                    Session["Is_error_process"] = null;
                    // The validation log is discarded; from here sbResults collects the
                    // per-employee processing log.
                    sbResults = new StringBuilder();

                    #region "Add Audit Trail"

                    // The main entry records who ran the process for which period and cycle, and
                    // whether an ad-hoc query was used.
                    var auditbal = new AuditBALClient();
                    var audit = new Audit();
                    audit.Period.Value = LoginSession.Period;
                    audit.Cycle.Code = LoginSession.Cycle;
                    audit.TableName = "P_HTRX";
                    audit.FieldName = "PROCESS ADVANCE PAY (" + LoginSession.Cycle + ")";
                    audit.NewValue = "";
                    audit.User.UserID = EPayrollSession.sUserId;
                    audit.TranStamp = DateTime.Now;
                    audit.Operation = "PROCESS";
                    audit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                    auditbal.InsertAuditMain(audit, accesstoken);

                    // A second entry is written when either query filter is active. OldValue and
                    // NewValue hold only the markers UQUERY and XQUERY, while the query text
                    // itself goes into Otherdesciption.
                    if (EPayrollSession.XQuery != string.Empty || EMSGlobal.UserQuery() != string.Empty)
                    {
                        audit = new Audit();
                        audit.Period.Value = LoginSession.Period;
                        audit.Cycle.Code = LoginSession.Cycle;
                        audit.TableName = "P_HTRX";
                        audit.FieldName = "QUERY FILTERED.";
                        audit.OldValue = EPayrollSession.UQuery != null && EPayrollSession.UQuery.Trim() != ""
                            ? "UQUERY"
                            : "";
                        audit.NewValue = EPayrollSession.XQuery != null && EPayrollSession.XQuery.Trim() != ""
                            ? "XQUERY"
                            : "";
                        audit.User.UserID = EPayrollSession.sUserId;
                        audit.TranStamp = DateTime.Now;
                        audit.Operation = "PROCESS";
                        audit.Otherdesciption = EMSGlobal.UserQuery() + EPayrollSession.XQuery;
                        auditbal.InsertAuditMain(audit, accesstoken);
                    }

                    #endregion

                    #region

                    // Declaration Section and start calculate Performance and payroll process
                    var bLock = false;
                    var error_count = 0;

                    var clibrary = new Library();
                    var maxrecperpage = ds_employee.Rows.Count;

                    #endregion

                    #region "Start main for Loop Employee; Employee Level"

                    // Walks the employees by 1-based position i, reading row i - 1. Progress is i
                    // over the count, scaled by Maximum and rounded by Convert.ToInt32: for 3
                    // employees, 33.3 gives 33, 66.7 gives 67 and 100 gives 100.
                    i = 1;
                    while (i <= ds_employee.Rows.Count)
                    {
                        double temp = Convert.ToDouble(i) / Convert.ToDouble(ds_employee.Rows.Count) * pbProcessStatus.Maximum;

                        var progress =
                            Convert.ToInt32(temp);
                        var empno = ds_employee.Rows[i - 1]["EMP_NO"].ToString().Trim().ToString();

                        // The stop request is checked before each employee. After the break,
                        // control still reaches the summary below. So a stopped run still reports
                        // totals, closes the adapter a second time and stores a fresh timing table
                        // over the null set here.
                        if (e.IsStopped)
                        {
                            Session["PERFORMANCE"] = null;
                            _pmain.CONNECTIONS.Close();
                            adapter.CloseDB();
                            break;
                        }

                        bLock = false;
                        // GENERATEDB4 is treated as a count: numeric and greater than zero sets
                        // the flag. So 2 gives true, while 0, blank or non-numeric text gives
                        // false.
                        if (clibrary.isNumeric(ds_employee.Rows[i - 1]["GENERATEDB4"].ToString(),
                                NumberStyles.Number))
                        {
                            _pmain.PAYTRXGENERATEDB4 = Convert.ToDouble(ds_employee.Rows[i - 1]["GENERATEDB4"]) > 0;
                        }
                        else
                            _pmain.PAYTRXGENERATEDB4 = false;

                        // Check locked for particular company
                        if (!string.IsNullOrEmpty(_pmain.COMPANY) &&
                            _pmain.COMPANY.Trim().ToUpper() == "ALL")
                        {
                            if (adapter.GetLockPeriodValue(_pmain.COMPANY, _pmain.COUNTRY, period, empno))
                                bLock = true;
                        }

                        // The company-wide lock above is consulted only when the company selection
                        // trims to ALL in any letter case. Every employee not already locked is
                        // then checked against the lock for this cycle, period and employee code.
                        if (!bLock)
                        {
                            if (adapter.GetLockPeriodValueByEmpNo(cycle, period, empno))
                                bLock = true;
                        }

                        // A locked employee is not processed. It gets a STATUS row with no status
                        // value and a Skipped (LOCKED) line in both the live text and the log.
                        if (bLock)
                        {
                            var dr = STATUS.NewRow();

                            e.UpdateProgress( progress,
                                "@" + (i) + " : Employee Code[" + empno + "] - Skipped (LOCKED)\r\n");
                            sbResults.Append("@" + (i) + " : Employee Code[" + empno + "] - Skipped (LOCKED)\r\n\r\n");

                            STATUS.Rows.Add(dr);
                        }
                        else
                        {
                            var dr = STATUS.NewRow();

                            // The engine works on the data row directly, and its result text is
                            // read from sEmpStatus afterwards.
                            _pmain.Process(ds_employee.Rows[i - 1]);

                            // With formula scripts enabled, employees the adapter flags for a
                            // formula run are processed a second time. ProcessedEmployees is saved
                            // before that call and restored after it, so the count keeps its value
                            // from the first pass.
                            if (_pmain.SCRIPT_RUN)
                            {
                                if (adapter.IsFormulaRunEmployee(empno, period, cycle, _pmain.BATCH_GROUP, false,
                                        false))
                                {

                                    var processedEmployees = _pmain.ProcessedEmployees;
                                    _pmain.Process(ds_employee.Rows[i - 1]);
                                    _pmain.ProcessedEmployees = processedEmployees;
                                }

                            }

                            dr["STATUS"] = _pmain.sEmpStatus;
                            STATUS.Rows.Add(dr);


                            sbResults.Append("@" + (i) + " : " + dr["STATUS"] + "\r\n\r\n");
                            e.UpdateProgress( progress,
                                "@" + (i) + " : " + dr["STATUS"] + "\r\n");
                        }

                        // Runs for locked employees too, storing whatever EMPLOYEERESULTS holds at
                        // that moment. A repeated employee code in the list makes Dictionary.Add
                        // throw, which ends the task.
                        dict_allresults.Add(empno, _pmain.EMPLOYEERESULTS);
                        // counter is the size of the employee list, set again on each pass, so it
                        // stays 0 only when the loop breaks on its first step. The engine's own
                        // count, ProcessedEmployees, is reported beside it.
                        counter = ds_employee.Rows.Count;
                        i = i + 1;
                    }

                    #endregion

                    var processed = _pmain.ProcessedEmployees;
                    adapter.CloseDB();

                    if (error_count > 0)
                    {
                        e.UpdateProgress(ds_employee.Rows.Count - 1,
                            "Error count @ " + error_count + " total!");
                        sbResults.Append("Error count @ " + error_count + " total!");
                    }

                    e.UpdateProgress(100,
                        "Total Processed [" + counter + "] employee(s) successful!");
                    // Inserted at position 0 so the totals head the log, above the per-employee
                    // lines. The live bar shows counter, while this header gives both counter and
                    // the engine's processed count.
                    sbResults.Insert(0, "Total Employee(s) [" + counter + "]" + "\r\n" + "Total Processed [" +
                                        processed + "] employee(s) successful!" +
                                        "\r\n" + "-----------------------------------------------\r\n");
                    Session["ProcessStatus"] = sbResults;

                    Session["Is_error_process"] = "completed"; // used to inform user once process is completed.
                    // PROCESSED tells btnLoadAfterProcessed_Click to bind the timing grid.
                    Session["PROCESSED"] = true;

                    #region "Summary Performance -> Generate Report"

                    // Get everything ready for performance report to be generated
                    var totalProcessTime = _pmain.TOTALEXECUTIONTIME;
                    var totalInitializationTime = _pmain.TOTALINITIALIZATION;
                    var totalBasicTime = _pmain.TOTALBASIC;
                    var totalNplTime = _pmain.CALCNPLOTGRP;
                    var totalForVariableTime = _pmain.B4PAYTRX;
                    var totalCpfTime = _pmain.TOTALCPF;
                    var totalGrTime = _pmain.TOTALGRP;
                    var totalAllowTime = _pmain.TOTALALLOW;
                    var totalLeaveTime = _pmain.TOTALLEAVE;
                    var TEST = _pmain.TEST;
                    var cleanup = _pmain.CLEANUP;
                    var totalRestDayTime = _pmain.TOTALRESTDAY;
                    var totalShiftTime = _pmain.TOTALSHIFT;

                    // Each timing row prints the TimeSpan's Minutes, Seconds and Milliseconds
                    // components, not its totals, so hours are dropped: 1 h 2 min 3.5 s shows as 2
                    // min(s) 3 sec(s) 500 milli(s). Only the Total Execution Time row includes
                    // Hours.
                    var rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Initialization Time: ";
                    rowper["PERFVALUE"] = " " + totalInitializationTime.Minutes + " min(s) " +
                                          totalInitializationTime.Seconds + " sec(s) " +
                                          totalInitializationTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Basic Salary Time: ";
                    rowper["PERFVALUE"] = " " + totalBasicTime.Minutes + " min(s) " + totalBasicTime.Seconds +
                                          " sec(s) " + totalBasicTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Cal Pre OT Time: ";
                    rowper["PERFVALUE"] = " " + _pmain.TOTALCAL_OT.Minutes + " min(s) " +
                                          _pmain.TOTALCAL_OT.Seconds + " sec(s) " +
                                          _pmain.TOTALCAL_OT.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Process OT Time: ";
                    rowper["PERFVALUE"] = " " + _pmain.TOTALPRO_OT.Minutes + " min(s) " +
                                          _pmain.TOTALPRO_OT.Seconds + " sec(s) " +
                                          _pmain.TOTALPRO_OT.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    // The OT row is filled from CALCNPLOTGRP, and the pay transaction row below
                    // from B4PAYTRX.
                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total OT Time: ";
                    rowper["PERFVALUE"] = " " + totalNplTime.Minutes + " min(s) " + totalNplTime.Seconds +
                                          " sec(s) " + totalNplTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Pay Transaction Time: ";
                    rowper["PERFVALUE"] = " " + totalForVariableTime.Minutes + " min(s) " +
                                          totalForVariableTime.Seconds + " sec(s) " +
                                          totalForVariableTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total CPF Time: ";
                    rowper["PERFVALUE"] = " " + totalCpfTime.Minutes + " min(s) " + totalCpfTime.Seconds +
                                          " sec(s) " + totalCpfTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total GRP Time: ";
                    rowper["PERFVALUE"] = " " + totalGrTime.Minutes + " min(s) " + totalGrTime.Seconds +
                                          " sec(s) " + totalGrTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Allowance Time: ";
                    rowper["PERFVALUE"] = " " + totalAllowTime.Minutes + " min(s) " + totalAllowTime.Seconds +
                                          " sec(s) " + totalAllowTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Restday Time: ";
                    rowper["PERFVALUE"] = " " + totalRestDayTime.Minutes + " min(s) " + totalRestDayTime.Seconds +
                                          " sec(s) " + totalRestDayTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Shift Time: ";
                    rowper["PERFVALUE"] = " " + totalShiftTime.Minutes + " min(s) " + totalShiftTime.Seconds +
                                          " sec(s) " + totalShiftTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Leave Time: ";
                    rowper["PERFVALUE"] = " " + totalLeaveTime.Minutes + " min(s) " + totalLeaveTime.Seconds +
                                          " sec(s) " + totalLeaveTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Test Time: ";
                    // With nothing processed, the test time is shown as 0 sec(s) instead of its
                    // components.
                    if (processed > 0)
                        rowper["PERFVALUE"] = TEST.Minutes + " min(s) " + TEST.Seconds + " sec(s) " +
                                              TEST.Milliseconds + " milli(s) ";
                    else
                        rowper["PERFVALUE"] = "0 sec(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Number of Employees: ";
                    rowper["PERFVALUE"] = processed + " record(s) ";
                    PERFORMANCE.Rows.Add(rowper);


                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Total Execution Time: ";
                    rowper["PERFVALUE"] = " " + totalProcessTime.Hours + " hr(s)  " + totalProcessTime.Minutes +
                                          " min(s) " + totalProcessTime.Seconds + " sec(s)" +
                                          totalProcessTime.Milliseconds + " milli(s)";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Unaccounted Time: ";
                    // Total execution seconds minus the sum of nine measured stages:
                    // initialization, basic, NPL/OT group, pay transaction, CPF, GRP, allowance,
                    // leave and rest day. Shift, the two OT sub-timings, test and clean-up are not
                    // subtracted. For 120 s in total and 100 s across the listed stages, it shows
                    // 20.
                    rowper["PERFVALUE"] = " " + (totalProcessTime.TotalSeconds -
                                                 (totalInitializationTime.TotalSeconds + totalBasicTime.TotalSeconds +
                                                  totalNplTime.TotalSeconds + totalForVariableTime.TotalSeconds +
                                                  totalCpfTime.TotalSeconds + totalGrTime.TotalSeconds +
                                                  totalAllowTime.TotalSeconds + totalLeaveTime.TotalSeconds +
                                                  totalRestDayTime.TotalSeconds)) + " sec(s) ";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Clean-up Time: ";
                    rowper["PERFVALUE"] = " " + cleanup.Minutes + "min(s) " + cleanup.Seconds + " sec(s) " +
                                          cleanup.Milliseconds + " milli(s) ";
                    PERFORMANCE.Rows.Add(rowper);

                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Average Processing Time: ";
                    // Seconds per processed employee to two decimals, so 90 s over 4 employees
                    // gives 22.50. With zero processed the division is skipped; in double
                    // arithmetic it would give Infinity or NaN.
                    if (processed > 0)
                        rowper["PERFVALUE"] = string.Format("{0:n2}",
                            Convert.ToDouble(totalProcessTime.TotalSeconds / processed)) + " sec(s) ";
                    else
                        rowper["PERFVALUE"] = "0 sec(s)";
                    PERFORMANCE.Rows.Add(rowper);


                    rowper = PERFORMANCE.NewRow();
                    rowper["PERFTITLE"] = "Error Count: ";
                    rowper["PERFVALUE"] = _pmain.ERRORCOUNT.ToString();
                    PERFORMANCE.Rows.Add(rowper);

                    //Show errors if exists
                    if (_pmain.ERRORCOUNT > 0)
                    {
                        var iLoop = 1;
                        // Messages are read from ErrMsg at positions 1 through ERRORCOUNT, so
                        // index 0 is not read; 2 errors add the rows Error #1 and Error #2.
                        while (iLoop <= _pmain.ERRORCOUNT)
                        {
                            rowper = PERFORMANCE.NewRow();
                            rowper["PERFTITLE"] = "Error #" + iLoop;
                            rowper["PERFVALUE"] = _pmain.ErrMsg[iLoop];
                            PERFORMANCE.Rows.Add(rowper);

                            iLoop = iLoop + 1;
                        }
                    }



                    // Read and then removed by btnLoadAfterProcessed_Click.
                    Session["PERFORMANCE"] = PERFORMANCE;

                    totalProcessTime = _pmain.TOTALEXECUTIONTIME;
                    totalInitializationTime = _pmain.TOTALINITIALIZATION;
                    totalBasicTime = _pmain.TOTALBASIC;
                    totalNplTime = _pmain.CALCNPLOTGRP;
                    totalForVariableTime = _pmain.B4PAYTRX;
                    totalCpfTime = _pmain.TOTALCPF;
                    totalGrTime = _pmain.TOTALGRP;
                    totalAllowTime = _pmain.TOTALALLOW;
                    totalLeaveTime = _pmain.TOTALLEAVE;
                    TEST = _pmain.TEST;
                    cleanup = _pmain.CLEANUP;
                    totalRestDayTime = _pmain.TOTALRESTDAY;
                    totalShiftTime = _pmain.TOTALSHIFT;

                    adapter.OpenDB();
                    e.UpdateProgress(100);
                    adapter.CloseDB();

                    #endregion
                }
            }
        }

        /// <summary>
        /// Asks the pay-engine service for the employees to process in the login period and cycle.
        /// The request combines the ad-hoc query, the user query and a date filter built here. Only
        /// the first table of the returned set is used, and RunTask treats a null or empty table as
        /// no employees.
        /// </summary>
        protected DataTable GetValidEmployeeToProcess()
        {
            var ds = new DataTable();
            var numFilter = string.Empty;
            var defineFilter = string.Empty;
            var exxQuery = string.Empty;
            var eventFilter = string.Empty;
            var qFilter = string.Empty;

            // Both year bounds come from LoginSession.Year; a value that cannot form a yyyy-01-01
            // date makes Convert.ToDateTime throw.
            var dtStartDate = Convert.ToDateTime(LoginSession.Year + "-01-01");
            var dtEndDate = Convert.ToDateTime(LoginSession.Year + "-12-31");

            var sFilterStartDate = dtStartDate.ToString("yyyy-MM-dd");
            // Keeps employees hired on or before the last day of the login year whose last payment
            // date is on or after its first day, is null, or equals the fixed literal date in the
            // query. The dates are formatted as yyyy-MM-dd text and spliced into the SQL fragment.
            var strQuery = " AND EMPLOYEE.HIRED_DATE <= '" + dtEndDate.ToString("yyyy-MM-dd") + "' " +
                           "AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sFilterStartDate +
                           "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";


            var objEmployeeBAL = new SingaporePayEngineBALClient();
            // Local token from GetAccessTokenDB, which hides the page's accesstoken field inside
            // this method.
            var accesstoken = GetAccessTokenDB();
            var filterBy = new FilterBy();
            filterBy.Query.XQuery = EPayrollSession.XQuery;
            filterBy.Query.UQuery = EMSGlobal.UserQuery();
            filterBy.Period.Value = LoginSession.Period;
            filterBy.Period.sCycle = LoginSession.Cycle;
            // qFilter is empty here, so WQuery is only the date filter.
            filterBy.Query.WQuery = strQuery + qFilter;
            filterBy.BatchGroup = "DEFAULT";

            filterBy.CustomMessage = "MEDICAL";
            ds = objEmployeeBAL.GetProcessEmployee(filterBy, accesstoken).Tables[0];

            return ds;
        }

        /// <summary>
        /// Shows what the progress task left in session. The log goes into txtStatus, in red only
        /// when the flag is T, and a completed flag raises the success box. Both values are cleared
        /// after display, so a later click or reload does not show them again. When PROCESSED is
        /// set, the timing table is bound to gvPerformance and removed from session.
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
            {
                if (Session["Is_error_process"].ToString() == "completed")
                    MsgBoxPayroll(Page, MessageIcon.Success, "Process completed.", 400, true);
            }

            Session["ProcessStatus"] = null;
            Session["Is_error_process"] = null;

            if (Session["PROCESSED"] != null && Convert.ToBoolean(Session["PROCESSED"]))
            {
                divPerformance.Visible = true;

                gvPerformance.DataSource = (DataTable) Session["PERFORMANCE"];
                gvPerformance.DataBind();

                // Only the table is removed; PROCESSED stays set for later requests.
                Session["PERFORMANCE"] = null;
            }
            else
            {
                divPerformance.Visible = false;
            }
        }

        /// <summary>
        /// Deletes calculated results for the login period and cycle under the same query filters,
        /// but refuses when the period is locked for clearing. It writes a CLEAR audit entry, plus
        /// a query entry when a filter is active. The clear runs in one transaction that is
        /// committed on success and rolled back on error, and errors are shown in a prompt rather
        /// than thrown.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            var country = EPayrollSession.Country;
            var strperod = LoginSession.Period;
            var strcycle = LoginSession.Cycle;
            var batchGroup = "DEFAULT";
            var xquery = EPayrollSession.XQuery;
            var uquery = EMSGlobal.UserQuery();
            var strqry = string.Empty;
            var wquery = string.Empty;

            var adapter = new PayrollRunAdapter();
            adapter.OpenDB();

            // The lock test uses only the country and period; a locked period returns before any
            // audit entry or deletion.
            if (adapter.GetLockPeriodForClearPayroll(country, strperod))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period is locked!");
                adapter.CloseDB();
                return;
            }

            adapter.CloseDB();

            var ds_employee = new DataTable();

            var numFilter = string.Empty;
            var defineFilter = string.Empty;
            var exxQuery = string.Empty;
            var userquery = string.Empty;
            var eventFilter = string.Empty;


            var audit = new AuditBALClient();
            var objaudit = new Audit();
            objaudit.Period.Value = LoginSession.Period;
            objaudit.Cycle.Code = LoginSession.Cycle;
            objaudit.TableName = "P_HTRX";
            objaudit.FieldName = "CLEAR ADVANCE PAY (" + LoginSession.Cycle + ")";
            objaudit.NewValue = "";
            objaudit.User.UserID = EPayrollSession.sUserId;
            objaudit.TranStamp = DateTime.Now;
            objaudit.Operation = "CLEAR";
            objaudit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
            audit.InsertAuditMain(objaudit, accesstoken);

            if (EPayrollSession.XQuery != string.Empty || EMSGlobal.UserQuery() != string.Empty)
            {
                objaudit = new Audit();
                objaudit.Period.Value = LoginSession.Period;
                objaudit.Cycle.Code = LoginSession.Cycle;
                objaudit.TableName = "P_HTRX";
                objaudit.FieldName = "QUERY FILTERED.";
                objaudit.OldValue = EPayrollSession.UQuery != null && EPayrollSession.UQuery.Trim() != ""
                    ? "UQUERY"
                    : "";
                objaudit.NewValue = EPayrollSession.XQuery != null && EPayrollSession.XQuery.Trim() != ""
                    ? "XQUERY"
                    : "";
                objaudit.User.UserID = EPayrollSession.sUserId;
                objaudit.TranStamp = DateTime.Now;
                objaudit.Operation = "CLEAR";
                objaudit.Otherdesciption = EMSGlobal.UserQuery() + EPayrollSession.XQuery;
                audit.InsertAuditMain(objaudit, accesstoken);
            }

            // Unlike GetValidEmployeeToProcess, this filter has no hire-date bound, only the
            // last-payment-date condition for the login year.
            var dtStartDate = Convert.ToDateTime(LoginSession.Year + "-01-01");
            var dtEndDate = Convert.ToDateTime(LoginSession.Year + "-12-31");

            var sFilterStartDate = dtStartDate.ToString("yyyy-MM-dd");
            strqry = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sFilterStartDate +
                     "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";
            strqry += eventFilter;
            try
            {
                var dpy = new PayrollRunAdapter();

                Session["ProcessStatus"] = null;


                try
                {
                    dpy = new PayrollRunAdapter();
                    dpy.OpenDB();

                    dpy.DB.dbTrans = dpy.DB.dbConn.BeginTransaction();
                    // The filter passed to the clear is the plain concatenation xquery + uquery +
                    // wquery + strqry, with wquery and eventFilter empty, and it runs inside the
                    // transaction begun on the line above.
                    dpy.ExecuteClearPeriodCyle(strperod, strcycle, country, batchGroup, xquery + uquery + wquery + strqry, dpy.DB.dbTrans);
                    dpy.DB.dbTrans.Commit();
                    dpy.CloseDB();
                }
                catch (Exception)
                {
                    // Rolls back the clear and rethrows, so the outer catch shows the message and
                    // the status text is not set.
                    dpy.DB.dbTrans.Rollback();
                    throw;
                }


                Session["PERFORMANCE"] = null;

                txtStatus.Text = "Cleared successfully!";
            }
            catch (Exception ex)
            {
                // Any failure, including the rethrown one, ends as an error prompt, and txtStatus
                // keeps its previous text.
                MsgBox.ErrPrompt(Page, ex.Message);
            }
        }
    }
}
