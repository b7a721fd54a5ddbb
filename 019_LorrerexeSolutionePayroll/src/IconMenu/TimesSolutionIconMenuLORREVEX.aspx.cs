/*
 * Builds a payroll icon menu and runs first-load checks, database script updates and report
 * prompts. Every request rebuilds menu link states from the session user-access table, validates
 * the subscribed headcount, lists assembly versions and maps the auto-prompt frequency code to
 * text. On the first load only, it also checks the tender date, counts employees, shows a
 * password-expiry warning and compares the database script version with a patch version file. When
 * the patch is newer, the hidden field hfIsRunScript makes the modal show. The progress-bar task
 * runs the scripts and leaves success and failure lists in session, which
 * btnLoadAfterProcessed_Click reads to record the new version and write an audit entry. The hidden
 * field hfAutoPrompt carries the decision to show the report prompt, and the OK and Cancel buttons
 * store the user's next show-again date.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ServiceModel;
using System.Data;
using System.Configuration;

using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Web.Base;
using Lorrerex.eSolution.ePayroll.Core;
using BaseAdapter = Lorrerex.eSolution.ePayroll.Core.BaseAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;


using System.IO;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Linq.Expressions;
using System.Data.OleDb;
using System.Text;
using Lorrerex.eSolution.ePayroll.Class;


namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class TimesSolutionIconMenuLORREVEX : EPayrollBasePage
    {
        /// <summary>
        /// Scratch values for the access row being examined in UserAccess; each filtered loop
        /// overwrites them, so they carry no meaning between sections.
        /// </summary>
        string view = string.Empty;
        string NodeID = string.Empty;
        string sUserID = string.Empty;
        /// <summary>
        /// URL holds the url_dpp setup value, and MeMo holds the notice HTML with every url_dpp
        /// placeholder replaced by that URL; both stay empty when the parameter is blank.
        /// </summary>
        public string URL = string.Empty;
        public string MeMo = string.Empty;
        /// <summary>
        /// Set to "1" on first load and cleared after the script task runs.
        /// </summary>
        public string IsPageLoad = string.Empty;
        /// <summary>
        /// tsVersion is the version read from the database version table, and logVersion is the
        /// last line of the patch TsVersion.txt; GetTsVersionDate fills and compares them.
        /// </summary>
        private string tsVersion = string.Empty;
        private string logVersion = string.Empty;
        /// <summary>
        /// Setup parameter: "1" runs the version comparison on first load, and "2" opens the update
        /// modal without a comparison.
        /// </summary>
        public string IsAutoUpdateScript = string.Empty;
        /// <summary>
        /// Setup parameter: only "1" enables the auto-prompt logic at the end of Page_Load.
        /// </summary>
        private string IsAutoPromptInIconMenu = string.Empty;

        #region Property
        private string _AutoPromptBy;

        /// <summary>
        /// Display text for EPayrollSession.ShowAutoPromtBy: "D", "W" or "M" map to Daily, Weekly
        /// or Monthly, and any other code leaves it null.
        /// </summary>
        public string AutoPromptBy
        {
            get { return _AutoPromptBy; }
            set { _AutoPromptBy = value; }
        }
        #endregion Property

        #region Page Load
        /// <summary>
        /// Holds the user's next show-again date as a short date string while ShowAutoPromtBy runs.
        /// </summary>
        private string IsShowAgain = "";
        DataTable dtUserAccess;
        /// <summary>
        /// Start with the login year's whole calendar range; the SaasHeadCount branches narrow them
        /// to the current month.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;
        string sYear;
        /// <summary>
        /// iCount is the counted headcount, iCountSub the decrypted subscribed headcount, and
        /// iAvailable their difference.
        /// </summary>
        int iCount = 0;
        int iCountSub = 0;
        int iAvailable = 0;

        /// <summary>
        /// Runs in this order: session token setup, menu access, first-load checks (tender date,
        /// headcount count, password expiry), headcount validation, the script-update check,
        /// version grid binding and the auto-prompt decision. A headcount problem registers a
        /// logout script and returns early, so the later steps don't run for that request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            DataTable headDt = new DataTable();
            EmployeeAdapter EmpAdapter = new EmployeeAdapter();
            BaseAdapter baseAdapter = new BaseAdapter();
            // Assumes the session already holds a LoginToken, because its Year is read on the next
            // line with no null check.
            LoginToken loginToken = Session["LoginToken"] as LoginToken;
            BaseAdapter EnCryptPwdReset = new BaseAdapter();
            sYear = loginToken.Year;

            // Convert.ToDateTime parses with the current culture, so these strings read as 1
            // January and 31 December only under a day-first date format. For example, year "2024"
            // gives 01/01/2024 to 31/12/2024.
            FromDate = Convert.ToDateTime("01/01/" + sYear);
            ToDate = Convert.ToDateTime("31/12/" + sYear);
            sUserID = EPayrollSession.sUserId;
            // The values are trimmed so that the later exact comparisons with "1", "2" and "Y"
            // match.
            IsAutoUpdateScript = EnCryptPwdReset.LoadSetupParam("auto_update_script", "ePayroll").Trim();
            IsAutoPromptInIconMenu = EnCryptPwdReset.LoadSetupParam("auto_prompt_in_iconmenu", "ePayroll").Trim();

            #region Add on 11/03/2009: Set PayrollToken into Session for Encryption
            // The PayrollToken is built only once per session, on its own short-lived connection,
            // so later requests reuse it.
            if (Session["PayrollToken"] == null)
            {
                base.OpenDB();
                // The token type is created by reflection from an assembly name and a type name,
                // with the open connection and the session LoginToken as constructor arguments.
                object payrollToken = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.ePayroll.Adapter",
                                                                                   "Lorrerex.eSolution.ePayroll.Adapters.PayrollToken",
                                                                                   new object[] { DbConn, (LoginToken)HttpContext.Current.Session["LoginToken"] });
                ReflectionUtilSingleton.Instance.SetSessionInstance("PayrollToken", payrollToken);
                // A non-empty return is treated as failure and shows DbConn.ErrMsg, but the page
                // keeps loading.
                string sReq = ModuleUtil.ProcessRedirectWithQuery("eSolution.ePayroll.Adapters", DbConn);
                if (!String.IsNullOrEmpty(sReq))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                }
                DbConn = null;
                base.CloseDB();
            }
            #endregion

            // Runs on postbacks too, so the link and CSS states are rebuilt from the session
            // access table on every request.
            UserAccess();

            if (!IsPostBack)
            {
                /* Access 1 - telephone no & email */
                lblSupportEmail.Text = "support@payrollhelp.example";
                lblSupportPhone.Text = "(65) 5550 0101";

                // Only the appSetting "support" equal to "malaysia", ignoring case, swaps in the
                // regional contact; a missing or other value keeps the defaults above.
                if (ConfigurationManager.AppSettings["support"] != null && ConfigurationManager.AppSettings["support"].ToString().ToLower() == "malaysia")
                {
                    lblSupportEmail.Text = "support@payrollhelp-my.example";
                    lblSupportPhone.Text = "+603-55500102";
                }

                hfIsRunScript.Value = "";
                IsPageLoad = "1";
                // This connection serves every adapter call below, each passed by ref, until
                // CloseDB near the end of this block.
                base.OpenDB();
                #region Category Table
                // headDt gets rows only if GetHeadCount runs below; the validation region later
                // reads it.
                headDt = new DataTable();
                #endregion
                // The session encryption flag is copied onto the connection before any adapter
                // uses it.
                DbConn.IsEncrypt = EPayrollSession.IsEncrypt;
                // A failed tender-date check only shows the error; it does not stop the page.
                if (!EmpAdapter.CheckTenderDate(ref DbConn))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                }

                #region Headcount Validation
                // The session flag SkipHeadCountChecking bypasses both this counting and the later
                // validation region.
                if (!EPayrollSession.SkipHeadCountChecking)
                {
                    if (iCount == 0 || iCountSub == 0) // avoid headcount calculation every post back
                    {
                        // Uses the DefaultCompany appSetting when present, otherwise the company
                        // of the login session.
                        string company = "";
                        if (System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"] != null)
                        {
                            company = System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                        }
                        else
                        {
                            company = LoginSession.Company;
                        }

                        // Loads the "H" headcount row for the company into headDt. On failure, the
                        // registered script alerts and sends the parent window to the solution's
                        // Logout.aspx, and the return ends Page_Load for this request.
                        if (!baseAdapter.GetHeadCount(ref DbConn, company, "H", ref headDt))
                        {
                            // The doubled backslash leaves a literal \n in the JavaScript string,
                            // which alert shows as a line break.
                            string msg = "HEADCOUNT table is missing. System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";
                            string rootFolder = PathUtil.GetSolutionName();
                            string sJavaScript = @"<script>";
                            sJavaScript = sJavaScript + "alert('" + msg + "');";
                            sJavaScript = sJavaScript + "parent.window.location='/" + rootFolder + "/Logout.aspx';";
                            sJavaScript += @"</script>";
                            // The three logout paths reuse the key "callscriptPwd"; each returns
                            // right after registering, so only one is ever emitted per request.
                            this.ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", sJavaScript);
                            return;
                        }

                        // With HeadCountByNewIC "1", employees are counted with
                        // GetHeadCountByNricByDB instead of GetHeadCountByDB.
                        if (EPayrollSession.HeadCountByNewIC == "1")
                        {
                            DateTime today = DateTime.Today;
                            int currentDaysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
                            // Example: if today is 15 Feb 2024, DaysInMonth returns 29, so the
                            // range becomes 1 Feb to 29 Feb 2024 instead of the login year.
                            if (EPayrollSession.SaasHeadCount == "1") // if true, use month end as actual date
                            {
                                FromDate = new DateTime(today.Year, today.Month, 1);
                                ToDate = new DateTime(today.Year, today.Month, currentDaysInMonth);
                            }
                            if (!baseAdapter.GetHeadCountByNricByDB(ref DbConn, false, FromDate, ToDate, ref iCount))
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                            }
                        }
                        else
                        {
                            if (EPayrollSession.SaasHeadCount == "1") // if true, use month end as actual date
                            {
                                DateTime today = DateTime.Today;
                                int currentDaysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
                                FromDate = new DateTime(today.Year, today.Month, 1);
                                ToDate = new DateTime(today.Year, today.Month, currentDaysInMonth);
                                if (!baseAdapter.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount, null))
                                {
                                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                                }
                            }
                            else
                            {
                                // The year-range query passes GetAccessTokenDB(), while the
                                // monthly query at 173 passes null.
                                if (!baseAdapter.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount, GetAccessTokenDB()))
                                {
                                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                                }
                            }
                        }
                    }
                }
                #endregion
                #region Password Expiry Alert
                // Stays 0 when the check is skipped or fails, so neither warning appears.
                int NoOfDays = 0;

                // In effect this runs only while the session key is unset; the key is set to "1"
                // right after, so the lookup happens once per session.
                if (Session["is_pw_expired_alert_checked"] == null && (string)Session["is_pw_expired_alert_checked"] != "1")
                {
                    if (!EmpAdapter.GetPasswordAlertDays(ref DbConn, false, EPayrollSession.sCompanyProfileCode, EPayrollSession.sUserId, ref NoOfDays))
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    }
                }

                Session["is_pw_expired_alert_checked"] = "1";

                // A positive value is the number of days left (3 gives "will expire in 3 day(s)"),
                // and -99 means it expires today. Zero and other negatives show nothing.
                if (NoOfDays > 0)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Your Login password will expire in " + NoOfDays.ToString() + " day(s)");
                }
                else if (NoOfDays == -99)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Your Login password will expire in Today.");
                }
                #endregion

                base.CloseDB();
            }

            // GetScriptFromMainTain scales its per-script progress steps against this Maximum of
            // 100.
            pbProcessStatus.Maximum = 100;
            pbProcessStatus.Minimum = 1;

            #region DPP

            // When url_dpp is set, its description is the notice template, with a built-in default
            // when the description is blank. Every "url_dpp" token in the text is then replaced
            // with the configured URL.
            URL = EnCryptPwdReset.LoadSetupParam("url_dpp", "ePayroll").Trim();

            if (URL != string.Empty)
            {
                MeMo = EnCryptPwdReset.LoadSetupParamDescNoUpper("url_dpp", "ePayroll").Trim();

                if (MeMo == string.Empty)
                {
                    MeMo = "Please click <a href= \"url_dpp\" target=\"_blank\">here</a> to visit Data Privacy Policy URL.";
                }
                MeMo = MeMo.Replace("url_dpp", URL);
            }

            #endregion
            #region Validate Headcount

            // Runs on every request, but the decryption branch applies only when headDt was filled
            // earlier in this same request; otherwise only the subtraction and token updates run.
            if (!EPayrollSession.SkipHeadCountChecking)
            {
                if (headDt != null && headDt.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(headDt.Rows[0]["HEADCOUNT"].ToString()))
                    {
                        int actualHeadCount = 0;
                        // The stored HEADCOUNT is encrypted. It must decrypt to an integer, or the
                        // user is logged out with the "Incorrect HEAD COUNT" alert.
                        if (int.TryParse(CryptorEngine.Decrypt(headDt.Rows[0]["HEADCOUNT"].ToString(), true), out actualHeadCount))
                        {
                            iCountSub = Convert.ToInt32(CryptorEngine.Decrypt(headDt.Rows[0]["HEADCOUNT"].ToString(), true));
                        }
                        else
                        {
                            string msg = "Incorrect HEAD COUNT value found.System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";
                            string rootFolder = PathUtil.GetSolutionName();
                            string sJavaScript = @"<script>";
                            sJavaScript = sJavaScript + "alert('" + msg + "');";
                            sJavaScript = sJavaScript + "parent.window.location='/" + rootFolder + "/Logout.aspx';";
                            sJavaScript += @"</script>";
                            this.ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", sJavaScript);
                            return;
                        }
                    }
                    else
                    {
                        // A blank HEADCOUNT column also forces the logout script and ends
                        // Page_Load.
                        string msg = "HEAD COUNT cannot be empty.System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";
                        string rootFolder = PathUtil.GetSolutionName();
                        string sJavaScript = @"<script>";
                        sJavaScript = sJavaScript + "alert('" + msg + "');";
                        sJavaScript = sJavaScript + "parent.window.location='/" + rootFolder + "/Logout.aspx';";
                        sJavaScript += @"</script>";
                        this.ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", sJavaScript);
                        return;
                    }
                }
                // Example: 50 subscribed minus 42 counted gives iAvailable 8. Both counts are also
                // written onto the session EPayrollToken for other pages.
                iAvailable = iCountSub - iCount;
                ((EPayrollToken)Session["EpayrollToken"]).iHeadCount = iCount;
                ((EPayrollToken)Session["EpayrollToken"]).iHeadCountSubscribed = iCountSub;
            }
            #endregion

            #region ===  SCRIPT UPDATE ===
            // A second first-load block with its own connection, used by GetTsVersionDate's
            // database read.
            if (!IsPostBack)
            {
                hfIsRunScript.Value = "";
                IsPageLoad = "1";
                base.OpenDB();
                // Only mode "1" compares versions; GetTsVersionDate leaves "1", "F" or "" in
                // hfIsRunScript.
                if (IsAutoUpdateScript == "1")
                {
                    GetTsVersionDate();
                }

                // Mode "2" always takes this first branch, so the else-if is reached only through
                // an "F" that GetTsVersionDate set after writing its red error text to txtStatus.
                if (hfIsRunScript.Value == "1" || IsAutoUpdateScript == "2")
                {
                    ModalPopupExtender1.Show();

                    // The placeholder "0.01", set when the database had no version, shows as
                    // blank. Example text: database "1.05", patch "1.06".
                    string txtScript = "\r\nCurrent Database Version :" + (tsVersion == "0.01" ? "" : tsVersion) + "\r\n";
                    txtScript += "Script Version from Patch :" + logVersion;
                    txtScript += "\r\n\r\nPlease click [ UPDATE SCRIPT ] button to update the database.\r\n";
                    txtScript += "\r\n===========================================\r\n\r\n";
                    txtScript += "Release Note.\r\n..............\r\n";
                    txtScript += GetChangeSetVersion();

                    txtStatus.Text = txtScript;
                }
                else if (hfIsRunScript.Value == "F" || IsAutoUpdateScript == "2")
                {
                    ModalPopupExtender1.Show();
                }
                base.CloseDB();
            }

            #endregion ===  SCRIPT UPDATE ===

            // Rebuilt on every request because the grid is rebound each time.
            BindVersionInformation();

            #region Auto Prompt Popup
            if (IsAutoPromptInIconMenu == "1")
            {
                if (!IsPostBack)
                {
                    // ShowAutoPromtBy only sets hfAutoPrompt to "1"; the client side reacts to
                    // that field.
                    if (EPayrollSession.IsAutoPromRpt == "Y")
                    {
                        ShowAutoPromtBy();
                    }
                }

                if (EPayrollSession.ShowAutoPromtBy == "D")
                    AutoPromptBy = "Daily";
                else if (EPayrollSession.ShowAutoPromtBy == "W")
                    AutoPromptBy = "Weekly";
                else if (EPayrollSession.ShowAutoPromtBy == "M")
                    AutoPromptBy = "Monthly";
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Reads the access table from the session EPayrollToken and uses DataView.RowFilter to
        /// pick rows per menu section. Each section first assigns default links, then blanks the
        /// link and swaps the span's CSS class for any row whose ALLOW_VIEW is "F". Without a
        /// session token nothing changes, and the links keep their markup values.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv;
                dv = new DataView(dtUserAccess);

                // Hide Thrift and loan menu if not LORDEVIA 
                if (EPayrollSession.Customize_Company != "LORDEVIA")
                {
                    liThriftAndLoan.Visible = false;
                }

                // ### Payroll Setup
                dv.RowFilter = "PARENT_ID = '1005010'";

                // The later sections (Payroll, Change Password, E-Document) are nested in this
                // branch. If the first parent has no rows, the else branch blanks every link,
                // whatever rows the other sections have.
                if (dv != null && dv.Count > 0)
                {
                    // Defaults are set first so that a node with no access row stays enabled.
                    href_detail.HRef = "../PayrollSetup/N_EMSDetails.aspx?IconNodeId=200010";
                    
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        // LORREVEX opens its own career page under the same node id, 200011.
                        href_career.HRef = "../LORREVEX/N_Career_LORREVEX.aspx?IconNodeId=200011";
                    }
                    else
                    {
                        href_career.HRef = "../PayrollSetup/N_Career.aspx?IconNodeId=200011";
                    }
                    href_bank.HRef = "../PayrollSetup/N_EMSBank.aspx?IconNodeId=200012";
                    href_employment.HRef = "../PayrollSetup/N_EMSEmployment.aspx?IconNodeId=200013";
                    href_address.HRef = "../PayrollSetup/N_AddressNew.aspx?IconNodeId=200014";
                    href_leavebenefit.HRef = "../PayrollSetup/N_EMSLeaveBenefit.aspx?IconNodeId=200015";
                    href_calendar.HRef = "../PayrollSetup/N_EMSCalendar.aspx?IconNodeId=200016";
                    href_misc.HRef = "../PayrollSetup/N_EMSMisc.aspx?IconNodeId=200017";
                    href_freefield.HRef = "../PayrollSetup/N_EMSFreeField.aspx?IconNodeId=200018";
                    href_exitrecord.HRef = "../PayrollSetup/N_EMSExitRecord.aspx?IconNodeId=200019";

                    // Each row is tested against all ten node ids; a node id that never appears
                    // with "F" keeps its link.
                    for (int i = 0; i < dv.Count; i++)
                    {
                        NodeID = dv[i]["NODE_ID"].ToString();
                        view = dv[i]["ALLOW_VIEW"].ToString();

                        //Employee detail access
                        if (NodeID == "200010" && view == "F")
                        {
                            span_detail.Attributes.Add("class", "epayroll ems-detail-dis");
                            href_detail.HRef = "";
                        }

                        //Career Details
                        if (NodeID == "200011" && view == "F")
                        {
                            span_career.Attributes.Add("class", "epayroll ems-career-dis");
                            href_career.HRef = "";
                        }

                        // Bank
                        if (NodeID == "200012" && view == "F")
                        {
                            span_bank.Attributes.Add("class", "epayroll ems-bank-dis");
                            href_bank.HRef = "";
                        }

                        // Employement
                        if (NodeID == "200013" && view == "F")
                        {
                            span_employment.Attributes.Add("class", "epayroll ems-employment-dis");
                            href_employment.HRef = "";
                        }

                        // address
                        if (NodeID == "200014" && view == "F")
                        {
                            span_address.Attributes.Add("class", "epayroll ems-address-dis");
                            href_address.HRef = "";
                        }

                        // Leave and benefits
                        if (NodeID == "200015" && view == "F")
                        {
                            span_leavebenefit.Attributes.Add("class", "epayroll ems-leavebefenits-dis");
                            href_leavebenefit.HRef = "";
                        }

                        // Calendar
                        if (NodeID == "200016" && view == "F")
                        {
                            span_calendar.Attributes.Add("class", "epayroll ems-calendar-dis");
                            href_calendar.HRef = "";
                        }

                        // Misc
                        if (NodeID == "200017" && view == "F")
                        {
                            span_misc.Attributes.Add("class", "epayroll ems-misc-dis");
                            href_misc.HRef = "";
                        }

                        // Free Field
                        if (NodeID == "200018" && view == "F")
                        {
                            span_freefeild.Attributes.Add("class", "epayroll ems-freefield-dis");
                            href_freefield.HRef = "";
                        }

                        // Exit Records
                        if (NodeID == "200019" && view == "F")
                        {
                            span_exitrecords.Attributes.Add("class", "epayroll ems-existrecord-dis");
                            href_exitrecord.HRef = "";
                        }
                    }

                    //### Payroll
                    dv.RowFilter = "PARENT_ID = '3005020'";

                    if (dv != null && dv.Count > 0)
                    {
                        href_epayroll.HRef = "../PayrollSetup/N_E_Payroll.aspx?IconNodeId=300010";
                        href_statutory.HRef = "../PayrollSetup/N_PayrollStatutoryReq.aspx?IconNodeId=300011";
                        href_allowance.HRef = "../PayrollSetup/N_PayrollAllowanceDeduction.aspx?IconNodeId=300012";
                        // The thrift link uses node 300014 and stop payment uses 300013, which
                        // matches the ids tested in the loop below.
                        href_thrift.HRef = "../PayrollSetup/N_ThriftAndLoan.aspx?IconNodeId=300014";
                        href_stoppayment.HRef = "../PayrollSetup/N_PayrollNoticePeriod.aspx?IconNodeId=300013";

                        // Hide Thrift and loan menu if not LORDEVIA 
                        if (EPayrollSession.Customize_Company != "LORDEVIA")
                        {
                            liThriftAndLoan.Visible = false;
                        }

                        for (int i = 0; i < dv.Count; i++)
                        {
                            NodeID = dv[i]["NODE_ID"].ToString();
                            view = dv[i]["ALLOW_VIEW"].ToString();

                            //ePayroll Access
                            if (NodeID == "300010" && view == "F")
                            {
                                span_epayroll.Attributes.Add("class", "epayroll ems-epayroll-dis");
                                href_epayroll.HRef = "";
                            }

                            // Statutory
                            if (NodeID == "300011" && view == "F")
                            {
                                span_statutory.Attributes.Add("class", "epayroll ems-statutory-dis");
                                href_statutory.HRef = "";
                            }

                            // Allowance
                            if (NodeID == "300012" && view == "F")
                            {
                                span_allowance.Attributes.Add("class", "epayroll ems-allownace-dis");
                                href_allowance.HRef = "";
                            }

                            // Stop Payment
                            if (NodeID == "300013" && view == "F")
                            {
                                span_stoppayment.Attributes.Add("class", "epayroll ems-stoppaymen-dis");
                                href_stoppayment.HRef = "";
                            }

                            // Thrift and Loan
                            if (NodeID == "300014" && view == "F")
                            {
                                span_thriftloan.Attributes.Add("class", "epayroll ems-epayroll-dis");
                                href_thrift.HRef = "";
                            }

                        }
                    }

                    //### Change Password
                    dv.RowFilter = "NODE_ID = '5030'";
                    if (dv != null && dv.Count > 0)
                    {
                        href_changepassword.HRef = "../Utility/ChangePassword.aspx";
                        view = dv[0]["ALLOW_VIEW"].ToString();

                        if (view == "F")
                        {
                            href_changepassword.HRef = "";
                            span_changepassword.Attributes.Add("class", "epayroll ems-changepassword-dis");
                        }
                    }

                    // ### E-Document
                    dv.RowFilter = "NODE_ID = '5015'";

                    if (dv != null && dv.Count > 0)
                    {
                        href_edocument.HRef = "../EDocument/N_eDocument.aspx";
                        view = dv[0]["ALLOW_VIEW"].ToString();

                        if (view == "F")
                        {
                            href_edocument.HRef = "";
                            span_edocument.Attributes.Add("class", "epayroll ems-statutory-dis");
                        }
                    }

                }
                else
                {
                    // Blanking HRef leaves the anchors in place but without a target; the span CSS
                    // classes are not changed here.
                    href_detail.HRef = "";
                    href_career.HRef = "";
                    href_bank.HRef = "";
                    href_employment.HRef = "";
                    href_address.HRef = "";
                    href_leavebenefit.HRef = "";
                    href_calendar.HRef = "";
                    href_misc.HRef = "";
                    href_freefield.HRef = "";
                    href_exitrecord.HRef = "";

                    href_epayroll.HRef = "";
                    href_statutory.HRef = "";
                    href_allowance.HRef = "";
                    href_stoppayment.HRef = "";
                    href_thrift.HRef = "";

                    href_changepassword.HRef = "";
                    href_edocument.HRef = "";
                }
            }
        }

        #region Functions
        /// <summary>
        /// Handler for the progress bar's server task. It runs every listed script, then clears
        /// IsPageLoad and marks hfIsRunScript "C" for the finished state.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            GetScriptFromMainTain(e);
            IsPageLoad = "";
            hfIsRunScript.Value = "C";
        }

        /// <summary>
        /// Reads the failure and success lists that GetScriptFromMainTain left in session; the
        /// stored StringBuilders become text through ToString. With no failures, a new version row
        /// is inserted from the patch file and a success audit follows. Any failure skips the
        /// version row and audits the failure list. When both lists are empty, no audit is written.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            string txtScript = "Script Updating completed. Please see log.\r\n=========================================\r\n\r\n";
            string sFScriptfileList = string.Empty;
            string sSucslist = string.Empty;
            if (Session["session_fail_script_run"] != null)
            {
                sFScriptfileList = Session["session_fail_script_run"].ToString().Trim();
            }
            if (Session["session_success_script_run"] != null)
            {
                sSucslist = Session["session_success_script_run"].ToString().Trim();
            }
            if (sFScriptfileList.Trim() != string.Empty)
            {
                txtScript += "Fail Script: Please calls support at 55500101 for assistance.!\r\n-------------------------------------------\r\n";
                txtScript += sFScriptfileList + "\r\n\r\n================================================\r\n\r\n";
                txtScript += "Release Note.\r\n..............\r\n";
                string sChagesetlist = GetChangeSetVersion();
                txtScript += sChagesetlist;
            }
            else
            {
                // Assigns rather than appends, replacing the "completed" header with the
                // up-to-date message.
                txtScript = "\r\nCurrent version of the database is updated.\r\n===========================================\r\n\r\n";
                txtScript += "Release Note.\r\n..............\r\n";
                string sChagesetlist = GetChangeSetVersion();
                txtScript += sChagesetlist;

            }
            #region Update Ts_Version Table

            // This local shadows the field and rereads the patch version file.
            string logVersion;
            logVersion = GetlogVersion();

            if (sFScriptfileList.Trim() == String.Empty)
            {
                base.OpenDB();
                BaseAdapter baseAdapter = new BaseAdapter();
                TsVersion tsv = new TsVersion();
                tsv.Vesion = logVersion;
                tsv.ModifyDate = DateTime.Now;
                tsv.Category = "EPAYROLL";
                tsv.Type = "SQL";
                // If the insert fails, the error shows and the method returns before the audit and
                // before the modal is reopened.
                if (!baseAdapter.InsertTsVersion(ref DbConn, tsv))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "TS Version table update fail.\r\n" + baseAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }
                base.CloseDB();
            }

            #endregion Update Ts_Version Table

            if (sFScriptfileList != string.Empty)
            {
                AuditAll(logVersion, "Script Update Fail.", sFScriptfileList);
            }
            else if (sSucslist != String.Empty)
            {
                AuditAll(logVersion, "Sript Update Success.", sSucslist);
            }

            ModalPopupExtender1.Show();
            txtStatus.Text = txtScript;
        }

        /// <summary>
        /// Builds a SQL connection string from the session DbToken using positional placeholders:
        /// {0} database, {1} user, {2} Id as pwd, {3} server and {4} a packet size of 8060. Returns
        /// null when the session has no token.
        /// </summary>
        public string ConnectionString()
        {
            string sConn;
            DbToken ObjToken = (DbToken)Session["DbToken"];

            if (ObjToken != null)
            {
                sConn = string.Format("data source={3};packet size={4};user id={1};pwd={2};persist security info=False;initial catalog={0}",
                ObjToken.Database, ObjToken.User, ObjToken.Id, ObjToken.Server, 8060);
            }
            else
            {
                sConn = null;
            }
            return sConn;
        }

        /// <summary>
        /// Returns the last line of ~/Maintain/TsVersion.txt, even if that line is blank. For
        /// example, lines "1.04" and "1.05" give "1.05". A missing or empty file gives "".
        /// </summary>
        private string GetlogVersion()
        {
            string logVersion = String.Empty;
            string logfile = Server.MapPath(@"~/Maintain/") + @"TsVersion.txt";

            if (File.Exists(logfile))
            {
                foreach (string line in File.ReadLines(logfile))
                {
                    logVersion = line;
                }
            }
            return logVersion;
        }

        /// <summary>
        /// Returns the whole TsChangeSet.txt with each line ending in CRLF, or "" when the file is
        /// absent.
        /// </summary>
        private string GetChangeSetVersion()
        {
            string logVersion = String.Empty;
            string logfile = Server.MapPath(@"~/Maintain/") + @"TsChangeSet.txt";

            if (File.Exists(logfile))
            {
                foreach (string line in File.ReadLines(logfile))
                {
                    logVersion = logVersion + line + "\r\n";
                }
            }
            return logVersion;
        }

        /// <summary>
        /// Runs each script listed in the linkage table in row order and reports progress before
        /// each one. For example, with four rows and Maximum 100, the steps are 0, 25, 50 and 75,
        /// then a final 100. Success and failure lines collect separately, and both builders go
        /// into session for btnLoadAfterProcessed_Click.
        /// </summary>
        private void GetScriptFromMainTain(EO.Web.ProgressTaskEventArgs e)
        {
            DataTable ScriptDt = GetScriptName();
            BaseAdapter baseAdapter = new BaseAdapter();
            StringBuilder sbSuccess = new StringBuilder();
            StringBuilder sbFail = new StringBuilder();

            if (ScriptDt != null && ScriptDt.Rows.Count > 0)
            {
                for (int i = 0; i < ScriptDt.Rows.Count; i++)
                {
                    // Reset per row, so one script's error does not mark later scripts as failed.
                    baseAdapter.ErrMsg = string.Empty;
                    int value = Convert.ToInt32(i * pbProcessStatus.Maximum / ScriptDt.Rows.Count);
                    // RELATIVE_PATH is mapped to a physical path; FILE_DESC labels the progress
                    // messages and the log entry.
                    string FilePath = Server.MapPath(ScriptDt.Rows[i]["RELATIVE_PATH"].ToString().Trim());
                    string Description = ScriptDt.Rows[i]["FILE_DESC"].ToString().Trim();
                    string extension = Path.GetExtension(FilePath).ToLower();
                    string extensionpath = Path.GetDirectoryName(FilePath);
                    string filename = Path.GetFileName(FilePath);

                    if (!File.Exists(FilePath))
                    {
                        sbFail.Append("Fail: Script not found: [" + Description + "] " + "\r\n");
                        e.UpdateProgress(value, "Fail: Script not found: [" + Description + "] ");
                        baseAdapter.ErrMsg = "Script file not found.";
                    }
                    else
                    {
                        // Success is judged only by ErrMsg staying empty after the call, since
                        // ExecuteScript's return is not used.
                        baseAdapter.ExecuteScript(ConnectionString(), FilePath, extension, extensionpath, filename);

                        if (baseAdapter.ErrMsg == string.Empty)
                        {
                            sbSuccess.Append("Success :" + Description + "\r\n");
                            e.UpdateProgress(value, "Updating script. Please wait...");
                        }
                        else
                        {
                            sbFail.Append("Fail: [" + Description + "] " + baseAdapter.ErrMsg + "\r\n");
                            e.UpdateProgress(value, "Fail: [" + Description + "] " + baseAdapter.ErrMsg);
                        }
                    }

                    // Logs every script, success or failure; an empty ErrMsg is written as
                    // "Success".
                    LogFile(Description, LoginSession.Company, baseAdapter.ErrMsg);
                }

                e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");
                Session["session_fail_script_run"] = sbFail;
                Session["session_success_script_run"] = sbSuccess;
            }
            else
            {
                // No rows means the linkage file was missing, empty or unreadable; the reason
                // comes from the static ErrorMessage set in GetScriptName and is cleared
                // afterwards.
                sbFail.Append("Fail:" + EWSoftware.Web.BasePageEWS.ErrorMessage + "\r\n");
                e.UpdateProgress(0, "Fail: " + EWSoftware.Web.BasePageEWS.ErrorMessage);

                LogFile("Error", LoginSession.Company, baseAdapter.ErrMsg);

                e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");
                Session["session_fail_script_run"] = sbFail;
                Session["session_success_script_run"] = sbSuccess;

                EWSoftware.Web.BasePageEWS.ErrorMessage = string.Empty;
            }
        }

        /// <summary>
        /// Loads the script list from ~/Maintain/MaintainDataLinkage.xml. An absent folder or file
        /// returns an empty table, and an adapter error is copied into the static ErrorMessage for
        /// GetScriptFromMainTain.
        /// </summary>
        private DataTable GetScriptName()
        {
            BaseAdapter baseAdapter = new BaseAdapter();
            string rootPath = Server.MapPath(@"~/Maintain/");
            string TsVersionLinkageFile = rootPath + @"MaintainDataLinkage.xml";
            DataTable dt = new DataTable();

            if (Directory.Exists(rootPath) && File.Exists(TsVersionLinkageFile))
            {
                dt = baseAdapter.GetLinkageData(TsVersionLinkageFile);
            }

            if (baseAdapter.ErrMsg != string.Empty)
            {
                EWSoftware.Web.BasePageEWS.ErrorMessage = baseAdapter.ErrMsg;
            }
            baseAdapter = null;
            return dt;

        }

        /// <summary>
        /// Sets hfIsRunScript to "1" when the patch version is newer than the database version. An
        /// unparseable or non-"major.minor" value sets "F" with red text. A database read failure
        /// or an empty patch file returns false and leaves the field as Page_Load cleared it. Only
        /// a completed comparison returns true.
        /// </summary>
        public bool GetTsVersionDate()
        {
            DataTable dmDataDt = new DataTable();
            BaseAdapter baseAdapter = new BaseAdapter();

            if (!baseAdapter.GetTsVersion(ref DbConn, ref dmDataDt))
            {
                return false;
            }

            if (dmDataDt != null && dmDataDt.Rows.Count > 0)
            {
                // Only the first row's VERSION is used, trimmed and uppercased.
                tsVersion = dmDataDt.Rows[0]["VERSION"].ToString().Trim().ToUpper();
            }

            logVersion = GetlogVersion();
            if (logVersion == string.Empty)
            {
                hfIsRunScript.Value = "";
                return false;
            }

            #region Check Current Version And Ts_version Date

            // An empty database version becomes "0.01", so any real patch version compares as
            // newer.
            if (tsVersion == string.Empty) { tsVersion = "0.01"; } //00.01 -> 0.01
            decimal ltsVersion = 0;
            decimal llogVersion = 0;

            if (!IsDecimal(tsVersion, out ltsVersion))
            {
                txtStatus.Text = "Invalid script version number in Database.\r\n" +
                                 "Please calls support at 55500101 for assistance.";
                txtStatus.ForeColor = System.Drawing.Color.Red;
                hfIsRunScript.Value = "F";
                return false;
            }
            if (!IsDecimal(logVersion, out llogVersion))
            {
                txtStatus.Text = "Invalid script version number in Patch.\r\n" +
                                 "Please calls support at 55500101 for assistance.";
                txtStatus.ForeColor = System.Drawing.Color.Red;
                hfIsRunScript.Value = "F";
                return false;
            }

            // Decimal keeps trailing zeros, so "1.10" splits into "1" and "10". A value with no
            // dot, such as "2", splits into one part and is rejected below.
            string[] s = llogVersion.ToString().Split('.');
            string[] t = ltsVersion.ToString().Split('.');

            if (s.Length != 2)
            {
                txtStatus.Text = "Invalid script version number in Patch.\r\n" +
                                 "Please calls support at 55500101 for assistance.";
                txtStatus.ForeColor = System.Drawing.Color.Red;
                hfIsRunScript.Value = "F";
                return false;
            }
            if (t.Length != 2)
            {
                txtStatus.Text = "Invalid script version number in Database.\r\n" +
                                 "Please calls support at 55500101 for assistance.";
                txtStatus.ForeColor = System.Drawing.Color.Red;
                hfIsRunScript.Value = "F";
                return false;
            }
            // Major numbers are compared first, then minor numbers as integers. Patch 1.10 against
            // database 1.9 compares 10 with 9 and requests the update. Patch 1.05 against 1.5
            // compares 5 with 5 and does not.
            if (Convert.ToInt32(s[0]) > Convert.ToInt32(t[0]))
            {
                hfIsRunScript.Value = "1";
            }
            else if ((Convert.ToInt32(s[0]) == Convert.ToInt32(t[0])) && (Convert.ToInt32(s[1]) > Convert.ToInt32(t[1])))
            {
                hfIsRunScript.Value = "1";
            }
            else
            {
                hfIsRunScript.Value = "";
            }
            #endregion

            return true;
        }

        /// <summary>
        /// A wrapper over decimal.TryParse with the current culture; on failure dVersion is 0.
        /// </summary>
        private bool IsDecimal(string version, out decimal dVersion)
        {
            if (decimal.TryParse(version, out dVersion))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends one entry to ~/Maintain/Log/Log.txt, creating the folder and file first if
        /// needed. If the file can't be created, nothing is written. The entry records only the
        /// date, as yyyy-MM-dd, and "Fail - " plus the message when errorMsg is non-empty.
        /// </summary>
        private void LogFile(string executedFileName, string company, string errorMsg)
        {
            bool fileFound = false;
            string logRootPath = Server.MapPath(@"~/Maintain/Log/");
            string logFilePath = logRootPath + @"Log.txt";

            if (!System.IO.Directory.Exists(logRootPath))
            {
                System.IO.Directory.CreateDirectory(logRootPath);
            }

            if (File.Exists(logFilePath))
            {
                fileFound = true;
            }
            else
            {
                try
                {
                    File.Create(logFilePath).Close();
                    fileFound = true;
                }
                catch (Exception ex)
                {
                    fileFound = false;
                    errorMsg = ex.ToString();
                }
            }
            if (fileFound)
            {
                StreamWriter sw = File.AppendText(logFilePath);
                try
                {
                    string status = string.IsNullOrEmpty(errorMsg) ? "Success" : "Fail - " + errorMsg;

                    sw.WriteLine("Filename : " + executedFileName);
                    sw.WriteLine("DB : " + company);
                    DateTime CurrentDate = DateTime.Now;
                    sw.WriteLine("Datetime : " + CurrentDate.ToString("yyyy-MM-dd"));
                    sw.WriteLine("Note : " + status);
                    sw.WriteLine("-------------------------------------------------------");
                }
                catch (Exception ex)
                {
                    errorMsg = ex.ToString();
                }
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Sends one audit record through the audit service client with the current access token.
        /// It carries the login period and cycle, the "EXECUTE" operation, the version as the new
        /// value, the message as description and the script list as other description.
        /// </summary>
        private void AuditAll(string Version, string Message, string Log)
        {
            AccessToken accessToken = GetAccessToken();
            AuditService.AuditBALClient aclient = new AuditService.AuditBALClient();
            Audit audit = new Audit();
            audit.Period.Value = LoginSession.Period;
            audit.Cycle.Code = LoginSession.Cycle;
            audit.Operation = "EXECUTE";
            audit.NewValue = "Version: " + Version;
            audit.TableName = "Script Update";
            audit.Description = Message;
            audit.User.UserID = EPayrollSession.sUserId;
            audit.TranStamp = DateTime.Now;
            audit.Otherdesciption = Log;
            aclient.InsertAuditMain(audit, accessToken);
        }

        #endregion

        #region Event

        private void BindVersionInformation()
        {
            // Lists the application's bin folder. Only Lorrerex DLLs are read, and just the three
            // mapped below are shown.
            string[] b = Directory.GetFiles(Server.MapPath(String.Format(@"/{0}/bin",PathUtil.GetSolutionName())));
            DataTable tbl = new DataTable();
            tbl.Columns.Add("FILE_NAME");
            tbl.Columns.Add("VERSION");
            tbl.Columns.Add("MODIFIED_DATE");

            foreach (var group in b)
            {
                FileInfo fileinfo = new FileInfo(group);

                // only dlls
                if (fileinfo.Name.ToLower().Substring(fileinfo.Name.Length - 4).Equals(".dll"))
                {
                    string sLastModified = File.Exists(group) == true ? fileinfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss") : "Not available";
                    if (!string.IsNullOrEmpty("Lorrerex"))
                    {
                        // Only the text before the first dot is compared, uppercased.
                        string[] arrayName = fileinfo.Name.Split('.');
                        if (arrayName.Length == 0 || !arrayName[0].Trim().ToUpper().Equals("LORREREX"))
                            continue;
                    }

                    string sVersion = "";
                    try
                    {
                        // A file whose version info can't be read is still listed, with an empty
                        // version.
                        sVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(fileinfo.FullName).FileVersion;
                    }
                    catch { }
                    //Lorrerex.eSolution.ePayroll.dll - ePayroll
                    //Lorrerex.eSolution.ePayroll.Iras.dll - Income Tax
                    //Lorrerex.PayrollCore.dll - Payroll Engine

                    if (fileinfo.Name == "Lorrerex.eSolution.ePayroll.dll" ||
                        fileinfo.Name == "Lorrerex.eSolution.ePayroll.Iras.dll" ||
                        fileinfo.Name == "Lorrerex.PayrollCore.dll")
                    {
                        string sFileName = string.Empty;

                        if (fileinfo.Name == "Lorrerex.eSolution.ePayroll.dll")
                        {
                            sFileName = "E-Payroll";
                        }
                        if (fileinfo.Name == "Lorrerex.eSolution.ePayroll.Iras.dll")
                        {
                            sFileName = "Income Tax";
                        }
                        if (fileinfo.Name == "Lorrerex.PayrollCore.dll")
                        {
                            sFileName = "Payroll Engine";
                        }

                        // The Income Tax row is kept only when the session country is "SINGAPORE".
                        if (EPayrollSession.Country != "SINGAPORE" && sFileName == "Income Tax") { continue; }


                        DataRow row = tbl.NewRow();
                        row["FILE_NAME"] = sFileName;
                        row["MODIFIED_DATE"] = sLastModified;
                        row["VERSION"] = sVersion;
                        tbl.Rows.Add(row);
                    }
                }
            }
            // Rows appear in the order Directory.GetFiles returned the files.
            gvVersion.DataSource = tbl;
            gvVersion.DataBind();
        }

        /// <summary>
        /// Sets hfAutoPrompt to "1" unless the stored show-again date suppresses it; a missing date
        /// always shows. Daily mode hides only when the stored date equals today. Other modes show
        /// on Mondays, on or after the stored date, or on the first of the month. Example: weekly,
        /// stored the 10th, today Wednesday the 8th, gives hidden.
        /// </summary>
        protected void ShowAutoPromtBy()
        {
            bool ShowAutoPrompt = true;
            IsShowAgain = EPayrollSession.sIsShowAgain;

            // The date is formatted dd/MM/yyyy and parsed back with the current culture, and so is
            // the stored date below; the comparisons depend on that culture reading day first.
            string CurrentDate = DateTime.Now.ToString("dd/MM/yyyy");
            CurrentDate = Convert.ToDateTime(CurrentDate).ToShortDateString();
            String DayOfWeek = System.DateTime.Now.DayOfWeek.ToString();
            // Despite its name, this holds the first day of the current month.
            DateTime LastDayOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            if (!string.IsNullOrEmpty(IsShowAgain))
            {
                IsShowAgain = Convert.ToDateTime(IsShowAgain).ToShortDateString();

                if (EPayrollSession.ShowAutoPromtBy == "D")
                {
                    if ((DateTime.Compare(Convert.ToDateTime(IsShowAgain), Convert.ToDateTime(CurrentDate)) == 0))
                    {
                        ShowAutoPrompt = false;
                    }
                }
                else if (DayOfWeek.Equals("Monday"))
                {
                    ShowAutoPrompt = true;
                }
                else if (Convert.ToDateTime(IsShowAgain) <= Convert.ToDateTime(CurrentDate))
                {
                    ShowAutoPrompt = true;
                }
                else if (LastDayOfMonth.ToShortDateString() == DateTime.Now.ToShortDateString())
                {
                    ShowAutoPrompt = true;
                }
                else
                {
                    ShowAutoPrompt = false;
                }
            }
            if (ShowAutoPrompt)
            {
                hfAutoPrompt.Value = "1";
            }
        }

        /// <summary>
        /// Counts the auto-prompt report rows for the user and login period. When there are any, it
        /// puts the user id in session and opens the prompting dialogue page; otherwise it warns
        /// that there is nothing to show.
        /// </summary>
        protected void AutoPromtReport()
        {
            base.OpenDB();

            AutoPromptProfileItem dmData = new AutoPromptProfileItem();
            dmData.UserId = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            dmData.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            int iCount = 0;
            AutoPromptAdapter apAdapter = new AutoPromptAdapter();


            apAdapter.OpenDataTablebyDateField_Thet(ref DbConn, false, dmData, ref iCount, null);


            if (iCount != 0)
            {
                Session["UserId"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                string strStyle = "center=yes,edge=raised,help=no,resizable=1,scrollbars=1,status=1,";
                string strPath = "../ReportFlex/AutoPromptingDialogue.aspx?";
                ShowDialogPopup(this.Page, strPath, strStyle);
            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "No record to display.");
            }

            base.CloseDB();
        }

        /// <summary>
        /// Sets the next show-again date by mode: D gives now, W adds 7 days (3 Mar gives 10 Mar),
        /// M adds one month, and anything else adds 99 years. A daily date equal to today is what
        /// ShowAutoPromtBy hides for the rest of that day. The session copy changes only after the
        /// service call succeeds.
        /// </summary>
        private void UpdateIsShowAgainRPT()
        {
            UserSetupBO objdata = new UserSetupBO();
            EmployeeService.EmployeeBALClient aclient = new EmployeeService.EmployeeBALClient();

            // Falls back to the login employee number when the session user id is empty.
            if (string.IsNullOrEmpty(EPayrollSession.sUserId))
            { objdata.USERID = LoginSession.EmpNo; }
            else
            { objdata.USERID = EPayrollSession.sUserId; }

            if (EPayrollSession.ShowAutoPromtBy == "D")
            {
                objdata.IS_SHOW_AGAIN = DateTime.Now;
            }
            else if (EPayrollSession.ShowAutoPromtBy == "W")
            {
                objdata.IS_SHOW_AGAIN = DateTime.Now.AddDays(7);
            }
            else if (EPayrollSession.ShowAutoPromtBy == "M")
            {
                objdata.IS_SHOW_AGAIN = DateTime.Now.AddMonths(1);
            }
            else
            {
                objdata.IS_SHOW_AGAIN = DateTime.Now.AddYears(99);
            }

            try
            {
                AccessToken accessToken = GetAccessToken();
                aclient.UpdateAutoPromptIsShowAgain(objdata, accessToken);
                EPayrollSession.sIsShowAgain = objdata.IS_SHOW_AGAIN.ToShortDateString();
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Opens the report first; the next date is stored only when the checkbox is ticked.
        /// Clearing hfAutoPrompt stops the prompt on this page.
        /// </summary>
        protected void btnChangeOk_Click(object sender, EventArgs e)
        {
            AutoPromtReport();

            if (chkAPromtShow.Checked == true)
            {
                UpdateIsShowAgainRPT();
            }

            hfAutoPrompt.Value = "";
        }

        /// <summary>
        /// Cancel always stores the next show-again date, so the prompt is held back until that
        /// date.
        /// </summary>
        protected void btnChangeCancel_Click(object sender, EventArgs e)
        {
            UpdateIsShowAgainRPT();

            hfAutoPrompt.Value = "";
        }
        #endregion Event
    }
}
