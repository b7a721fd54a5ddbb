/*
 * Lets a user queue a payroll processing request for the logged-in period and cycle and then watch
 * its progress. On first load, Page_Load fills the batch-group list and restores the user's last
 * saved request through GetPayrollServiceParameterByUserIDPeriodCycle. It also checks whether the
 * period is locked, then closes the adapter and sets it to null. btnRequestStart_Click joins the
 * session query text, a company filter, the batch query and a current-year payment filter into one
 * QUERY, and inserts a parameter row flagged as a pending request with progress 0. Timer1_Tick
 * reruns the same read, so the status text and progress bar follow the row as it changes.
 * Page_Load discards RunObj before any postback handler runs, so every handler creates and opens
 * its own adapter.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using System.Threading;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public class Process_Service : EPayrollBasePage
    {
        #region Public Properties

        /// <summary>
        /// Data adapter for payroll-run reads and writes; every user of it calls OpenDB first and
        /// CloseDB afterwards.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter _RunObj;
        public Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter RunObj { get { return _RunObj; } set { _RunObj = value; } }
        Lorrerex.PayrollCore.Lib.Library lib;
        /// <summary>
        /// Holds PERIOD and CYCLE for GetBatchTable; it is rebuilt on every load, and
        /// btnRequestStart_Click uses its own local dictionary instead.
        /// </summary>
        private Dictionary<string, Object> _dic;
        public Dictionary<string, Object> dic { get { return _dic; } set { _dic = value; } }
        /// <summary>
        /// PERIOD, CYCLE and USERID are copied from the login session on every Page_Load, so they
        /// are already set when click and tick handlers run.
        /// </summary>
        private string PERIOD = string.Empty;
        private string CYCLE = string.Empty;
        private string USERID = string.Empty;
        string sSQLFilterPastYear = string.Empty;
        /// <summary>
        /// Taken from the dropdown at the end of Page_Load, so on a postback it holds the batch the
        /// user posted.
        /// </summary>
        private string BATCH_GROUP = string.Empty;
        /// <summary>
        /// XQUERY, UQUERY and BQUERY are the filter fragments joined into the request's QUERY
        /// value.
        /// </summary>
        private string XQUERY = string.Empty;
        private string UQUERY = string.Empty;
        private string BQUERY = string.Empty;

        #endregion

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.Timer Timer1;
        protected System.Web.UI.WebControls.HiddenField hfIsProcess;
        protected System.Web.UI.WebControls.Button btnRequestStart;
        protected EO.Web.ProgressBar pbProcessStatus;
        protected System.Web.UI.WebControls.Label lblEventLog;
        protected System.Web.UI.WebControls.RadioButtonList rblist1;
        protected System.Web.UI.WebControls.Label lblBatchGroup;
        protected System.Web.UI.WebControls.DropDownList ddlBatchGroup;
        protected System.Web.UI.WebControls.Label lblSelectedQuery;
        protected System.Web.UI.WebControls.CheckBox chkSendEmailToUser;
        protected System.Web.UI.WebControls.TextBox txtInterValTime;
        protected System.Web.UI.WebControls.RadioButtonList rblInterval;
        protected System.Web.UI.WebControls.Label lblStart;
        protected System.Web.UI.WebControls.Label lblEnd;
        protected System.Web.UI.WebControls.Label lblProcessTime;
        protected System.Web.UI.HtmlControls.HtmlTableRow trnote;
        protected System.Web.UI.WebControls.Label lbl1;
        protected System.Web.UI.WebControls.Label lbl2;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtPanelRefresh;
        protected System.Web.UI.WebControls.TextBox txtLogMessageBox;

        protected void Page_Load(object sender, EventArgs e)
        {
            RunObj = RunObj == null ? new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter() : RunObj;
            lib = lib = lib == null ? new Lorrerex.PayrollCore.Lib.Library() : lib;
            // Opened here and kept open through every first-load read below, until CloseDB further
            // down.
            RunObj.OpenDB();
            this.CheckForDataChanges = false;

            PERIOD = Lorrerex.WebUtil.LoginSession.Period;
            CYCLE = Lorrerex.WebUtil.LoginSession.Cycle;
            USERID = EPayrollSession.sUserId;
            dic = new Dictionary<string, Object>();
            dic.Add("PERIOD", PERIOD);
            dic.Add("CYCLE", CYCLE);

            if (!Page.IsPostBack)
            {
                DataTable batchDt = new DataTable();

                // A null or empty QueryCode shows as ALL; a code of "q1 " is shown as "QUERY: Q1".
                string selectedQuery = !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).QueryCode) ? ((EPayrollToken)Session["EPayrollToken"]).QueryCode : "ALL";
                lblSelectedQuery.Text = "QUERY: " + selectedQuery.ToUpper().Trim();

                // Fills batchDt by reference, using the PERIOD and CYCLE entries of dic.
                RunObj.GetBatchTable(ref batchDt, dic);
                if (batchDt != null && batchDt.Rows.Count > 0)
                {
                    ddlBatchGroup.DataSource = batchDt;
                    ddlBatchGroup.DataBind();
                    ddlBatchGroup.SelectedIndex = 0;
                }
                else
                {
                    // With no batch rows the list still gets one DEFAULT entry, so BATCH_GROUP
                    // always has a value to send.
                    ddlBatchGroup.Items.Add(new ListItem("DEFAULT", "DEFAULT"));
                }

                // Must run after the dropdown is filled, because a saved BATCH_CODE is only
                // selected if it is already in the list.
                GetPayrollServiceParameterByUserIDPeriodCycle();

                //disable option thta no records to gen
                if (RunObj.GetTRXTableHasDataNew(PERIOD, CYCLE))
                {
                    // With transaction data for the period and cycle, all four processing options
                    // can be chosen.
                    rblist1.Items[0].Enabled = true;
                    rblist1.Items[1].Enabled = true;
                    rblist1.Items[2].Enabled = true;
                    rblist1.Items[3].Enabled = true;
                }
                else
                {
                    // Without data, all four options are disabled and the first one stays
                    // selected.
                    rblist1.Items[0].Enabled = false;
                    rblist1.Items[1].Enabled = false;
                    rblist1.Items[2].Enabled = false;
                    rblist1.Items[3].Enabled = false;
                    rblist1.SelectedIndex = 0;
                }
            
                // These run after the saved row was applied, so on first load the interval box
                // shows 0 and the first interval option is selected whatever was saved; the e-mail
                // box is disabled.
                txtInterValTime.Text = "0";
                rblInterval.SelectedIndex = 0;
                chkSendEmailToUser.Enabled = false;

                // Needs RunObj to be open, so it must come before the adapter is closed.
                CheckLockPeriod();
            }

            BATCH_GROUP = ddlBatchGroup.SelectedValue;
            // The adapter is closed and dropped here, which is why later handlers create a new
            // one.
            RunObj.CloseDB();
            RunObj = null;

            // Runs on every request: outside Singapore the note row and its two labels are hidden.
            if (EPayrollSession.Country != "SINGAPORE")
            {
                lbl1.Visible = false; lbl2.Visible = false; trnote.Visible = false;
            }
        }

        /// <summary>
        /// A lock value above 0 disables the request button, shows the prompt and registers a
        /// script that calls DisableBtnColor; otherwise only the EnableBtnColor script is
        /// registered. For company code ALL the prompt is shown every time; for other codes, only
        /// on the first load.
        /// </summary>
        protected void CheckLockPeriod()
        {
            string sScriptFalse = "<script language=JavaScript>\nDisableBtnColor();\n</script>";
            string sScriptTrue = "<script language=JavaScript>\nEnableBtnColor();\n</script>";
            if (RunObj.GetLockPeriodValue(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode, ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country, PERIOD) > 0)
            {
                btnRequestStart.Enabled = false;
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToUpper().Trim() == "ALL")
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Pay Period is locked!");
                }
                else
                {
                    if (!Page.IsPostBack)
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Pay Period is locked!");
                }

                ClientScript.RegisterStartupScript(GetType(), "Enabled_Locking", sScriptFalse);
            }
            else
            {
                ClientScript.RegisterStartupScript(GetType(), "Disabled_Locking", sScriptTrue);
            }
        }

        /// <summary>
        /// Reads the user's saved request row for the period and cycle and copies it back into the
        /// controls, using only the first row. If the read fails, the error is shown and nothing is
        /// changed. Page_Load, the request handler and the timer all use it to show the current
        /// state.
        /// </summary>
        protected void GetPayrollServiceParameterByUserIDPeriodCycle()
        {
            DataTable dt = new DataTable();
            if (!RunObj.GetPayrollServiceParameterByUserIDPeriodCycle(false, ref dt, USERID, PERIOD, CYCLE))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, RunObj.ErrMsg);
                return;
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                //radio button selection
                if (row["PROCESS_TYPE"].ToString().Trim() != string.Empty)
                {
                    // PROCESS_TYPE "C" selects option 3, "3" selects option 2 and "2" selects
                    // option 1. Any other value is used directly as the option index.
                    if (row["PROCESS_TYPE"].ToString() == "C")
                        rblist1.SelectedIndex = 3; // Incremental by emp Id (Changed emp)
                    else if (row["PROCESS_TYPE"].ToString() == "3")
                        rblist1.SelectedIndex = 2;
                    else if (row["PROCESS_TYPE"].ToString() == "2")
                        rblist1.SelectedIndex = 1;
                    else
                        rblist1.SelectedIndex = Convert.ToInt16(row["PROCESS_TYPE"]);
                }

                // A saved batch code is applied only if the dropdown contains it; otherwise the
                // current selection stays.
                if (row["BATCH_CODE"].ToString().Trim() != string.Empty)
                {
                    if (ddlBatchGroup.Items.FindByValue(row["BATCH_CODE"].ToString().Trim()) != null)
                        ddlBatchGroup.SelectedValue = row["BATCH_CODE"].ToString().Trim();
                }

                if (row["SEND_EMAIL"].ToString().Trim() != string.Empty)
                {
                    // Only "T" checks the box; any other non-empty value clears it.
                    chkSendEmailToUser.Checked = row["SEND_EMAIL"].ToString() == "T" ? true : false;
                }

                if (row["INTERVAL_TIME"].ToString().Trim() != string.Empty)
                {
                    txtInterValTime.Text = row["INTERVAL_TIME"].ToString();
                }

                if (row["INTERVAL_TYPE"].ToString().Trim() != string.Empty)
                {
                    // "M" selects the first interval option; any other non-empty value selects the
                    // second.
                    rblInterval.SelectedIndex = row["INTERVAL_TYPE"].ToString() == "M" ? 0 : 1;
                }

                
                //now just check and display the current control statuses
                hfIsProcess.Value = row["IS_SERVICE_REQUEST"].ToString();
                // The button is enabled first, and the checks below disable it again when a run is
                // active or pending.
                btnRequestStart.Enabled = true;

                // A missing PROGRESS value defaults to 0 before it is read.
                if (row["PROGRESS"] == null || row["PROGRESS"].ToString() == string.Empty)
                {
                    row["PROGRESS"] = 0;
                }

                // A progress strictly between 0 and 100, such as 45, means a run is under way, so
                // no new request can be made.
                if (Convert.ToInt16(row["PROGRESS"]) > 0 && Convert.ToInt16(row["PROGRESS"]) < 100)
                {
                    btnRequestStart.Enabled = false;
                }

                // Status text is set only when the row has a request flag. Progress 1 says
                // starting, 100 says complete, and 0 with flag T says pending and disables the
                // button. Any other value, such as 45, gives "45% Complete...".
                if (row["IS_SERVICE_REQUEST"].ToString() != string.Empty)
                {
                    if (Convert.ToInt16(row["PROGRESS"]) == 1)
                    {
                        lblEventLog.Text = "Process is starting.";
                    }
                    else if (Convert.ToInt16(row["PROGRESS"]) == 100)
                    {
                        lblEventLog.Text = "Process complete.";
                    }
                    else if (Convert.ToInt16(row["PROGRESS"]) == 0)
                    {
                        if (row["IS_SERVICE_REQUEST"].ToString() == "T")
                        {
                            lblEventLog.Text = "Pending request.";
                            btnRequestStart.Enabled = false;
                        }
                    }
                    else
                    {
                        lblEventLog.Text = row["PROGRESS"].ToString() + "% Complete...";
                    }
                }
                // At 0 or 100 the text label is shown and the bar hidden; otherwise the bar shows
                // the value. At progress 1, the starting text is set but stays hidden behind the
                // bar.
                if (Convert.ToInt16(row["PROGRESS"]) == 0 || Convert.ToInt16(row["PROGRESS"]) == 100)
                {
                    pbProcessStatus.Visible = false;
                    lblEventLog.Visible = true;
                }
                else
                {
                    pbProcessStatus.Visible = true;
                    pbProcessStatus.Value = Convert.ToInt16(row["PROGRESS"]);
                    lblEventLog.Visible = false;
                }

                // Empty times clear the labels, so a timer refresh does not leave the times from
                // an earlier run on screen.
                if (row["START_TIME"].ToString().Trim() != string.Empty)
                {
                    lblStart.Text = row["START_TIME"].ToString();
                }
                else
                {
                    lblStart.Text = "";
                }

                if (row["END_TIME"].ToString().Trim() != string.Empty)
                {
                    lblEnd.Text = row["END_TIME"].ToString();
                }
                else
                {
                    lblEnd.Text = "";
                }

                if (row["TOTAL_EMP"].ToString().Trim() != string.Empty)
                {
                    Convert.ToInt32(row["TOTAL_EMP"]);
                }

                lblProcessTime.Text = row["AVERAGE_TIME"].ToString().Trim();

                txtLogMessageBox.Text = row["LOG_MESSAGE"].ToString();
            }

        }

        /// <summary>
        /// Page_Load has already set RunObj to null, so a new adapter is needed here.
        /// </summary>
        protected void btnRequestStart_Click(object sender, EventArgs e)
        {
            RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
            RunObj.OpenDB();

            XQUERY = EPayrollSession.XQuery;

            // The company filter is added only for a specific company, meaning not null, blank or
            // ALL; single quotes in the code are doubled inside the quoted literal.
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim() != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim().ToUpper() != "ALL")
            {
                XQUERY += " AND EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";
            }
            // The user query is used only when the token's SIsQuery is "Y"; otherwise a single
            // space is joined in.
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsQuery == "Y")
            {
                UQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            }
            else
            {
                UQUERY = " ";
            }

            // The first four characters of PERIOD are taken as the year, so a period starting with
            // 2024 gives 2024-01-01.
            DateTime results = lib.ResetDateTime("01", "01", PERIOD.Substring(0, 4));
            DateTime res = lib.ResetDateTime("12", "31", PERIOD.Substring(0, 4));

            var xx = results.ToString("yyyy-MM-dd");
            // Keeps employees last paid on or after January 1 of that year, together with those
            // whose last payment date is NULL or 01/01/1900.
            sSQLFilterPastYear = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + xx + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";
                
            // Fills BQUERY for the selected batch group; if this fails, the error is shown and no
            // request is written.
            if (!RunObj.GetBQuery(BATCH_GROUP, PERIOD, CYCLE, ref BQUERY))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, RunObj.ErrMsg);
                return;
            }

            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic.Add("USERID", EPayrollSession.sUserId);
            dic.Add("PERIOD", PERIOD);
            dic.Add("CYCLE", CYCLE);
            // The QUERY value is made by joining, in this order, XQUERY, UQUERY, BQUERY and the
            // past-year filter.
            dic.Add("QUERY", XQUERY + UQUERY + BQUERY + sSQLFilterPastYear);
            dic.Add("XQUERY", XQUERY);
            dic.Add("UQUERY", UQUERY);
            dic.Add("BATCH_CODE", BATCH_GROUP);
            dic.Add("START_TIME", System.DBNull.Value);
            dic.Add("END_TIME", System.DBNull.Value);
            dic.Add("LOG_MESSAGE", string.Empty);
            // SEND_EMAIL is always written as "F" here, whatever the checkbox shows.
            dic.Add("SEND_EMAIL", "F");
            // The interval text must be a whole number within the Int16 range.
            short intervalTime;
            // For example, "15" is accepted, while "1.5", "abc" or "40000" show an error and close
            // the adapter before returning.
            if (!Int16.TryParse(txtInterValTime.Text, out intervalTime))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Interval time must be a whole number.");
                RunObj.CloseDB();
                return;
            }
            dic.Add("INTERVAL_TIME", intervalTime);
            dic.Add("INTERVAL_TYPE", rblInterval.SelectedValue);
            // Progress 0 with flag T is the state that the read method shows as "Pending request."
            // with the button disabled.
            dic.Add("PROGRESS", 0);
            dic.Add("IS_SERVICE_REQUEST", "T");
            // The reverse of the mapping used when reading: option 3 is C, option 2 is "3", option
            // 1 is "2", and anything else is "0".
            if (rblist1.SelectedIndex == 3)
            {
                dic.Add("PROCESS_TYPE", "C");
            }
            else if (rblist1.SelectedIndex == 2)
            {
                dic.Add("PROCESS_TYPE", "3");
            }
            else if (rblist1.SelectedIndex == 1)
            {
                dic.Add("PROCESS_TYPE", "2");
            }
            else
            {
                dic.Add("PROCESS_TYPE", "0");
            }
            if (!RunObj.InsertServiceParameter(dic))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, RunObj.ErrMsg);
                return;
            }

            //display message
            GetPayrollServiceParameterByUserIDPeriodCycle();
            // The success message follows the reread, so the labels already show the pending state
            // when it appears.
            MsgBoxPayroll(Page, MessageIcon.Success, "Request completed.");
            RunObj.CloseDB();
        }

        /// <summary>
        /// Each tick is a postback, so Page_Load has already reset PERIOD, CYCLE and USERID and
        /// discarded RunObj. A new adapter is then opened just for the reread.
        /// </summary>
        protected void Timer1_Tick(object sender, EventArgs e)
        {
            Label1.Text = "Panel refreshed at: " + System.DateTime.Now.ToLongTimeString();
            RunObj = RunObj == null ? new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter() : RunObj;
            lib = lib = lib == null ? new Lorrerex.PayrollCore.Lib.Library() : lib;
            RunObj.OpenDB();

            GetPayrollServiceParameterByUserIDPeriodCycle();

            RunObj.CloseDB();
        }
        
    }
}
