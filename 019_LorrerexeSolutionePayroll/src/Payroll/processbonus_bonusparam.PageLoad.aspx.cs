/*
 * Loads and refreshes the bonus-processing parameter page on every request, keeping its state in
 * session between requests. Page_Load first handles one-shot session items: it can stream a
 * pending error text as a download and end the response, and it shows queued warnings. It then
 * calls ReInitialize, which restores employee tables and the payroll run adapter from the
 * EPayrollToken, loads the employee list, and opens the report popups left pending by a finished
 * run. Initialize runs only on the first load, and Page_PreRender applies company and country
 * visibility before UserAccess sets which buttons show. The remaining helpers build the
 * batch-group list, drop employees who already have batch records, and create empty bonus tables
 * in session.
 */
using System;
using System.Web;
using System.Text;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using Lorrerex.eSolution.ePayroll.Reports;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam : EPayrollBasePage
    {
        /// <summary>
        /// Runs on every request from Page_Load, before Initialize on a first load. It rebuilds
        /// per-request fields from session, makes sure the run adapter has open connections, and
        /// loads employees sorted by the chosen report order. It also reacts to flags set by the
        /// previous request: it shows result reports after a finished run, and it shows an error
        /// report when a newer message log entry exists.
        /// </summary>
        protected void ReInitialize()
        {
            // Resets the status label on every request so an old message does not stay on screen;
            // later branches in this method overwrite it.
            lblProcessStatus.Font.Bold = true;
            lblProcessStatus.ForeColor = System.Drawing.Color.Green;
            lblProcessStatus.Text = "";

            // The session must already hold an EPayrollToken, because its property is read here
            // with no null check. A flag value of "1" switches the checkbox caption from "After"
            // to "Before".
            if (((EPayrollToken)Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1")
            {
                chkExcludeResigned.Text = "Exclude Employee Resigned Before";
            }
            else
            {
                chkExcludeResigned.Text = "Exclude Employee Resigned After";
            }

            // When the dropdown has no selection (SelectedIndex is -1, for example on an empty
            // list), the batch group falls back to "DEFAULT".
            BATCH_GROUP = (ddlBatchGroup != null && ddlBatchGroup.SelectedIndex >= 0) ? ddlBatchGroup.SelectedValue.ToString().Trim() : "DEFAULT";

            // The session tables replace the page's own only when they exist and have at least one
            // row; a null or empty session table leaves the current value in place.
            dtEmployee = (((EPayrollToken)Session["EPayrollToken"]).dtEmployees != null && ((EPayrollToken)Session["EPayrollToken"]).dtEmployees.Rows.Count > 0) ? ((EPayrollToken)Session["EPayrollToken"]).dtEmployees : dtEmployee;
            dtEmployeeTrial = (((EPayrollToken)Session["EPayrollToken"]).dtEmployeeTrials != null && ((EPayrollToken)Session["EPayrollToken"]).dtEmployeeTrials.Rows.Count > 0) ? ((EPayrollToken)Session["EPayrollToken"]).dtEmployeeTrials : dtEmployeeTrial;
            // Reuses the adapter kept in the token so its connections carry over between requests;
            // a new adapter is created only when the token holds none.
            Run_Obj = (((EPayrollToken)Session["EPayrollToken"]) != null && ((EPayrollToken)Session["EPayrollToken"]).Run_Obj != null) ? (PayrollRunAdapter)((EPayrollToken)Session["EPayrollToken"]).Run_Obj : new PayrollRunAdapter();

            // Reopens when either the DB connection or CONNECTIONS is missing or not Open, then
            // writes the adapter back to the token so the next request can reuse it.
            if (!(Run_Obj.DB != null && Run_Obj.CONNECTIONS != null && Run_Obj.DB.dbConn != null && Run_Obj.CONNECTIONS != null && Run_Obj.DB.dbConn.State == System.Data.ConnectionState.Open && Run_Obj.CONNECTIONS.State == System.Data.ConnectionState.Open))
            {
                Run_Obj.OpenDB();
                ((EPayrollToken)Session["EPayrollToken"]).Run_Obj = Run_Obj;
            }

        
            // Fills cycle, period, the query strings, country, company and user details through
            // the ref parameters. A failure only shows a prompt and execution continues with
            // whatever values were set.
            if (!Run_Obj.InitializeData("B", _BATCH_GROUP,
                  ref _CYCLE, ref _PERIOD, ref _XQUERY, ref _UQUERY, ref _BQUERY,
                  ref _COUNTRY, ref _sDBName, ref _COMPANYCODE, ref _COMPANYNAME, ref _sUser, ref _sUserId, ref _sServer))
                WebUtil.MsgBox.ErrPrompt(Page, "INITIALIZE DATA FAILED: " + Run_Obj.ErrMsg);

            // The user ID comes from the token's SUserId first, then from the login token's EmpNo,
            // and falls back to an empty string.
            if (Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).SUserId))
                _USERID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            else if (Session["LoginToken"] != null && !string.IsNullOrEmpty(((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo))
                _USERID = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
            else
                _USERID = "";

            // Called after InitializeData so that PERIOD is already populated.
            CheckLockPeriod();

            Library libs = new Library();
            // Takes the year from the first four characters of PERIOD, so PERIOD must be at least
            // 4 characters long or Substring throws. The filter keeps employees hired on or before
            // the second date whose last payment is on or after the first date, or whose last
            // payment is NULL or the 01/01/1900 value.
            DateTime dt1 = libs.ResetDateTime("01", "01", PERIOD.Substring(0, 4));
            DateTime dt2 = libs.ResetDateTime("12", "31", PERIOD.Substring(0, 4));
            string hiredDateCheck = dt1.ToString("yyyy-MM-dd");
            sSQLFilterPastYear = "  AND EMPLOYEE.HIRED_DATE <= '" + dt2.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + hiredDateCheck + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";
                        
            // The bonus code and factor defaults apply only while no "dSession" entry exists;
            // otherwise the current text is kept.
            if (Session["dSession"] == null)
            {
                txtBonusCode.Text = "BONU";
                txtBonusFactor.Text = "1";
            }

            #region Bonus Report Order
            // Chooses the sort column for GetEmployee. Orders 1, 3, 6, 8 and 9 sort by name; 2, 4,
            // 5, 7 and 10 sort by employee number; any other value uses GetEmployee's default.
            if (ddlBonusReportOrder.SelectedValue != null && (ddlBonusReportOrder.SelectedValue == "3" || ddlBonusReportOrder.SelectedValue == "6" || ddlBonusReportOrder.SelectedValue == "8" || ddlBonusReportOrder.SelectedValue == "9"))

                GetEmployee("EMPLOYEE.EMP_NAME");

            else if (ddlBonusReportOrder.SelectedValue != null && (ddlBonusReportOrder.SelectedValue == "1"))
            {
                GetEmployee("EMPLOYEE.EMP_NAME");
            }
            else if (ddlBonusReportOrder.SelectedValue != null && (ddlBonusReportOrder.SelectedValue == "2" || ddlBonusReportOrder.SelectedValue == "4" || ddlBonusReportOrder.SelectedValue == "5" || ddlBonusReportOrder.SelectedValue == "7" || ddlBonusReportOrder.SelectedValue == "10"))

                GetEmployee("EMPLOYEE.EMP_NO");
            else
                GetEmployee();
            #endregion

            #region check aws
            // The AWS exclusion list loads only for these two customization codes and only when
            // the AWS checkbox is checked; otherwise dtAWS keeps its previous value.
            if (EPayrollSession.Customize_Company == "TPL" || EPayrollSession.Customize_Company == "TPLM")
            {
                if (chkAwsIndicator.Checked == true)
                {
                    dtAWS = GetExcludeAWSEmpNo();
                }
            }
            #endregion

            //Check payroll process is completed.
            if (((Session["PROCESSEDTRIAL"] != null && (bool)Session["PROCESSEDTRIAL"])
                 || (Session["PROCESSED"] != null && (bool)Session["PROCESSED"]))
                && Session["TRIALHEADER"] != null && Session["TRIALDETAIL"] != null)
            {
                // Reached only after a run or trial run has set its processed flag and both trial
                // tables are in session. The flags are cleared further down, so these reports open
                // once and a later refresh does not show them again.
                if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.EmsApproval == "Y")
                {
                    // The invalid-audit table is used once: it is removed from session, turned
                    // into a report and shown in a popup. The message icon and wording depend on
                    // EmsApproval.
                    if (Session["invalid_audit_approval_lorrevex"] != null)
                    {
                        DataTable dtMesg = (DataTable)Session["invalid_audit_approval_lorrevex"];
                        Session["invalid_audit_approval_lorrevex"] = null;
                        Session["InvalidAuditProcessReport"] = CreateReportInvalidAudit(dtMesg);
                        Session["dtProStatus"] = null;

                        this.ShowDialogPopup(this.Page, "../Reports/AuditInvalidData.aspx", true, false, true, true, false, 500, 200);

                        if (EPayrollSession.EmsApproval == "Y")
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Processing Finished!<br><br>Employee(s) with status ‘Pending’ or ‘Rejected’ is found and excluded from payroll processing. Refer to EmsReportApproval.pdf Report for more details.", 700, false);
                        else
                            MsgBoxPayroll(this.Page, MessageIcon.Success, "Processing Finished!<br><br>Employee(s) with status ‘Pending’ or ‘Disapproved’ is found and excluded from payroll processing. Refer to EmsReportApproval.pdf Report for more details.", 700, false);
                    }
                }

                // Counts bonus transaction records for the period. If any exist, the
                // contribute-funds dropdown is locked on its first item. The adapter's connection
                // is closed after this call and opened again before the message log lookups below.
                double dRecordCount = 0;
                Run_Obj.OpenDB();
                Run_Obj.GetTRXTableDataCountForBonus(PERIOD, ref dRecordCount);
                Run_Obj.CloseDB();
                if (dRecordCount > 0)
                {
                    ddlContributeFunds.Enabled = false;
                    if (ddlContributeFunds.Items.Count > 0)
                        ddlContributeFunds.SelectedIndex = 0;
                }
                else
                    ddlContributeFunds.Enabled = true;
                //Set Label
                lblProcessStatus.ForeColor = System.Drawing.Color.Green;
                lblProcessStatus.Font.Bold = true;
                lblProcessStatus.Text = "Processing finished!";

                // Clears both flags so that the block above does not run again until a new process
                // sets them.
                Session["PROCESSED"] = false;
                Session["PROCESSEDTRIAL"] = false;

                if (Session["TRIALHEADER"] != null)
                    dtTrialHeader = (DataTable)Session["TRIALHEADER"];
                else
                    dtTrialHeader = null;

                if (dtTrialHeader != null && dtTrialHeader.Rows.Count > 0)
                {
                    // Replaces the CUTOFFDAY code with display text in the first header row only.
                    // Codes 90, 99, 100 and 50 have texts and any other value stays as it is. The
                    // DataTable is the same object that is stored in session, so the session copy
                    // changes as well.
                    string sCUTOFFDAY = dtTrialHeader.Rows[0]["CUTOFFDAY"].ToString().Trim();
                    if (sCUTOFFDAY == "90")
                        dtTrialHeader.Rows[0]["CUTOFFDAY"] = "<=15TH = 1 or > 15TH = 0.5";
                    if (sCUTOFFDAY == "99")
                        dtTrialHeader.Rows[0]["CUTOFFDAY"] = "First Working Days or Last Working Days";
                    if (sCUTOFFDAY == "100")
                        dtTrialHeader.Rows[0]["CUTOFFDAY"] = "Prorate Newly Hired Date & Resigned";
                    if (sCUTOFFDAY == "50")
                        dtTrialHeader.Rows[0]["CUTOFFDAY"] = "15TH = 0 or <= 15TH = 1  (Newly Hired)";
                }

                if (Session["TRIALDETAIL"] != null)
                    dtTrialDetail = (DataTable)Session["TRIALDETAIL"];

                // Stores the report results in session for the two popup pages opened next.
                Session["MESSAGELOGIDNORMAL3"] = CreateReport();
                Session["bonusReport"] = bonusReport;
                Session["festReport"] = festReport;

                this.ShowDialogPopup(this.Page, "../Reports/ProcessReport.aspx", true, false, true, true, false, 1250, 600);
                this.ShowDialogPopup(this.Page, "processtats.aspx", true, false, true, true, false, 500, 420);
            }

            //set this.CYCLE
            Run_Obj = (Run_Obj == null) ? new PayrollRunAdapter() : Run_Obj;
            // Opens the connection again, since the block above may have closed it; the message
            // log lookups below need it, and it is closed again after them.
            Run_Obj.OpenDB();
            // Maps the bonus pay period choice to a cycle code: "3" or no selection gives "B", "1"
            // gives "M", "4" gives "S", "5" to "9" give "1" to "5", and anything else gives "E".
            // Page_Load repeats this mapping for hfCycle, so keep the two in step.
            if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "3" || string.IsNullOrEmpty(ddlPeriodBonusPay.SelectedValue))
                CYCLE = "B";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "1")
                CYCLE = "M";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "4")
                CYCLE = "S";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "5")
                CYCLE = "1";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "6")
                CYCLE = "2";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "7")
                CYCLE = "3";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "8")
                CYCLE = "4";
            else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "9")
                CYCLE = "5";
            else
                CYCLE = "E";

            //get message log id
            if (Session["MESSAGELOGIDBONU"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDBONU"].ToString()))
            {
                // The baseline log ID comes from session when it is set. Page_Load clears that
                // entry after ReInitialize, so the value has to be stored later in the preceding
                // request. Convert.ToInt32 throws on non-numeric text.
                if (Session["MESSAGELOGIDBONU"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDBONU"].ToString()))
                {
                    iMessageLogID = Convert.ToInt32(Session["MESSAGELOGIDBONU"].ToString());
                }
                else
                    iMessageLogID = 0;
            }
            else
                iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);

            //get latest message log id
            iNewMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Run_Obj.CloseDB();

            //if there is new message log id, means the bonus process does not complete
            //automatically create error report
            if (iNewMessageLogID > iMessageLogID && Page.IsPostBack)
            {
                // A newer log ID on postback means a bonus process started but did not finish. For
                // example, a baseline of 120 against a latest ID of 123 builds the error report.
                // Its parts are stored in session for the ErrorReport popup.
                Session["MESSAGELOGIDBON"] = CreateErrReport();
                Session["bonusError"] = bonusError;
                Session["specialError"] = specialError;
                Session["festError"] = festError;
                this.ShowDialogPopup(this.Page, "../Reports/ErrorReport.aspx", true, false, true, true, false, 1100, 600);
            }

            // Shows the invalid bonus code message in red once, then clears the flag.
            if (Session["vsSkipExecute"] != null && (bool)Session["vsSkipExecute"])
            {
                lblProcessStatus.Font.Bold = true;
                lblProcessStatus.ForeColor = System.Drawing.Color.Red;
                lblProcessStatus.Text = "Please enter valid Bonus Code.";
                Session["vsSkipExecute"] = false;
            }

            // HttpContext.Current.Session is the same session as the page's Session property.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]) != null)
                sCustomizedTORMENEX = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX;

            // Opens the payout report only when calculation option "2" is selected and the
            // "BonusTableExist" flag is "1". The flag is cleared first so the popup opens once.
            if (ddlBonusCalculation.SelectedValue == "2" && Session["BonusTableExist"] != null && Session["BonusTableExist"].ToString() == "1")
            {
                Session["BonusTableExist"] = null;
                BonusPayoutReport.UserID = USERID;
                this.ShowDialogPopup(this.Page, "../Reports/BonusPayoutReport.aspx", true, false, true, true, false, 500, 100);
            }
        }

        /// <summary>
        /// Order matters here. The config flags and any pending error download come first, then the
        /// one-time warnings, then ReInitialize. Initialize runs only on the first load, and after
        /// it come the recalculated year filter, the hidden cycle value, clearing the message log
        /// ID and saving presets.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Each setting is true only when its key exists and equals exactly "1"; a missing key
            // gives false.
            IsSkipTransactionInProcess = (System.Configuration.ConfigurationManager.AppSettings["SkipTransactionInProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1") ? true : false;
            DO_SPEED_UP_CPF = (System.Configuration.ConfigurationManager.AppSettings["do_speed_up_cpf"] != null && System.Configuration.ConfigurationManager.AppSettings["do_speed_up_cpf"] == "1") ? true : false;
            // Sends the stored error text as a download named Error.txt. The session entry is
            // cleared first so the download happens once. Response.End stops processing the
            // request, so the rest of Page_Load does not run.
            if (Session["error_found_bonus_process"] != null)
            {
                string errorFile = string.Empty;
                errorFile = Session["error_found_bonus_process"].ToString();
                Session["error_found_bonus_process"] = null;
                MemoryStream ms = new MemoryStream();
                // A StreamWriter created without an explicit encoding writes UTF-8, which matches
                // the charset declared on the response.
                StreamWriter sw = new StreamWriter(ms);
                byte[] filebuffer = null;
                sw.Write(errorFile);
                sw.Flush();
                sw.Close();
                // MemoryStream.ToArray still works after the writer has closed the stream.
                filebuffer = ms.ToArray();
                ms.Flush();
                ms.Close();
                Response.Buffer = true;
                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                Response.ContentType = "text/plain";
                Response.Charset = "UTF-8";
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.AddHeader("content-disposition", "attachment; filename=Error.txt");
                // Content-Length is the byte count of the encoded buffer, not the character count
                // of the string.
                Response.AddHeader("Content-Length", filebuffer.Length.ToString());
                Response.BinaryWrite(filebuffer);
                Response.Flush();
                Response.End();
            }
            // Sets the customization code on _EMP_PROS before this request's data access uses it.
            Lorrerex.PayrollCore.DataAccess._EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;
            // The master page must contain an anchor with ID "tab1"; if it is missing, FindControl
            // returns null and setting the attribute throws.
            HtmlAnchor a = (HtmlAnchor)Master.FindControl("tab1");
            a.Attributes.Add("class", "pressed");

            // One-time warnings: each session flag holds "T" when set, and is shown once and then
            // cleared.
            if (Session["HAS_ACT_RUN"] != null && Session["HAS_ACT_RUN"].ToString() == "T")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "The period & cycle selected already has actual payroll processed, kindly use other cycle or period to process your bonus trial run", false);
                Session["HAS_ACT_RUN"] = null;
            }
            if (Session["_HAS_RECORD_"] != null && Session["_HAS_RECORD_"].ToString() == "T")
            {
                // ReInitialize has not run yet at this point, so the bonus code shown is the value
                // already held by the text box.
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "[" + txtBonusCode.Text + "] code invalid. Please select the correct allowance code.", false);
                Session["_HAS_RECORD_"] = null;

            }
            // On a first load ReInitialize runs before Initialize, so it sees the controls' markup
            // defaults rather than values set by Initialize.
            ReInitialize();
            if (!Page.IsPostBack)
                Initialize();

            // Recomputes the past-year filter after Initialize, using the same PERIOD-based dates
            // as ReInitialize and so reflecting PERIOD as it stands now.
            Library libs = new Library();
            System.DateTime dt1 = libs.ResetDateTime("01", "01", PERIOD.Substring(0, 4));
            System.DateTime dt2 = libs.ResetDateTime("12", "31", PERIOD.Substring(0, 4));
            string hiredDateCheck = dt1.ToString("yyyy-MM-dd");
            sSQLFilterPastYear = " AND EMPLOYEE.HIRED_DATE <= '" + dt2.ToString("yyyy-MM-dd") + "'  AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + hiredDateCheck + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";


            // The hidden field carries the same cycle code that ReInitialize derives for CYCLE,
            // for example "5" giving "1".
            if (string.IsNullOrEmpty(ddlPeriodBonusPay.SelectedValue) || ddlPeriodBonusPay.SelectedValue == "3")
                hfCycle.Value = "B";
            else if (ddlPeriodBonusPay.SelectedValue == "1")
                hfCycle.Value = "M";
            else if (ddlPeriodBonusPay.SelectedValue == "4")
                hfCycle.Value = "S";
            else if (ddlPeriodBonusPay.SelectedValue == "5")
                hfCycle.Value = "1";
            else if (ddlPeriodBonusPay.SelectedValue == "6")
                hfCycle.Value = "2";
            else if (ddlPeriodBonusPay.SelectedValue == "7")
                hfCycle.Value = "3";
            else if (ddlPeriodBonusPay.SelectedValue == "8")
                hfCycle.Value = "4";
            else if (ddlPeriodBonusPay.SelectedValue == "9")
                hfCycle.Value = "5";
            else
                hfCycle.Value = "E";

            // Cleared after ReInitialize has read it, so each stored log ID serves as a baseline
            // for only one request.
            Session["MESSAGELOGIDBONU"] = null;
            StorePagePresets();

            //if click backward, refresh page.change combobox items base on country
            if (EPayrollSession.Country == "MALAYSIA")
            {
                // Only Malaysia and Indonesia change these label texts; other countries keep the
                // markup text.
                lblUnionCPF.Text = "EPF";
                lblBonusCodeCPF.Text = "EPF";

            }
            if (EPayrollSession.Country == "INDONESIA")
            {
                lblUnionCPF.Text = "JST";
                lblBonusCodeCPF.Text = "JST";
            }

            if (!Page.IsPostBack)
            {
                // Only on a first load: the exclude-zero-pay option is enabled only for period
                // choice "3" (cycle B). For any other choice it is disabled and unchecked, and
                // postbacks keep whatever state it has.
                if (ddlPeriodBonusPay.SelectedValue == "3")
                {
                    chkExcludeZeroPayBonus.Enabled = true;
                }
                else
                {
                    chkExcludeZeroPayBonus.Enabled = false;
                    chkExcludeZeroPayBonus.Checked = false;

                }
            }

        }

        /// <summary>
        /// Hides all four action buttons, then shows them according to the first access row for the
        /// node. ALLOW_ADD "T" shows process, stop and trial run, and ALLOW_DELETE "T" shows clear
        /// record. If no row matches, all four stay hidden.
        /// </summary>
        protected void UserAccess()
        {

            // The token's DtUserAccess table is filtered through a DataView, so the table itself
            // is left unchanged.
            DataView dvUserAccess = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);
            string nodeID = "6020";
            dvUserAccess.RowFilter = "NODE_ID = '" + nodeID + "'";
            btnBonusProcess.Visible = false;
            btnStop.Visible = false;
            btnClearRecord.Visible = false;
            btnTrialRun.Visible = false;
            if (dvUserAccess != null && dvUserAccess.Count > 0)
            {

                if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "T")
                {
                    btnBonusProcess.Visible = true;
                    btnStop.Visible = true;
                    btnTrialRun.Visible = true;
                }

                if (dvUserAccess[0]["ALLOW_DELETE"].ToString() == "T")
                {
                    btnClearRecord.Visible = true;
                }

            }

        }

        /// <summary>
        /// PreRender runs after the postback event handlers, so the visibility set here overrides
        /// any changes they made. The auto-release box is unchecked on every request.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (EPayrollSession.Customize_Company == "TPL")
            {
                row_awscheckbox.Visible = true;
                chkAutoRelese.Visible = true;
                chkAutoRelese.Checked = false;
            }
            else if (EPayrollSession.Customize_Company == "TPLM")
            {
                row_awscheckbox.Visible = true;
                chkAutoRelese.Visible = false;
                chkAutoRelese.Checked = false;
            }
            else
            {
                // For other companies the AWS checkbox is also unchecked, so ReInitialize's AWS
                // branch never loads the exclusion list for them.
                row_awscheckbox.Visible = false;
                chkAutoRelese.Visible = false;
                chkAutoRelese.Checked = false;
                chkAwsIndicator.Checked = false;
            }

            // For Malaysia the fund and union controls are hidden and the fund dropdown is reset
            // to its first item.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                lblContributeFunds.Visible = false;
                ddlContributeFunds.Visible = false;
                ddlContributeFunds.SelectedIndex = 0;
                pnlUnionSetting.Visible = false;
            }

            // Called last so button visibility depends only on the user's access rights, whatever
            // the branches above did.
            UserAccess();
        }      

        /// <summary>
        /// Fills the pay-period dropdown with two years of periods and sets the start and end month
        /// and year boxes. A PERIOD of at least 6 characters is read as a four-digit year followed
        /// by a two-digit month; otherwise today's year and zero-padded month are used. For
        /// example, "202406" gives year "2024", month "06" and a range from 2023 to 2024.
        /// </summary>
        protected void RefreshCutoffBonus()
        {
            string month;
            string year;
            Library libs = new Library();

            if (PERIOD.Length >= 6)
            {
                year = PERIOD.Substring(0, 4);
                month = PERIOD.Substring(4, 2);
            }
            else
            {
                year = System.DateTime.Now.Year.ToString();
                month = System.DateTime.Now.Month.ToString().PadLeft(2, '0');
            }

            ddlByPayPeriod.Items.Clear();
            ddlByPayPeriod.DataSource = libs.PeriodInYearRange(Convert.ToInt32(year) - 1, Convert.ToInt32(year));
            ddlByPayPeriod.DataBind();

            // PERIOD.Trim() must match one of the values just bound, or setting SelectedValue
            // throws.
            ddlByPayPeriod.SelectedValue = PERIOD.Trim();

            txtStartMonth.Text = month;
            txtStartYear.Text = year;
            txtEndMonth.Text = month;
            txtEndYear.Text = year;
        }

        /// <summary>
        /// Removes from both the regular and trial employee tables every employee for whom
        /// HTRX.LoadByBatch returns true for the current PERIOD, CYCLE and selected batch group. It
        /// runs inside its own connection opened by NewConnection and closed by EndConnection.
        /// </summary>
        private void FilterBatch()
        {
            NewConnection();

            _P_HTRX HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (HTRX.RowCount > 0) HTRX.ClearDataSet();

            for (int i = 0; i < _dtEmployee.Rows.Count; i++)
            {
                // Clears HTRX before each lookup so one employee's rows are not counted for the
                // next.
                if (HTRX.RowCount > 0) HTRX.ClearDataSet();
                if (HTRX.LoadByBatch(PERIOD, CYCLE, ddlBatchGroup.Text, _dtEmployee.Rows[i]["EMP_NO"].ToString().Trim()))
                    _dtEmployee.Rows[i].Delete();
            }
            // For rows already accepted, Delete only marks them, which keeps the loop indexes
            // stable. AcceptChanges then removes the marked rows.
            _dtEmployee.AcceptChanges();

            for (int i = 0; i < _dtEmployeeTrial.Rows.Count; i++)
            {
                if (HTRX.RowCount > 0) HTRX.ClearDataSet();
                if (HTRX.LoadByBatch(PERIOD, CYCLE, ddlBatchGroup.Text, _dtEmployeeTrial.Rows[i]["EMP_NO"].ToString().Trim()))
                    _dtEmployeeTrial.Rows[i].Delete();
            }
            _dtEmployeeTrial.AcceptChanges();

            EndConnection();
            HTRX = null;
        }

        /// <summary>
        /// Makes sure _dtBatch has a "DEFAULT" row in first position, binds it to the batch
        /// dropdown and selects that row. For example, rows [A, DEFAULT, B] become [DEFAULT, A, B].
        /// When no DEFAULT row exists, one is added at the top with the current CYCLE and PERIOD,
        /// and a null table is first created with three string columns.
        /// </summary>
        private void InitializeBatch()
        {
            bool blnFound = false;
            int i = -1;
            if (_dtBatch != null)
            {
                for (int x = 0; x < _dtBatch.Rows.Count; x++)
                {
                    if (_dtBatch.Rows[x]["BATCH_GROUP"].ToString().Trim() == "DEFAULT")
                    {
                        blnFound = true;
                        i = x;
                        break;
                    }
                }
            }
            else
            {
                _dtBatch = new DataTable();
                _dtBatch.Columns.Add("BATCH_GROUP", Type.GetType("System.String"));
                _dtBatch.Columns.Add("PERIOD", Type.GetType("System.String"));
                _dtBatch.Columns.Add("CYCLE", Type.GetType("System.String"));
            }

            if (blnFound)
            {
                // A DEFAULT row already at index 0 needs no change. Otherwise its values are
                // copied into a new row before the original is deleted, and the copy is inserted
                // at position 0.
                if (i > 0)
                {
                    string batch_group = _dtBatch.Rows[i]["BATCH_GROUP"].ToString().Trim();
                    string period = _dtBatch.Rows[i]["PERIOD"].ToString().Trim();
                    string cycle = _dtBatch.Rows[i]["CYCLE"].ToString().Trim();

                    DataRow newRow = _dtBatch.NewRow();
                    newRow["BATCH_GROUP"] = batch_group;
                    newRow["PERIOD"] = period;
                    newRow["CYCLE"] = cycle;
                    _dtBatch.Rows[i].Delete();
                    _dtBatch.AcceptChanges();
                    _dtBatch.Rows.InsertAt(newRow, 0);
                    _dtBatch.AcceptChanges();
                }
            }
            else
            {
                DataRow drBatch = _dtBatch.NewRow();
                drBatch["BATCH_GROUP"] = "DEFAULT";
                drBatch["CYCLE"] = CYCLE.ToString();
                drBatch["PERIOD"] = PERIOD.ToString();
                _dtBatch.Rows.InsertAt(drBatch, 0);
                _dtBatch.AcceptChanges();
            }


            ddlBatchGroup.DataSource = _dtBatch;
            ddlBatchGroup.DataTextField = "BATCH_GROUP";
            ddlBatchGroup.DataValueField = "BATCH_GROUP";
            ddlBatchGroup.DataBind();

            // Index 0 is always the DEFAULT row after the steps above.
            ddlBatchGroup.SelectedIndex = 0;
        }



        /// <summary>
        /// Creates the empty bonus transaction table, with all columns typed as strings, and the
        /// bonus table with a single placeholder row whose ID is "-1". Both are stored in session.
        /// Calling this again replaces both session tables and drops any rows they held.
        /// </summary>
        private void InitializeAllTables()
        {
            BonusTRX = new DataTable();
            BonusTRX.Columns.Add("BONUSID", Type.GetType("System.String"));
            BonusTRX.Columns.Add("USERID", Type.GetType("System.String"));
            BonusTRX.Columns.Add("TYPE", Type.GetType("System.String"));
            BonusTRX.Columns.Add("CATEGORY", Type.GetType("System.String"));
            BonusTRX.Columns.Add("EMP_NO", Type.GetType("System.String"));
            BonusTRX.Columns.Add("EMP_NAME", Type.GetType("System.String"));
            BonusTRX.Columns.Add("FACTOR", Type.GetType("System.String"));
            BonusTRX.Columns.Add("FIXAMOUNT", Type.GetType("System.String"));
            BonusTRX.Columns.Add("VAR_AMT1", Type.GetType("System.String"));
            BonusTRX.Columns.Add("VAR_AMT2", Type.GetType("System.String"));
            BonusTRX.Columns.Add("HOURLY", Type.GetType("System.String"));
            Session["dtBonusTRX"] = BonusTRX;

            BonusTable = new DataTable();
            BonusTable.Columns.Add("ID", Type.GetType("System.String"));
            BonusTable.Columns.Add("CODE", Type.GetType("System.String"));
            BonusTable.Columns.Add("YEAR", Type.GetType("System.String"));
            BonusTable.Columns.Add("MONTH", Type.GetType("System.String"));
            BonusTable.Columns.Add("FACTOR", Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUS_PAYMENT", Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUS_AMT", Type.GetType("System.String"));
            BonusTable.Columns.Add("NPUP", Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUS_PERIOD", Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUS_CALC_MTH", Type.GetType("System.String"));
            BonusTable.Columns.Add("CLDR_PRD_MTH", Type.GetType("System.String"));
            BonusTable.Columns.Add("MONTH2", Type.GetType("System.String"));
            BonusTable.Columns.Add("YEAR2", Type.GetType("System.String"));
            BonusTable.Columns.Add("VARBONUS1", Type.GetType("System.String"));
            BonusTable.Columns.Add("VARBONUS2", Type.GetType("System.String"));
            BonusTable.Columns.Add("HIRED_BEFORE", Type.GetType("System.String"));
            BonusTable.Columns.Add("TERMINATE_AFTER", Type.GetType("System.String"));
            BonusTable.Columns.Add("ROUNDING", Type.GetType("System.String"));
            BonusTable.Columns.Add("ALLOWNPL", Type.GetType("System.String"));
            BonusTable.Columns.Add("CONFIRM_DUE", Type.GetType("System.String"));
            BonusTable.Columns.Add("AWS_INDICATOR", Type.GetType("System.String"));
            BonusTable.Columns.Add("EXCLUDE_NPL", Type.GetType("System.String"));
            BonusTable.Columns.Add("EXCLUDE_ABS", Type.GetType("System.String"));
            BonusTable.Columns.Add("EXCLUDE_ANN", Type.GetType("System.String"));
            BonusTable.Columns.Add("EXCLUDE_SICK", Type.GetType("System.String"));
            BonusTable.Columns.Add("UNION_TABLE", Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUSCODE", Type.GetType("System.String"));
            BonusTable.Columns.Add("UNIONCODE", Type.GetType("System.String"));

            //add the first row with default value of -1
            DataRow drNew = BonusTable.NewRow();
            drNew["ID"] = "-1";
            BonusTable.Rows.Add(drNew);

            //set the table into session
            Session["dtBonusTable"] = BonusTable;
        }

    }


}
