/*
 * Runs leave encashment through the payroll engine for the logged-in period and cycle, then shows
 * the outcome. Page_Load fills the header labels and the cut-off period list, and loads the
 * encashment settings from the profile. btnLoadEmployee_Click can fill a grid so that each
 * employee gets their own day count; without the grid, one form-wide day count applies.
 * pbProcessStatus_RunTask validates the selected employees, runs PAYROLL_MAIN for each one on a
 * single shared database connection, and can then trigger a leave recalculation. It hands its log,
 * flags and performance table to a later postback, btnLoadAfterProcessed_Click, through the
 * Session keys "ProcessStatus", "Is_error_process", "PROCESSED" and "PERFORMANCE".
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Text;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Core;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.PayPara1Service;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class ProcessLeaveEncash : EPayrollBasePage
    {
        /// <summary>
        /// Service token, fetched again on every Page_Load. The audit, employee and pay-parameter
        /// service calls in the event handlers below all pass this field, so it must be set before
        /// any handler runs.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// Copy of the login period, refreshed on each request. It is only used to pick the year
        /// for the cut-off period list.
        /// </summary>
        private string PERIOD = string.Empty;
        
        /// <summary>
        /// Runs on every request. The form is set up only on the first GET. On each later request
        /// it resets the progress bar and shows any "number_empty" warning left in Session by the
        /// progress task.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = base.GetAccessToken();
            PERIOD = LoginSession.Period;
            if (!IsPostBack)
            {
                #region Clear Memory Variable
                // Drops any employee table cached by an earlier visit, so btnDelete_Click cannot
                // work on rows from a previous load.
                ViewState["dt_emp_process_leave_encashed"] = null;
                #endregion
                lblCycle.Text = LoginSession.Cycle;
                hfPeriod.Value = LoginSession.Period;
                lblPeriod.Text = LoginSession.Period;
                lblCompanySelection.Text = EPayrollSession.sCompanyCode;
                // An empty query code is shown as "ALL"; any other value is shown as it is.
                if (EPayrollSession.QueryCode == string.Empty) lblQuerySelection.Text = "ALL"; else lblQuerySelection.Text = EPayrollSession.QueryCode;
                txtStatus.Text = string.Empty;

                // Clears run state left in Session by a previous run, so
                // btnLoadAfterProcessed_Click does not show an old log on this fresh page.
                Session["ProcessStatus"] = null;
                Session["Is_error_process"] = null;

                List<string> p = new List<string>();
                // The year is the first four characters of the period. For example, "202405" gives
                // 2024 and the list "202401".."202412". A null period or one shorter than four
                // characters falls back to the current calendar year.
                if (PERIOD != null && PERIOD.Trim().Length >= 4) p = PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
                else p = PeriodInAYear(DateTime.Now.Year);
                ddlCutoffPeriod.DataSource = p;
                ddlCutoffPeriod.DataBind();
                // The login period becomes the default cut-off period. The run passes the selected
                // cut-off period to the engine as ALPayPeriod, and the report page receives it as
                // CutOffPeriod.
                if (ddlCutoffPeriod.Items.Count > 0) ddlCutoffPeriod.SelectedValue = LoginSession.Period;

                // Fills the allowance code, encashment method and default day count from the
                // profile's leave encashment settings.
                GetPaypara1Value();
                // Default option for the service point drop-down. The engine receives the selected
                // value as ALServicePoint.
                ddlIncludeServicePoint.SelectedValue = "2";
            }

            // Resets the bar on every request, so a new run always starts from zero.
            pbProcessStatus.Value = 0;
            // The readonly attribute only stops typing in the browser. The code shown is filled by
            // GetPaypara1Value and is read back on postback as the encash allowance code.
            txtAllowanceCode.Attributes.Add("readonly", "readonly");

            // The progress task cannot show a message box, so a blank day count there only sets
            // this flag and returns. The warning is shown here on the next load, and the flag is
            // cleared so the warning appears once.
            if (Session["Is_error_process"] != null && Session["Is_error_process"].ToString() == "number_empty")
            {
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "No of Day Encashment cannot be blank.", false, null);
                Session["Is_error_process"] = null;
                txtNumberOfEncashment.Focus();
            }
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Work of the progress bar task. Steps: check that the day count is filled in; fetch the
        /// employees; configure the engine from profile and session settings; run the validation
        /// pass; then either stop with an error log or process each employee; then recalculate
        /// leave where needed; finally publish the log and performance data to Session.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            //----To clear the Performance and Processing Details.
            Session["ProcessStatus"] = null;
            // Clears the error flag so that Page_Load and btnLoadAfterProcessed_Click only see the
            // outcome of this run.
            Session["Is_error_process"] = null;
            txtStatus.ForeColor = System.Drawing.Color.Black;

            // Only the form-wide day count is checked here, even when per-employee days come from
            // the grid. A blank box stops the run before any database work.
            if (txtNumberOfEncashment.Text.Trim() == string.Empty)
            {
                Session["Is_error_process"] = "number_empty";
                return;
            }

            // The service returns employees for the current filters. When the grid has rows, it is
            // limited to the codes in those rows.
            DataTable dt_emp_process = GetValidEmployeeToProcess();
            if (dt_emp_process == null || dt_emp_process.Rows.Count == 0)
            {
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Error, "Employee not found for current selection.", false, null);
            }
            else
            {
                // Adds a decimal ENCASH_DAY column with default 0 to the employee table before the
                // table goes to validation and to the engine.
                dt_emp_process.Columns.Add("ENCASH_DAY", typeof(decimal)).DefaultValue = 0;
                string sPeriod = LoginSession.Period;
                string sCycle = LoginSession.Cycle;

                /* Start Payroll Processing */
                #region Testing
                PayrollRunAdapter dap = new PayrollRunAdapter();
                // This one connection, with its CONNECTIONS and TRANSACTIONS, is shared by the OT
                // table, the pay parameters, the engine and the history delete. It is closed when
                // validation fails, when the user stops the run, or after the employee loop.
                dap.OpenDB();
                // Performance table with title/value rows. It is filled after processing and
                // stored in Session["PERFORMANCE"] for gvPerformance.
                DataTable dp = new DataTable("PERFORMANCE1");
                dp.Columns.Add("PERFTITLE", System.Type.GetType("System.String"));
                dp.Columns.Add("PERFVALUE", System.Type.GetType("System.String"));
                // One row for each employee visited. STATUS holds the engine's status text for
                // processed employees and stays empty for skipped ones.
                DataTable results = new DataTable();
                results.Columns.Add("STATUS", System.Type.GetType("System.String"));
                // Keyed by employee code. Dictionary.Add throws ArgumentException if the same code
                // is added twice, so each code may appear in dt_emp_process only once.
                Dictionary<string, string> reportResult = new Dictionary<string, string>();
                // Engine bound to the login period and cycle and to the shared database object.
                // All settings below must be set before the first Process call.
                PAYROLL_MAIN tes = new PAYROLL_MAIN(sPeriod, sCycle, dap.DB);
                string profileID = EPayrollSession.sCompanyProfileCode;

                tes.DO_SPEED_UP_CPF = true;
                // The session flag "1" turns the engine option on; any other value turns it off.
                tes.TORMENEX_ENABLED = EPayrollSession.Payroll_Custom_TORMENEX == "1" ? true : false;
                // The company OT table is loaded for the company profile. If LoadAll returns
                // false, COMPANYOTTABLE is left unset.
                var companyOTTable = new _PPARA_OT(dap.CONNECTIONS, dap.TRANSACTIONS);
                if (companyOTTable.LoadAll(profileID))
                {
                    tes.COMPANYOTTABLE = companyOTTable.GetDataSet.Tables[0];
                }
                companyOTTable.Dispose();

                var _PAYPARA1 = new _PAYPARA1(dap.CONNECTIONS, dap.TRANSACTIONS);
                // Profile parameters are copied into the engine only when a profile code is
                // present and its row loads. Otherwise the else branch below sets blank strings
                // and zeros.
                if (profileID != null && profileID != "" && _PAYPARA1.LoadByKey(profileID))
                {
                    //Pay Para Declarations
                    tes.HIRE_TERMINATE_PRORATE = _PAYPARA1.HIRE_TERMINATE_PRORATE.Trim();
                    tes.HIRE_TRMT_FLATDAY = _PAYPARA1.HIRE_TRMT_FLATDAY;
                    tes.IS_HIRE_TRMT_PRORATE = _PAYPARA1.IS_HIRE_TRMT_PRORATE.Trim();
                    tes.MVC = _PAYPARA1.MVC.Trim();
                    tes.SUBJECT_NPL = _PAYPARA1.SUBJECT_NPL.Trim();
                    tes.AUDIT = _PAYPARA1.AUDIT;
                    tes.CODE1 = _PAYPARA1.CODE1.Trim();
                    // CODE10 is null-guarded, unlike most fields here, which are trimmed directly.
                    tes.CODE10 = !string.IsNullOrEmpty(_PAYPARA1.CODE10) ? _PAYPARA1.CODE10.Trim() : "";
                    tes.OT_CEILING_BASIC = _PAYPARA1.OT_CEILING_BASIC.Trim();
                    tes.OT_CEILING_MAX = _PAYPARA1.OT_CEILING_MAX;
                    tes.OT_CEILING_MIN = _PAYPARA1.OT_CEILING_MIN;
                    tes.CODE6 = _PAYPARA1.CODE6.Trim();
                    tes.CODE7 = _PAYPARA1.CODE7.Trim();
                    tes.PREMIUM = _PAYPARA1.PREMIUM.ToString();
                    tes.CP38_CODE = _PAYPARA1.CP38_CODE.Trim();
                    tes.PRORATE_ALLW_FMLR = _PAYPARA1.PRORATE_ALLW_FMLR.Trim();
                    tes.CODE15 = _PAYPARA1.CODE15.Trim();
                    tes.CODE12 = _PAYPARA1.CODE12.Trim();
                    tes.DEDUCT_MID_CPF = _PAYPARA1.DEDUCT_MID_CPF.Trim();
                    tes.ISINCPREFIXS = _PAYPARA1.ISINCPREFIXS.Trim();
                    tes.CODE4 = _PAYPARA1.CODE4.Trim();
                    tes.CODE2 = _PAYPARA1.CODE2.Trim();
                    tes.OEA_IRA = _PAYPARA1.OEA_IRA.Trim();
                    tes.MSOMAX = _PAYPARA1.MSOMAX;
                    tes.MSOADDMAX = _PAYPARA1.MSOADDMAX;
                    tes.ADD_FUND = _PAYPARA1.ADDFUND.Trim();
                    tes.IS_FIX_GRP = _PAYPARA1.IS_FIX_GRP.Trim();
                    tes.IS_FIX_NPL = _PAYPARA1.IS_FIX_NPL.Trim();
                    tes.SHF_AVG_MTH = _PAYPARA1.SHF_AVG_MTH;
                    tes.IS_PREMIUM_GRP = _PAYPARA1.IS_PREMIUM_GRP.Trim();
                    tes.RESTDAY_OT = _PAYPARA1.RESTDAY_OT.Trim();
                    tes.RESTDAY_FUND = _PAYPARA1.RESTDAY_FUND.Trim();
                    tes.RESTDAY_NPL = _PAYPARA1.RESTDAY_NPL.Trim();
                    tes.OT_HRS_CEILING = _PAYPARA1.OT_HRS_CEILING;

                    Core.BaseAdapter b = new Core.BaseAdapter();

                    // Setup parameters from the ePayroll group, read as flags: only "1" means
                    // true.
                    tes.IS_CUSTOM_COMPANY_OT_CAPPING = (b.LoadSetupParam("company_ot_capping", "ePayroll") == "1");
                    tes.IS_USE_EMPLOYEE_WORKINGHOURS = (b.LoadSetupParam("is_use_employee_workinghours", "ePayroll") == "1");

                    tes.LINK_LEAVE = _PAYPARA1.LINK_LEAVE;
                    tes.LINK_CLAIM = _PAYPARA1.LINK_CLAIM;

                    tes.CODE5 = _PAYPARA1.CODE5.Trim();
                    tes.IS_MALAYSIA_PAYROLL = _PAYPARA1.IS_MALAYSIA_PAYROLL.Trim();
                    // "T" enables script runs. Later, this can make the loop run Process a second
                    // time for an employee.
                    tes.SCRIPT_RUN = _PAYPARA1.ENABLE_SC_INJECT.Trim() == "T";
                    tes.ANNUALCODE = _PAYPARA1.ANNUALCODE.Trim();
                    tes.NVCROUND = _PAYPARA1.NVCROUND;
                    tes.LOCAL_CURR_CODE = _PAYPARA1.LOCAL_CURR_CODE.Trim();
                    // A blank CODE16 gives 0; otherwise the text is parsed. For example, "22"
                    // gives 22.0 days.
                    tes.DAYS_PER_USER = _PAYPARA1.CODE16.Trim() == string.Empty ? 0 : Convert.ToDouble(_PAYPARA1.CODE16);
                    tes.Auto_BAOT = _PAYPARA1.AUTO_BAOT;
                    // Convert.ToBoolean turns the stored IS_XMONTH value into the engine flag.
                    tes.IS_XMONTH = Convert.ToBoolean(_PAYPARA1.IS_XMONTH);
                    tes.PRORATE_ALLW_FMLRX = _PAYPARA1.PRORATE_ALLW_FMLRX.Trim();
                    tes.ENABLE_CFUND = _PAYPARA1.ENABLE_CFUND != null ? _PAYPARA1.ENABLE_CFUND.Trim() : string.Empty;
                    tes.DEDUCT_CODE1 = _PAYPARA1.EXTRA_CODE1;
                    tes.DEDUCT_CODE2 = _PAYPARA1.EXTRA_CODE2;
                    tes.DEDUCT_CODE3 = _PAYPARA1.EXTRA_CODE3;
                    tes.DEDUCT_CODE4 = _PAYPARA1.EXTRA_CODE4;
                    tes.DEDUCT_CODE5 = _PAYPARA1.EXTRA_CODE5;
                }
                else
                {
                    // Fallback when no profile row is available. Settings that this branch does
                    // not assign (such as CODE7, IS_FIX_NPL, Auto_BAOT, DAYS_PER_USER and
                    // DEDUCT_CODE1-5) keep whatever PAYROLL_MAIN gives them.
                    tes.HIRE_TERMINATE_PRORATE = "";
                    tes.HIRE_TRMT_FLATDAY = 0;
                    tes.IS_HIRE_TRMT_PRORATE = "";
                    tes.MVC = "";
                    tes.SUBJECT_NPL = "";
                    tes.AUDIT = "";
                    tes.CODE1 = "";
                    tes.OT_CEILING_BASIC = "";
                    tes.OT_CEILING_MAX = 0;
                    tes.OT_CEILING_MIN = 0;
                    tes.CODE6 = "";
                    tes.PREMIUM = "";
                    tes.CP38_CODE = "";
                    tes.PRORATE_ALLW_FMLR = "";
                    tes.CODE15 = "";
                    tes.CODE12 = "";
                    tes.DEDUCT_MID_CPF = "";
                    tes.ISINCPREFIXS = "";
                    tes.CODE4 = "";
                    tes.CODE2 = "";
                    tes.CODE10 = "";
                    tes.OEA_IRA = "";
                    tes.MSOMAX = 0;
                    tes.MSOADDMAX = 0;
                    tes.ADD_FUND = "";
                    tes.IS_FIX_GRP = "";
                    tes.SHF_AVG_MTH = 0;
                    tes.IS_PREMIUM_GRP = "";
                    tes.RESTDAY_OT = "";
                    tes.RESTDAY_FUND = "";
                    tes.RESTDAY_NPL = "";
                    tes.OT_HRS_CEILING = 0;
                    tes.LINK_LEAVE = "";
                    tes.LINK_CLAIM = "";
                    tes.CODE5 = "";
                    tes.IS_MALAYSIA_PAYROLL = "";
                    tes.SCRIPT_RUN = false;
                    tes.ANNUALCODE = "";
                    tes.NVCROUND = 0;
                    tes.LOCAL_CURR_CODE = "";
                    tes.ENABLE_CFUND = string.Empty;
                    tes.IS_XMONTH = false;
                    tes.PRORATE_ALLW_FMLRX = "";
                }
                _PAYPARA1.Dispose();

                // Each pass of the loop that reaches an assignment sets this to the total row
                // count, not to a running tally. The final message therefore reports the number of
                // employees selected.
                int cntProcessed = 0;
                // The engine writes through the same connection and transaction that were used for
                // loading its settings.
                tes.CONNECTIONS = dap.CONNECTIONS;
                tes.TRANSACTIONS = dap.TRANSACTIONS;
                tes.ISENCRYPT = EPayrollSession.IsEncrypt;
                tes.COUNTRY = EPayrollSession.Country;
                tes.CTYPE = "";
                tes.RECALC = false;
                tes.TRIAL_RUN = false;
                // Batch group "DEFAULT" matches the batch group used for employee selection and
                // for clearing.
                tes.BATCH_GROUP = "DEFAULT";
                tes.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                tes.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                tes.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
                tes.PROCESSTYPE = "0";
                tes.CTYPE = "";
                tes.RECALC = false;
                tes.TRIAL_RUN = false;
                tes.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
                tes.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
                tes.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                tes.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                tes.COMPANY = EPayrollSession.sCompanyCode;
                tes.COMPANYCODE = EPayrollSession.sCompanyCode;
                tes.DO_SPEED_UP_CPF = true;
                tes.ISGROSS = false;
                tes.CUSTOMID = "";
                // This later assignment is the one in force: CUSTOMIZE_COMPANY reaches the engine
                // as an empty string.
                tes.CUSTOMIZE_COMPANY = "";
                // Reused below as the 1-based loop counter. Row i-1 is the employee being
                // processed, and i is the "@n" number in the log.
                int i = 1;

                // Set Transaction Values 
                tes.LoginCompany = LoginSession.Company;
                // Company and department mapping from the login session, passed to the engine
                // before processing.
                tes.DeptMapField = LoginSession.DeptMapField;

                // Leave encashment settings taken from the form. ALNoOfDay is the form-wide day
                // count; in grid mode, the loop replaces it for each employee.
                tes.ALEncashCode = txtAllowanceCode.Text.Trim();
                tes.ALEncahsMethod = ddlEncashmentMethodBy.SelectedValue;
                tes.ALServicePoint = ddlIncludeServicePoint.SelectedValue;
                tes.ALPaymentMethod = ddlPaymentMode.SelectedValue;
                tes.ALEncashAmtOrPer = ddlEncashMethod.SelectedValue;
                // A blank box gives 0. For example, "5" gives 5.0 days.
                tes.ALNoOfDay = txtNumberOfEncashment.Text == string.Empty ? 0 : Convert.ToDouble(txtNumberOfEncashment.Text);
                tes.ALPayPeriod = ddlCutoffPeriod.SelectedValue;

                tes.USERID = EPayrollSession.sUserId;
                // Basic pay is reloaded for each employee.
                tes.RELOADBASIC = true;

                // Log text that ends up in Session["ProcessStatus"] for display in txtStatus.
                StringBuilder processLog = new StringBuilder();
                //--------------------First Execution : Data Validation Check ------------------
                DataTable dt_emp_error = new DataTable();
                DataSet ds = new DataSet();

                bool validateBeforeProcess = false;

                // Validation happens first. Its messages go both to the live progress text and to
                // the log.
                e.UpdateProgress(0, "Data validation in progress..\r\n----------------------------------------");
                processLog.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");

                // A false return means the validation call itself failed. The connection is closed
                // and the adapter's message is thrown. Otherwise ds holds one table per check,
                // listing the employees who fail that check.
                if (!dap.ValidateEmployeeBeforeProcess(dt_emp_process, ref ds, sPeriod, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, sCycle))
                {
                    dap.CloseDB();
                    throw new Exception(dap.ErrMsg);
                }

                // Each named table lists failing employees. Any row in any table sets
                // validateBeforeProcess, which stops the run after all checks are reported.
                if (ds.Tables.Count > 0)
                {
                    dt_emp_error = ds.Tables["dt_calendar"];
                    if (dt_emp_error.Rows.Count > 0)
                    {
                        processLog.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                        e.UpdateProgress(0, "Employee working calendar missing.\r\n--------------------------------------------\r\n");

                        for (int k = 0; k < dt_emp_error.Rows.Count; k++)
                        {
                            processLog.Append("@" + (k + 1).ToString() + " : Employee Code [" + dt_emp_error.Rows[k]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n\r\n");
                            // The bar moves through the error rows. For example, with Maximum 100
                            // and 4 missing calendars it shows 25, 50, 75 and then 100.
                            int percentage = Convert.ToInt32((k + 1) * pbProcessStatus.Maximum / dt_emp_error.Rows.Count);
                            e.UpdateProgress(percentage, "@" + (k + 1).ToString() + " : Employee Code [" + dt_emp_error.Rows[k]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n");
                            validateBeforeProcess = true;
                        }
                    }

                    dt_emp_error = new DataTable();
                    // Employees without a CPF/levy setting are listed in the same way as missing
                    // calendars.
                    dt_emp_error = ds.Tables["dt_fund"];
                    if (dt_emp_error.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        processLog.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");

                        for (int k = 0; k < dt_emp_error.Rows.Count; k++)
                        {
                            processLog.Append("@" + (k + 1).ToString() + " : Employee Code [" + dt_emp_error.Rows[k]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                            int percentage = Convert.ToInt32((k + 1) * pbProcessStatus.Maximum / dt_emp_error.Rows.Count);
                            e.UpdateProgress(percentage, "@" + (k + 1).ToString() + " : Employee Code [" + dt_emp_error.Rows[k]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n");
                            validateBeforeProcess = true;
                        }
                    }

                    dt_emp_error = new DataTable();
                    // Employees whose bank allocation does not add up to 100% are listed.
                    dt_emp_error = ds.Tables["dt_bank"];
                    if (dt_emp_error.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        processLog.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");

                        for (int k = 0; k < dt_emp_error.Rows.Count; k++)
                        {
                            processLog.Append("@" + (k + 1).ToString() + " : Employee Code [" + dt_emp_error.Rows[k]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                            int percentage = Convert.ToInt32((k + 1) * pbProcessStatus.Maximum / dt_emp_error.Rows.Count);
                            e.UpdateProgress(percentage, "@" + (k + 1).ToString() + " : Employee Code [" + dt_emp_error.Rows[k]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n");
                            validateBeforeProcess = true;
                        }
                    }

                    // The currency and exchange-rate checks only apply in multi-currency mode.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dt_emp_error = new DataTable();
                        dt_emp_error = ds.Tables["dt_Currency"];
                        if (dt_emp_error.Rows.Count > 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            processLog.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            for (int k = 0; k < dt_emp_error.Rows.Count; k++)
                            {
                                processLog.Append("@" + (k + 1).ToString() + " : Employee Code [" + dt_emp_error.Rows[k]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                                int percentage = Convert.ToInt32((k + 1) * pbProcessStatus.Maximum / dt_emp_error.Rows.Count);
                                e.UpdateProgress(percentage, "@" + (k + 1).ToString() + " : Employee Code [" + dt_emp_error.Rows[k]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n");
                                validateBeforeProcess = true;
                            }
                        }

                        dt_emp_error = new DataTable();
                        dt_emp_error = ds.Tables["dt_ExRate"];
                        // Unlike the other checks, an empty or missing table is the error here: no
                        // exchange rate exists for the period.
                        if (dt_emp_error == null || dt_emp_error.Rows.Count == 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            processLog.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            validateBeforeProcess = true;
                        }
                    }
                }

                //-------------------- Error Found: Stop Process, Show Log ------------------
                if (validateBeforeProcess)
                {
                    // On any validation failure the log gets a closing instruction and the
                    // connection is closed. The flag "T" makes btnLoadAfterProcessed_Click show
                    // the log in red. No employee is processed.
                    processLog.Append("\r\n*Please update employee data accordingly and re-process the payroll. Remember to double check the affected employee’s payroll");
                    Session["ProcessStatus"] = processLog;
                    dap.CloseDB();
                    Session["Is_error_process"] = "T";
                    return;
                }
                //--------------------Second Execution : If no errors then only proceed to process the employees ------------------
                else
                {
                    // Validation passed. Processing starts on the same open connection.
                    e.UpdateProgress(0, "...");
                    e.UpdateProgress(0, "\r\nData validation process completed...\r\n");
                    e.UpdateProgress(0, "Payroll processing start...\r\n");

                    // The log is started again, so that after a successful validation only the
                    // processing lines are kept.
                    Session["Is_error_process"] = null;
                    processLog = new StringBuilder();
                    //Declaration
                    AuditBALClient auditObj = new AuditBALClient();
                    // One audit row on P_HTRX for each run, recording the cycle, the allowance
                    // code and whether an ad-hoc query was used.
                    BO.Audit a = new BO.Audit();

                    a.Period.Value = LoginSession.Period;
                    a.Cycle.Code = LoginSession.Cycle;
                    a.TableName = "P_HTRX";
                    a.FieldName = "PROCESS ADVANCE PAY (" + LoginSession.Cycle + ")";
                    a.NewValue = "ALLOWANCE CODE: " + txtAllowanceCode.Text;
                    a.User.UserID = EPayrollSession.sUserId;
                    a.TranStamp = DateTime.Now;
                    a.Operation = "PROCESS";
                    a.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                    auditObj.InsertAuditMain(a, accesstoken);

                    // A second audit row is written when an ad-hoc or user query filtered the
                    // selection. It records which kinds of query were used and their combined
                    // text.
                    if (EPayrollSession.XQuery != string.Empty || EMSGlobal.UserQuery() != string.Empty)
                    {
                        a = new BO.Audit
                        {
                            Period = { Value = LoginSession.Period },
                            Cycle = { Code = LoginSession.Cycle },
                            TableName = "P_HTRX",
                            FieldName = "QUERY FILTERED.",
                            OldValue = EPayrollSession.UQuery != null && EPayrollSession.UQuery.Trim() != "" ? "UQUERY" : "",
                            NewValue = EPayrollSession.XQuery != null && EPayrollSession.XQuery.Trim() != "" ? "XQUERY" : "",
                            User = { UserID = EPayrollSession.sUserId },
                            TranStamp = DateTime.Now,
                            Operation = "PROCESS",
                            Otherdesciption = EMSGlobal.UserQuery() + EPayrollSession.XQuery
                        };
                        auditObj.InsertAuditMain(a, accesstoken);
                    }

                    //Delete history of batch process 
                    _P_HIST1 hist = new _P_HIST1(dap.CONNECTIONS, dap.TRANSACTIONS);
                    // Removes this user's earlier batch history rows before the new run writes its
                    // own.
                    hist.DeleteByUseID(tes.USERID);

                    bool isEmployeeProcessed = false;
                    int error_count = 0;

                    Library library = new Library();

                    // Collects the employees whose encashment needs a leave entitlement
                    // recalculation after the loop.
                    DataTable results_rw = new DataTable();
                    results_rw.Columns.Add("EMP_NO", typeof(string));


                    // One pass per employee. The order for each pass is: check the stop request,
                    // then the period lock, then the grid day count, then either skip or process.
                    for (i = 1; i <= dt_emp_process.Rows.Count; i++)
                    {
                        // Share of Maximum done so far. For example, with 4 employees and Maximum
                        // 100, the third employee gives 75.
                        double percentage_dec = Convert.ToDouble(i) / Convert.ToDouble(dt_emp_process.Rows.Count) * pbProcessStatus.Maximum;
                        int percentage = Convert.ToInt32(percentage_dec);

                        string PROCESS_NO = dt_emp_process.Rows[i - 1]["EMP_NO"].ToString().Trim();

                        // Stop request: drops the performance data, closes the connections and
                        // leaves the loop. The employees already processed keep their results.
                        if (e.IsStopped)
                        {
                            Session["PERFORMANCE"] = null;
                            tes.CONNECTIONS.Close();
                            dap.CloseDB();
                            break;
                        }

                        isEmployeeProcessed = false;
                        // A numeric GENERATEDB4 value above 0 sets the engine flag. A blank or
                        // non-numeric value turns it off.
                        if (library.isNumeric(dt_emp_process.Rows[i - 1]["GENERATEDB4"].ToString(), System.Globalization.NumberStyles.Number)) tes.PAYTRXGENERATEDB4 = Convert.ToDouble(dt_emp_process.Rows[i - 1]["GENERATEDB4"]) > 0;
                        else tes.PAYTRXGENERATEDB4 = false;
                        // With company "ALL", the company-level lock for the period is checked
                        // first. The lock for the employee's cycle and period is checked only if
                        // that first check did not report a lock.
                        if (!string.IsNullOrEmpty(tes.COMPANY) && tes.COMPANY.Trim().ToUpper() == "ALL")
                        {
                            if (dap.GetLockPeriodValue(tes.COMPANY, tes.COUNTRY, sPeriod, PROCESS_NO)) isEmployeeProcessed = true;
                        }
                        if (!isEmployeeProcessed)
                        {
                            if (dap.GetLockPeriodValueByEmpNo(sCycle, sPeriod, PROCESS_NO)) isEmployeeProcessed = true;
                        }

                        // Keeps the bar below 100 while the leave recalculation is still to run,
                        // since that phase restarts the bar.
                        if (results_rw != null && results_rw.Rows.Count > 0 && percentage == 100)
                            percentage = 99;

                        if (!isEmployeeProcessed)
                        {
                            // Grid mode: each employee's day count comes from their own row. When
                            // the grid is empty, the form-wide ALNoOfDay set above applies to
                            // every employee.
                            if (this.gvEmployee.Rows.Count > 0)
                            {
                                var Days = new object();
                                int rowIndex = -1;
                                // First throws if no grid row has this code.
                                // GetValidEmployeeToProcess limits the list to the grid codes, so
                                // each returned employee is expected to have a row.
                                var row = gvEmployee.Rows.Cast<GridViewRow>().Where(r => ((Label)r.FindControl("lblCode")).Text.ToString().Trim().Equals(PROCESS_NO.Trim())).First();
                                rowIndex = row.RowIndex;

                                if (rowIndex != -1)
                                {
                                    Days = ((TextBox)this.gvEmployee.Rows[rowIndex].FindControl("txtLeaveBalance")).Text;
                                    // A blank box gives 0. For example, "2.5" gives 2.5 days for
                                    // this employee.
                                    tes.ALNoOfDay = Days.ToString() == string.Empty ? 0 : Convert.ToDouble(Days);

                                    // Employees left at 0 days are logged as skipped, get an empty
                                    // status row and a report entry, and jump to the next pass.
                                    // The continue skips the Add at the end of the loop, so the
                                    // code is not added twice.
                                    if (tes.ALNoOfDay == 0)
                                    {
                                        DataRow rw_results1 = results.NewRow();
                                        e.UpdateProgress(percentage, "@" + (i).ToString() + " : Employee Code[" + PROCESS_NO + "] - Skipped (0 Day)\r\n");
                                        processLog.Append("@" + (i).ToString() + " : Employee Code[" + PROCESS_NO + "] - Skipped (0 Day)\r\n\r\n");
                                        results.Rows.Add(rw_results1);
                                        reportResult.Add(PROCESS_NO, tes.EMPLOYEERESULTS);
                                        cntProcessed = dt_emp_process.Rows.Count;
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }

                        // Locked employees are logged as skipped and get an empty status row. The
                        // engine is not called for them.
                        if (isEmployeeProcessed)
                        {
                            DataRow rw_results1 = results.NewRow();
                            e.UpdateProgress(percentage, "@" + (i).ToString() + " : Employee Code[" + PROCESS_NO + "] - Skipped (LOCKED)\r\n");
                            processLog.Append("@" + (i).ToString() + " : Employee Code[" + PROCESS_NO + "] - Skipped (LOCKED)\r\n\r\n");
                            results.Rows.Add(rw_results1);
                        }
                        else
                        {
                            DataRow rw_results1 = results.NewRow();
                            // Runs the engine for this employee with the settings above. Its
                            // status text becomes the STATUS of the row and of the log line.
                            tes.Process(dt_emp_process.Rows[i - 1]);
                            if (tes.SCRIPT_RUN)
                            {
                                // When script runs are enabled and the employee has a formula run,
                                // the employee is processed a second time. ProcessedEmployees is
                                // restored afterwards, so this employee still counts once.
                                if (dap.IsFormulaRunEmployee(PROCESS_NO, sPeriod, sCycle, tes.BATCH_GROUP, false, false))
                                {
                                    int iEmployeeProcess1 = tes.ProcessedEmployees;
                                    tes.Process(dt_emp_process.Rows[i - 1]);
                                    tes.ProcessedEmployees = iEmployeeProcess1;
                                }
                            }
                            rw_results1["STATUS"] = tes.sEmpStatus;
                            results.Rows.Add(rw_results1);
                            processLog.Append("@" + (i).ToString() + " : " + rw_results1["STATUS"].ToString() + "\r\n\r\n");
                            if (percentage == 100) percentage = 99;
                            e.UpdateProgress(percentage, "@" + (i).ToString() + " : " + rw_results1["STATUS"].ToString() + "\r\n");
                            // The leave recalculation is only queued when both the Times solution
                            // and the Leave module are on, and the engine gives a non-blank
                            // ENCASH_EMP_NO.
                            if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                            {
                                if (tes.ENCASH_EMP_NO.Trim() != "")
                                {
                                    DataRow rw = results_rw.NewRow();
                                    rw["EMP_NO"] = tes.ENCASH_EMP_NO;
                                    results_rw.Rows.Add(rw);
                                }
                            }
                        }

                        // Records the engine's result for processed and locked employees. Zero-day
                        // employees were recorded before their continue.
                        reportResult.Add(PROCESS_NO, tes.EMPLOYEERESULTS);
                        cntProcessed = dt_emp_process.Rows.Count;
                    }

                    // The engine's own count of processed employees. It feeds the "successful"
                    // total, the employee count and the averages, and it can differ from
                    // cntProcessed.
                    int iEmployeeProcessed = tes.ProcessedEmployees;

                    // The connection is closed before the leave recalculation, which does not use
                    // it.
                    dap.CloseDB();

                    if (results_rw != null && results_rw.Rows.Count > 0)
                    {
                        pbProcessStatus.Value = 0;
                        processLog.Append("\r\nLeave Recalculate Start\r\n.................................\r\n");
                        e.UpdateProgress(0, "\r\nLeave Recalculate Start\r\n.................................\r\n");
                        for (int i_rw = 0; i_rw < results_rw.Rows.Count; i_rw++)
                        {
                            string _cur_emp_no = results_rw.Rows[i_rw]["EMP_NO"].ToString().Trim();

                            // Progress for the recalculation. For example, with 2 employees and
                            // Maximum 100, the bar shows 50 and then 100.
                            int percentage = Convert.ToInt32((i_rw + 1) * pbProcessStatus.Maximum / results_rw.Rows.Count);
                            if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                            {
                                // Calls Compute by reflection on type
                                // Lorrerex.Solution.Leave.Reflection.Calculate in assembly
                                // "Lorrerex.Solution.Leave", passing the company, the employee and
                                // the login year. Only a returned false counts as a failure; a
                                // null result is logged as success.
                                object LeaveComputeResult = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] { LoginSession.Company, _cur_emp_no, LoginSession.Year });
                                if (LeaveComputeResult != null && !(bool)LeaveComputeResult)
                                {
                                    processLog.Append("@" + (i_rw + 1).ToString() + " : Employee Code [" + _cur_emp_no + "] - Leave entitlement calculation fail.\r\n\r\n");
                                    e.UpdateProgress(percentage, "@" + (i_rw).ToString() + " : Employee Code " + _cur_emp_no + " - Leave entitlement calculation fail.\r\n\r\n");
                                }
                                else
                                {
                                    processLog.Append("@" + (i_rw + 1).ToString() + " : Employee Code [" + _cur_emp_no + "] - Success.\r\n\r\n");
                                    e.UpdateProgress(percentage, "@" + (i_rw + 1).ToString() + " : Employee Code [" + _cur_emp_no + "] - Success.\r\n\r\n");
                                }
                            }
                        }
                        processLog.Append("\r\nLeave Recalculate End\r\n.................................\r\n\r\n");
                    }

                    results_rw = null;

                    if (error_count > 0)
                    {
                        e.UpdateProgress(dt_emp_process.Rows.Count - 1, "Error count @ " + error_count.ToString() + " total!");
                        processLog.Append("Error count @ " + error_count.ToString() + " total!");
                    }
                    // Final progress message. It reports cntProcessed, which is the number of
                    // employees selected.
                    e.UpdateProgress(100, "Total Processed [" + cntProcessed.ToString() + "] employee(s) successful!");
                    // The totals are inserted at the start of the log. For example, with 4
                    // employees selected and 3 processed, the log begins "Total Employee(s) [4]"
                    // and then "Total Processed [3]".
                    processLog.Insert(0, "Total Employee(s) [" + cntProcessed.ToString() + "]\r\nTotal Processed [" + iEmployeeProcessed.ToString() + "] employee(s) successful!\r\n-----------------------------------------------\r\n");
                    Session["ProcessStatus"] = processLog;
                    // "completed" makes btnLoadAfterProcessed_Click show the success box, and
                    // PROCESSED makes it show the performance grid.
                    Session["Is_error_process"] = "completed";
                    Session["PROCESSED"] = true;

                    // Timing totals that the engine accumulated over the whole run, used for the
                    // performance rows below.
                    TimeSpan span = tes.TOTALEXECUTIONTIME;
                    TimeSpan preEspan = tes.TOTALINITIALIZATION;
                    TimeSpan basespan = tes.TOTALBASIC;
                    TimeSpan nplOTespan = tes.CALCNPLOTGRP;
                    TimeSpan payTrxespan = tes.B4PAYTRX;
                    TimeSpan CPFespan = tes.TOTALCPF;
                    TimeSpan GRPespan = tes.TOTALGRP;
                    TimeSpan Alloespan = tes.TOTALALLOW;
                    TimeSpan Leaveespan = tes.TOTALLEAVE;
                    TimeSpan Testspan = tes.TEST;
                    TimeSpan Cleanupspan = tes.CLEANUP;
                    TimeSpan RestDayespan = tes.TOTALRESTDAY;
                    TimeSpan shiftespan = tes.TOTALSHIFT;

                    // Display the performance
                    DataRow normalRows;
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Initialization Time: ";
                    // Only the minute, second and millisecond parts are shown, so hours drop out
                    // of these rows. For example, 1 h 2 min 3.5 s shows as "2 min(s) 3 sec(s) 500
                    // milli(s)". Only the total execution row includes hours.
                    normalRows["PERFVALUE"] = " " + preEspan.Minutes.ToString() + " min(s) " + preEspan.Seconds.ToString() + " sec(s) " + preEspan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Basic Salary Time: ";
                    normalRows["PERFVALUE"] = " " + basespan.Minutes.ToString() + " min(s) " + basespan.Seconds.ToString() + " sec(s) " + basespan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Cal Pre OT Time: ";
                    normalRows["PERFVALUE"] = " " + tes.TOTALCAL_OT.Minutes.ToString() + " min(s) " + tes.TOTALCAL_OT.Seconds.ToString() + " sec(s) " + tes.TOTALCAL_OT.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Process OT Time: ";
                    normalRows["PERFVALUE"] = " " + tes.TOTALPRO_OT.Minutes.ToString() + " min(s) " + tes.TOTALPRO_OT.Seconds.ToString() + " sec(s) " + tes.TOTALPRO_OT.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total OT Time: ";
                    normalRows["PERFVALUE"] = " " + nplOTespan.Minutes.ToString() + " min(s) " + nplOTespan.Seconds.ToString() + " sec(s) " + nplOTespan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Pay Transaction Time: ";
                    normalRows["PERFVALUE"] = " " + payTrxespan.Minutes.ToString() + " min(s) " + payTrxespan.Seconds.ToString() + " sec(s) " + payTrxespan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total CPF Time: ";
                    normalRows["PERFVALUE"] = " " + CPFespan.Minutes.ToString() + " min(s) " + CPFespan.Seconds.ToString() + " sec(s) " + CPFespan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total GRP Time: ";
                    normalRows["PERFVALUE"] = " " + GRPespan.Minutes.ToString() + " min(s) " + GRPespan.Seconds.ToString() + " sec(s) " + GRPespan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Allowance Time: ";
                    normalRows["PERFVALUE"] = " " + Alloespan.Minutes.ToString() + " min(s) " + Alloespan.Seconds.ToString() + " sec(s) " + Alloespan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Restday Time: ";
                    normalRows["PERFVALUE"] = " " + RestDayespan.Minutes.ToString() + " min(s) " + RestDayespan.Seconds.ToString() + " sec(s) " + RestDayespan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Shift Time: ";
                    normalRows["PERFVALUE"] = " " + shiftespan.Minutes.ToString() + " min(s) " + shiftespan.Seconds.ToString() + " sec(s) " + shiftespan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Leave Time: ";
                    normalRows["PERFVALUE"] = " " + Leaveespan.Minutes.ToString() + " min(s) " + Leaveespan.Seconds.ToString() + " sec(s) " + Leaveespan.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Test Time: ";
                    if (iEmployeeProcessed > 0) normalRows["PERFVALUE"] = Testspan.Minutes.ToString() + " min(s) " + Testspan.Seconds.ToString() + " sec(s) " + Testspan.Milliseconds.ToString() + " milli(s) ";
                    else normalRows["PERFVALUE"] = "0 sec(s)"; dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Number of Employees: ";
                    normalRows["PERFVALUE"] = iEmployeeProcessed.ToString() + " record(s) ";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Total Execution Time: ";
                    normalRows["PERFVALUE"] = " " + span.Hours.ToString() + " hr(s)  " + span.Minutes.ToString() + " min(s) " + span.Seconds.ToString() + " sec(s)" + span.Milliseconds.ToString() + " milli(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Unaccounted Time: ";
                    // Total seconds minus the sum of nine stage totals. The pre-OT, process-OT,
                    // shift, test and clean-up times are not subtracted. For example, a total of
                    // 10 s with stages adding up to 7.5 s shows "2.5 sec(s)".
                    normalRows["PERFVALUE"] = " " + (span.TotalSeconds - (preEspan.TotalSeconds + basespan.TotalSeconds + nplOTespan.TotalSeconds + payTrxespan.TotalSeconds + CPFespan.TotalSeconds + GRPespan.TotalSeconds + Alloespan.TotalSeconds + Leaveespan.TotalSeconds + RestDayespan.TotalSeconds)).ToString() + " sec(s) ";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Clean-up Time: ";
                    normalRows["PERFVALUE"] = " " + Cleanupspan.Minutes.ToString() + "min(s) " + Cleanupspan.Seconds.ToString() + " sec(s) " + Cleanupspan.Milliseconds.ToString() + " milli(s) ";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Average Processing Time: ";
                    // Average over the engine's processed count, with two decimals. For example,
                    // 12.5 s over 5 employees shows "2.50 sec(s)". A count of zero shows "0
                    // sec(s)" instead of dividing.
                    if (iEmployeeProcessed > 0) normalRows["PERFVALUE"] = string.Format("{0:n2}", Convert.ToDouble(span.TotalSeconds / iEmployeeProcessed)) + " sec(s) ";
                    else normalRows["PERFVALUE"] = "0 sec(s)";
                    dp.Rows.Add(normalRows);
                    normalRows = dp.NewRow();
                    normalRows["PERFTITLE"] = "Error Count: ";
                    normalRows["PERFVALUE"] = tes.ERRORCOUNT.ToString();
                    dp.Rows.Add(normalRows);
                    if (tes.ERRORCOUNT > 0)
                    {
                        // The engine's error messages are read from index 1 through ERRORCOUNT,
                        // one row per error.
                        for (int err = 1; err <= tes.ERRORCOUNT; err++)
                        {
                            normalRows = dp.NewRow();
                            normalRows["PERFTITLE"] = "Error #" + err;
                            normalRows["PERFVALUE"] = tes.ErrMsg[err];
                            dp.Rows.Add(normalRows);
                        }
                    }
                    // Picked up by btnLoadAfterProcessed_Click, which binds it to gvPerformance
                    // and then clears it.
                    Session["PERFORMANCE"] = dp;

                    span = tes.TOTALEXECUTIONTIME;
                    preEspan = tes.TOTALINITIALIZATION;
                    basespan = tes.TOTALBASIC;
                    nplOTespan = tes.CALCNPLOTGRP;
                    payTrxespan = tes.B4PAYTRX;
                    CPFespan = tes.TOTALCPF;
                    GRPespan = tes.TOTALGRP;
                    Alloespan = tes.TOTALALLOW;
                    Leaveespan = tes.TOTALLEAVE;
                    Testspan = tes.TEST;
                    Cleanupspan = tes.CLEANUP;
                    RestDayespan = tes.TOTALRESTDAY;
                    shiftespan = tes.TOTALSHIFT;

                    #endregion
                }
            }
        }

        /// <summary>
        /// Builds the SQL filter for the run and asks the pay engine service for the matching
        /// employees, with the LEA_ENCASH message, the day count and the encashment method. The
        /// first returned table is the list to process.
        /// </summary>
        protected DataTable GetValidEmployeeToProcess()
        {
            DataTable results = new DataTable();

            string sEmp = string.Empty;
            string _empno = string.Empty;

            for (int l = 0; l < gvEmployee.Rows.Count; l++)
            {
                // Grid codes are joined with quotes doubled. For example, "A1" and "B'2" give
                // "A1','B''2','", and cutting the last three characters leaves "A1','B''2".
                sEmp = sEmp + ((Label)gvEmployee.Rows[l].FindControl("lblCode")).Text.Replace("'", "''") + "','";
            }

            if (sEmp != string.Empty) sEmp = sEmp.Substring(0, sEmp.Length - 3);
            // With no grid rows, no code filter is added and the whole filtered selection is
            // returned.
            if (sEmp != string.Empty) _empno = "  AND EMPLOYEE.EMP_NO IN ('" + sEmp + "') ";

            // Year bounds. For example, "2024" gives 2024-01-01 and 2024-12-31.
            DateTime dtsyear = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime dteyear = Convert.ToDateTime(LoginSession.Year + "-12-31");
            string betweenDate = dtsyear.ToString("yyyy-MM-dd");
            // Keeps employees hired by the end of the year whose last payment date is on or after
            // the start of the year, is null, or is the 01/01/1900 placeholder.
            string sQuerycode = " AND EMPLOYEE.HIRED_DATE <= '" + dteyear.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + betweenDate + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient sbService = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
            AccessTokenDB accesstokendb = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.BO.FilterBy fb = new Lorrerex.eSolution.ePayroll.BO.FilterBy();
            fb.Query.XQuery = EPayrollSession.XQuery;
            fb.Query.UQuery = EMSGlobal.UserQuery();
            fb.Period.Value = LoginSession.Period;
            fb.Period.sCycle = LoginSession.Cycle;
            // The date filter and the code filter go in WQuery, next to the ad-hoc and user
            // queries.
            fb.Query.WQuery = sQuerycode + _empno;
            fb.BatchGroup = "DEFAULT";
            fb.CustomMessage = "LEA_ENCASH";
            // A blank day count gives 0, so a blank box sends FixedAmount 0.
            fb.FixedAmount = txtNumberOfEncashment.Text == string.Empty ? 0 : Convert.ToDecimal(txtNumberOfEncashment.Text);
            fb.IsPayment = ddlEncashmentMethodBy.SelectedValue;
            fb.Code = EPayrollSession.sProfileID;
            results = sbService.GetProcessEmployee(fb, accesstokendb).Tables[0];

            return results;
        }

        /// <summary>
        /// One button toggles between two actions. "CLEAR" empties the grid and goes back to
        /// "LOAD". "LOAD" fetches the employees for the login year, fills the grid, sets every day
        /// count to 0, and switches the run to per-employee mode.
        /// </summary>
        protected void btnLoadEmployee_Click(object sender, EventArgs e)
        {
            if (btnLoadEmployee.Text == "CLEAR")
            {
                this.gvEmployee.DataSource = null;
                this.gvEmployee.DataBind();
                btnLoadEmployee.Text = "LOAD";
                txtStatus.Text = string.Empty;
            }
            else
            {
                Lorrerex.eSolution.ePayroll.BO.Query q = new Lorrerex.eSolution.ePayroll.BO.Query();
                q.UQuery = EMSGlobal.UserQuery();
                q.XQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage() + EPayrollSession.XQuery;

                Lorrerex.eSolution.ePayroll.BO.Period prd = new Lorrerex.eSolution.ePayroll.BO.Period();
                prd.Year = LoginSession.Year;

                Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient emp = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                // This replaces the XQuery set above, so this value is the one sent to the
                // service.
                q.XQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EPayrollSession.UQuery);

                this.gvEmployee.DataSource = null;
                DataTable acrEmployee = emp.LoadEmployeeCodeAndNamebyQueryandYear(q, prd, accesstoken).Tables[0];

                //Store datatable into Viewstate
                ViewState["dt_emp_process_leave_encashed"] = acrEmployee;

                if (acrEmployee.Rows.Count > 0)
                {
                    // Binding a DataTable uses its DefaultView, so the grid is listed in ascending
                    // order of the first column.
                    acrEmployee.DefaultView.Sort = acrEmployee.Columns[0].ColumnName + " ASC";
                    DataColumn dc = acrEmployee.Columns.Add();
                    dc.ColumnName = "Show";
                    // Computed column joining the first two columns. For example, code "E001" and
                    // name "Tan" give "E001-Tan".
                    dc.Expression = acrEmployee.Columns[0].ColumnName + " + '-' + " + acrEmployee.Columns[1].ColumnName;
                    this.gvEmployee.DataSource = acrEmployee;
                }
                this.gvEmployee.DataBind();

                // Every employee starts at 0 days, so anyone left at 0 is skipped as "0 Day" when
                // the run happens.
                for (int i = 0; i < this.gvEmployee.Rows.Count; i++)
                {
                    ((TextBox)this.gvEmployee.Rows[i].FindControl("txtLeaveBalance")).Text = "0";
                }


                // The form-wide day count is locked while the grid is in use, since each row
                // supplies its own count.
                txtNumberOfEncashment.Enabled = false;
                txtStatus.Text = "Individual Leave Encahment...";
                btnLoadEmployee.Text = "CLEAR";
            }
        }

        /// <summary>
        /// Shows the results of the last run from Session, then clears the run flags so a second
        /// click does not show them again. It also stores the report parameters in Session.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            if (Session["ProcessStatus"] != null)
            {
                hidLastTab.Value = "5";
                txtStatus.Text = Session["ProcessStatus"].ToString();
                if (Session["Is_error_process"] != null)
                {
                    // "T" marks a failed validation, shown in red. Any other flag, or no flag, is
                    // shown in black.
                    if (Session["Is_error_process"].ToString() == "T") txtStatus.ForeColor = System.Drawing.Color.Red;
                    else txtStatus.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    txtStatus.ForeColor = System.Drawing.Color.Black;
                }
            }
            if (Session["Is_error_process"] != null)
            {
                // Only a completed run shows the success box that points to the encashment report.
                if (Session["Is_error_process"].ToString() == "completed") MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Success, "Process completed.<br>Please click 'OK' to see Encashment Report.", 400, true);
            }
            Session["ProcessStatus"] = null;
            Session["Is_error_process"] = null;

            // The performance grid is only shown after a run that reached the end of processing.
            // The table is cleared once it is bound.
            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"])
            {
                divPerformance.Visible = true;
                gvPerformance.DataSource = (DataTable)Session["PERFORMANCE"];
                gvPerformance.DataBind();
                Session["PERFORMANCE"] = null;
            }
            else
            {
                divPerformance.Visible = false;
            }
            //Report Parameters
            Session["CutOffPeriod"] = this.ddlCutoffPeriod.SelectedValue;
            // The day count and the individual-mode flag go in Session next to the cut-off period.
            // "T" means the grid had employees.
            Session["MaxDayEncash"] = this.txtNumberOfEncashment.Text;
            Session["ByIndividual"] = (this.gvEmployee.Rows.Count > 0) ? "T" : "F";
            // The displayed text of the encashment method is stored, not its value.
            Session["encashment_method"] = ddlEncashmentMethodBy.SelectedItem.Text;
        }

        /// <summary>
        /// Deletes the results for the period, cycle and "DEFAULT" batch, limited by the session
        /// filters. It refuses when the pay period is locked. It writes audit rows before clearing.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            string sCountry = EPayrollSession.Country;
            string sPeriod = LoginSession.Period;
            string sCycle = LoginSession.Cycle;
            string sBatch = "DEFAULT";
            string strExclusion = EPayrollSession.XQuery;
            string strQuery = EMSGlobal.UserQuery();
            string strSorting = string.Empty;
            string strQuerycode = string.Empty;

            PayrollRunAdapter ps = new PayrollRunAdapter();
            ps.OpenDB();
            // A locked period stops the clear before any audit row is written or any data is
            // changed.
            if (ps.GetLockPeriodForClearPayroll(sCountry, sPeriod))
            {
                MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "Pay Period is locked!", false, null);
                ps.CloseDB();
                return;
            }
            ps.CloseDB();

            string sEmployeeCodes = string.Empty;
            string strXquery = string.Empty;

            if (gvEmployee.Rows.Count > 0)
            {
                for (int i = 0; i < this.gvEmployee.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)gvEmployee.Rows[i].FindControl("chkSelect");
                    // The IN list is built from the grid rows whose chkSelect box is not checked,
                    // using the same quoting as GetValidEmployeeToProcess.
                    if (!chk.Checked) sEmployeeCodes = sEmployeeCodes + ((Label)gvEmployee.Rows[i].FindControl("lblCode")).Text.Replace("'", "''") + "','";
                }
                if (sEmployeeCodes != string.Empty) sEmployeeCodes = sEmployeeCodes.Substring(0, sEmployeeCodes.Length - 3);
                if (sEmployeeCodes != string.Empty) strXquery = " AND EMPLOYEE.EMP_NO IN ('" + sEmployeeCodes + "') ";
            }

            //Log Audit Trail
            AuditBALClient auditObj = new AuditBALClient();
            // Audit row for the clear, marked with Operation "CLEAR".
            BO.Audit a = new BO.Audit();
            a.Period.Value = LoginSession.Period;
            a.Cycle.Code = LoginSession.Cycle;
            a.TableName = "P_HTRX";
            a.FieldName = "CLEAR ADVANCE PAY (" + LoginSession.Cycle + ")";
            a.NewValue = "ALLOWANCE CODE: " + txtAllowanceCode.Text;
            a.User.UserID = EPayrollSession.sUserId;
            a.TranStamp = System.DateTime.Now;
            a.Operation = "CLEAR";
            a.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
            auditObj.InsertAuditMain(a, accesstoken);

            if (EPayrollSession.XQuery != string.Empty || EMSGlobal.UserQuery() != string.Empty)
            {
                a = new BO.Audit
                {
                    Period = { Value = LoginSession.Period },
                    Cycle = { Code = LoginSession.Cycle },
                    TableName = "P_HTRX",
                    FieldName = "QUERY FILTERED.",
                    OldValue = EPayrollSession.UQuery != null && EPayrollSession.UQuery.Trim() != "" ? "UQUERY" : "",
                    NewValue = EPayrollSession.XQuery != null && EPayrollSession.XQuery.Trim() != "" ? "XQUERY" : "",
                    User = { UserID = EPayrollSession.sUserId },
                    TranStamp = DateTime.Now,
                    Operation = "CLEAR",
                    Otherdesciption = EMSGlobal.UserQuery() + EPayrollSession.XQuery
                };
                auditObj.InsertAuditMain(a, accesstoken);
            }

            DateTime dtsyear = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime dteyear = Convert.ToDateTime(LoginSession.Year + "-12-31");
            string betweenDate = dtsyear.ToString("yyyy-MM-dd");

            // Despite its name, strSorting holds the filter: the last-payment rule from
            // GetValidEmployeeToProcess plus any grid code list.
            strSorting = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + betweenDate + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";
            strSorting += strXquery;

            try
            {
                /* Start Clearing Payroll Results */
                ps = new PayrollRunAdapter();

                Session["ProcessStatus"] = null;
                try
                {
                    ps = new PayrollRunAdapter();
                    ps.OpenDB();
                    // Runs the clear in one transaction. Success commits. Any failure rolls back,
                    // closes the connection and rethrows, so the outer catch shows the message and
                    // the status text is not changed.
                    ps.DB.dbTrans = ps.DB.dbConn.BeginTransaction();
                    if (!ps.ExecuteClearPeriodCyle(sPeriod, sCycle, sCountry, sBatch, strExclusion + strQuery + strQuerycode + strSorting, ps.DB.dbTrans))
                        throw new Exception(ps.DB.ErrMsg);
                    ps.DB.dbTrans.Commit();
                    ps.CloseDB();
                }
                catch
                {
                    ps.DB.dbTrans.Rollback();
                    ps.CloseDB();
                    throw;
                }

                Session["PERFORMANCE"] = null;

                // Only reached after the commit.
                txtStatus.Text = "Cleared successfully!";
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }

        }

        /// <summary>
        /// Lists the twelve periods of a year as year plus a two-digit month. For example, 2024
        /// gives "202401" through "202412".
        /// </summary>
        protected List<string> PeriodInAYear(int Year)
        {
            List<string> Period = new List<string>();

            for (int i = 1; i <= 12; i++)
            {
                Period.Add(Year.ToString() + (i).ToString().PadLeft(2, '0'));
            }
            return Period;
        }

        /// <summary>
        /// Loads the leave encashment settings for the session profile and login year, and uses the
        /// first row: the allowance code (with its description as the tooltip) and the default day
        /// count. A blank day count shows as "0". The method drop-down is always set to "C".
        /// </summary>
        protected void GetPaypara1Value()
        {
            PayPara1BALClient pay = new PayPara1BALClient();
            pay.Open();
            Lorrerex.eSolution.ePayroll.BO.Profile pf = new Lorrerex.eSolution.ePayroll.BO.Profile();
            pf.Code = EPayrollSession.sProfileID;
            DataSet ds = pay.LoadLeaveEncashmentSetting(EPayrollSession.sProfileID, LoginSession.Year, accesstoken);
            // With no settings row, the form keeps its empty defaults.
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                string annualcode = ds.Tables[0].Rows[0]["ANNUALCODE"].ToString().Trim();
                string codedesc = ds.Tables[0].Rows[0]["CODEDESC"].ToString().Trim();
                string encash_mtd = ds.Tables[0].Rows[0]["ENCASH_MTD"].ToString().Trim();
                string dayencash = ds.Tables[0].Rows[0]["DAYENCASH"].ToString().Trim();
                string encash_by = ds.Tables[0].Rows[0]["CODE10"].ToString().Trim();

                this.txtAllowanceCode.Text = annualcode;
                this.txtAllowanceCode.ToolTip = codedesc;
                this.ddlEncashmentMethodBy.SelectedValue = "C";
                this.txtNumberOfEncashment.Text = dayencash == string.Empty ? "0" : dayencash;
            }
            pay.Close();
        }

        protected void btnLoadReport_Click(object sender, EventArgs e)
        {
            // Opens the leave encashment report full screen. The report receives its parameters
            // through Session.
            ShowDialogPopup(this.Page, "../Payroll/LeaveEncashmentReport.aspx", "fullscreen=yes");
        }

        /// <summary>
        /// Removes the employee named in Hide_EmpNo from the cached table and rebinds the grid.
        /// When the last row is gone, the load button goes back to "LOAD".
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            DataTable dt_emp_process = new DataTable();
            if (ViewState["dt_emp_process_leave_encashed"] != null) dt_emp_process = (DataTable)ViewState["dt_emp_process_leave_encashed"];
            if (dt_emp_process != null && dt_emp_process.Rows.Count > 0)
            {
                // Goes backwards so that deleting rows does not shift the rows still to be
                // checked. Every row with a matching code is marked.
                for (int i = dt_emp_process.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = dt_emp_process.Rows[i];
                    if (dr["EMP_NO"].ToString().Trim() == Hide_EmpNo.Value.Trim()) dr.Delete();
                }
            }
            // AcceptChanges removes the marked rows for good, so the grid and the cached table no
            // longer contain them.
            dt_emp_process.AcceptChanges();
            gvEmployee.DataSource = dt_emp_process;
            gvEmployee.DataBind();
            // With no rows left, the page goes back to the state it had before loading employees.
            if (dt_emp_process.Rows.Count == 0)
            {
                btnLoadEmployee.Text = "LOAD";
                txtStatus.Text = string.Empty;
            }
            ViewState["dt_emp_process_leave_encashed"] = dt_emp_process;
        }
    }
}
