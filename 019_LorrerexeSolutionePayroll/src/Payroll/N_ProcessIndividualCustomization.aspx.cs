/*
 * Stages per-employee bonus amounts, runs them through the payroll engine one employee at a time,
 * and clears processed bonuses again, all for the logged-in period and the cycle chosen in
 * ddlPayCycle. btnGenerate_Click works out a period range and calls
 * GetEmployeeForProcessBonusFormula, which computes target and extra amounts from salary totals
 * and free-field values. It then saves a per-user header and bulk-inserts the new rows.
 * BindExistingData restores that header and shows the staged rows in gvEmployee, which
 * ExecuteEngine and ClearProcessedBonus later read back as their work list. Those two run as EO
 * progress-bar tasks and leave their results in Session keys, which btnLoadAfterProcessed_Click
 * reads to show a status popup, a validation error text or an error report. When the EnableCSRF
 * setting is "1", Page_Init and master_Page_PreLoad keep a token in a cookie and in ViewState,
 * check that the two match on each postback, and issue a new token on every request.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.BO;
using PayrollCore = Lorrerex.PayrollCore;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using System.Text;
using Lorrerex.eSolution;
using EO.Web;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ProcessIndividualCustomization : EPayrollBasePage
    {
        #region "Properties"

        private readonly string[] sIgnoreURL =
           {
             "EMPLOYEESEARCH",
             "UCDEFAULTSELECTION"
           };

        /// <summary>
        /// Message-log id read just before a bonus run. CreateErrReport uses it as the starting
        /// point for fetching log entries. Instance fields do not survive between requests, so
        /// btnLoadAfterProcessed_Click reloads it from Session["MESSAGELOGIDBONU"].
        /// </summary>
        int iMessageLogID = 0;

        /// <summary>
        /// Latest message-log id read after a run. If it is larger than iMessageLogID, entries were
        /// logged during the run and the error report is shown.
        /// </summary>
        int iNewMessageLogID;

        /// <summary>
        /// The same key names the cookie and the ViewState entry, so the two copies of the token
        /// can be compared on postback.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private string _antiXsrfTokenValue;

        /// <summary>
        /// Set by CreateErrReport and copied into Session before the ErrorReport page opens. A
        /// report built here only ever sets bonusError to true.
        /// </summary>
        public bool bonusError = false;
        public bool specialError = false;
        public bool festError = false;
        public bool bonusReport = false;
        public bool festReport = false;
        #endregion

        #region "CSRF Protection"
        /// <summary>
        /// Runs only when the EnableCSRF app setting is exactly "1". A missing setting or any other
        /// value skips both the token cookie and the PreLoad check.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                // The code below helps to protect against XSRF attacks
                var requestCookie = Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;
                // A cookie that is missing or does not parse as a Guid is replaced by a new token.
                // A malformed value therefore never reaches the ViewState comparison.
                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    // Use the Anti-XSRF token from the cookie
                    _antiXsrfTokenValue = requestCookie.Value;
                }
                else
                {
                    // Generate a new Anti-XSRF token and save to the cookie
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                    // HttpOnly keeps the token cookie out of reach of client script. Only the
                    // server-side ViewState copy is compared against it.
                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };
                    Response.Cookies.Set(responseCookie);
                }

                // The PreLoad hook is added only when the feature is on, so master_Page_PreLoad
                // never runs otherwise.
                Page.PreLoad += master_Page_PreLoad;
            }

        }
        /// <summary>
        /// On first load, stores the cookie token in ViewState. On postback, compares the posted
        /// ViewState token with the cookie token and throws on mismatch, which stops the request
        /// before any button handler runs. In both cases it then issues a new token.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else
            {
                // Validate the Anti-XSRF token
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    // The exception is not caught on this page, so a mismatched postback fails as
                    // an unhandled error.
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }

            // A new token is written to ViewState and to the cookie in the same request. The next
            // postback therefore matches only if it carries the ViewState from this response
            // together with this cookie.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            Response.Cookies.Set(responseCookie);
        }
        #endregion
        #region Events Handling

        /// <summary>
        /// Initial setup runs only on the first GET. The progress-bar range and the client dialogs
        /// are set up on every request, because the progress tasks and popups run on postbacks too.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack) // skip doing all when a postback event e.g. eVC button event
            {
                // Prepare Data
                BindCutoffBonus();
                // Uses the default ddlBonusMethod selection here. BindExistingData calls it again
                // once the saved header has possibly changed the method.
                ShowHideControl();

                // Maps the session cycle letter to a ddlPayCycle value: E→"2", M→"1", B→"3",
                // S→"4". A saved header read by BindExistingData can override this choice.
                if (LoginSession.Cycle == "E")
                    ddlPayCycle.SelectedValue = "2";
                else if (LoginSession.Cycle == "M")
                    ddlPayCycle.SelectedValue = "1";
                else if (LoginSession.Cycle == "B")
                    ddlPayCycle.SelectedValue = "3";
                else if (LoginSession.Cycle == "S")
                    ddlPayCycle.SelectedValue = "4";
                else
                    ddlPayCycle.SelectedValue = "";

                // An empty query code means no employee query is selected, so the label shows ALL.
                if (EPayrollSession.QueryCode == string.Empty)
                    lblQuerySelection.Text = "ALL";
                else
                    lblQuerySelection.Text = EPayrollSession.QueryCode;


                // BindExistingData uses the page's DbConn, so the connection is opened around it
                // and closed straight after.
                OpenDB();
                BindExistingData();
                CloseDB();

                txtStatus.Text = string.Empty;
                // These Session keys carry results from ExecuteEngine to
                // btnLoadAfterProcessed_Click. Resetting them on a fresh load keeps results of an
                // earlier run from being shown again.
                Session["processed_bonus_employee"] = null;

                Session["PROCESSED"] = false;
                Session["allowance_code_missing"] = null;
                Session["error_found_bonus_process"] = null;

                // DRAVOVEX uses only the target bonus code.
                if (EPayrollSession.Customize_Company == "DRAVOVEX")
                {
                    lblExtraBonusCode.Visible = false;
                    txtExtraBonusCode.Visible = false;
                }
            }

            // setup progress bar

            pbProcessStatus.Maximum = 100;
            // The progress tasks compute percents against Maximum (100). For example, row 2 of 4
            // gives 2 * 100 / 4 = 50.
            pbProcessStatus.Minimum = 1;
            pbProcessClear.Maximum = 100;
            pbProcessClear.Minimum = 1;

            JqueryConfirmDialog(85);
            JqueryAlertBox(MessageIcon.Warning, null);
        }

        /// <summary>
        /// Restores the user's saved bonus parameters, works out the cycle letter from ddlPayCycle,
        /// and binds the staged rows with lock and processed flags to gvEmployee. It then locks or
        /// unlocks the input controls to match. It needs DbConn to be open, and it shows any
        /// exception as a message instead of throwing.
        /// </summary>
        protected void BindExistingData()
        {
            // Becomes true if any bound row has IS_PROCESSED "1". btnBonusClear is enabled only in
            // that case.
            bool isProcessed = false;
            try
            {


                // Employee filter built from the period, the ad-hoc query and the user query. Both
                // the YTD lookup and the staged-row lookup use it.
                string sAllQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

                PayrollRunAdapter adapter = new PayrollRunAdapter();
                string iPeriod = LoginSession.Period;
                string cCycle = LoginSession.Cycle;

                // The header is keyed by user id, and only its first row is read. Each user
                // therefore has one saved set of codes, method, cycle and cutoff range.
                DataTable dtExisting = adapter.GetBonusFormulaHeader(EPayrollSession.sUserId, DbConn);

                if (dtExisting != null && dtExisting.Rows.Count > 0)
                {
                    txtTargetBonusCode.Text = dtExisting.Rows[0]["BONU_CODE1"].ToString().Trim();
                    txtExtraBonusCode.Text = dtExisting.Rows[0]["BONU_CODE2"].ToString().Trim();
                    // A stored method that is not in the list falls back to "2", the pay-period
                    // method.
                    ddlBonusMethod.SelectedValue = ddlBonusMethod.Items.FindByValue(dtExisting.Rows[0]["BONUS_METHOD"].ToString().Trim()) != null ? dtExisting.Rows[0]["BONUS_METHOD"].ToString().Trim() : "2";
                    // A stored cycle that is not in the list keeps the selection made in
                    // Page_Load.
                    ddlPayCycle.SelectedValue = ddlPayCycle.Items.FindByValue(dtExisting.Rows[0]["PAY_CYCLE"].ToString().Trim()) != null ? dtExisting.Rows[0]["PAY_CYCLE"].ToString().Trim() : ddlPayCycle.SelectedValue;
                    string sCutOffPeriodFrom = dtExisting.Rows[0]["CUTOFF_PERIOD_FROM"].ToString();
                    string sCutOffPeriodTo = dtExisting.Rows[0]["CUTOFF_PERIOD_TO"].ToString();
                    // Only method "2" uses ddlByPayPeriod. It selects the stored end period, or
                    // the login period when that value is not in the list.
                    if (ddlBonusMethod.SelectedValue == "2")
                        ddlByPayPeriod.SelectedValue = ddlByPayPeriod.Items.FindByValue(sCutOffPeriodTo) != null ? sCutOffPeriodTo : LoginSession.Period;

                    // Cutoff periods are yyyyMM strings: Substring(0,4) gives the year and
                    // Substring(4,2) the month. A value shorter than six characters throws, and
                    // the catch below shows it as a message.
                    txtStartMonth.Text = sCutOffPeriodFrom.Substring(4, 2);
                    txtStartYear.Text = sCutOffPeriodFrom.Substring(0, 4);

                    txtEndMonth.Text = sCutOffPeriodTo.Substring(4, 2);
                    txtEndYear.Text = sCutOffPeriodTo.Substring(0, 4);
                }

                // ddlPayCycle "3"→B, "1"→M, "4"→S. Every other value, including "2", gives E for
                // the YTD lookup.
                string sPayCycle = ddlPayCycle.SelectedValue;
                if (sPayCycle == "3")
                    cCycle = "B";
                else if (sPayCycle == "1")
                    cCycle = "M";
                else if (sPayCycle == "4")
                    cCycle = "S";
                else
                    cCycle = "E";

                // Called again because ddlBonusMethod may have just been restored from the header.
                ShowHideControl();


                // The YTD rows give each EMP_CODE's IS_LOCK flag for the period and derived cycle.
                // The staged rows come from the bonus formula table for this user.
                DataTable dataTable_YtdEmployee = adapter.GetAllYtdEmployee(sAllQuery, iPeriod, cCycle, DbConn);
                DataTable dataTable_Existing = adapter.GetAllBonusByFormula(sAllQuery, EPayrollSession.sUserId, DbConn);

                if (dataTable_Existing != null && dataTable_Existing.Rows.Count > 0)
                {
                    // IS_LOCK is added only when staged rows exist. With no rows the grid binds
                    // nothing, so no data key lookups happen below.
                    dataTable_Existing.Columns.Add("IS_LOCK", typeof(string));

                    // First pass: each YTD employee marks its staged row "0" and then "1" if
                    // locked. Staged rows with no YTD match keep a null IS_LOCK.
                    foreach (DataRow dr in dataTable_YtdEmployee.Rows)
                    {
                        // Only the first staged row with that EMP_NO is updated. The code is
                        // placed between quotes inside the filter expression.
                        DataRow[] drs = dataTable_Existing.Select("EMP_NO = '" + dr["EMP_CODE"].ToString().Trim() + "'");
                        if (drs != null && drs.Length > 0)
                        {
                            drs[0]["IS_LOCK"] = "0";

                            // Null and empty values are skipped before Convert.ToBoolean, which
                            // would otherwise throw on empty text.
                            if (dr["IS_LOCK"] != null && dr["IS_LOCK"].ToString() != string.Empty)
                            {
                                if (Convert.ToBoolean(dr["IS_LOCK"]))
                                {
                                    drs[0]["IS_LOCK"] = "1";
                                }
                            }
                        }
                    }

                    // Commits the IS_LOCK values so the bound rows are in the Unchanged state.
                    dataTable_Existing.AcceptChanges();

                    // Second pass: staged rows with no YTD record get IS_PROCESSED "0". Rows whose
                    // YTD record is locked get IS_LOCK "1".
                    foreach (DataRow dr in dataTable_Existing.Rows)
                    {
                        DataRow[] drs = dataTable_YtdEmployee.Select("EMP_CODE = '" + dr["EMP_NO"].ToString().Trim() + "'");
                        if (drs == null || drs.Length == 0)
                            dr["IS_PROCESSED"] = "0";

                        if (drs != null && drs.Length > 0)
                        {
                            if (drs[0]["IS_LOCK"] != null && drs[0]["IS_LOCK"].ToString() != string.Empty)
                            {
                                if (Convert.ToBoolean(drs[0]["IS_LOCK"]))
                                {
                                    dr["IS_LOCK"] = "1";
                                }
                            }
                        }
                    }
                }

                gvEmployee.DataSource = dataTable_Existing;
                gvEmployee.DataBind();

                // Amount and percent boxes are made read-only in the browser. ExecuteEngine later
                // reads their text back as its input, so the values it uses are the ones rendered
                // here.
                for (int j = 0; j < gvEmployee.Rows.Count; j++)
                {
                    ((TextBox)gvEmployee.Rows[j].FindControl("txtPaidSalary")).Attributes.Add("readonly", "readonly");
                    ((TextBox)gvEmployee.Rows[j].FindControl("txtTargetBonus")).Attributes.Add("readonly", "readonly");
                    ((TextBox)gvEmployee.Rows[j].FindControl("txtExtraBonus")).Attributes.Add("readonly", "readonly");
                    ((TextBox)gvEmployee.Rows[j].FindControl("txtExtraPercent")).Attributes.Add("readonly", "readonly");
                    TextBox txtTP = (TextBox)gvEmployee.Rows[j].FindControl("txtTargetPercent");
                    txtTP.Attributes.Add("readonly", "readonly");
                    Label lblCurrCode = (Label)gvEmployee.Rows[j].FindControl("lblCurrCode");
                    // hfIsByPercent "T" means the target was computed as a percent of salary. For
                    // DRAVOVEX those percent boxes are shaded light blue.
                    string sByPercent = ((HiddenField)gvEmployee.Rows[j].FindControl("hfIsByPercent")).Value;
                    Image imgStatus = (Image)gvEmployee.Rows[j].FindControl("imgStatus");

                    if (EPayrollSession.Customize_Company == "DRAVOVEX")
                    {
                        if (sByPercent == "T")
                        {
                            txtTP.BackColor = System.Drawing.Color.LightBlue;
                        }

                        lblCurrCode.ForeColor = System.Drawing.Color.LightGray;
                    }

                    // A processed row gets a green cell at column index 8 and turns on
                    // isProcessed.
                    if (gvEmployee.DataKeys[j].Values["IS_PROCESSED"].ToString() == "1")
                    {
                        gvEmployee.Rows[j].Cells[8].BackColor = System.Drawing.Color.LightGreen;
                        isProcessed = true;
                    }

                    // The lock image stays visible only for rows whose IS_LOCK is "1".
                    if (gvEmployee.DataKeys[j].Values["IS_LOCK"].ToString() != "1")
                    {
                        imgStatus.Visible = false;
                    }
                }

                // For DRAVOVEX the two extra bonus columns are hidden, matching the hidden extra
                // bonus code.
                if (EPayrollSession.Customize_Company == "DRAVOVEX")
                {
                    // Cells 5 and 7 are hidden per row, so the column indexes must match the
                    // grid's column layout.
                    for (int j = 0; j < gvEmployee.Rows.Count; j++)
                    {
                        gvEmployee.Rows[j].Cells[5].Visible = false;
                        gvEmployee.Rows[j].Cells[7].Visible = false;
                    }
                }

                lblRecordCount.Text = gvEmployee.Rows.Count.ToString();


                // With no staged rows, Generate parameters stay editable and Clear/Process are
                // disabled. With rows, the method, range and cycle inputs are locked, so they
                // cannot drift from the staged rows until these are cleared.
                if (gvEmployee.Rows.Count == 0)
                {
                    btnClear.Enabled = false;
                    btnProcessBonus.Enabled = false;
                    ddlBonusMethod.Enabled = true;
                    txtStartMonth.Enabled = true;
                    txtStartYear.Enabled = true;
                    txtEndMonth.Enabled = true;
                    txtEndYear.Enabled = true;
                    ddlByPayPeriod.Enabled = true;
                    ddlPayCycle.Enabled = true;
                }
                else
                {
                    btnClear.Enabled = true;
                    btnProcessBonus.Enabled = true;
                    ddlBonusMethod.Enabled = false;
                    txtStartMonth.Enabled = false;
                    txtStartYear.Enabled = false;
                    txtEndMonth.Enabled = false;
                    txtEndYear.Enabled = false;
                    ddlByPayPeriod.Enabled = false;
                    ddlPayCycle.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure above, such as a short cutoff period or a missing control, is only
                // shown as a message. btnBonusClear is still set below.
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }

            if (!isProcessed)
                btnBonusClear.Enabled = false;
            else
                btnBonusClear.Enabled = true;

        }

        #region Execute

        /// <summary>
        /// Bonus run executed as pbProcessStatus's task. It records a log baseline, rebuilds the
        /// employee rows from gvEmployee and validates them. It then checks the bonus codes, sets
        /// up PAYROLL_MAIN and processes each unlocked employee. Outcomes go to Session for
        /// btnLoadAfterProcessed_Click. Exceptions inside the engine section are written to the
        /// message log rather than thrown.
        /// </summary>
        private void ExecuteEngine(ProgressTaskEventArgs e)
        {
            AccessToken accesstoken = GetAccessToken();

            PayrollRunAdapter objAdapter = new PayrollRunAdapter();

            string iPeriod = LoginSession.Period;
            // The session cycle is used for the log id and validation. The engine's own cycle is
            // taken from ddlPayCycle further down.
            string CYCLE = LoginSession.Cycle;

            DataTable dtEmployeeStatus = new DataTable();
            dtEmployeeStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));


            objAdapter.OpenDB();

            // Baseline id taken before any work. A larger id afterwards tells
            // btnLoadAfterProcessed_Click that the run logged errors.
            iMessageLogID = objAdapter.GetLastMessageLogID(false, "PROCESS", iPeriod, CYCLE);

            // Kept in Session because the next request gets a new page instance and loses the
            // iMessageLogID field.
            Session["MESSAGELOGIDBONU"] = iMessageLogID;

            DataTable dtEmployee = new DataTable();
            // One row per grid row. The column names match what the engine and UpdateIsProcess
            // read: ID is the staged row key, and USERID is the owner.
            dtEmployee.Columns.Add("EMP_NO", typeof(string));
            // Extra amounts and percents default to 0, so only CALRILIO rows carry extra values.
            dtEmployee.Columns.Add("ANNUAL_SALARY", typeof(decimal)).DefaultValue = 0;
            dtEmployee.Columns.Add("TARGET_AMT", typeof(decimal)).DefaultValue = 0;
            dtEmployee.Columns.Add("EXTRA_AMT", typeof(decimal)).DefaultValue = 0;
            dtEmployee.Columns.Add("TARGET_PER", typeof(decimal)).DefaultValue = 0;
            dtEmployee.Columns.Add("EXTRA_PER", typeof(decimal)).DefaultValue = 0;
            dtEmployee.Columns.Add("IS_PROCESSED", typeof(string));
            dtEmployee.Columns.Add("IS_BY_PERCENT", typeof(string));
            dtEmployee.Columns.Add("USERID", typeof(string));
            dtEmployee.Columns.Add("ID", typeof(int));
            dtEmployee.Columns.Add("IS_LOCK", typeof(string));

            // The work list comes from the grid, not from the database. Blank text becomes 0, and
            // non-numeric text makes Convert.ToDecimal throw before the try block below.
            for (int k = 0; k < gvEmployee.Rows.Count; k++)
            {
                string sEmpCode = ((Label)gvEmployee.Rows[k].FindControl("lblCode")).Text;
                string sPaidSalary = ((TextBox)gvEmployee.Rows[k].FindControl("txtPaidSalary")).Text;
                string sTargetBonus = ((TextBox)gvEmployee.Rows[k].FindControl("txtTargetBonus")).Text;
                string sTargetPercent = ((TextBox)gvEmployee.Rows[k].FindControl("txtTargetPercent")).Text;
                // The staged row's ID from the grid's data keys. UpdateIsProcess uses it after the
                // employee is processed.
                int id = Convert.ToInt32((gvEmployee.DataKeys[k].Values["ID"]));

                string sExtraBonus = "";
                string sExtraPercent = "";

                if (EPayrollSession.Customize_Company == "CALRILIO")
                {
                    sExtraBonus = ((TextBox)gvEmployee.Rows[k].FindControl("txtExtraBonus")).Text;
                    sExtraPercent = ((TextBox)gvEmployee.Rows[k].FindControl("txtExtraPercent")).Text;
                }
                string sUserID = EPayrollSession.sUserId;

                DataRow dr = dtEmployee.NewRow();
                dr["EMP_NO"] = sEmpCode;
                dr["ANNUAL_SALARY"] = sPaidSalary.Trim() == string.Empty ? 0 : Convert.ToDecimal(sPaidSalary);
                dr["TARGET_AMT"] = sTargetBonus.Trim() == string.Empty ? 0 : Convert.ToDecimal(sTargetBonus);
                dr["TARGET_PER"] = sTargetPercent.Trim() == string.Empty ? 0 : Convert.ToDecimal(sTargetPercent);

                if (EPayrollSession.Customize_Company == "CALRILIO")
                {
                    dr["EXTRA_AMT"] = sExtraBonus.Trim() == string.Empty ? 0 : Convert.ToDecimal(sExtraBonus);
                    dr["EXTRA_PER"] = sExtraPercent.Trim() == string.Empty ? 0 : Convert.ToDecimal(sExtraPercent);
                }
                dr["USERID"] = sUserID;
                dr["ID"] = id;
                dtEmployee.Rows.Add(dr);
            }


            e.UpdateProgress(0, "Payroll Engine Data Validation Check/ Error log.\r\n");
            StringBuilder sbErrorFound = new StringBuilder();

            DataTable dt_temp = new DataTable();

            DataSet dsError = new DataSet();

            bool ValidationError = false;

            // A false return means the validation call itself failed, not that it found data
            // errors. The adapter is closed and its ErrMsg is thrown. Data problems come back as
            // named tables in dsError.
            if (!objAdapter.ValidateEmployeeBeforeProcess(dtEmployee, ref dsError, iPeriod, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
            {
                objAdapter.CloseDB();
                throw new Exception(objAdapter.ErrMsg);
            }


            // Each named table lists the employees with one kind of problem. Numbering restarts at
            // @1 in each section, and any listed row sets ValidationError.
            if (dsError.Tables.Count > 0)
            {
                sbErrorFound.Append("Payroll Engine Data Validation Check/ Error log.\r\n" +
                    "===============================" +
                    "\r\n\r\n");

                // dt_calendar lists employees with no working calendar.
                dt_temp = dsError.Tables["dt_calendar"];

                if (dt_temp.Rows.Count > 0)
                {
                    sbErrorFound.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");

                    for (int k = 0; k < dt_temp.Rows.Count; k++)
                    {
                        sbErrorFound.Append("@" + (k + 1).ToString() +
                        " : Employee Code [" + dt_temp.Rows[k]["EMP_NO"].ToString().Trim() +
                        "] : Calendar is not defined.!\r\n");

                        ValidationError = true;
                    }
                }

                dt_temp = new DataTable();
                // dt_fund lists employees with blank Cpf/Levy.
                dt_temp = dsError.Tables["dt_fund"];
                if (dt_temp.Rows.Count > 0)
                {
                    sbErrorFound.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");

                    for (int k = 0; k < dt_temp.Rows.Count; k++)
                    {
                        sbErrorFound.Append("@" + (k + 1).ToString() +
                        " : Employee Code [" + dt_temp.Rows[k]["EMP_NO"].ToString().Trim() +
                        "] : Cpf/Levy is blank.\r\n\r\n");

                        ValidationError = true;
                    }
                }

                dt_temp = new DataTable();
                // dt_bank lists employees whose bank percents do not add up to 100.
                dt_temp = dsError.Tables["dt_bank"];
                if (dt_temp.Rows.Count > 0)
                {
                    sbErrorFound.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                    for (int k = 0; k < dt_temp.Rows.Count; k++)
                    {
                        sbErrorFound.Append("@" + (k + 1).ToString() +
                        " : Employee Code [" + dt_temp.Rows[k]["EMP_NO"].ToString().Trim() +
                        "] : Bank percent is not 100%.\r\n\r\n");

                        ValidationError = true;
                    }
                }


                // Currency and exchange-rate checks apply only when the session's currency mode is
                // MULTI.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dt_temp = new DataTable();
                    dt_temp = dsError.Tables["dt_Currency"];
                    if (dt_temp.Rows.Count > 0)
                    {
                        sbErrorFound.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                        for (int k = 0; k < dt_temp.Rows.Count; k++)
                        {
                            sbErrorFound.Append("@" + (k + 1).ToString() +
                            " : Employee Code [" + dt_temp.Rows[k]["EMP_NO"].ToString().Trim() +
                            "] : Currency Code not found.\r\n\r\n");

                            ValidationError = true;
                        }
                    }

                    dt_temp = new DataTable();
                    dt_temp = dsError.Tables["dt_ExRate"];
                    // Unlike the other tables, an empty or missing dt_ExRate is itself the error:
                    // no exchange rate exists for the period.
                    if (dt_temp == null || dt_temp.Rows.Count == 0)
                    {
                        sbErrorFound.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");

                        ValidationError = true;
                    }
                }

            }

            // On any validation error the run stops before the engine is created. The report text
            // goes to Session, and btnLoadAfterProcessed_Click shows it in red. If dsError has no
            // tables, the run goes on.
            if (ValidationError)
            {
                Session["error_found_bonus_process"] = sbErrorFound.ToString();
                return;
            }
            else
            {
                Session["error_found_bonus_process"] = null;
                sbErrorFound.Clear();
            }


            e.UpdateProgress(0, "Validation Success.\r\n");
            sbErrorFound.Append("Validation Success.\r\n==========================\r\n");

            // Both customized companies need a target bonus code. Without one, only the flag is
            // set and the run returns, so btnLoadAfterProcessed_Click shows the blank-code
            // message.
            if (EPayrollSession.Customize_Company == "CALRILIO" || EPayrollSession.Customize_Company == "DRAVOVEX")
            {
                if (string.IsNullOrEmpty(txtTargetBonusCode.Text))
                {
                    Session["allowance_code_missing"] = "T";
                    return;
                }
            }

            if (EPayrollSession.Customize_Company == "CALRILIO")
            {
                if (string.IsNullOrEmpty(txtExtraBonusCode.Text) && string.IsNullOrEmpty(txtTargetBonusCode.Text))
                {
                    Session["allowance_code_missing"] = "T";
                    return;
                }
            }


            // The engine uses the page's DbConn. objAdapter keeps its own connection for locks,
            // log ids and flags.
            OpenDB();

            // Built with the session cycle, but CYCLE is overwritten just below from ddlPayCycle.
            PayrollCore.Core.PAYROLL_MAIN pInstance = new PayrollCore.Core.PAYROLL_MAIN(iPeriod, CYCLE, DbConn);
            pInstance.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

            try
            {
                // Values 1, 3 and 4 give M, B and S. Values 5 to 9 give "1" to "5" (for example
                // "7"→"3"). Anything else gives E.
                string sPayCycle = ddlPayCycle.SelectedValue;
                if (sPayCycle == "3")
                    pInstance.CYCLE = "B";
                else if (sPayCycle == "1")
                    pInstance.CYCLE = "M";
                else if (sPayCycle == "4")
                    pInstance.CYCLE = "S";
                else if (sPayCycle == "5")
                    pInstance.CYCLE = "1";
                else if (sPayCycle == "6")
                    pInstance.CYCLE = "2";
                else if (sPayCycle == "7")
                    pInstance.CYCLE = "3";
                else if (sPayCycle == "8")
                    pInstance.CYCLE = "4";
                else if (sPayCycle == "9")
                    pInstance.CYCLE = "5";
                else
                    pInstance.CYCLE = "E";


                // Run-wide engine settings copied from the session before the per-employee loop.
                pInstance.OTHER_USERID = EPayrollSession.sUserId;
                pInstance.ISENCRYPT = EPayrollSession.IsEncrypt;
                pInstance.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                try
                {
                    // A missing or unparsable bonus effective date in Session falls back to the
                    // same fixed date in both the else branch and the catch.
                    if (Session["BONUS_PAYEFFECTIVE_DATE"] != null)
                        pInstance.BONUSEFFECTIVEDATE = Convert.ToDateTime(Session["BONUS_PAYEFFECTIVE_DATE"].ToString());
                    else
                        pInstance.BONUSEFFECTIVEDATE = DateTime.Parse("01/01/1900");
                }
                catch { pInstance.BONUSEFFECTIVEDATE = DateTime.Parse("01/01/1900"); }

                // Maps the session's grouping code to an employee column name: CAT→CATEGORY_CODE,
                // OVL→GRADE, JOB→JOB_GRADE_CODE, CLS→CLASSIFICATION_CODE. An unknown code leaves
                // CMAPFIELD unset, while a missing session value uses CATEGORY_CODE.
                if (Session["GROUP_CATEGORY_CODE"] != null)
                {
                    if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "CAT")
                        pInstance.CMAPFIELD = "CATEGORY_CODE";
                    else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "OVL")
                        pInstance.CMAPFIELD = "GRADE";
                    else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "JOB")
                        pInstance.CMAPFIELD = "JOB_GRADE_CODE";
                    else if (Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "CLS")
                        pInstance.CMAPFIELD = "CLASSIFICATION_CODE";
                }
                else
                    pInstance.CMAPFIELD = "CATEGORY_CODE";


                // Fixed settings for this run: a real (not trial) bonus run in the DEFAULT batch
                // group, with basic reloaded and no recalculation.
                pInstance.CORDERFIELD = 1;
                pInstance.RELOADBASIC = true;
                pInstance.RECALC = false;
                pInstance.TRIAL_RUN = false;
                pInstance.BATCH_GROUP = "DEFAULT";
                pInstance.CTYPE = "BONUS";
                pInstance.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                // set country
                if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                    pInstance.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                else
                    pInstance.COUNTRY = "SINGAPORE";
                // BonusByFormula "T" makes the engine use drBonusByFormula. SCLDR_PRD_METHOD gets
                // the method's display text, not its value.
                pInstance.BonusByFormula = "T";

                pInstance.OTHER_USERID = EPayrollSession.sUserId;
                pInstance.SCLDR_PRD_METHOD = ddlBonusMethod.SelectedItem.Text;


                // iCount is 1-based, so the last row reaches the full bar. With 3 rows the integer
                // percents are 33, 66 and 100.
                int iCount = 1;
                bool isSkip = false;
                DataRow drEmpSatus = null;
                sbErrorFound.Clear();

                e.UpdateProgress(0, "Process start...\r\n");

                for (iCount = 1; iCount <= dtEmployee.Rows.Count; iCount++)
                {
                    string iEmpNo = dtEmployee.Rows[iCount - 1]["EMP_NO"].ToString();
                    int iPercent = Convert.ToInt32(iCount * pbProcessStatus.Maximum / dtEmployee.Rows.Count);

                    // Reset for each employee. Only the lock check below sets it.
                    isSkip = false;


                    if (!isSkip)
                    {
                        // The lock is checked with the engine cycle from ddlPayCycle, which may
                        // differ from the session cycle used for validation.
                        if (objAdapter.GetLockPeriodValueByEmpNo(pInstance.CYCLE, iPeriod, dtEmployee.Rows[iCount - 1]["EMP_NO"].ToString()))
                            isSkip = true;
                    }

                    // A locked employee is reported as skipped and its staged row is not marked
                    // processed, so it keeps IS_PROCESSED as it was.
                    if (isSkip)
                    {
                        drEmpSatus = dtEmployeeStatus.NewRow();
                        drEmpSatus["STATUS"] = dtEmployee.Rows[iCount - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED) ";
                        dtEmployeeStatus.Rows.Add(drEmpSatus);

                        e.UpdateProgress(iPercent, "Processing @" + iCount.ToString() + " : Employee Code[" + dtEmployee.Rows[iCount - 1]["EMP_NO"].ToString().Trim() + "] - Skipped (LOCKED) ");
                        sbErrorFound.Append(iCount.ToString() + " : Employee Code[" + dtEmployee.Rows[iCount - 1]["EMP_NO"].ToString().Trim() + "] - Skipped (LOCKED)\r\n");
                    }
                    else
                    {

                        // The staged row is given to the engine both as drBonusByFormula and as
                        // the ProcessBonus argument, along with both bonus codes. sEmpStatus then
                        // holds that employee's result line.
                        pInstance.drBonusByFormula = dtEmployee.Rows[iCount - 1];
                        pInstance.VARBONUS_CODE1 = txtTargetBonusCode.Text.Trim();
                        pInstance.VARBONUS_CODE2 = txtExtraBonusCode.Text.Trim();
                        pInstance.ProcessBonus(dtEmployee.Rows[iCount - 1]);

                        drEmpSatus = dtEmployeeStatus.NewRow();
                        drEmpSatus["STATUS"] = pInstance.sEmpStatus;
                        dtEmployeeStatus.Rows.Add(drEmpSatus);
                        e.UpdateProgress(iPercent, "Processing @" + iCount.ToString() + " : " + pInstance.sEmpStatus);
                        sbErrorFound.Append(iCount.ToString() + " : " + pInstance.sEmpStatus + "\r\n");

                        // If the engine flags SCRIPT_RUN and the employee is a formula-run
                        // employee, ProcessBonus runs a second time. The processed counter is then
                        // restored, so the employee is counted once.
                        int iTotalProcessed = pInstance.ProcessedEmployees;
                        if (pInstance.SCRIPT_RUN)
                        {
                            if (objAdapter.IsFormulaRunEmployee(iEmpNo, iPeriod, pInstance.CYCLE, "DEFAULT", false, false))
                            {
                                pInstance.ProcessBonus(dtEmployee.Rows[iCount - 1]);
                                pInstance.ProcessedEmployees = iTotalProcessed;
                            }
                        }

                        // Marks the staged row processed by its ID. A failure shows the adapter
                        // error and returns, so the summary Session values below are not written
                        // for this run.
                        if (!objAdapter.UpdateIsProcess(Convert.ToInt32(dtEmployee.Rows[iCount - 1]["ID"]), "1", false))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, objAdapter.ErrMsg, false, null);
                            return;
                        }
                    }
                }
                e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");
                sbErrorFound.Append("\r\n");
                // The total counts every grid row, skipped locked rows included. EMPSTATSCOUNT
                // holds the engine's own processed count.
                sbErrorFound.Append("Total [ " + gvEmployee.Rows.Count.ToString() + " ] process done.!");

                Session["PROCESSED"] = true;
                // The line-by-line result text that btnLoadAfterProcessed_Click shows in the
                // status popup when no new log entries exist.
                Session["processing_discount_emp"] = sbErrorFound.ToString();

                HttpContext.Current.Session["EMPSTATS"] = dtEmployeeStatus;
                HttpContext.Current.Session["EMPSTATSCOUNT"] = pInstance.ProcessedEmployees;
                HttpContext.Current.Session["PROCESSED"] = true;

                pInstance.CONNECTIONS.Close();

                objAdapter.GetMessageLogBankCheck(iPeriod, pInstance.CYCLE, "PROCESS", "PROCESSBONUS_BONUSPARAM.ASPX");


                objAdapter.CloseDB();
                // AuditAll skips empty values, so the extra code is audited only when one was
                // entered.
                AuditAll(accesstoken, "Target Bonus Code", txtTargetBonusCode.Text.Trim());
                AuditAll(accesstoken, "Extra Bonus Code", txtExtraBonusCode.Text);
            }
            catch (Exception ex)
            {
                // The error is written to the message log through a new adapter connection and not
                // rethrown. The task therefore ends normally, and btnLoadAfterProcessed_Click then
                // sees a newer log id and opens the error report.
                string message = ex.Message.ToString();

                if (objAdapter == null)
                    objAdapter = new PayrollRunAdapter();
                objAdapter.OpenDB();
                PayrollCore.BusinessLogic.MESSAGELOG objMsgLog = new PayrollCore.BusinessLogic.MESSAGELOG(objAdapter.DB.CONNECTIONS, objAdapter.DB.TRANSACTIONS);
                objMsgLog.LogThis(ex.Message, 0, "PROCESSBONUS_BONUSPARAM.ASPX", iPeriod, pInstance.CYCLE, "", "PROCESS");

                objAdapter.CloseDB();
                objMsgLog = null;
            }
            finally
            {
                // Runs on every exit from the try, including the early return after a failed
                // UpdateIsProcess.
                pInstance.CONNECTIONS.Close();
                pInstance = null;
                objAdapter = null;
                GC.Collect();
            }
        }

        #endregion

        /// <summary>
        /// Sends one audit record for a bonus-run parameter to the audit service, tagged with the
        /// session period, cycle and user. An empty value sends nothing, so callers can pass
        /// optional fields without checking them first.
        /// </summary>
        private void AuditAll(AccessToken accesstoken, string paramName, string paramValue)
        {
            AuditBALClient client = new AuditService.AuditBALClient();
            Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
            audit.Period.Value = LoginSession.Period;
            audit.Cycle.Code = LoginSession.Cycle;
            // Field names are cut to 50 characters; a 60-character name keeps its first 50.
            audit.FieldName = paramName.Length > 50 ? paramName.Substring(0, 50) : paramName;
            audit.NewValue = paramValue;
            audit.TableName = "BONUTRX_FORMULA";
            audit.Operation = "Bonus Formula Run";
            audit.User.UserID = EPayrollSession.sUserId;
            audit.TranStamp = DateTime.Now;
            // Marks the record when an ad-hoc query was in use.
            audit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
            if (paramValue != string.Empty)
                client.InsertAuditMain(audit, accesstoken);
        }

        /// <summary>
        /// Builds the rows to stage: it checks the codes, reads per-employee free fields (NUMERIC1
        /// target, NUMERIC2 extra, BOOLEAN3 percent flag) and salary totals between the two
        /// periods. It drops employees already in the grid and computes amounts into the salary
        /// table. It returns a DataSet holding that one table, or null after showing a message when
        /// the codes are invalid.
        /// </summary>
        private DataSet GetEmployeeForProcessBonusFormula(string cQuery, string fromPeriod, string toPeriod)
        {
            PayrollRunAdapter objAdapter = new PayrollRunAdapter();
            DataSet ds = new DataSet();

            try
            {
                decimal decTarget, decExtra;
                decTarget = decExtra = 0;

                string sTargetByPercent = "F";

                bool isTargetByPercent = false;

                // Free-field values for every employee matched by the query. They drive both the
                // rate check and the amount calculation.
                DataTable dtFF = objAdapter.GetFreeFieldSetting(cQuery, DbConn);

                string sErr = "";

                // At least one code is required. A null return tells btnGenerate_Click to stop
                // without saving anything.
                if (txtExtraBonusCode.Text == string.Empty && txtTargetBonusCode.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Either one of bonus code must have.", false, null);
                    return null;
                }

                // The comparison uses trimmed text, so " B1" and "B1" count as the same code. Two
                // empty codes never reach here because of the check above.
                if (txtExtraBonusCode.Text.Trim() == txtTargetBonusCode.Text.Trim())
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Bonus code must not Same.", false, null);
                    return null;
                }

                if (EPayrollSession.Customize_Company == "DRAVOVEX")
                {
                    for (int i = 0; i < dtFF.Rows.Count; i++)
                    {
                        isTargetByPercent = dtFF.Rows[i]["BOOLEAN3"].ToString().Trim() == "T" ? true : false;

                        if (txtTargetBonusCode.Text.Trim() != string.Empty)
                        {
                            if (dtFF.Rows[i]["NUMERIC1"].ToString().Trim() == string.Empty)
                                sErr = sErr + "Target Bonus " + (isTargetByPercent ? "(%)" : "(Month)") + " not found for Emp No: " + dtFF.Rows[i]["EMP_NO"].ToString().Trim() + "<br>";
                        }
                    }
                }

                if (EPayrollSession.Customize_Company == "CALRILIO")
                {
                    for (int i = 0; i < dtFF.Rows.Count; i++)
                    {
                        if (txtTargetBonusCode.Text.Trim() != string.Empty)
                        {
                            if (dtFF.Rows[i]["NUMERIC1"].ToString().Trim() == string.Empty)
                                sErr = sErr + "Target Bonus (%) not found for Emp No: " + dtFF.Rows[i]["EMP_NO"].ToString().Trim() + "<br>";
                        }
                        if (txtExtraBonusCode.Text.Trim() != string.Empty)
                        {
                            if (dtFF.Rows[i]["NUMERIC2"].ToString().Trim() == string.Empty)
                                sErr = sErr + "Extra Bonus (%) not found for Emp No: " + dtFF.Rows[i]["EMP_NO"].ToString().Trim() + "<br>";
                        }
                    }
                }


                // One row per employee with ANNUAL_SALARY summed over fromPeriod..toPeriod. This
                // table becomes the returned and bulk-inserted result.
                DataTable dtlBasicByPeriod = objAdapter.GetBasicByPeriod(cQuery, fromPeriod, toPeriod, DbConn);


                // Default zeros and "" make employees with no usable free-field values still carry
                // numeric amounts for the bulk insert.
                dtlBasicByPeriod.Columns.Add("TARGET_PER", typeof(decimal)).DefaultValue = 0;
                dtlBasicByPeriod.Columns.Add("TARGET_AMT", typeof(decimal)).DefaultValue = 0;
                dtlBasicByPeriod.Columns.Add("EXTRA_PER", typeof(decimal)).DefaultValue = 0;
                dtlBasicByPeriod.Columns.Add("EXTRA_AMT", typeof(decimal)).DefaultValue = 0;
                dtlBasicByPeriod.Columns.Add("IS_BY_PERCENT", typeof(string)).DefaultValue = "";
                dtlBasicByPeriod.Columns.Add("USERID", typeof(string));


                // Employees already staged, collected from the grid. Both source tables are
                // filtered against it, so a repeated Generate adds only new employees.
                DataTable dtExisting = new DataTable();

                dtExisting.Columns.Add("EMP_NO", typeof(string)).DefaultValue = "";

                for (int i = 0; i < gvEmployee.Rows.Count; i++)
                {
                    string sEmpCode = ((Label)gvEmployee.Rows[i].FindControl("lblCode")).Text;

                    DataRow drr = dtExisting.NewRow();
                    drr["EMP_NO"] = sEmpCode.Trim();

                    dtExisting.Rows.Add(drr);
                }


                // Removes staged employees from the free-field table, so they get no new
                // calculation.
                if (dtFF != null && dtFF.Rows.Count > 0 && dtExisting != null && dtExisting.Rows.Count > 0)
                {
                    for (int i = 0; i < dtExisting.Rows.Count; i++)
                    {
                        var r = from z in dtFF.AsEnumerable()
                                where z.Field<string>("EMP_NO").Trim() == dtExisting.Rows[i]["EMP_NO"].ToString().Trim()
                                select z;

                        foreach (DataRow row in r.ToList()) row.Delete();
                        dtFF.AcceptChanges();
                    }
                }

                // Removes staged employees from the salary table too, so they are not inserted
                // twice.
                if (dtlBasicByPeriod != null && dtlBasicByPeriod.Rows.Count > 0 && dtlBasicByPeriod != null && dtExisting.Rows.Count > 0)
                {
                    for (int i = 0; i < dtExisting.Rows.Count; i++)
                    {
                        var r = from z in dtlBasicByPeriod.AsEnumerable()
                                where z.Field<string>("EMP_NO").Trim() == dtExisting.Rows[i]["EMP_NO"].ToString().Trim()
                                select z;

                        foreach (DataRow row in r.ToList()) row.Delete();
                        dtlBasicByPeriod.AcceptChanges();
                    }
                }


                // DRAVOVEX keeps only employees with a non-zero target, and CALRILIO keeps those
                // with a non-zero target or extra. Employees without these get no bonus values.
                if (EPayrollSession.Customize_Company == "DRAVOVEX")
                {
                    // Delete only marks an Unchanged row as Deleted and leaves it in Rows, so the
                    // foreach can go on. AcceptChanges then removes the marked rows.
                    foreach (DataRow r in dtFF.Rows)
                    {
                        decTarget = r["NUMERIC1"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(r["NUMERIC1"]);
                        if (decTarget == 0)
                            r.Delete();
                    }
                    dtFF.AcceptChanges();
                }

                if (EPayrollSession.Customize_Company == "CALRILIO")
                {
                    foreach (DataRow r in dtFF.Rows)
                    {
                        decTarget = r["NUMERIC1"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(r["NUMERIC1"]);
                        decExtra = r["NUMERIC2"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(r["NUMERIC2"]);
                        if (decTarget == 0 && decExtra == 0)
                            r.Delete();
                    }
                    dtFF.AcceptChanges();
                }


                // Amounts are computed only for employees that appear in both the free-field and
                // the salary table. Salary rows without free-field values keep the zero defaults.
                if (dtFF != null && dtFF.Rows.Count > 0 && dtlBasicByPeriod != null && dtlBasicByPeriod.Rows.Count > 0)
                {
                    decimal decTargetAmt = 0;
                    decimal decExtraAmt = 0;
                    decimal decSalary = 0;

                    for (int i = 0; i < dtFF.Rows.Count; i++)
                    {
                        var r = from z in dtlBasicByPeriod.AsEnumerable()
                                where z.Field<string>("EMP_NO").Trim() == dtFF.Rows[i]["EMP_NO"].ToString().Trim()
                                select z;

                        // Each salary row with the same trimmed EMP_NO gets the same rates and
                        // amounts.
                        foreach (DataRow row in r.ToList())
                        {
                            decSalary = Convert.ToDecimal(row["ANNUAL_SALARY"]);



                            if (EPayrollSession.Customize_Company == "CALRILIO")
                            {
                                decTarget = dtFF.Rows[i]["NUMERIC1"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dtFF.Rows[i]["NUMERIC1"]);
                                decExtra = dtFF.Rows[i]["NUMERIC2"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dtFF.Rows[i]["NUMERIC2"]);

                                // The CALRILIO amount is a percent of salary for each code given.
                                // For example, 60000 * 8 / 100 = 4800.
                                if (txtTargetBonusCode.Text.Trim() != string.Empty)
                                    decTargetAmt = decSalary * (decTarget / 100);

                                // The extra amount uses the same percent rule with NUMERIC2.
                                // Example: 60000 * 5 / 100 = 3000.
                                if (txtExtraBonusCode.Text.Trim() != string.Empty)
                                    decExtraAmt = decSalary * (decExtra / 100);
                            }

                            // For DRAVOVEX, BOOLEAN3 "T" makes NUMERIC1 a percent of salary.
                            // Otherwise it is a number of months: 60000 * (2 / 12) = 10000. The
                            // extra amount stays 0 because decExtra and decExtraAmt are never set
                            // on this path.
                            if (EPayrollSession.Customize_Company == "DRAVOVEX")
                            {
                                sTargetByPercent = dtFF.Rows[i]["BOOLEAN3"].ToString().Trim();

                                isTargetByPercent = dtFF.Rows[i]["BOOLEAN3"].ToString().Trim() == "T" ? true : false;
                                decTarget = dtFF.Rows[i]["NUMERIC1"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dtFF.Rows[i]["NUMERIC1"]);

                                // IS_BY_PERCENT "T" is stored with the row and later drives the
                                // hfIsByPercent shading in BindExistingData.
                                row["IS_BY_PERCENT"] = isTargetByPercent ? "T" : "";

                                if (sTargetByPercent == "T")
                                    decTargetAmt = decSalary * (decTarget / 100);
                                else
                                    decTargetAmt = decSalary * (decTarget / 12);
                            }

                            // Rates and amounts are written into the salary row, so the staged
                            // record keeps both the inputs and the result.
                            row["TARGET_PER"] = decTarget;
                            row["EXTRA_PER"] = decExtra;
                            row["TARGET_AMT"] = decTargetAmt;
                            row["EXTRA_AMT"] = decExtraAmt;
                            row["USERID"] = EPayrollSession.sUserId;
                        }
                    }
                }

                // Commits the deletions and edits before the table goes into the DataSet, so only
                // the remaining rows are returned.
                dtlBasicByPeriod.AcceptChanges();
                ds.Tables.Add(dtlBasicByPeriod);

                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objAdapter = null;
            }
        }



        /// <summary>
        /// Turns the chosen method into a period range, builds the new rows, saves the header,
        /// bulk-inserts the rows and rebinds the grid. Method "2" runs from month 01 of the
        /// selected period's year to that period, for example yyyy01..yyyy06.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the page connection only when none is open yet.
                if (DbConn.dbConn == null)
                {
                    OpenDB();
                }

                PayrollRunAdapter objAdapter = new PayrollRunAdapter();
                // This employee filter uses the last-payment-date variant, unlike the plain filter
                // in BindExistingData.
                string sAllQuery = GetAllQueryToLastPaymentDate(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());
                string sFromPeriod = ddlByPayPeriod.SelectedValue.Substring(0, 4) + "01";
                string sToPeriod = ddlByPayPeriod.SelectedValue;

                // Method "1" runs from month 01 of the start year to the start month. Method "3"
                // uses the start and end inputs as given.
                if (ddlBonusMethod.SelectedValue == "1")
                {
                    sFromPeriod = txtStartYear.Text + "01";
                    sToPeriod = txtStartYear.Text + txtStartMonth.Text;
                }

                if (ddlBonusMethod.SelectedValue == "3")
                {
                    sFromPeriod = txtStartYear.Text + txtStartMonth.Text;
                    sToPeriod = txtEndYear.Text + txtEndMonth.Text;
                }

                DataSet ds = GetEmployeeForProcessBonusFormula(sAllQuery, sFromPeriod, sToPeriod);
                // A null result means the message was already shown by
                // GetEmployeeForProcessBonusFormula.
                if (ds == null)
                    return;
                else
                {
                    bool isSuccessed = false;
                    // Works on a copy, so removing EMP_NAME leaves the returned table as it is.
                    // EMP_NAME is not passed to InsertBulkCopy.
                    DataTable dtlBasicByPeriod = ds.Tables[0].Copy();
                    dtlBasicByPeriod.Columns.Remove("EMP_NAME");

                    // Upserts the per-user header: update when a header row exists, insert
                    // otherwise. The header is saved even when no new rows remain.
                    if (objAdapter.GetBonusFormulaHeader(EPayrollSession.sUserId, DbConn).Rows.Count > 0)
                        objAdapter.UpdateBonusFormulaHeader(EPayrollSession.sUserId, txtTargetBonusCode.Text, txtExtraBonusCode.Text, sFromPeriod, sToPeriod, ddlBonusMethod.SelectedValue, ddlPayCycle.SelectedValue, DbConn);
                    else
                        objAdapter.InsertBonusFormulaHeader(EPayrollSession.sUserId, txtTargetBonusCode.Text, txtExtraBonusCode.Text, sFromPeriod, sToPeriod, ddlBonusMethod.SelectedValue, ddlPayCycle.SelectedValue, DbConn);


                    // Bulk insert only when rows remain after staged employees were removed. A
                    // failing insert is shown as a message and leaves isSuccessed false.
                    if (dtlBasicByPeriod != null && dtlBasicByPeriod.Rows.Count > 0)
                    {
                        try { isSuccessed = objAdapter.InsertBulkCopy(dtlBasicByPeriod, DbConn); }
                        catch (Exception ex) { isSuccessed = false; MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null); }
                    }


                    // The success message appears only when rows were actually inserted. A
                    // Generate that added nobody just rebinds.
                    BindExistingData();
                    CloseDB();

                    if (isSuccessed)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Success, "Calculate Bonus Successful.", false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                // After an error the Process button is disabled until the grid is bound again.
                btnProcessBonus.Enabled = false;
                CloseDB();
            }
        }



        /// <summary>
        /// Deletes the staged rows of employees that are not yet processed. Processed employees are
        /// kept and listed in the popup, because their bonus must be cleared first. The three audit
        /// calls sit outside the try, so they run whether or not clearing succeeded.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                StringBuilder sbMsg = new StringBuilder();
                sbMsg.Append("This employee(s) cannot clear record(s). Unless process bonus is cleared.\r\n===============================================\r\n");
                bool HasLockedEmp = false;

                PayrollRunAdapter objAdapter = new PayrollRunAdapter();

                OpenDB();

                for (int k = 0; k < gvEmployee.Rows.Count; k++)
                {
                    // Only rows with IS_PROCESSED other than "1" are deleted, one call per
                    // employee for this user.
                    if (gvEmployee.DataKeys[k].Values["IS_PROCESSED"].ToString() != "1")
                    {
                        string sEmpCode = ((Label)gvEmployee.Rows[k].FindControl("lblCode")).Text;
                        objAdapter.DeleteBonusTraxFormula(EPayrollSession.sUserId, sEmpCode, DbConn);
                    }
                    else
                    {
                        sbMsg.Append("Employee Code [" + gvEmployee.DataKeys[k].Values["EMP_NO"].ToString().Trim() + "] - Clear record fail.\r\n");
                        HasLockedEmp = true;
                    }
                }


                // The grid is rebound so any kept processed rows show again.
                BindExistingData();
                CloseDB();

                // Kept processed rows open the status popup. Otherwise the success message shows
                // when page validation passed.
                if (HasLockedEmp)
                {
                    txtStatus.Text = sbMsg.ToString();
                    ModalPopupExtender1.Show();
                }
                else if (Page.IsValid)
                {
                    MsgBoxPayroll(Page, MessageIcon.Success, "Bonus Record clear successful.", false, null);
                }

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                CloseDB();
            }

            AccessToken accesstoken = GetAccessToken();
            AuditAll(accesstoken, "Clear Records", ddlBonusMethod.SelectedItem.Text);
            AuditAll(accesstoken, "Clear Records", ddlPayCycle.SelectedItem.Text);
            AuditAll(accesstoken, "Clear Records", ddlByPayPeriod.SelectedItem.Text);

        }


        protected void btnProcessBonus_Click(object sender, EventArgs e)
        {
        }

        protected void ddlBonusMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowHideControl();
        }

        /// <summary>
        /// Hides every period input first, then shows only those the selected method uses: "1" the
        /// start month and year, "2" the pay-period list, "3" the start-to-end range. Any other
        /// value leaves them all hidden.
        /// </summary>
        protected void ShowHideControl()
        {
            ddlByPayPeriod.Visible = false;
            txtStartMonth.Visible = false;
            txtStartYear.Visible = false;
            lblTo.Visible = false;
            txtEndMonth.Visible = false;
            txtEndYear.Visible = false;

            if (ddlBonusMethod.SelectedValue == "1")
            {
                txtStartMonth.Visible = true;
                txtStartYear.Visible = true;
            }
            else if (ddlBonusMethod.SelectedValue == "2")
            {
                ddlByPayPeriod.Visible = true;
            }
            else if (ddlBonusMethod.SelectedValue == "3")
            {
                txtStartMonth.Visible = true;
                txtStartYear.Visible = true;
                lblTo.Visible = true;
                txtEndMonth.Visible = true;
                txtEndYear.Visible = true;
            }
        }

        protected void btnBonusClear_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fills ddlByPayPeriod with the periods of the previous and current year of the login
        /// period, selects that period, and sets the start and end inputs to its month and year.
        /// </summary>
        protected void BindCutoffBonus()
        {
            string sMonth, sYear;
            Lorrerex.PayrollCore.Lib.Library lb = new PayrollCore.Lib.Library();
            string period = LoginSession.Period;

            // A period shorter than six characters falls back to today's year and month. The month
            // is padded, so 3 becomes "03".
            if (period.Length >= 6)
            {
                sYear = period.Substring(0, 4);
                sMonth = period.Substring(4, 2);
            }
            else
            {
                sYear = System.DateTime.Now.Year.ToString();
                sMonth = System.DateTime.Now.Month.ToString().PadLeft(2, '0');
            }

            ddlByPayPeriod.Items.Clear();
            ddlByPayPeriod.DataSource = lb.PeriodInYearRange(Convert.ToInt32(sYear) - 1, Convert.ToInt32(sYear));
            ddlByPayPeriod.DataBind();
            // Selects the trimmed login period in the list just bound.
            ddlByPayPeriod.SelectedValue = period.Trim();

            txtStartMonth.Text = sMonth;
            txtStartYear.Text = sYear;

            txtEndMonth.Text = sMonth;
            txtEndYear.Text = sYear;
        }

        #region Event

        /// <summary>
        /// Shows what the last progress task left in Session, in this order: a blank-code error,
        /// then validation errors, then either the error report (if new log entries exist) or the
        /// result text. It rebinds the grid at the end, except on the two early returns.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            // Set by ExecuteEngine when a required code was blank, so the matching message is
            // shown here instead of a result.
            if (Session["allowance_code_missing"] != null && Session["allowance_code_missing"].ToString() == "T")
            {
                if (EPayrollSession.Customize_Company == "CALRILIO" || EPayrollSession.Customize_Company == "DRAVOVEX")
                {
                    if (string.IsNullOrEmpty(txtTargetBonusCode.Text))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error,
                        "Target Bonus Code cannot be blank.", false, null);
                        ModalPopupExtender1.Hide();
                        return;
                    }
                }

                if (EPayrollSession.Customize_Company == "CALRILIO")
                {
                    if (string.IsNullOrEmpty(txtExtraBonusCode.Text) && string.IsNullOrEmpty(txtTargetBonusCode.Text))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error,
                        "Target or Extra Bonus code cannot be blank.", false, null);
                        ModalPopupExtender1.Hide();
                        return;
                    }
                }
            }

            if (Session["error_found_bonus_process"] != null)
            {
                string s = string.Empty;
                s = Session["error_found_bonus_process"].ToString();
                // Cleared once read, so the same validation report is not shown again on the next
                // click.
                Session["error_found_bonus_process"] = null;

                txtStatus.Text = s;
                txtStatus.ForeColor = System.Drawing.Color.Red;
                ModalPopupExtender1.Show();
                return;
            }
            PayrollRunAdapter objAdapter = new PayrollRunAdapter();
            string PERIOD = LoginSession.Period;
            string CYCLE = LoginSession.Cycle;
            objAdapter.OpenDB();
            // The baseline comes from ExecuteEngine through Session. Without it, the current last
            // id is used, which makes both ids equal, so no report opens.
            if (Session["MESSAGELOGIDBONU"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDBONU"].ToString()))
            {
                iMessageLogID = Convert.ToInt32(Session["MESSAGELOGIDBONU"].ToString());
            }
            else
                iMessageLogID = objAdapter.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            iNewMessageLogID = objAdapter.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            objAdapter.CloseDB();
            // Only a log id newer than the baseline opens the report. For example, baseline 120
            // and latest 123 means entries were logged during the run.
            if (iNewMessageLogID > iMessageLogID && Page.IsPostBack)
            {

                // The built report and the error-kind flags are handed to the ErrorReport page
                // through Session, and that page opens in a dialog.
                Session["MESSAGELOGIDBON"] = CreateErrReport();
                Session["bonusError"] = bonusError;
                Session["specialError"] = specialError;
                Session["festError"] = festError;
                ShowDialogPopup(Page, "../Reports/ErrorReport.aspx", true, false, true, true, false, 1100, 600);
            }
            else
            {
                // With no new log entries, the popup shows the summary text that ExecuteEngine or
                // ClearProcessedBonus stored.
                if (Session["processing_discount_emp"] != null)
                {
                    txtStatus.Text = Session["processing_discount_emp"].ToString();
                }
                Session["ProcessStatus"] = null;
                ModalPopupExtender1.Show();



            }

            // Rebinds so the processed colors and button states reflect the run.
            OpenDB();
            BindExistingData();
            CloseDB();
        }

        /// <summary>
        /// Builds the error report workbook from the message-log rows and count starting at
        /// iMessageLogID, using an Excel template. It sets bonusError so the report page knows
        /// which error kind it shows. The company name falls back to the company code, then to a
        /// fixed name.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateErrReport()
        {
            string PERIOD = LoginSession.Period;
            string CYCLE = LoginSession.Cycle;

            PayrollRunAdapter objAdapter = new PayrollRunAdapter();
            objAdapter.OpenDB();
            DataTable dt = objAdapter.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
            Int32 iCount = objAdapter.GetMessageLogCount(PERIOD, CYCLE, "PROCESS", iMessageLogID);

            FlexCel.XlsAdapter.XlsFile Result = new FlexCel.XlsAdapter.XlsFile(true);
            string TemplateName = "Reports/ErrorReport.xls";
            const string DefaultCompanyName = "DEMO COMPANY ";
            string sCompanyCode = Session["COMPANYCODE"] != null ? (string)Session["COMPANYCODE"] : DefaultCompanyName;
            string sCompanyName = Session["COMPANYNAME"] != null ? (string)Session["COMPANYNAME"] : sCompanyCode;

            // FlexCel binds a template range to a table by name, so this name must match the one
            // used in the template.
            dt.TableName = "dtErrorLog";



            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            ds.AcceptChanges();
            if (!String.IsNullOrEmpty(TemplateName))
            {
                // MapPath resolves the relative template path against the page's folder.
                Result.Open(MapPath(TemplateName));
                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                {
                    if (ds != null)
                    {
                        fr.AddTable(ds);
                        fr.SetValue("CompanyName", sCompanyName);
                        fr.SetValue("UserID", EPayrollSession.sUserId);
                        fr.SetValue("ErrorCount", iCount);
                        fr.SetValue("Period", PERIOD + "/" + CYCLE);

                        // Fills the template with the log table and the four values set above,
                        // then marks the report as a bonus error report.
                        fr.Run(Result);
                        bonusError = true;
                        specialError = false;
                        festError = false;
                        return Result;
                    }
                    else
                        return null;
                }
            }
            else // Invalid file path
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }


        #endregion

        #endregion

        #region ProgressBar
        /// <summary>
        /// The EO progress bar calls this as its task. Progress text goes through e.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            ExecuteEngine(e);
        }

        protected void pbProcessClear_RunTask(object sener, ProgressTaskEventArgs e)
        {
            ClearProcessedBonus(e);
        }

        /// <summary>
        /// Clears processed bonuses for every unlocked grid employee, in the cycle chosen by
        /// ddlPayCycle's display text. Bonus and special cycles clear each employee in its own
        /// transaction. Mid- and end-month cycles delete YTD rows and clear the bonus allowance
        /// records. Each cleared employee is marked unprocessed, and an audit row and a summary
        /// text for Session are written at the end.
        /// </summary>
        protected void ClearProcessedBonus(ProgressTaskEventArgs e)
        {
            DataTable dtEmployee;

            dtEmployee = new DataTable();

            PayrollRunAdapter p_Adapter = new PayrollRunAdapter();

            string sEmp_No = string.Empty;
            string sEmp_No2 = string.Empty;
            string iPeriod = LoginSession.Period;
            string sUserID = EPayrollSession.sUserId;
            string sBatchGroup = "DEFAULT";
            string CYCLE = LoginSession.Cycle;
            // Becomes true when any grid row is locked, which changes the summary header.
            bool lockCompany = false;


            string TranStr = "Clear Start...\r\n";

            string sEmp_Code = string.Empty;

            int iPercent = 0;

            StringBuilder sbErrFound = new StringBuilder();

            // Same mapping as BindExistingData: "3"→B, "1"→M, "4"→S, anything else E. The branch
            // taken below may set CYCLE again.
            string sPayCycle = ddlPayCycle.SelectedValue;
            if (sPayCycle == "3")
                CYCLE = "B";
            else if (sPayCycle == "1")
                CYCLE = "M";
            else if (sPayCycle == "4")
                CYCLE = "S";
            else
                CYCLE = "E";

            p_Adapter.OpenDB();

            for (int i = 0; i < gvEmployee.Rows.Count; i++)
            {
                sEmp_Code = gvEmployee.DataKeys[i].Values["EMP_NO"].ToString().Trim();

                // Percent of the grid scanned. Row 1 of 4 gives 25.
                iPercent = Convert.ToInt32((i + 1) * pbProcessClear.Maximum / gvEmployee.Rows.Count);

                // Locked rows are reported as skipped and left out of the employee list.
                if (gvEmployee.DataKeys[i].Values["IS_LOCK"].ToString() == "1")
                {
                    e.UpdateProgress(iPercent, "Clear @" + (i + 1).ToString() + " : Employee Code[" + sEmp_Code + "] - Skipped (LOCKED).");
                    sbErrFound.Append((i + 1).ToString() + " : Employee Code[" + sEmp_Code + "] - Skipped (LOCKED).\r\n");
                    lockCompany = true;
                }
                else
                    sEmp_No = sEmp_No + ((Label)gvEmployee.Rows[i].FindControl("lblCode")).Text.Trim().Replace("'", "''") + "','";
            }

            // Each code was added with a trailing "','", so three characters are cut off. For
            // example, "A01','B02','" becomes "A01','B02", and the wrapper then makes it IN
            // ('A01','B02'). If every row is locked the list stays empty and becomes IN (''),
            // and sEmp_No2 also becomes IN (''), so it matches no employee.
            if (sEmp_No != string.Empty)
                sEmp_No = sEmp_No.Substring(0, sEmp_No.Length - 3);
            // Quotes in codes are doubled before joining, so A'1 becomes A''1 inside the list.
            // sEmp_No2 filters on EMP_CODE for the YTD delete, while sEmp_No filters on
            // EMPLOYEE.EMP_NO for the employee queries.
            if (sEmp_No != string.Empty)
                sEmp_No2 = " AND EMP_CODE IN ('" + sEmp_No + "')";
            else
                sEmp_No2 = " AND EMP_CODE IN ('')";
            sEmp_No = " AND EMPLOYEE.EMP_NO IN ('" + sEmp_No + "')";

            OpenDB();

            // Engine instance used for the allowance clears and for the audit connection. It is
            // created before the try, so the closing steps below always have it.
            PayrollCore.Core.PAYROLL_MAIN pInstance = new PayrollCore.Core.PAYROLL_MAIN(iPeriod, CYCLE, DbConn);
            pInstance.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

            try
            {
                // Method "1" builds the pay period from the start year and month. Other methods
                // use the selected list text, or the login period when nothing is selected.
                if (ddlBonusMethod.SelectedValue != null && ddlBonusMethod.SelectedValue.ToString().Trim() == "1")
                    pInstance.SPAYPERIOD = txtStartYear.Text.Trim() + txtStartMonth.Text.Trim();
                else
                {
                    if (ddlByPayPeriod.SelectedItem != null)
                        pInstance.SPAYPERIOD = ddlByPayPeriod.SelectedItem.Text.Trim();
                    else
                        pInstance.SPAYPERIOD = iPeriod;
                }

                pInstance.BATCH_GROUP = sBatchGroup;
                pInstance.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                pInstance.BATCH_GROUP = sBatchGroup;
                pInstance.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;

                // Payroll - Functional Area
                pInstance.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
                // Company-specific engine settings copied from the session. A blank country falls
                // back to SINGAPORE.
                pInstance.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
                pInstance.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                pInstance.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
                pInstance.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                if (EPayrollSession.Country.Trim() != string.Empty)
                    pInstance.COUNTRY = EPayrollSession.Country;
                else
                    pInstance.COUNTRY = "SINGAPORE";

                // The branch is chosen by the item's display text, compared case-insensitively.
                // Text matching none of the four branches clears nothing but still writes the
                // audit row and a success summary.
                if (ddlPayCycle.SelectedItem != null && ddlPayCycle.SelectedItem.Text.ToUpper().Trim() == "BONUS PERIOD")
                {


                    e.UpdateProgress(0, "...Clear Bonus Record....");
                    // Bonus-period clears always use cycle B, whatever ddlPayCycle's value mapped
                    // to.
                    CYCLE = "B";

                    DataTable dtEmp_Code;

                    // Only unlocked employees from the list are fetched. With an empty list the
                    // filter is IN (''), so nothing is cleared.
                    dtEmp_Code = p_Adapter.GetAllEmployee(sEmp_No, DbConn);

                    if (dtEmp_Code != null && dtEmp_Code.Rows.Count > 0)
                    {
                        for (int x = 0; x < dtEmp_Code.Rows.Count; x++)
                        {
                            iPercent = Convert.ToInt32((x + 1) * pbProcessClear.Maximum / dtEmp_Code.Rows.Count);

                            // One employee per transaction: a failure rolls back only that
                            // employee, logs "Clear failed" and goes on with the next.
                            string sEmpFilter = " AND EMPLOYEE.EMP_NO IN ('" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim().Replace("'", "''") + "')";
                            try
                            {
                                p_Adapter.OpenDB();
                                ((DbConnect)p_Adapter.DB).dbTrans = ((DbConnect)p_Adapter.DB).dbConn.BeginTransaction();

                                if (!p_Adapter.ExecuteClearPeriodCyle(iPeriod, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, sBatchGroup, sEmpFilter, ((DbConnect)p_Adapter.DB).dbTrans))
                                    throw new Exception(((DbConnect)p_Adapter.DB).ErrMsg);

                                ((DbConnect)p_Adapter.DB).dbTrans.Commit();
                            }
                            catch
                            {
                                ((DbConnect)p_Adapter.DB).dbTrans.Rollback();
                                e.UpdateProgress(iPercent, "Clear @" + (x + 1).ToString() + " : Employee Code[" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim() + "] - Clear failed.");
                                sbErrFound.Append((x + 1).ToString() + " : Employee Code[" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim() + "] - Clear failed.\r\n");
                                continue;
                            }


                            // Marks the employee unprocessed only after its clear committed. A
                            // failure shows the error and returns, which skips the audit row and
                            // the summary.
                            if (!p_Adapter.UpdateIsProcess(dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim(), "0", false))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, p_Adapter.ErrMsg, false, null);
                                return;
                            }


                            e.UpdateProgress(iPercent, "Clear @" + (x + 1).ToString() + " : Employee Code[" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim() + "] - Cleared.");
                            sbErrFound.Append((x + 1).ToString() + " : Employee Code[" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim() + "] - Cleared.\r\n");



                        }
                    }


                    p_Adapter.CloseDB();
                }
                else if (ddlPayCycle.SelectedItem != null && ddlPayCycle.SelectedItem.Text.ToUpper().Trim() == "MID-MONTH PERIOD")
                {

                    e.UpdateProgress(0, "...Clear Bonus Record and Recalucate Mid Cycle....");
                    // Mid-month clears set both the local and the engine cycle to M before the YTD
                    // and allowance clears.
                    CYCLE = "M";
                    pInstance.CYCLE = CYCLE;

                    p_Adapter.OpenDB();

                    // Deletes the YTD rows for these employees in the cycle and period. A failure
                    // only prompts, and clearing goes on.
                    if (!p_Adapter.DeleteYTDEMPLData(CYCLE, iPeriod, sEmp_No2))
                        MsgBox.ErrPrompt(Page, "YTDLEMP TABLE CLEAR WAS ABORTED!");

                    //Get Employee's Data from Trx
                    if (!p_Adapter.GetEmployee_TrxTable(sEmp_No, iPeriod, CYCLE, sBatchGroup, ref dtEmployee))
                        MsgBox.ErrPrompt(Page, p_Adapter.ErrMsg);


                    // Works on the transaction rows fetched for the unlocked employees. Each row
                    // is cleared and then marked unprocessed.
                    for (int x = 0; x < dtEmployee.Rows.Count; x++)
                    {
                        sEmp_Code = dtEmployee.Rows[x]["EMP_NO"].ToString().Trim();
                        iPercent = Convert.ToInt32((x + 1) * pbProcessClear.Maximum / dtEmployee.Rows.Count);

                        // Equal codes are cleared once. Otherwise each non-blank code is cleared
                        // on its own.
                        if (txtTargetBonusCode.Text.Trim() == txtExtraBonusCode.Text.Trim())
                            pInstance.Clear_Allw_Rec(txtTargetBonusCode.Text, dtEmployee.Rows[x]);
                        else
                        {
                            if (txtTargetBonusCode.Text.Trim() != "")
                                pInstance.Clear_Allw_Rec(txtTargetBonusCode.Text, dtEmployee.Rows[x]);

                            if (txtExtraBonusCode.Text.Trim() != "")
                                pInstance.Clear_Allw_Rec(txtExtraBonusCode.Text, dtEmployee.Rows[x]);
                        }

                        if (!p_Adapter.UpdateIsProcess(sEmp_Code, "0", false))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, p_Adapter.ErrMsg, false, null);
                            return;
                        }


                        e.UpdateProgress(iPercent, "Clear @" + (x + 1).ToString() + " : Employee Code[" + sEmp_Code + "] - Cleared.");
                        sbErrFound.Append((x + 1).ToString() + " : Employee Code[" + sEmp_Code + "] - Cleared.\r\n");
                    }


                    p_Adapter.CloseDB();
                }
                else if (ddlPayCycle.SelectedItem != null && ddlPayCycle.SelectedItem.Text.ToUpper().Trim() == "END-MONTH PERIOD")
                {

                    e.UpdateProgress(0, "...Clear Bonus Record and Recalucate End Cycle....");
                    // End-month clears follow the mid-month steps with cycle E.
                    CYCLE = "E";

                    pInstance.CYCLE = CYCLE;

                    p_Adapter.OpenDB();

                    if (!p_Adapter.DeleteYTDEMPLData(CYCLE, iPeriod, sEmp_No2))
                        MsgBox.ErrPrompt(Page, "YTDLEMP TABLE CLEAR WAS ABORTED!");

                    //Get Employee's Data from Trx
                    if (!p_Adapter.GetEmployee_TrxTable(sEmp_No, iPeriod, CYCLE, sBatchGroup, ref dtEmployee))
                        MsgBox.ErrPrompt(Page, p_Adapter.ErrMsg);


                    for (int x = 0; x < dtEmployee.Rows.Count; x++)
                    {
                        sEmp_Code = dtEmployee.Rows[x]["EMP_NO"].ToString().Trim();

                        iPercent = Convert.ToInt32((x + 1) * pbProcessClear.Maximum / dtEmployee.Rows.Count);

                        // Same code rule as the mid-month branch: one clear when both codes are
                        // equal, else one per non-blank code.
                        if (txtTargetBonusCode.Text.Trim() == txtExtraBonusCode.Text.Trim())
                            pInstance.Clear_Allw_Rec(txtTargetBonusCode.Text, dtEmployee.Rows[x]);
                        else
                        {
                            if (txtTargetBonusCode.Text.Trim() != "")
                                pInstance.Clear_Allw_Rec(txtTargetBonusCode.Text, dtEmployee.Rows[x]);

                            if (txtExtraBonusCode.Text.Trim() != "")
                                pInstance.Clear_Allw_Rec(txtExtraBonusCode.Text, dtEmployee.Rows[x]);

                        }

                        if (!p_Adapter.UpdateIsProcess(dtEmployee.Rows[x]["EMP_NO"].ToString().Trim(), "0", false))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, p_Adapter.ErrMsg, false, null);
                            return;
                        }

                        e.UpdateProgress(iPercent, "Clear @" + (x + 1).ToString() + " : Employee Code[" + sEmp_Code + "] - Cleared.");
                        sbErrFound.Append((x + 1).ToString() + " : Employee Code[" + sEmp_Code + "] - Cleared.\r\n");
                    }


                    p_Adapter.CloseDB();

                }

                else if (ddlPayCycle.SelectedItem != null && ddlPayCycle.SelectedItem.Text.ToUpper().Trim() == "SPECIAL CYCLE")
                {
                    e.UpdateProgress(0, "...Clear Special....");

                    // Special-cycle clears follow the bonus-period steps, one transaction per
                    // employee, with cycle S.
                    CYCLE = "S";

                    DataTable dtEmp_Code;

                    dtEmp_Code = p_Adapter.GetAllEmployee(sEmp_No, DbConn);

                    if (dtEmp_Code != null && dtEmp_Code.Rows.Count > 0)
                    {
                        for (int x = 0; x < dtEmp_Code.Rows.Count; x++)
                        {
                            iPercent = Convert.ToInt32((x + 1) * pbProcessClear.Maximum / dtEmp_Code.Rows.Count);

                            string sEmpFilter = " AND EMPLOYEE.EMP_NO IN ('" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim().Replace("'", "''") + "')";
                            try
                            {
                                p_Adapter.OpenDB();
                                ((DbConnect)p_Adapter.DB).dbTrans = ((DbConnect)p_Adapter.DB).dbConn.BeginTransaction();

                                if (!p_Adapter.ExecuteClearPeriodCyle(iPeriod, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, sBatchGroup, sEmpFilter, ((DbConnect)p_Adapter.DB).dbTrans))
                                    throw new Exception(((DbConnect)p_Adapter.DB).ErrMsg);

                                ((DbConnect)p_Adapter.DB).dbTrans.Commit();
                            }
                            catch
                            {
                                ((DbConnect)p_Adapter.DB).dbTrans.Rollback();
                                e.UpdateProgress(iPercent, "Clear @" + (x + 1).ToString() + " : Employee Code[" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim() + "] - Clear failed.");
                                sbErrFound.Append((x + 1).ToString() + " : Employee Code[" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim() + "] - Clear failed.\r\n");
                                continue;
                            }


                            if (!p_Adapter.UpdateIsProcess(dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim(), "0", false))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, p_Adapter.ErrMsg, false, null);
                                return;
                            }


                            e.UpdateProgress(iPercent, "Clear @" + (x + 1).ToString() + " : Employee Code[" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim() + "] - Cleared.");
                            sbErrFound.Append((x + 1).ToString() + " : Employee Code[" + dtEmp_Code.Rows[x]["EMP_NO"].ToString().Trim() + "] - Cleared.\r\n");



                        }
                    }


                    p_Adapter.CloseDB();
                }

                #region "Audit"

                // The audit row uses the engine's connection and transaction. Its OP_DESC follows
                // the final CYCLE: M and E get their own text, and every other cycle gets the
                // generic bonus-run text.
                PayrollCore.DataAccess._AUDIT p_Audit = new PayrollCore.DataAccess._AUDIT(pInstance.CONNECTIONS, pInstance.TRANSACTIONS);
                p_Audit.AddNew();
                p_Audit.TABLENAME = "P_HTRX";
                p_Audit.FIELDNAME = "CLEAR BONUS RUN";
                p_Audit.OLD_VALUE = p_Audit.OLD_VALUE;
                p_Audit.NEW_VALUE = p_Audit.NEW_VALUE;
                p_Audit.USERID = sUserID;
                p_Audit.TRANSTAMP = System.DateTime.Now;
                // The audited employee number is the logged-in user's own, taken from the session
                // token.
                p_Audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;

                p_Audit.OP = "PROCESS";

                if (CYCLE.Trim() == "M")
                    p_Audit.OP_DESC = "CLEAR MID MONTH";
                else if (CYCLE.Trim() == "E")
                    p_Audit.OP_DESC = "CLEAR END MONTH";
                else
                    p_Audit.OP_DESC = "CLEAR BONUS RUN";

                p_Audit.OTHER_DESC = "CLEAR BONUS RUN";

                p_Audit.PERIOD = iPeriod;
                p_Audit.CYCLE = CYCLE;
                p_Audit.Save();

                p_Audit = null;

                #endregion

                // The summary header notes locked employees when any were skipped, followed by the
                // per-employee lines.
                if (lockCompany)
                    TranStr = TranStr + "Clear successful.But some of Company(s)/Employee(s) is locked.\r\n================================================\r\n" + sbErrFound.ToString();
                else
                    TranStr = TranStr + "Clear successful.\r\n=======================\r\n" + sbErrFound.ToString();

                // Stored under the same key ExecuteEngine uses, so btnLoadAfterProcessed_Click
                // shows it in the popup.
                Session["processing_discount_emp"] = TranStr + "\r\n---Clear End---";
                TranStr = string.Empty;
            }
            catch (Exception ex)
            {
                // Errors are only prompted. The cleanup after the catch still closes the adapter,
                // the engine connection and the page connection.
                string message = ex.Message.ToString();

                MsgBox.ErrPrompt(Page, message);
            }

            p_Adapter.CloseDB();

            pInstance.CONNECTIONS.Close();

            pInstance = null;
            p_Adapter = null;

            CloseDB();



        }

        #endregion ProgressBar

    }
}
