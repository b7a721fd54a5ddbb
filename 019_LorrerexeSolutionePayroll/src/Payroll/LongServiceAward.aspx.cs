/*
 * Keeps a table of long-service award rules (length of service, factor, fixed amount) and runs a
 * payroll pass that pays each employee the award matching their service length. Page_Load binds
 * the rules grid and the period and cycle dropdowns; the add, select, save, cancel and delete
 * handlers edit one rule at a time, with hfID telling insert from update. When the progress bar
 * fires its task, ProcessServiceAward reads the grid's rules and writes one table-reference row
 * per qualifying employee. ExecuteEngine then checks employees, runs PAYROLL_MAIN for each one and
 * builds the report dataset. Results reach btnLoadAfterProcessed and the report popup through
 * Session keys.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Lib;
using CrystalDecisions.Web;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using System.Diagnostics;
using System.Text;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.Payroll;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class LongServiceAward : EPayrollBasePage
    {
        /// <summary>
        /// Login period string; its first four characters are read as the year and characters five
        /// and six as the month.
        /// </summary>
        String PERIOD;
        /// <summary>
        /// Starts as the login cycle, then is overwritten on every request with the cycle
        /// dropdown's value.
        /// </summary>
        String CYCLE;
        /// <summary>
        /// Collects each employee's engine status during ExecuteEngine; a new page instance is
        /// built per request, so it starts empty for each run.
        /// </summary>
        StringBuilder sb = new StringBuilder();
        protected void Page_Load(object sender, EventArgs e)
        {

            PERIOD = LoginSession.Period;
            CYCLE = LoginSession.Cycle;



            // An empty query code means no employee filter is in force, so the label shows ALL.
            if (EPayrollSession.QueryCode == string.Empty)
                lblQuerySelection.Text = "ALL";
            else
                lblQuerySelection.Text = EPayrollSession.QueryCode;

            txtAllowanceCode.Attributes.Add("readonly", "readonly");
            // The CPF checkbox only applies to Singapore, so it is hidden and unchecked for other
            // countries so that it cannot pass a stale true to ExecuteEngine.
            if (EPayrollSession.Country != "SINGAPORE")
            {
                chkTransferCPFMax.Visible = false;
                chkTransferCPFMax.Checked = false;
            }

            // First-load setup only; on postback the dropdowns and grid keep their view state.
            if (!IsPostBack)
            {
                BindData();
                ShowHide();

                Library lib = new Library();

                // The period list covers the login year, taken from the first four characters of
                // PERIOD.
                ddlPeriod1.DataSource = lib.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
                ddlPeriod1.DataBind();

                if (ddlPeriod1.Items != null && ddlPeriod1.Items.Count > 0)
                {
                    for (int i = 0; i < ddlPeriod1.Items.Count; i++)
                    {
                        // Preselects the login period; if nothing matches, the dropdown keeps its
                        // default first item.
                        if (ddlPeriod1.Items[i].Text.Trim() == PERIOD.Trim())
                        {
                            ddlPeriod1.SelectedIndex = i;
                            break;
                        }
                    }
                }


                // Fixed list of cycle codes; the login cycle is preselected below in the same way
                // as the period.
                List<string> lstcyc = new List<string>();
                lstcyc.Add("E");
                lstcyc.Add("S");
                lstcyc.Add("M");
                lstcyc.Add("B");
                lstcyc.Add("1");
                lstcyc.Add("2");
                lstcyc.Add("3");
                lstcyc.Add("4");
                lstcyc.Add("5");

                ddlCycle.DataSource = lstcyc;
                ddlCycle.DataBind();


                if (ddlCycle.Items != null && ddlCycle.Items.Count > 0)
                {
                    for (int i = 0; i < ddlCycle.Items.Count; i++)
                    {
                        if (ddlCycle.Items[i].Text.Trim() == CYCLE.Trim())
                        {
                            ddlCycle.SelectedIndex = i;
                            break;
                        }
                    }
                }

                // Drops report data and parameters left over from an earlier visit, so the report
                // popup cannot show an old run.
                Session["LsaReportDataSet"] = null;
                Session["spReportDataSet"] = null;
                Session["spReportObjParam"] = null;

                // The page opens in list mode, with the entry panel hidden and its buttons
                // disabled until Add New or a row select.
                pnlEntry.Visible = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;

                pnlEntry.Visible = false;

            }

            // Runs after binding, so every handler in this request sees the cycle chosen in the
            // dropdown, not the login cycle.
            CYCLE = ddlCycle.SelectedValue;
            JqueryConfirmDialog(85);

            pbProcessStatus.Maximum = 100;

            if (EPayrollSession.Country.Trim().ToUpper() != "SINGAPORE")
            {
                chkTransferCPFMax.Visible = false;
                chkTransferCPFMax.Checked = false;
            }





        }

        /// <summary>
        /// Toggles between the entry panel and the grid; the two are never visible together.
        /// </summary>
        private void ShowHide(bool b)
        {
            pnlEntry.Visible = b;
            pnlGrid.Visible = !b;
        }

        /// <summary>
        /// Reloads all award rules into the grid. A failed read shows the adapter error and binds
        /// the empty table, so the grid clears rather than keeping old rows.
        /// </summary>
        private void BindData()
        {
            PayrollRunAdapter adapter = new PayrollRunAdapter();
            adapter.OpenDB();

            DataTable dt = new DataTable();
            if (!adapter.GetLongServiceAward(ref dt))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, adapter.ErrMsg);
            }
            gvLongServiceAward.DataSource = dt;
            gvLongServiceAward.DataBind();
            // With no rules, Save and Cancel stay off; with rules, Add New is turned on.
            if (dt == null || dt.Rows.Count == 0)
            {
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
            }
            else
                btnAddNew.Enabled = true;

        }

        /// <summary>
        /// Builds the empty report schema; ExecuteEngine fills it from the adapter and then fills
        /// in name, hire date and service year from the ProcessServiceAward table.
        /// </summary>
        public DataTable LongServiceAwardReport()
        {
            DataTable dt = new DataTable("ServiceAward");
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("EMP_NAME", typeof(string));
            dt.Columns.Add("HIRED_DATE", typeof(DateTime));
            dt.Columns.Add("SERVICEYEAR", typeof(int));
            dt.Columns.Add("AMOUNT", typeof(decimal));

            return dt;
        }

        /// <summary>
        /// Saves the entry panel as a rule. All three inputs must be non-blank and must parse as
        /// decimals, because Convert.ToDecimal throws on other text.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (txtFactor.Text.Trim() == string.Empty || txtFixAmount.Text.Trim() == string.Empty || txtLengthOfSerice.Text.Trim() == string.Empty)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "All Input must have value.");
                return;
            }

            PayrollRunAdapter adapter = new PayrollRunAdapter();
            adapter.OpenDB();

            // An empty hfID means Add New was used, so a new rule is inserted; otherwise the row
            // chosen in imgSelect_Click is updated by its ID.
            if (hfID.Value == string.Empty)
            {
                if (!adapter.InsertLongServiceAward(Convert.ToDecimal(txtLengthOfSerice.Text),
                    Convert.ToDecimal(txtFactor.Text),
                    Convert.ToDecimal(txtFixAmount.Text)))
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, adapter.ErrMsg);
                else
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);
                // Sets the selection to the row count from before the rebind below.
                gvLongServiceAward.SelectedIndex = gvLongServiceAward.Rows.Count;
            }
            else
            {

                if (!adapter.UpdateLongServiceAward(Convert.ToInt32(hfID.Value),
                    Convert.ToDecimal(txtLengthOfSerice.Text),
                    Convert.ToDecimal(txtFactor.Text),
                    Convert.ToDecimal(txtFixAmount.Text)))
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, adapter.ErrMsg);
                else
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);
            }
            // Rebinds after both insert and update so the grid shows what is now stored.
            BindData();
        }

        /// <summary>
        /// Switches to add mode. Clearing hfID makes the next save an insert, and Add New is turned
        /// off until Save or Cancel.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            hfID.Value = string.Empty;
            pnlEntry.Visible = true;
            gvLongServiceAward.SelectedIndex = -1;
            btnSave.Enabled = true;
            btnCancel.Enabled = true;
            btnAddNew.Enabled = false;

            txtFactor.Text = "";
            txtFixAmount.Text = "";
            txtLengthOfSerice.Text = "";


        }

        /// <summary>
        /// Loads one grid row into the entry panel. The sender's NamingContainer is the
        /// GridViewRow, whose index gives both the data key ID and the row's text boxes.
        /// </summary>
        protected void imgSelect_Click(object sender, EventArgs e)
        {
            pnlEntry.Visible = true;
            Button btnSelect = sender as Button;
            GridViewRow dr = (GridViewRow)btnSelect.NamingContainer;

            Object id = gvLongServiceAward.DataKeys[dr.RowIndex].Values["ID"];

            string length = ((TextBox)gvLongServiceAward.Rows[dr.RowIndex].FindControl("txtLengthOfService")).Text;
            string factor = ((TextBox)gvLongServiceAward.Rows[dr.RowIndex].FindControl("txtFactor")).Text;
            string fixamt = ((TextBox)gvLongServiceAward.Rows[dr.RowIndex].FindControl("txtFixedAmount")).Text;

            txtLengthOfSerice.Text = length;
            txtFactor.Text = factor;
            txtFixAmount.Text = fixamt;

            // Keeping the ID in hfID makes btnSave_Click update this rule instead of inserting a
            // new one.
            hfID.Value = id.ToString();
            gvLongServiceAward.SelectedIndex = dr.RowIndex;
            btnSave.Enabled = true;
            btnCancel.Enabled = true;
            btnAddNew.Enabled = false;
        }

        /// <summary>
        /// Returns to list mode with no selection. Clearing hfID means a later save can't update
        /// the rule that was last selected.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            txtLengthOfSerice.Text = string.Empty;
            txtFactor.Text = string.Empty;
            txtFixAmount.Text = string.Empty;
            hfID.Value = string.Empty;
            txtAllowanceCode.Text = string.Empty;

            gvLongServiceAward.SelectedIndex = -1;
            pnlEntry.Visible = false;
            btnCancel.Enabled = false;
            btnSave.Enabled = false;
            btnAddNew.Enabled = true;
        }


        /// <summary>
        /// Progress bar task: first stages the award rows, then runs the payroll engine, which
        /// reads the staged rows and uses the returned table for the report.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            DataTable dt = ProcessServiceAward();
            ExecuteEngine(e, dt);

        }

        /// <summary>
        /// Works out each employee's service years, finds the matching rule in the grid, and writes
        /// one table-reference row per employee who has a nonzero award. Returns the employee table
        /// with SERVICEYEAR filled in for those employees, or null after showing the adapter error.
        /// </summary>
        private DataTable ProcessServiceAward()
        {
            DataTable dt = new DataTable();
            // Employee filter built from the login period, the session's extra query and the
            // user's query; ExecuteEngine uses the same filter for its employee list.
            string queryall = GetAllQueryActiveAndThisYearResigned(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

            PayrollRunAdapter adapter = new PayrollRunAdapter();
            adapter.OpenDB();

            // Removes the earlier Service Award rows first, so a rerun replaces the staged awards
            // instead of adding to them.
            if (!adapter.DeleteTableRefByDocName("Service Award"))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, adapter.ErrMsg);
                return null;
            }


            if (!adapter.GetAllEmployee(queryall, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, adapter.ErrMsg);
                return null;
            }

            // Added here so that ExecuteEngine can copy each employee's service year into the
            // report.
            dt.Columns.Add("SERVICEYEAR", typeof(int));

            foreach (DataRow row in dt.Rows)
            {
                decimal serviceyear = 0;
                // The radio buttons choose which hire date counts; if neither is checked,
                // serviceyear stays 0.
                if (rdoByHiredDate.Checked)
                    serviceyear = this.GetServiceYear(Convert.ToDateTime(row["HIRED_DATE"]));
                if (rdoOriginalHiredDate.Checked)
                    serviceyear = this.GetServiceYear(Convert.ToDateTime(row["ORI_HIRED_DATE"]));

                double frequency = 0;
                double value = 0;
                // Every grid row is checked and later matches overwrite earlier ones, so the last
                // row with an equal length wins.
                for (int i = 0; i < gvLongServiceAward.Rows.Count; i++)
                {
                    string length = ((TextBox)gvLongServiceAward.Rows[i].FindControl("txtLengthOfService")).Text;
                    string factor = ((TextBox)gvLongServiceAward.Rows[i].FindControl("txtFactor")).Text;
                    string fixamt = ((TextBox)gvLongServiceAward.Rows[i].FindControl("txtFixedAmount")).Text;

                    // Exact decimal comparison. GetServiceYear returns values like 10.08 or 9.92,
                    // so only a whole year result can match a whole length such as 10.
                    if (serviceyear == Convert.ToDecimal(length))
                    {
                        if (rdoFactor.Checked)
                            frequency = Convert.ToDouble(factor);
                        else
                            value = Convert.ToDouble(fixamt);
                    }
                }

                // No matching rule, or a rule with a zero factor or zero amount, leaves the
                // employee without a staged row and without SERVICEYEAR.
                if (frequency == 0 && value == 0)
                    continue;

                row["SERVICEYEAR"] = serviceyear;

                // Staged allowance row for P_HTRX under the allowance code and the chosen period
                // and cycle. Frequency and ValueEE start at zero, and only the one for the chosen
                // mode is set below.
                TableRef bo = new TableRef();
                bo.Frequency = 0;
                bo.ValueEE = 0;
                bo.Field = txtAllowanceCode.Text.Trim();
                bo.Period.Value = ddlPeriod1.SelectedValue;
                bo.Cycle = ddlCycle.SelectedValue;
                bo.TableName = "P_HTRX";
                bo.Rate = 0;
                bo.CurrCode = "SGD";
                bo.TempType = "ALLOWANCE";
                bo.DocName = "Service Award";
                bo.UserID = EPayrollSession.sUserId;
                bo.Employee.No = row["EMP_NO"].ToString().Trim();

                // Factor mode stores the rule's factor as frequency with rate type FR; amount mode
                // stores the fixed amount as ValueEE with rate type AT.
                if (rdoFactor.Checked)
                {
                    bo.Frequency = frequency;
                    bo.RateType = "FR";
                }
                else
                {
                    bo.ValueEE = value;
                    bo.RateType = "AT";
                }

                adapter.InsertTableRefFromLongServiceAward(bo);
            }

            adapter.CloseDB();
            return dt;
        }

        /// <summary>
        /// Counts whole months from the hire month to the login year and month, adds one, and
        /// divides by 12, rounded to two places. A hire day after the 15th counts from the next
        /// month. In every case the result is (months between + 1) / 12.
        /// </summary>
        private decimal GetServiceYear(DateTime date)
        {
            DateTime hiredate;

            if (date.Day > 15)
                hiredate = date.AddMonths(1);
            else
                hiredate = date;

            int hireYear = hiredate.Year;
            int hireMonth = hiredate.Month;
            // Year and month folded into one month count, e.g. year 2010 month 4 gives 24124.
            int firstNumber = (hireYear * 12) + hireMonth;

            int currYear = Convert.ToInt32(LoginSession.Year);
            int currMonth = Convert.ToInt32(LoginSession.Month);
            int secondNumber = (currYear * 12) + currMonth;

            // Integer division happens before the cast. With a month difference of 119, year is 9
            // and the remainder is 11; after the +1 below, month is 12 and the result is 10.
            decimal year = (decimal)((secondNumber - firstNumber) / 12);
            decimal month = (decimal)(secondNumber - firstNumber) % 12;
            month += 1;

            if (month == 12)
                year = year + 1;
            else
            {
                // With a difference of 120, year is 10 and month is 1, so the result is round(121
                // / 12, 2) = 10.08.
                year = Math.Round((year * 12 + month) / 12, 2);
            }

            return year;
        }

        /// <summary>
        /// The process button needs both a period and a cycle. The CPF checkbox can be used only
        /// for cycles other than E and M, and is unchecked when locked.
        /// </summary>
        protected void ddlCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowHide();
            if (ddlPeriod1.SelectedValue != string.Empty &&
                ddlCycle.SelectedValue != string.Empty)
                btnProcess.Disabled = false;
            else
                btnProcess.Disabled = true;

            if (chkTransferCPFMax != null)
            {
                if (ddlCycle.SelectedValue != "E" && ddlCycle.SelectedValue != "M")
                    chkTransferCPFMax.Enabled = true;
                else
                {
                    chkTransferCPFMax.Enabled = false;
                    chkTransferCPFMax.Checked = false;
                }
            }
        }

        /// <summary>
        /// The contribute label and dropdown are shown only for cycles B and S.
        /// </summary>
        private void ShowHide()
        {
            string val = ddlCycle.SelectedValue;
            if (val == "B" || val == "S")
            {
                lblContribute.Visible = true;
                ddlContribute.Visible = true;
            }
            else
            {
                lblContribute.Visible = false;
                ddlContribute.Visible = false;

            }
        }

        /// <summary>
        /// Checks the staged table references, runs PAYROLL_MAIN for each employee in the filter
        /// with progress updates, writes an audit row, clears the staged rows, and stores the
        /// report dataset and status counts in Session. If the checks find invalid or already
        /// terminated employees, the engine is not run and the status keys are reset to zero.
        /// </summary>
        protected void ExecuteEngine(EO.Web.ProgressTaskEventArgs e, DataTable dtService)
        {
            PayrollRunAdapter adapter = new PayrollRunAdapter();
            Library lib = new Library();


            int staff = 0;
            int processed = 0;
            int messages = 0;
            int year = 0;
            int month = 0;
            bool cpfMax = chkTransferCPFMax.Checked;

            adapter = adapter == null ? new PayrollRunAdapter() : adapter;
            adapter.OpenDB();

            // The latest PROCESS message log ID for this period and cycle is kept in Session for
            // later pages.
            messages = adapter.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDTRX"] = messages;

            DataRow datarow;
            DataTable dtEmpStat = new DataTable();

            // Used only if it has rows; its row count is added to the progress denominator.
            DataTable RECONCILE_EMP = Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0 ? (DataTable)Session["RECONCILE_EMP"] : null;
            dtEmpStat.Columns.Add("EMP_NO", Type.GetType("System.String"));
            dtEmpStat.Columns.Add("FIELD", Type.GetType("System.String"));
            dtEmpStat.Columns.Add("STATUS", Type.GetType("System.String"));
            dtEmpStat.Columns.Add("MESSAGE", Type.GetType("System.String"));
            DataTable dtStatus = new DataTable();
            dtStatus.Columns.Add("STATUS", Type.GetType("System.String"));

            // Unparseable periods fall back to fixed values so that the parse cannot throw.
            try { year = Convert.ToInt32(PERIOD.Substring(0, 4)); }
            catch { year = 1950; }

            try { month = Convert.ToInt32(PERIOD.Substring(4, 2)); }
            catch { month = 1; }

            try
            {
                int errors = 0;
                _TABLE_REF _track = new _TABLE_REF(adapter.DB.CONNECTIONS, adapter.DB.TRANSACTIONS);

                // Removes earlier LSAWARD messages for this period and cycle before the checks
                // below log new ones.
                adapter.DeleteMessageLog(PERIOD, CYCLE, "LSAWARD", "TABLE_REF");
                // Staged rows whose employee number does not exist are each logged, and their
                // count goes into errors, which blocks the engine run.
                if (_track.LoadNonExistentEmployees())
                {

                    DataTable dt = _track.GetDataSet.Tables[0];
                    errors = dt.Rows.Count;
                    MESSAGELOG _log = new MESSAGELOG(adapter.DB.CONNECTIONS, adapter.DB.TRANSACTIONS);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        _track.EMP_NO = dt.Rows[i]["EMP_NO"]
                          .ToString().Trim();
                        _log.LogThis("INVALID EMP_NO: " +
                          (!string.IsNullOrEmpty(_track.EMP_NO)
                          ? _track.EMP_NO.Trim() : "") +
                          " IN TABLE REFERENCE!", 0, "LongServiceAward.ASPX", PERIOD, CYCLE, "TABLE_REF", "LSA");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }
                if (_track != null && _track.RowCount > 0) _track.ClearDataSet();
                string xPeriod = PERIOD;
                // The stop-pay date is the first day of the period's month; a period shorter than
                // six characters gets a fixed early fallback date.
                DateTime xStopPayDate = string.IsNullOrEmpty(xPeriod) || xPeriod.Length < 6 ? Convert.ToDateTime("01/01/1900") : lib.ResetDateTime(xPeriod.Substring(4, 2), "01", xPeriod.Substring(0, 4));
                // Staged employees who are no longer active as of that date are logged the same
                // way, and this check overwrites errors with its own count.
                if (_track.LoadNonActiveEmployees(xStopPayDate, ""))
                {
                    DataTable dt = _track.GetDataSet.Tables[0];
                    errors = dt.Rows.Count;
                    MESSAGELOG _log = new MESSAGELOG(adapter.DB.CONNECTIONS, adapter.DB.TRANSACTIONS);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        _track.EMP_NO = dt.Rows[i]["EMP_NO"].ToString().Trim();
                        _log.LogThis("EMP_NO: " +
                          (!string.IsNullOrEmpty(_track.EMP_NO)
                          ? _track.EMP_NO.Trim() : "") +
                          " ALREADY TERMINATED!", 0, "LongServiceAward.ASPX", PERIOD, CYCLE, "TABLE_REF", "LSA");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }
                _track = null;

                string sDBName = string.Empty;
                string sService = string.Empty;
                string sDBUser = string.Empty;
                string sDBPass = string.Empty;

                // Each connection setting comes from the session's DbToken when it has one, and
                // otherwise from the matching appSettings key.
                if (HttpContext.Current.Session["DbToken"] != null &&
                   ((DbToken)HttpContext.Current.Session["DbToken"]).Database != null)
                {
                    sDBName = ((DbToken)HttpContext.Current.Session["DbToken"]).Database.Trim();
                }
                else
                    sDBName = ConfigurationManager.AppSettings["SqlDatabase"].ToString();

                if (HttpContext.Current.Session["DbToken"] != null &&
                    ((DbToken)HttpContext.Current.Session["DbToken"]).User != null)
                {
                    sDBUser = ((DbToken)HttpContext.Current.Session["DbToken"]).User.Trim();
                }
                else
                    sDBUser = ConfigurationManager.AppSettings["SqlUser"].ToString();

                if (HttpContext.Current.Session["DbToken"] != null &&
                   ((DbToken)HttpContext.Current.Session["DbToken"]).Id != null)
                {
                    sDBPass = ((DbToken)HttpContext.Current.Session["DbToken"]).Id.Trim();
                }
                else
                    sDBPass = ConfigurationManager.AppSettings["SqlPassword"].ToString();

                if (HttpContext.Current.Session["DbToken"] != null &&
                    ((DbToken)HttpContext.Current.Session["DbToken"]).Database != null)
                {
                    sService = ((DbToken)HttpContext.Current.Session["DbToken"]).Server.Trim();
                }
                else
                    sService = ConfigurationManager.AppSettings["SqlServer"].ToString();

                //get employees' list
                DataTable dt2 = new DataTable();
                _TABLE_REF tableref = new _TABLE_REF(adapter.DB.CONNECTIONS, adapter.DB.TRANSACTIONS);
                // Employees to process come from the staged table references, filtered by the same
                // query as ProcessServiceAward.
                if (tableref.LoadAllByEmployees(GetAllQueryActiveAndThisYearResigned(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery())))
                {
                    dt2 = tableref.GetDataSet.Tables[0];
                }
                if (dt2 != null && dt2.Rows.Count >= 0 && pbProcessStatus.Visible)
                {
                    pbProcessStatus.Maximum = dt2.Rows.Count; // for progress bar;
                }
                tableref = null;



                // The engine runs only when neither check above set a nonzero error count.
                if (errors == 0)
                {
                    // Engine for this period and cycle in LSA mode. Basic pay is reloaded, and
                    // this is neither a recalculation nor a trial run; the CPF flag comes from the
                    // checkbox.
                    PAYROLL_MAIN main = new PAYROLL_MAIN(PERIOD, CYCLE, sDBName, sDBUser, sDBPass, sService);
                    main.CPF_20_PERCENT = cpfMax;
                    main.CTYPE = "LSA";
                    main.RELOADBASIC = true;
                    main.RECALC = false;
                    main.TRIAL_RUN = false;
                    main.BATCH_GROUP = ddlBatchGroup.SelectedValue;
                    main.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    main.ISENCRYPT = EPayrollSession.IsEncrypt;



                    // A missing or empty country on the session token defaults to SINGAPORE.
                    if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                        main.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                    else
                        main.COUNTRY = "SINGAPORE";
                    int i = 1;
                    // Progress denominator. With 50 employees and 10 reconcile rows it is 60, so
                    // employee 30 reports 30 * 100 / 60 = 50.
                    int maxByEmployee = dt2.Rows.Count;
                    if (RECONCILE_EMP != null && RECONCILE_EMP.Rows.Count > 0)
                        maxByEmployee += RECONCILE_EMP.Rows.Count;
                    pbProcessStatus.Maximum = 100;

                    main.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

                    i = 1;
                    for (; i <= dt2.Rows.Count; i++)
                    {
                        main.RELOADBASIC = true;
                        int progress = Convert.ToInt32(i * pbProcessStatus.Maximum / maxByEmployee);
                        // When an employee's transfer fails, the period and cycle are cleared for
                        // the whole filter on the engine's own connection and transaction, and
                        // that transaction is committed.
                        if (!main.TransferStart(ref processed, ref staff, dt2.Rows[i - 1]["EMP_NO"].ToString()))
                        {
                            if (adapter == null)
                                adapter = new PayrollRunAdapter();
                            adapter.DB.dbConn = main.CONNECTIONS;
                            adapter.DB.dbTrans = main.TRANSACTIONS;
                            adapter.ExecuteClearPeriodCyle(PERIOD, CYCLE,
                                ((EPayrollToken)Session["EPayrollToken"]).Country,
                                ddlBatchGroup.SelectedValue,
                                GetAllQueryActiveAndThisYearResigned(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()),
                                adapter.DB.dbTrans);
                            adapter.DB.dbTrans.Commit();
                        }

                        // Each employee's status row is kept for the EMPSTATS session key and also
                        // appended to the status text.
                        datarow = dtStatus.NewRow();
                        datarow["STATUS"] = main.sEmpStatus;
                        dtStatus.Rows.Add(datarow);

                        e.UpdateProgress(progress, "Processing @" + i.ToString() + " : " + main.sEmpStatus);
                        sb.Append(main.sEmpStatus + "\r\n\r\n");
                    }

                    // Stored before the summary header is inserted below, so the text later shown
                    // in txtStatus has no header.
                    Session["procesingEmp"] = sb.ToString();

                    e.UpdateProgress(100, "Total Processed [" + dt2.Rows.Count.ToString() + "] employee(s) successful!");

                    sb.Insert(0, "Total Employee(s) [" + dt2.Rows.Count.ToString() + "]\r\n"
                               + "Total Processed [" + main.ProcessedEmployees.ToString()
                               + "] employee(s) successful!\r\n-----------------------------------------------\r\n");

                    // Status counts for later pages; PROCESSED is set true even when some
                    // employees were not processed.
                    HttpContext.Current.Session["EMPSTATS"] = dtStatus;
                    HttpContext.Current.Session["EMPSTATSCOUNT"] = main.ProcessedEmployees;
                    HttpContext.Current.Session["INOTPROCESSED"] = main.INOTPROCESSED;
                    HttpContext.Current.Session["IPROCESSCOUNT"] = processed;
                    HttpContext.Current.Session["PROCESSED"] = true;

                    // The engine may leave its connection closed, so it is reopened before the
                    // audit row and the later adapter calls.
                    if (main.CONNECTIONS.State != ConnectionState.Open)
                        main.CONNECTIONS.Open();

                    /* Audit Trail for process*/
                    _AUDIT _3 = new _AUDIT(main.CONNECTIONS, main.TRANSACTIONS);
                    _3.AddNew();
                    _3.TABLENAME = "P_HTRX";
                    _3.FIELDNAME = "Process Long Sercie Award Run (" + CYCLE + ")";
                    _3.OLD_VALUE = " ";
                    _3.NEW_VALUE = EPayrollSession.XQuery != string.Empty ? "XQUERY" : "";
                    _3.USERID = EPayrollSession.sUserId;
                    _3.TRANSTAMP = DateTime.Now;
                    _3.EMP_NO = EPayrollSession.Empno;
                    _3.OP = "PROCESS";
                    _3.OP_DESC = "Process Long Sercie Award Run";
                    _3.OTHER_DESC = "Process Long Sercie Award Run";
                    _3.PERIOD = PERIOD;
                    _3.CYCLE = CYCLE;
                    _3.Save();
                    _3 = null;


                    /* end */
                    if (main.CONNECTIONS.State != ConnectionState.Open)
                        main.CONNECTIONS.Open();

                    // PROCESSED was set true just above, so the staged table references are always
                    // cleared here. A failure is logged to the message log and does not stop the
                    // run.
                    if ((bool)Session["PROCESSED"])
                    {
                        try
                        {
                            _TABLE_REF _o = new _TABLE_REF(main.CONNECTIONS, main.TRANSACTIONS);
                            _o.DeleteAll();
                        }
                        catch (Exception ex)
                        {
                            MESSAGELOG _log = new MESSAGELOG(main.CONNECTIONS, main.TRANSACTIONS);
                            _log.LogThis(ex.Message, 0, "LongServiceAward.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                        }
                    }


                    // The adapter is pointed at the engine's connection and transaction so that
                    // its message log query sees what the engine wrote.
                    adapter = adapter == null ? new PayrollRunAdapter() : adapter;
                    if (main.CONNECTIONS.State != ConnectionState.Open)
                        main.CONNECTIONS.Open();
                    adapter.DB.dbConn = main.CONNECTIONS;
                    adapter.DB.dbTrans = main.TRANSACTIONS;

                    // ERRORMSG becomes "1" when any PROCESS bank-check message was logged for this
                    // run, and is cleared otherwise.
                    Session["ERRORMSG"] = adapter.GetMessageLogBankCheck(PERIOD,
                                                                         CYCLE,
                                                                         "PROCESS",
                                                                         "LongServiceAward.ASPX") > 0 ? "1" : null;




                    #region Create Report Dataset
                    DataTable dtReport = this.LongServiceAwardReport();

                    // Report rows for the processed employees under the chosen period, cycle and
                    // allowance code; a failure shows the error and continues with whatever rows
                    // were filled.
                    if (!adapter.GetLongServiceAwardReportData(dt2, ref dtReport, ddlPeriod1.SelectedValue, ddlCycle.SelectedValue, txtAllowanceCode.Text.Trim()))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, adapter.ErrMsg);
                    }

                    foreach (DataRow row in dtReport.Rows)
                    {
                        // Looks up the employee in the ProcessServiceAward table. Doubling single
                        // quotes keeps the filter expression valid for employee numbers that
                        // contain an apostrophe.
                        DataRow[] rows = dtService.Select("EMP_NO='" + row["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");

                        row["EMP_NAME"] = rows[0]["EMP_NAME"].ToString().Trim();
                        // The report shows the same hire date that was used to work out service
                        // years.
                        row["HIRED_DATE"] = rdoByHiredDate.Checked ? rows[0]["HIRED_DATE"] : rows[0]["ORI_HIRED_DATE"];
                        row["SERVICEYEAR"] = rows[0]["SERVICEYEAR"];
                    }
                    dtReport.AcceptChanges();

                    DataSet dsReport = new DataSet();
                    dsReport.Tables.Add(dtReport);
                    // Read back as the report data after the popup opens; Page_Load clears it on a
                    // fresh visit.
                    Session["LsaReportDataSet"] = dsReport;



                    #endregion

                    main.CONNECTIONS.Close();

                    main = null;
                }
                else
                {
                    // The validation checks found errors, so the status keys are reset to empty
                    // counts while PROCESSED is still set, and the results show nothing processed.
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
                // Any failure is passed to the progress bar caller, and the adapter close below is
                // skipped.
                throw ex;
            }
            adapter.CloseDB();
            adapter = null;
        }

        /// <summary>
        /// Moves the status text from the run into txtStatus, then clears the session key so that a
        /// second click shows no stale text. It then opens the report popup.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            #region Show Data & Settings

            if (Session["procesingEmp"] != null)
            {
                txtStatus.Text = Session["procesingEmp"].ToString();
            }

            Session["procesingEmp"] = null;

            #endregion  

            ShowDialogPopup(this.Page, "../ReportFlex/GeneralFlexcelReport.aspx?", false);
        }

        /// <summary>
        /// Deletes the rule whose ID is held in hfID and rebinds the grid; with no row selected it
        /// does nothing.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string id = hfID.Value;

            if (id.ToString() != string.Empty)
            {
                PayrollRunAdapter adapter = new PayrollRunAdapter();
                adapter.OpenDB();
                if (!adapter.DeleteLongServiceAward(Convert.ToInt32(id)))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, adapter.ErrMsg);
                }
                BindData();

            }




        }
    }
}
