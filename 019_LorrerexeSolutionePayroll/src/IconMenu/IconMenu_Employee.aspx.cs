/*
 * Serves the employee landing dashboard of a payroll web application. On first load it greets the
 * user and fills the dashboard counts and the DLL and database version labels. It checks
 * subscribed head count against used head count, and when the subscription row is missing or
 * invalid it sends the browser to the logout page through a startup script. It also warns about
 * password expiry and retirement age, then compares the database script version with the patch's
 * TsVersion.txt to decide whether to show the update popup. The progress bar task runs every
 * script listed in MaintainDataLinkage.xml and leaves success and failure logs in session; the
 * follow-up button click reads those logs, records the new version and writes an audit entry.
 * Static web methods serve chart data and employee detail or payroll summaries to client script,
 * and each opens its own connection from the session DbToken.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DataUtil;
using System.IO;
using System.Data;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.Core;
using BaseAdapter = Lorrerex.eSolution.ePayroll.Core.BaseAdapter;
using System.Web.Services;
using System.Web.Script.Services;
using System.Web;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using EO.Web;
using EWSoftware.Web;
using System.Collections.Generic;
using System.Linq;




namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class IconMenu_Employee : EPayrollBasePage
    {
        #region Variable

        /// <summary>
        /// Copied from the login session on first load. LoadData reads characters 0-3 as the year
        /// and 4-5 as the month, so the value must be at least six characters in year-then-month
        /// form.
        /// </summary>
        private string PERIOD = string.Empty;
        private string CYCLE = string.Empty;
        private string BATCH_GROUP;
        public int ShowBankNotTally = 0;
        public String ShowBankNotTallyUrl = String.Empty;
        private DataTable dtUserAccess = null;
        private string view = String.Empty;
        private string NodeID = String.Empty;
        /// <summary>
        /// Used head count. Both this and iCountSub start at zero on every request, because page
        /// fields are rebuilt for each request.
        /// </summary>
        private int iCount = 0;
        /// <summary>
        /// Subscribed head count, decrypted from the HEADCOUNT column of the row that GetHeadCount
        /// returns.
        /// </summary>
        private int iCountSub = 0;
        private int iTotalCntr = 0;
        /// <summary>
        /// Subscribed minus used head count. When it is zero the label shows "-" instead of 0.
        /// </summary>
        private int iAvailable = 0;
        private string sUserID = String.Empty;
        /// <summary>
        /// Data privacy policy URL from the setup parameter url_dpp. MeMo holds the matching HTML
        /// message, with every "url_dpp" token replaced by this URL.
        /// </summary>
        public string URL = String.Empty;
        public string MeMo = String.Empty;
        /// <summary>
        /// Set to "1" on first load and cleared once the progress task has run the scripts.
        /// </summary>
        public string IsPageLoad = String.Empty;
        /// <summary>
        /// Version string read from the database TS version table, trimmed and upper-cased.
        /// GetTsVersionDate substitutes "0.01" when the table gives nothing.
        /// </summary>
        private string tsVersion = string.Empty;
        /// <summary>
        /// Last line of the patch's TsVersion.txt, filled by GetlogVersion.
        /// </summary>
        private string logVersion = string.Empty;
        private Dictionary<string, object> _dic;
        /// <summary>
        /// FromDate and ToDate span the login year by default. MustLoad narrows them to the current
        /// calendar month when SaasHeadCount is "1".
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;
        private string sYear;
        public Dictionary<string, object> dic
        {
            get { return _dic; }
            set { _dic = value; }
        }
        /// <summary>
        /// Setup flag auto_update_script. "1" makes the page compare versions; "2" always shows the
        /// update popup.
        /// </summary>
        public string IsAutoUpdateScript = String.Empty;
        /// <summary>
        /// Filled only when the landing-page-notification flag equals "1"; otherwise it stays
        /// empty.
        /// </summary>
        public string Notification = String.Empty;
        /// <summary>
        /// Static, so one value is held by the whole application domain and every request sees it.
        /// GetEmployeePayroll overwrites it with the requested cycle.
        /// </summary>
        public static string PayrollCycle = String.Empty;

        #endregion

        #region PageLoad


        /// <summary>
        /// Reads the setup parameters on every request, postbacks included, so these public fields
        /// are filled for each render. Everything else runs only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseAdapter adp = new BaseAdapter();
            IsAutoUpdateScript = adp.LoadSetupParam("auto_update_script", "ePayroll").Trim();
            string Flag_Notification = adp.LoadSetupParam("landing-page-notification", "ePayroll").Trim();
            if (Flag_Notification == "1")
            {
                Notification = adp.LoadSetupParamDescNoUpper("landing-page-notification", "ePayroll").Trim();
            }


            if (!IsPostBack)
            {
                // Must be set before LoadData, because LoadData splits PERIOD into year and month.
                PERIOD = LoginSession.Period;
                CYCLE = LoginSession.Cycle;
                BATCH_GROUP = "DEFAULT";
                // Called outside the try block, so an exception thrown here is not turned into the
                // error message box below.
                BindVersionInformation();


                try
                {
                    LoadData();

                    // Hours 0-11 give morning, 12-16 give afternoon, and 17 onward give evening.
                    // For example, 16:59 is afternoon and 17:00 is evening.
                    if (DateTime.Now.Hour < 12)
                        lblGreeting.Text = "Good Morning " + EPayrollSession.sUserId + ", Today is " + DateTime.Now.ToString("dd-MMM-yyyy");
                    else if (DateTime.Now.Hour < 17)
                        lblGreeting.Text = "Good Afternoon " + EPayrollSession.sUserId + ", Today is " + DateTime.Now.ToString("dd-MMM-yyyy");
                    else
                        lblGreeting.Text = "Good Evening " + EPayrollSession.sUserId + ", Today is " + DateTime.Now.ToString("dd-MMM-yyyy");
                }
                catch (Exception ex)
                {
                    // The exception text is shown to the user and the shared connection's error
                    // message is cleared, so a later check does not report the same error again.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
                    DbConn.ErrMsg = String.Empty;
                }
                // Runs even when LoadData threw, so the head count, password and script-version
                // checks still happen.
                MustLoad();
            }

        }

        /// <summary>
        /// Builds a SQL filter fragment that keeps employees whose last payment date is on or after
        /// January 1 of the period's year, or is null, or is the 1900 placeholder. The two query
        /// fragments are appended unchanged. Period must begin with a four-digit year.
        /// </summary>
        private string GetAllQueryCondition(string Period, string xQuery, string UQuery)
        {

            // Only the first four characters are used. A period that begins with year Y gives the
            // cut-off Y-01-01.
            DateTime dt = Convert.ToDateTime(Period.Substring(0, 4) + "-01-01");

            string xCondition = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + dt.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') "
                  + xQuery + UQuery;
            return xCondition;
        }

        /// <summary>
        /// Handles the subscription and notice checks and prepares the script-update popup. Its
        /// early returns after registering a logout script skip every later label and popup step.
        /// </summary>
        private void MustLoad()
        {

            DataTable dt = new DataTable();
            EmployeeAdapter adpe = new EmployeeAdapter();
            BaseAdapter adp = new BaseAdapter();

            // The login year is turned into "01/01/Y" and "31/12/Y" strings, which
            // Convert.ToDateTime parses with the current culture. Parsing them correctly needs a
            // day-first date format.
            LoginToken logintoken = (LoginToken)Session["LoginToken"];
            BaseAdapter objbase = new BaseAdapter();
            this.sYear = logintoken.Year;
            FromDate = Convert.ToDateTime("01/01/" + this.sYear);
            ToDate = Convert.ToDateTime("31/12/" + this.sYear);

            sUserID = EPayrollSession.sUserId;

            // Populating Payroll Token

            if (Session["PayrollToken"] == null)
            {
                // Builds the PayrollToken only once per session, through reflection. It is given
                // the open connection and the login token, and is stored in session under
                // "PayrollToken".
                OpenDB();
                object inst = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.ePayroll.Adapter", "Lorrerex.eSolution.ePayroll.Adapters.PayrollToken", new object[] { this.DbConn, (LoginToken)Session["LoginToken"] });
                ReflectionUtilSingleton.Instance.SetSessionInstance("PayrollToken", inst);

                string strCallbackUrl = Lorrerex.WebUtil.ModuleUtil.ProcessRedirectWithQuery("eSolution.ePayroll.Adapters", DbConn);

                // A non-empty callback URL from ProcessRedirectWithQuery makes the page show the
                // connection's error message.
                if (!string.IsNullOrEmpty(strCallbackUrl))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                }
                DbConn = null;
                CloseDB();
            }

            if (!IsPostBack)
            {
                hfIsRunScript.Value = "";
                IsPageLoad = "1";

                OpenDB();

                dt = new DataTable();
                // The encryption flag must be set on the connection before the adapter calls below
                // use it.
                DbConn.IsEncrypt = EPayrollSession.IsEncrypt;

                // A failed tender-date check only shows an error; loading carries on.
                if (!adpe.CheckTenderDate(ref DbConn))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                }

                if (!EPayrollSession.SkipHeadCountChecking)
                {
                    if (iCount == 0 || iCountSub == 0)
                    {
                        // The DefaultCompany app setting takes precedence over the company in the
                        // login session.
                        string sCompanyCode = string.Empty;
                        if (System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"] != null)
                        {
                            sCompanyCode = System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                        }
                        else
                        {
                            sCompanyCode = LoginSession.Company;
                        }
                       
                        // Fills dt with the subscription row. That same dt is read after the
                        // connection closes to get the HEADCOUNT value. If the lookup fails, the
                        // alert-and-logout script is registered and MustLoad ends at once.
                        if (!objbase.GetHeadCount(ref DbConn, sCompanyCode, "H", ref dt))
                        {
                            string errMsggg  = "HEADCOUNT table is missing. System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";

                            string sSolutionName = PathUtil.GetSolutionName();

                            string scriptt = "<script>";
                            scriptt += "alert('" + errMsggg + "');";
                            scriptt += "parent.window.location='/" + sSolutionName + "/Logout.aspx';";
                            scriptt += "</script>";

                            // Every logout script in this method uses the key "callscriptPwd". The
                            // method returns right after registering, so at most one of them is
                            // registered per request.
                            ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", scriptt);

                            return;
                        }
                        // When HeadCountByNewIC is "1", employees are counted by identity number
                        // instead of by employee record.
                        if (EPayrollSession.HeadCountByNewIC == "1")
                        {
                            DateTime dtCurrent = DateTime.Today;
                            // DaysInMonth gives the last day of the current month, including
                            // February in leap years. For example, a 30-day month gives a range
                            // from day 1 to day 30.
                            int days = DateTime.DaysInMonth(dtCurrent.Year, dtCurrent.Month);

                            if (EPayrollSession.SaasHeadCount == "1")
                            {
                                FromDate = new DateTime(dtCurrent.Year, dtCurrent.Month, 1);
                                ToDate = new DateTime(dtCurrent.Year, dtCurrent.Month, days);
                            }
                            if (!objbase.GetHeadCountByNricByDB(ref DbConn, false, FromDate, ToDate, ref iCount))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            }
                        }
                        else
                        {
                            if (EPayrollSession.SaasHeadCount == "1")
                            {
                                DateTime dtCurrent = DateTime.Today;
                                int days = DateTime.DaysInMonth(dtCurrent.Year, dtCurrent.Month);
                                FromDate = new DateTime(dtCurrent.Year, dtCurrent.Month, 1);
                                ToDate = new DateTime(dtCurrent.Year, dtCurrent.Month, days);
                                if (!objbase.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                }
                            }
                            else
                            {
                                // Outside SaaS mode the count covers the login-year range, and the
                                // access-token database is passed as well.
                                if (!objbase.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount, this.GetAccessTokenDB()))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                }
                            }
                        }
                    }
                }
              
                // After the lookup, a value above 0 is a number of days left and -99 means the
                // password expires today. Any other value shows no warning.
                int iPwdAlertDay = 0;
                // The lookup runs only while the session flag is absent. The flag is set straight
                // after, so later first loads in the same session leave iPwdAlertDay at 0 and show
                // no warning.
                if (Session["is_pw_expired_alert_checked"] == null && (string) Session["is_pw_expired_alert_checked"] != "1")
                {
                    if (!adpe.GetPasswordAlertDays(ref DbConn, false, EPayrollSession.sCompanyProfileCode, EPayrollSession.sUserId, ref iPwdAlertDay))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    }
                }
                Session["is_pw_expired_alert_checked"] = "1";
                if (iPwdAlertDay > 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Your Login password will expire in " + iPwdAlertDay.ToString() + " day(s)", false);
                }
                else if (iPwdAlertDay == -99)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Your Login password will expire in Today.", false);
                }

                double iretireage = 0.0;
                // Only for Singapore. The retirement age of the "DEFAULT" group is read, and a
                // warning asking for a global update is shown when the value is below 63.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    if (!adpe.GetRetiredAge("DEFAULT", false, ref iretireage, ref DbConn))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    }
                    if (iretireage < 63)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "System detected that the Retirement age is not updated, kindly update it at Global Setup -> System setting AND perform global change to update for all employees.", false);
                    }
                }

                CloseDB();

            }

            // GetScriptFromMainTain works out each step's percentage against this Maximum, so
            // changing it changes the step sizes.
            pbProcessStatus.Maximum = 100;
            pbProcessStatus.Minimum = 1;

            // code to get the url for data privacy policy
            URL = adp.LoadSetupParam("url_dpp", "ePayroll").Trim();
            // The memo text comes from the description of the same setup parameter. When that
            // description is empty, a default link with the url_dpp token is used. Example: URL
            // "x" turns href="url_dpp" into href="x".
            if (URL != string.Empty)
            {
                MeMo = adp.LoadSetupParamDescNoUpper("url_dpp", "ePayroll").Trim();
                if (MeMo == string.Empty)
                    MeMo = "Please click <a href= \"url_dpp\" target=\"_blank\">here</a> to visit Data Privacy Policy URL.";

                MeMo = MeMo.Replace("url_dpp", URL);
            }

            if (!EPayrollSession.SkipHeadCountChecking)
            {

                // On postbacks dt stays empty, so this block is skipped and both counts stay zero.
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dt.Rows[0]["HEADCOUNT"].ToString()))
                    {
                        int iGetCount;
                        // HEADCOUNT is stored encrypted. It is decrypted once to check that it
                        // parses as an integer, and again to store it. A value that is not an
                        // integer ends the session through the logout script.
                        bool verify = int.TryParse(CryptorEngine.Decrypt(dt.Rows[0]["HEADCOUNT"].ToString(), true), out iGetCount);
                        if (verify)
                        {
                            iCountSub = Convert.ToInt32(CryptorEngine.Decrypt(dt.Rows[0]["HEADCOUNT"].ToString(), true));
                        }
                        else
                        {
                            string errMsggg2 = "Incorrect HEAD COUNT value found.System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";

                            string sSolutionName = PathUtil.GetSolutionName();

                            string scriptt = "<script>";
                            scriptt += "alert('" + errMsggg2 + "');";
                            scriptt += "parent.window.location='/" + sSolutionName + "/Logout.aspx';";
                            scriptt += "</script>";

                            ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", scriptt);

                            return;
                        }
                    }
                    else
                    {
                        // An empty HEADCOUNT value also logs the user out.
                        string errMsggg2 = "HEAD COUNT cannot be empty.System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";

                        string sSolutionName = PathUtil.GetSolutionName();

                        string scriptt = "<script>";
                        scriptt += "alert('" + errMsggg2 + "');";
                        scriptt += "parent.window.location='/" + sSolutionName + "/Logout.aspx';";
                        scriptt += "</script>";

                        ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", scriptt);

                        return;
                    }

                }


                // For example, 50 subscribed and 42 used give 8 available. The session
                // EpayrollToken then receives the counts worked out on this request.
                iAvailable = iCountSub - iCount;

                ((EPayrollToken)Session["EpayrollToken"]).iHeadCount = iCount;
                ((EPayrollToken)Session["EpayrollToken"]).iHeadCountSubscribed = iCountSub;
            }
            lblSubscribedCount.Text = iCountSub == 0 ? "-" : iCountSub.ToString();
            lblAvailableCount.Text = iAvailable == 0 ? "-" : iAvailable.ToString();


            if (!IsPostBack)
            {
                hfIsRunScript.Value = "";
                IsPageLoad = "1";
                OpenDB();

                // GetTsVersionDate leaves hfIsRunScript as "1" when the patch is newer, "" when it
                // is not, and "F" when a version string is invalid.
                if (IsAutoUpdateScript == "1")
                {
                    GetTsVersionDate();
                }
                if (hfIsRunScript.Value == "1" || IsAutoUpdateScript == "2")
                {
                    ModalPopupExtender1.Show();
                    // The "0.01" placeholder, which stands for an empty database version, is shown
                    // as blank.
                    string updateContent = "\r\nCurrent Database Version :" + (tsVersion == "0.01" ? "" : tsVersion) + "\r\n";
                    updateContent += "Script Version from Patch :" + logVersion;
                    updateContent += "\r\n\r\nPlease click [ UPDATE SCRIPT ] button to update the database.\r\n";
                    updateContent += "\r\n===========================================\r\n\r\n";
                    updateContent += "Release Note.\r\n..............\r\n";
                    updateContent += GetChangeSetVersion();
                    txtStatus.Text = updateContent;
                }
                else if (hfIsRunScript.Value == "F" || IsAutoUpdateScript == "2")
                {
                    // In the "F" case the popup shows the red error text that GetTsVersionDate
                    // already put in txtStatus.
                    ModalPopupExtender1.Show();
                }
                CloseDB();
            }
        }



        #endregion

        #region Progress Bar

        /// <summary>
        /// The progress bar calls this to run the update. On success it clears IsPageLoad and sets
        /// hfIsRunScript to "C". Any exception is logged under this method's name and then
        /// rethrown.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            #region body

            try
            {
                GetScriptFromMainTain(e);
                IsPageLoad = "";
                hfIsRunScript.Value = "C";
            }
            catch (Exception erx)
            {
                WriteLog("pbProcessStatus_RunTask", erx);
                throw erx;
            }
            #endregion
        }

        /// <summary>
        /// Runs after the progress task. It reads the StringBuilder logs that GetScriptFromMainTain
        /// stored in session and builds the status text from them.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            string updateContent = "Script Updating completed. Please see log.\r\n=========================================\r\n\r\n";
            string fileName = string.Empty;
            string failLog = string.Empty;
            string successLog = string.Empty;

            if (Session["session_fail_script_run"] != null)
            {
                failLog = Session["session_fail_script_run"].ToString().Trim();
            }

            if (Session["session_success_script_run"] != null)
            {
                successLog = Session["session_success_script_run"].ToString().Trim();
            }

            // With failures, the text keeps the completion header followed by the failure log and
            // the release notes. Without failures, the header is replaced by an up-to-date message
            // followed by the release notes.
            if (failLog.Trim() != String.Empty)
            {
                updateContent += "Fail Script: Please calls support at 60000000 for assistance.!\r\n-------------------------------------------\r\n";
                updateContent += failLog + "\r\n\r\n================================================\r\n\r\n";
                updateContent += "Release Note.\r\n..............\r\n";
                string changeSetNote = GetChangeSetVersion();
                updateContent += changeSetNote;
            }
            else
            {
                updateContent = "\r\nCurrent version of the database is updated.\r\n===========================================\r\n\r\n";
                updateContent += "Release Note.\r\n..............\r\n";
                string changeSetNote = GetChangeSetVersion();
                updateContent += changeSetNote;
            }


            fileName = GetlogVersion();
            // A new TS version row is written only when no script failed. Its version comes from
            // the last line of TsVersion.txt, with category EPAYROLL and type SQL.
            if (failLog.Trim() == String.Empty)
            {
                OpenDB();
                BaseAdapter adp = new BaseAdapter();
                TsVersion objTsVersion = new TsVersion
                {
                    Vesion = fileName,
                    ModifyDate = DateTime.Now,
                    Category = "EPAYROLL",
                    Type = "SQL"
                };

                if (!adp.InsertTsVersion(ref DbConn, objTsVersion))
                {
                    // If the insert fails, the method returns here, so no audit entry is written
                    // and the popup is not reopened.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "TS Version table update fail.\r\n" + adp.ErrMsg, false);
                    CloseDB();
                    return;
                }
                CloseDB();
            }
            
                
            // The failure log takes precedence in the audit. When both logs are empty, no audit
            // entry is written.
            if (failLog != string.Empty)
            {
                 AuditAll(fileName, "Script Update Fail.", failLog);
            }
            else if (successLog != string.Empty)
            {
                AuditAll(fileName, "Sript Update Success.", successLog);
            }


            ModalPopupExtender1.Show();
            txtStatus.Text = updateContent;
        }


        /// <summary>
        /// Builds a SQL Server connection string from the session DbToken. Server becomes the data
        /// source, Database the catalog, User the user id and Id the password, with packet size
        /// 8060. Returns null when no token is in session.
        /// </summary>
        public string ConnectionString()
        {
            string connection;

            DbToken obj = (DbToken)Session["DbToken"];

            if (obj != null)
            {
                connection = string.Format("data source={3};packet size={4};user id={1};pwd={2};persist security info=False;initial catalog={0}",
                    obj.Database, obj.User, obj.Id, obj.Server, 8060);
            }
            else
            {
                connection = null;
            }
            return connection;
        }
        /// <summary>
        /// Returns the last line of ~/Maintain/TsVersion.txt, because each line read overwrites the
        /// one before. For example, lines "1.10" and "1.12" give "1.12". A missing or empty file
        /// gives an empty string.
        /// </summary>
        private string GetlogVersion()
        {
            string tsChange = string.Empty;

            string tsChangesetSqlPath = Server.MapPath("~/Maintain/");
            string tsChangesetSqlPathFile = tsChangesetSqlPath + "TsVersion.txt";


            if (System.IO.File.Exists(tsChangesetSqlPathFile))
            {
                IEnumerable<string> lines = System.IO.File.ReadLines(tsChangesetSqlPathFile);

                foreach (string raw in lines)
                {
                    tsChange = raw;
                }
            }
            return tsChange;
        }

        /// <summary>
        /// Joins every line of ~/Maintain/TsChangeSet.txt, each followed by CRLF. Returns an empty
        /// string when the file does not exist.
        /// </summary>
        private string GetChangeSetVersion()
        {
            string sChangeSetNote = string.Empty;

            string sChangesetSqlPath = Server.MapPath("~/Maintain/");
            string sChangesetSqlPathFile = sChangesetSqlPath + "TsChangeSet.txt";

            if (System.IO.File.Exists(sChangesetSqlPathFile))
            {
                IEnumerable<string> lines = System.IO.File.ReadLines(sChangesetSqlPathFile);

                foreach (string raw in lines)
                {
                    sChangeSetNote += raw + "\r\n";
                }
            }
            return sChangeSetNote;
        }

        /// <summary>
        /// Runs each listed script in list order and reports progress. Success and failure lines
        /// are collected separately and stored in session for btnLoadAfterProcessed_Click.
        /// </summary>
        private void GetScriptFromMainTain(ProgressTaskEventArgs e)
        {
            DataTable scriptList = GetScriptName();
            BaseAdapter adp = new BaseAdapter();
            System.Text.StringBuilder sSuccess = new System.Text.StringBuilder();
            System.Text.StringBuilder sFailure = new System.Text.StringBuilder();
            string updatedVersion = string.Empty;
            if (scriptList != null && scriptList.Rows.Count > 0)
            {
                for (int i = 0; i < scriptList.Rows.Count; i++)
                {
                    // Reset at the start of each pass, so an error from one script is not counted
                    // against the next one.
                    adp.ErrMsg = string.Empty;
                    // Integer arithmetic on the step index. For example, four scripts with Maximum
                    // 100 give 0, 25, 50 and 75, and the final update after the loop reports 100.
                    int percentage = Convert.ToInt32(i * (pbProcessStatus.Maximum) / scriptList.Rows.Count);

                    // RELATIVE_PATH is mapped to a physical path. The lower-cased extension, the
                    // directory and the file name are then passed separately to ExecuteScript.
                    string physicalScriptPath = Server.MapPath(scriptList.Rows[i]["RELATIVE_PATH"].ToString().Trim());

                    string fileDesc = scriptList.Rows[i]["FILE_DESC"].ToString().Trim();

                    string fileType = System.IO.Path.GetExtension(physicalScriptPath).ToLower();

                    string sDir = System.IO.Path.GetDirectoryName(physicalScriptPath);

                    string sFile = System.IO.Path.GetFileName(physicalScriptPath);


                    if (!File.Exists(physicalScriptPath))
                    {
                        sFailure.Append("Fail: Script not found: [" + fileDesc + "] " + "\r\n");

                        e.UpdateProgress(percentage, "Fail: Script not found: [" + fileDesc + "] " + "");

                        // Setting ErrMsg here makes LogFile below record the missing file as a
                        // failure.
                        adp.ErrMsg = "Script file not found.";
                    }
                    else
                    {
                        adp.ExecuteScript(ConnectionString(), physicalScriptPath, fileType, sDir, sFile);

                        // Success is judged only by the adapter's ErrMsg staying empty after
                        // ExecuteScript.
                        if (adp.ErrMsg == string.Empty)
                        {
                            sSuccess.Append("Success :" + fileDesc + "\r\n");
                            e.UpdateProgress(percentage, "Updating script. Please wait...");
                        }
                        else
                        {
                            sFailure.Append("Fail: [" + fileDesc + "] " + adp.ErrMsg + "\r\n");
                            e.UpdateProgress(percentage, "Fail: [" + fileDesc + "] " + adp.ErrMsg);

                        }
                    }

                    // Each script gets its own entry in the log file, whatever the outcome.
                    LogFile(fileDesc, LoginSession.Company, adp.ErrMsg);
                }

                e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");

                Session["session_fail_script_run"] = sFailure;
                Session["session_success_script_run"] = sSuccess;


            }
            else
            {
                // An empty or missing script list is reported using the message GetScriptName left
                // in BasePageEWS.ErrorMessage. That static message is cleared afterwards so it is
                // not reported twice.
                sFailure.Append("Fail:" + BasePageEWS.ErrorMessage + "\r\n");
                e.UpdateProgress(0, "Fail: " + BasePageEWS.ErrorMessage);

                LogFile("Error", LoginSession.Company, adp.ErrMsg);

                e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");

                Session["session_fail_script_run"] = sFailure;
                Session["session_success_script_run"] = sSuccess;
                BasePageEWS.ErrorMessage = string.Empty;

            }


        }

        /// <summary>
        /// Reads the script list from ~/Maintain/MaintainDataLinkage.xml through GetLinkageData.
        /// When the folder or the file is missing, an empty table is returned.
        /// </summary>
        private DataTable GetScriptName()
        {
            BaseAdapter adp = new BaseAdapter();
            string changesetLinkagePath = Server.MapPath("~/Maintain/");
            string changesetLinkageFile = changesetLinkagePath + "MaintainDataLinkage.xml";
            DataTable dtScript = new DataTable();
            if (Directory.Exists(changesetLinkagePath) && System.IO.File.Exists(changesetLinkageFile))
            {
                dtScript = adp.GetLinkageData(changesetLinkageFile);
            }

            // The adapter error is passed to the caller through the static
            // BasePageEWS.ErrorMessage, which the empty-list branch of GetScriptFromMainTain
            // reads.
            if (adp.ErrMsg != String.Empty)
                BasePageEWS.ErrorMessage = adp.ErrMsg;

            adp = null;

            return dtScript;
        }

        /// <summary>
        /// Compares the database script version with the patch version and sets hfIsRunScript.
        /// Returns false when the TS lookup fails, the patch version is missing, or either version
        /// is invalid; otherwise it returns true.
        /// </summary>
        public bool GetTsVersionDate()
        {
            bool verify;
            DataTable dt = new DataTable();
            BaseAdapter objBase = new BaseAdapter();
            if (objBase.GetTsVersion(ref DbConn, ref dt))
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    tsVersion = dt.Rows[0]["VERSION"].ToString().Trim().ToUpper();
                }

                logVersion = GetlogVersion();


                // With no patch version there is nothing to compare, so no popup is requested.
                if (logVersion == string.Empty)
                {
                    hfIsRunScript.Value = "";
                    return false;
                }

                if (tsVersion == string.Empty)
                    tsVersion = "0.01";

                decimal currentDBVersion = 0;
                decimal logFileVersion = 0;

                if (!IsDecimal(tsVersion, ref currentDBVersion))
                {
                    txtStatus.Text = "Invalid script version number in Database.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }

                if (!IsDecimal(logVersion, ref logFileVersion))
                {
                    txtStatus.Text = "Invalid script version number in Patch.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }

                // Each version is parsed as a decimal, then turned back into text and split on the
                // dot. It must have exactly two parts. A decimal keeps its trailing zeros, so
                // "1.10" splits into "1" and "10", while a patch version of "2" has one part and
                // is reported as invalid.
                string[] logFileVersionArray = logFileVersion.ToString().Split('.');
                string[] currentDBVersionArray = currentDBVersion.ToString().Split('.');

                if (!(logFileVersionArray.Length == 2))
                {
                    txtStatus.Text = "Invalid script version number in Patch.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }
                if (!(currentDBVersionArray.Length == 2))
                {
                    txtStatus.Text = "Invalid script version number in Database.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }

                // Major parts are compared first, then minor parts as integers. For example, patch
                // "1.12" against database "1.9" has equal majors and 12 > 9, so the result is "1".
                // The "0.01" placeholder has minor part 1.
                if (Convert.ToInt32(logFileVersionArray[0]) > Convert.ToInt32(currentDBVersionArray[0]))
                    hfIsRunScript.Value = "1";
                else if (Convert.ToInt32(logFileVersionArray[0]) == Convert.ToInt32(currentDBVersionArray[0]) && Convert.ToInt32(logFileVersionArray[1]) > Convert.ToInt32(currentDBVersionArray[1]))
                    hfIsRunScript.Value = "1";
                else
                    hfIsRunScript.Value = "";
                verify = true;
            }
            else
            {
                verify = false;
            }
            return verify;
        }

        /// <summary>
        /// Thin wrapper around Decimal.TryParse. dVersion is zero when parsing fails.
        /// </summary>
        private bool IsDecimal(string version, ref decimal dVersion)
        {
            if (Decimal.TryParse(version, out dVersion)) return true;
            else return false;
        }

        /// <summary>
        /// Appends a five-line entry (file name, company, date, Success or "Fail - " plus error,
        /// and a separator) to ~/Maintain/Log/Log.txt, creating the folder and file when they are
        /// missing. If the file cannot be created, nothing is written. Changes to errorMsg stay
        /// inside this method.
        /// </summary>
        private void LogFile(string executedFileName, string company, string errorMsg)
        {
            bool logFileExist = false;
            string logPath = Server.MapPath("~/Maintain/Log/");
            string logFilePath = logPath + "Log.txt";


            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }


            if (System.IO.File.Exists(logFilePath))
            {
                logFileExist = true;
            }
            else
            {
                try
                {
                    System.IO.File.Create(logFilePath).Close();
                    logFileExist = true;
                }
                catch (Exception ex)
                {
                    var err = ex;
                    logFileExist = false;
                    errorMsg = err.ToString();
                }
            }


            if (logFileExist)
            {
                StreamWriter log = System.IO.File.AppendText(logFilePath);
                try
                {

                    string error = string.IsNullOrEmpty(errorMsg) ? "Success" : "Fail - " + errorMsg;

                    log.WriteLine("Filename : " + executedFileName);

                    log.WriteLine("DB : " + company);

                    // Only the date is written, with no time, so entries from the same day cannot
                    // be ordered by their timestamp.
                    log.WriteLine("Datetime : " + DateTime.Now.ToString("yyyy-MM-dd"));

                    log.WriteLine("Note : " + error);

                    log.WriteLine("-------------------------------------------------------");
                }
                catch (Exception ex)
                {
                    var err = ex;
                    errorMsg = err.ToString();
                }

                if (log != null)
                {
                    log.Close();
                }
            }
        }

        /// <summary>
        /// Sends one audit record through the audit service client, using the access token. It
        /// holds the login period and cycle, operation EXECUTE, the version, the "Script Update"
        /// table name, the caller's message and the full run log.
        /// </summary>
        private void AuditAll(string Version, string Message, string Log)
        {

            AccessToken objToken = GetAccessToken();
            Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient objrproxy = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();

            Audit objAudit = new Audit();

            objAudit.Period.Value = LoginSession.Period;
            objAudit.Cycle.Code = LoginSession.Cycle;
            objAudit.Operation = "EXECUTE";
            objAudit.NewValue = "Version: " + Version;


            objAudit.TableName = "Script Update";
            objAudit.Description = Message;
            objAudit.User.UserID = EPayrollSession.sUserId;
            objAudit.TranStamp = DateTime.Now;
            objAudit.Otherdesciption = Log;

            objrproxy.InsertAuditMain(objAudit, objToken);

        }




        #endregion

        #region Function


        /// <summary>
        /// Loads the company profile into the connection's dataset as "CompanyTable" and returns
        /// the trimmed COMPANY value of its first row. Returns an empty string when the table
        /// cannot be opened.
        /// </summary>
        public string GetCompanyName()
        {

            OpenDB();
            string CompanyName = string.Empty;

            CompanynameAdapter CompanyProfileAdp = new CompanynameAdapter();
            bool bGetRecord = CompanyProfileAdp.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (bGetRecord == false)
            {
                CloseDB();
                return "";
            }
            else
            {
                DataRow row = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                CompanyName = row["COMPANY"].ToString().Trim();
            }
            CloseDB();
            return CompanyName;

        }

        #endregion

        #region Page Event

        /// <summary>
        /// Fills the session-context labels on first load. The company code label gets the company
        /// name from a database call as its tooltip.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                lblCompanySelected.Text = EPayrollSession.sCompanyCode.ToString().ToUpper();
                lblCompanySelected.ToolTip = GetCompanyName();

                lblQuerySelected.Text = string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode;

                // "Y" shows Yes, "Q" shows Query, and "N" or empty shows No. Any other value
                // leaves the label as the markup set it. The query-access label below follows the
                // same mapping.
                if (EPayrollSession.sIsWageHIde == "Y")
                    lblHideWage.Text = "Yes";
                else if (EPayrollSession.sIsWageHIde == "Q")
                    lblHideWage.Text = "Query";
                else if (EPayrollSession.sIsWageHIde == "N" || EPayrollSession.sIsWageHIde == string.Empty)
                    lblHideWage.Text = "No";

                if (EPayrollSession.sIsQuery == "Y")
                    lblUserAcess.Text = "Yes";
                else if (EPayrollSession.sIsQuery == "Q")
                    lblUserAcess.Text = "Query";
                if (EPayrollSession.sIsQuery == "N" || EPayrollSession.sIsQuery == string.Empty)
                    lblUserAcess.Text = "No";
            }
        }
        #endregion

        #region Web Method
        /// <summary>
        /// Page method for the department chart. It returns a header pair followed by one
        /// department/count pair for each department, among employees hired by the end of the login
        /// year who were paid in that year, were never paid, or carry the 1900 placeholder date.
        /// </summary>
        [WebMethod]
        public static List<object> GetChartByDepartment()
        {

            DateTime dtStart = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime dtEnd = Convert.ToDateTime(LoginSession.Year + "-12-31");

            // The session's XQuery and the user query are appended unchanged, so each must be
            // either empty or a fragment that starts with a connector such as AND.
            string xCondition = " AND EMPLOYEE.HIRED_DATE <= '" + dtEnd.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + dtStart.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') "
                 + EPayrollSession.XQuery + EMSGlobal.UserQuery();

            // COUNT of the code column skips nulls, so employees with a null department form a
            // group with count 0. Names are title-cased by the database function udf_TitleCase.
            string qry = @"SELECT COUNT(EMPLOYEE.DEPARTMENT_CODE)COUNTS,dbo.udf_TitleCase(RTRIM(EMPLOYEE.DEPARTMENT_CODE)) DEPARTMENT FROM EMPLOYEE WHERE EMP_NO <>''" + xCondition +
                             @"
GROUP BY EMPLOYEE.DEPARTMENT_CODE";

            List<object> chartData = new List<object>();
            chartData.Add(new object[]
            {
                "COUNTS", "DEPARTMENT"
            });
            DataTable dtTable = new DataTable();

            DbToken token = (DbToken)HttpContext.Current.Session["DbToken"];
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(token);

            // The connection is closed in the finally block even when FillTable throws, and only
            // after that are the rows turned into chart pairs.
            try
            {
                dbConn.FillTable(qry, false, ref dtTable);
            }
            finally
            {
                dbConn.CloseConnection();
            }

            foreach (DataRow row in dtTable.Rows)
            {
                chartData.Add(new object[]
            {
                row["DEPARTMENT"], row["COUNTS"]
            });
            }

            return chartData;
        }

        /// <summary>
        /// Same filter and result shape as the department chart, but grouped by company code.
        /// </summary>
        [WebMethod]
        public static List<object> GetChatByCompany()
        {
            DateTime dtStart = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime dtEnd = Convert.ToDateTime(LoginSession.Year + "-12-31");

            string xCondition = " AND EMPLOYEE.HIRED_DATE <= '" + dtEnd.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + dtStart.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') "
                 + EPayrollSession.XQuery + EMSGlobal.UserQuery();

            string qry = @"SELECT COUNT(EMPLOYEE.COMPANYCODE)COUNTS,dbo.udf_TitleCase(RTRIM(EMPLOYEE.COMPANYCODE)) COMPANYCODE FROM EMPLOYEE WHERE EMP_NO <>''" + xCondition +
                             @"
GROUP BY EMPLOYEE.COMPANYCODE";

            List<object> chartData = new List<object>();
            chartData.Add(new object[]
            {
                "COUNTS", "COMPANYCODE"
            });
            DataTable dtTable = new DataTable();

            DbToken token = (DbToken)HttpContext.Current.Session["DbToken"];
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(token);

            try
            {
                dbConn.FillTable(qry, false, ref dtTable);
            }
            finally
            {
                dbConn.CloseConnection();
            }

            foreach (DataRow row in dtTable.Rows)
            {
                chartData.Add(new object[]
                {
                    row["COMPANYCODE"], row["COUNTS"]
                });
            }

            return chartData;
        }

        /// <summary>
        /// Returns contact and organisational details for the employee in param["EMP_NO"], passed
        /// as a SQL parameter. Each code column is swapped for the first matching description from
        /// CODE in its category. When the query fails, only ErrorMsg is filled.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static Lorrerex.eSolution.ePayroll.Class.EmployeeDetailsInfo GetEmployeeIconDetails(Dictionary<string, object> param)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("EMP_NO", param["EMP_NO"].ToString());
            string sSql = @"SELECT EMP_NAME,EMAIL_AC_NO,TEL_NO_HOME,MOBILE_PHONE,ADDR1,ADDR2,ADDR3,POSTAL_CODE, (SELECT TOP 1[DESC] FROM CODE WHERE CODE = OCCUPATION_CODE AND CATEGORY = 'OCU') OCCUPATION, 
  TERMINATION_DATE,REASON_TERMINATE_CODE,HIRED_DATE,DOB, NEW_IC, BATCH_NO,
  (SELECT TOP 1 [DESC] FROM CODE WHERE CODE =RELIGION_CODE AND CATEGORY='REL')RELIGION_CODE, 
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = NATIONAL_CODE AND CATEGORY = 'NAT')NATIONAL_CODE,
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = DEPARTMENT_CODE AND CATEGORY = 'DEP')DEPARTMENT,
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = EMPLOYEE.CATEGORY_CODE AND CODE.CATEGORY='CAT')CATEGORY, 
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = COST_CENTRE_CODE AND CATEGORY = 'CST')COST_CENTRE_CODE, 
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = SECTION_CODE AND CATEGORY = 'SEC')SECTION_CODE, 
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = JOB_GRADE_CODE AND CATEGORY = 'JOB')JOB_GRADE_CODE, 
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = GRADE AND CATEGORY = 'OVL')GRADE, 
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = CLASSIFICATION_CODE AND CATEGORY = 'CLS')CLASSIFICATION_CODE, 
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = DIVISION_CODE AND CATEGORY = 'DIV')DIVISION_CODE, 
 COMPANY_CODE,IS_SEMI_MTH,PAY_TYPE,PAY_GROUP 
 FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";


            DataTable dt = new DataTable();

            // Retrieving record from DB
            DbToken token = (DbToken)HttpContext.Current.Session["DbToken"];
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(token);


            EmployeeDetailsInfo empInfo = new EmployeeDetailsInfo();
            if (dbConn.FillTable(sSql, false, ref dt, dic))
            {
                empInfo.EmpName = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                empInfo.Email = dt.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                empInfo.HomePhone = dt.Rows[0]["TEL_NO_HOME"].ToString().Trim();
                empInfo.Mobile = dt.Rows[0]["MOBILE_PHONE"].ToString().Trim();

                string sAdd1 = dt.Rows[0]["ADDR1"].ToString().Trim();
                string sAdd2 = dt.Rows[0]["ADDR2"].ToString().Trim();
                string sAdd3 = dt.Rows[0]["ADDR3"].ToString().Trim();
                string sPostalCode = dt.Rows[0]["POSTAL_CODE"].ToString().Trim();

                // Non-empty address parts are joined with commas. For example, "A", "", "C" and
                // "123" give "A,C,123". Empty contact fields are then shown as "-".
                if (sAdd2 != string.Empty) sAdd1 = sAdd1 + "," + sAdd2;
                if (sAdd3 != string.Empty) sAdd1 = sAdd1 + "," + sAdd3;
                if (sPostalCode != string.Empty) sAdd1 = sAdd1 + "," + sPostalCode;

                empInfo.Address = sAdd1;

                if (empInfo.EmpName == string.Empty) empInfo.EmpName = "-";
                if (empInfo.HomePhone == string.Empty) empInfo.HomePhone = "-";
                if (empInfo.Mobile == string.Empty) empInfo.Mobile = "-";
                if (empInfo.Address == string.Empty) empInfo.Address = "-";
                if (empInfo.Email == string.Empty) empInfo.Email = "-";

                empInfo.Occupation = dt.Rows[0]["OCCUPATION"].ToString().Trim();
                empInfo.Department = dt.Rows[0]["DEPARTMENT"].ToString().Trim();
                if (dt.Rows[0]["HIRED_DATE"] == null || dt.Rows[0]["HIRED_DATE"].ToString() == "")
                    empInfo.HiredDate = "";
                else
                    empInfo.HiredDate = Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]).ToString("dd-MM-yyyy");
                if (dt.Rows[0]["DOB"] == null || dt.Rows[0]["DOB"].ToString() == "")
                    empInfo.DateOfBirth = "";
                else
                    empInfo.DateOfBirth = Convert.ToDateTime(dt.Rows[0]["DOB"]).ToString("dd-MM-yyyy");
                empInfo.NewIc = dt.Rows[0]["NEW_IC"].ToString().Trim();
                empInfo.Religion = dt.Rows[0]["RELIGION_CODE"].ToString().Trim();
                empInfo.Nationality = dt.Rows[0]["NATIONAL_CODE"].ToString().Trim();
                empInfo.BatchNo = dt.Rows[0]["BATCH_NO"].ToString().Trim();

                empInfo.Category = dt.Rows[0]["CATEGORY"].ToString().Trim();
                empInfo.CostCenter = dt.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
                empInfo.Section = dt.Rows[0]["SECTION_CODE"].ToString().Trim();
                empInfo.JobGrade = dt.Rows[0]["JOB_GRADE_CODE"].ToString().Trim();
                empInfo.AppraisalGrade = dt.Rows[0]["GRADE"].ToString().Trim();
                empInfo.Classification = dt.Rows[0]["CLASSIFICATION_CODE"].ToString().Trim();
                empInfo.Division = dt.Rows[0]["DIVISION_CODE"].ToString().Trim();
                empInfo.Company = dt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                empInfo.IsSemiMonth = dt.Rows[0]["IS_SEMI_MTH"].ToString().Trim();
                if (empInfo.NewIc == string.Empty) empInfo.NewIc = "-";
                if (empInfo.Religion == string.Empty) empInfo.Religion = "-";
                if (empInfo.Nationality == string.Empty) empInfo.Nationality = "-";
                if (empInfo.BatchNo == string.Empty) empInfo.BatchNo = "-";
                if (empInfo.IsSemiMonth == "T")
                    empInfo.IsSemiMonth = "Semi Monthly";
                else
                    empInfo.IsSemiMonth = "Monthly";

                empInfo.PayType = dt.Rows[0]["PAY_TYPE"].ToString().Trim();
                empInfo.PayGroup = dt.Rows[0]["PAY_GROUP"].ToString().Trim();

                // A missing termination date, or one in year 1900 or earlier, is shown as "-".
                // Other dates are shown as dd-MM-yyyy.
                if (dt.Rows[0]["TERMINATION_DATE"] == null || dt.Rows[0]["TERMINATION_DATE"].ToString() == "")
                    empInfo.TerminationDate = "-";
                else
                    empInfo.TerminationDate = (Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]).Year <= 1900) ? "-" : Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]).ToString("dd-MM-yyyy");


                // Salary stays masked unless the user can view node "200011" and the employee's
                // wage is not hidden. When allowed, the newest EMP_PROS salary (latest effective
                // date, then highest career id) is formatted as currency in the server culture.
                bool accessRight = GetUserAccess("200011");
                bool isHideWage = ChechkIsHideWage(dbConn, param["EMP_NO"].ToString());

                empInfo.Salary = "*********";

                if (!isHideWage & accessRight)
                {
                    sSql = "SELECT TOP 1 NEW_SALARY FROM EMP_PROS WHERE EMP_NO =@EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
                    if (dbConn.FillTable(sSql, false, ref dt, dic))
                    {
                        empInfo.Salary = Convert.ToDecimal(dt.Rows[0]["NEW_SALARY"]).ToString("C");
                    }
                }

                // The chosen employee number is stored in session for other pages to use.
                EPayrollSession.SelectedEmpNo = param["EMP_NO"].ToString().Trim();

                return empInfo;
            }
            else
            {
                empInfo.ErrorMsg = dbConn.ErrMsg;
                return empInfo;
            }
        }

        /// <summary>
        /// Returns an employee summary together with wage figures for the login period and the
        /// requested cycle. param must contain EMP_NO and CYCLE.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static Lorrerex.eSolution.ePayroll.Class.EmployeeDetailsInfo GetEmployeePayroll(Dictionary<string, object> param)
        {
            bool bOverall = false;
            bool bCurrentPayroll = false;

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("EMP_NO", param["EMP_NO"].ToString());

            string sSql = @"SELECT EMP_NAME,EMAIL_AC_NO,TEL_NO_HOME,MOBILE_PHONE,ADDR1,ADDR2,ADDR3,POSTAL_CODE, (SELECT TOP 1[DESC] FROM CODE WHERE CODE = OCCUPATION_CODE AND CATEGORY = 'OCU') OCCUPATION, 
  TERMINATION_DATE,HIRED_DATE,
 (SELECT TOP 1[DESC] FROM CODE WHERE CODE = DEPARTMENT_CODE AND CATEGORY = 'DEP')DEPARTMENT,
 COMPANY_CODE,IS_SEMI_MTH,PAY_TYPE,PAY_GROUP,FUND_LEVY 
 FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";


            DataTable dt = new DataTable();

            // Retrieving record from DB
            DbToken token = (DbToken)HttpContext.Current.Session["DbToken"];
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(token);

            EmployeeDetailsInfo empInfo = new EmployeeDetailsInfo();
            if (dbConn.FillTable(sSql, false, ref dt, dic))
            {
                empInfo.EmpName = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                empInfo.Occupation = dt.Rows[0]["OCCUPATION"].ToString().Trim();
                empInfo.Department = dt.Rows[0]["DEPARTMENT"].ToString().Trim();
                empInfo.Email = dt.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                empInfo.HomePhone = dt.Rows[0]["TEL_NO_HOME"].ToString().Trim();
                empInfo.Mobile = dt.Rows[0]["MOBILE_PHONE"].ToString().Trim();

                string sAdd1 = dt.Rows[0]["ADDR1"].ToString().Trim();
                string sAdd2 = dt.Rows[0]["ADDR2"].ToString().Trim();
                string sAdd3 = dt.Rows[0]["ADDR3"].ToString().Trim();
                string sPostalCode = dt.Rows[0]["POSTAL_CODE"].ToString().Trim();

                if (sAdd2 != string.Empty) sAdd1 = sAdd1 + "," + sAdd2;
                if (sAdd3 != string.Empty) sAdd1 = sAdd1 + "," + sAdd3;
                if (sPostalCode != string.Empty) sAdd1 = sAdd1 + "," + sPostalCode;

                empInfo.Address = sAdd1;
                if (dt.Rows[0]["HIRED_DATE"] == null || dt.Rows[0]["HIRED_DATE"].ToString() == "")
                    empInfo.HiredDate = "";
                else
                    empInfo.HiredDate = Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]).ToString("dd-MM-yyyy");

                if (empInfo.EmpName == string.Empty) empInfo.EmpName = "-";
                if (empInfo.HomePhone == string.Empty) empInfo.HomePhone = "-";
                if (empInfo.Mobile == string.Empty) empInfo.Mobile = "-";
                if (empInfo.Address == string.Empty) empInfo.Address = "-";
                if (empInfo.Email == string.Empty) empInfo.Email = "-";

                empInfo.Company = dt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                empInfo.IsSemiMonth = dt.Rows[0]["IS_SEMI_MTH"].ToString().Trim();
                empInfo.FundClass = dt.Rows[0]["FUND_LEVY"].ToString().Trim();
                if (empInfo.IsSemiMonth == "T")
                    empInfo.IsSemiMonth = "Simi Month";
                else
                    empInfo.IsSemiMonth = "Monthly";

                empInfo.PayType = dt.Rows[0]["PAY_TYPE"].ToString().Trim();
                empInfo.PayGroup = dt.Rows[0]["PAY_GROUP"].ToString().Trim();

                if (dt.Rows[0]["TERMINATION_DATE"] == null || dt.Rows[0]["TERMINATION_DATE"].ToString() == "")
                    empInfo.TerminationDate = "-";
                else
                    empInfo.TerminationDate = (Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]).Year <= 1900) ? "-" : Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]).ToString("dd-MM-yyyy");


                empInfo.Salary = "*********";

                bool isHideWage = ChechkIsHideWage(dbConn, param["EMP_NO"].ToString());

                PayrollCycle = param["CYCLE"].ToString();
                // Cycles E, M and 1 to 5 need node "7010", B needs "7020" and S needs "7030". Any
                // other cycle leaves bCurrentPayroll false, so every amount is masked.
                if (param["CYCLE"].ToString() == "E" || param["CYCLE"].ToString() == "M" || 
                    param["CYCLE"].ToString() == "1" || param["CYCLE"].ToString() == "2" ||
                    param["CYCLE"].ToString() == "3" || param["CYCLE"].ToString() == "4" || param["CYCLE"].ToString() == "5")
                    bCurrentPayroll = GetUserAccess("7010");
                if (param["CYCLE"].ToString() == "B") bCurrentPayroll = GetUserAccess("7020");
                if (param["CYCLE"].ToString() == "S") bCurrentPayroll = GetUserAccess("7030");
				
                if (!isHideWage & bCurrentPayroll)
                {
                    dic = new Dictionary<string, object>();
                    dic.Add("EMP_NO", param["EMP_NO"].ToString());
                    dic.Add("PERIOD", LoginSession.Period);
                    dic.Add("CYCLE", param["CYCLE"].ToString());

                    // Reads the WAGES transactions for this employee, period and cycle. Each
                    // recognised PAYCODE fills one field, using the employee amount except SDF,
                    // which uses the employer amount. CPFEMP fills both EE and ER. Fields whose
                    // pay code has no row are left unset.
                    sSql = "SELECT PAYCODE,ISNULL(AMT_EE,0)AMT_EE, ISNULL(AMT_ER,0)AMT_ER,TRANSTYPE,CPFREFERENCE,FREQUENCY FROM P_HTRX WHERE EMPCODE = @EMP_NO AND PERIOD = @PERIOD AND CYCLE = @CYCLE AND TRANSTYPE = 'WAGES'";
                    if (dbConn.FillTable(sSql, false, ref dt, dic))
                    {

                        foreach (DataRow drGetRow in dt.Rows)
                        {
                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "BASIC")
                                empInfo.BasicSalary = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "DAILY_RATE")
                                empInfo.DaliyRate = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "HOURLY_RATE")
                                empInfo.HourlyRate = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "TOTAL_NPL")
                                empInfo.Leave = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "OTAMT")
                                empInfo.OverTime = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "RESTAMT")
                                empInfo.RestDay = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "SHIFTAMT")
                                empInfo.Shift = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "FWL")
                                empInfo.FWL = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "SDF")
                                empInfo.SDF = Convert.ToDecimal(drGetRow["AMT_ER"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "ANLV_BAL")
                                empInfo.MSO = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "TOTAL_ALLOWANCE")
                                empInfo.TotalAllowance = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "TOTAL_DEDUCTION")
                                empInfo.TotalDeduction = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "GROSS_WAGE")
                                empInfo.GrossWage = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "NETT_WAGE")
                                empInfo.NettWage = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "CPF_WAGE")
                                empInfo.CpfWage = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "CPFEMP")
                                empInfo.EE = Convert.ToDecimal(drGetRow["AMT_EE"]).ToString("C");

                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "CPFEMP")
                                empInfo.ER = Convert.ToDecimal(drGetRow["AMT_ER"]).ToString("C");


                            // Only the BASIC row supplies the CPF reference and the frequency.
                            if (drGetRow["PAYCODE"].ToString().Trim().ToUpper() == "BASIC")
                            {
                                empInfo.CpfReference = drGetRow["CPFREFERENCE"].ToString().Trim();
                                empInfo.Frequency = drGetRow["FREQUENCY"].ToString().Trim();
                            }
                        }
                    }
                    else
                    {
                        // When the query fails, every amount field, Frequency included, is set to
                        // zero in currency format.
                        empInfo.BasicSalary = (0).ToString("C");
                        empInfo.Frequency = (0).ToString("C");
                        empInfo.DaliyRate = (0).ToString("C");
                        empInfo.HourlyRate = (0).ToString("C");
                        empInfo.CpfWage = (0).ToString("C");
                        empInfo.EE = (0).ToString("C");
                        empInfo.ER = (0).ToString("C");
                        empInfo.TotalAllowance = (0).ToString("C");
                        empInfo.TotalDeduction = (0).ToString("C");
                        empInfo.GrossWage = (0).ToString("C");
                        empInfo.NettWage = (0).ToString("C");
                        empInfo.SDF = (0).ToString("C");
                        empInfo.FWL = (0).ToString("C");
                        empInfo.MSO = (0).ToString("C");
                        empInfo.Leave = (0).ToString("C");
                        empInfo.OverTime = (0).ToString("C");
                        empInfo.RestDay = (0).ToString("C");
                        empInfo.Shift = (0).ToString("C");

                    }
                }
                else
                {
                    // When access is denied or the wage is hidden, every amount field receives the
                    // masked salary text.
                    empInfo.BasicSalary = empInfo.Salary;
                    empInfo.Frequency = empInfo.Salary;
                    empInfo.DaliyRate = empInfo.Salary;
                    empInfo.HourlyRate = empInfo.Salary;
                    empInfo.CpfWage = empInfo.Salary;
                    empInfo.EE = empInfo.Salary;
                    empInfo.ER = empInfo.Salary;
                    empInfo.TotalAllowance = empInfo.Salary;
                    empInfo.TotalDeduction = empInfo.Salary;
                    empInfo.GrossWage = empInfo.Salary;
                    empInfo.NettWage = empInfo.Salary;
                    empInfo.SDF = empInfo.Salary;
                    empInfo.FWL = empInfo.Salary;
                    empInfo.MSO = empInfo.Salary;
                    empInfo.Leave = empInfo.Salary;
                    empInfo.OverTime = empInfo.Salary;
                    empInfo.RestDay = empInfo.Salary;
                    empInfo.Shift = empInfo.Salary;
                }

                EPayrollSession.SelectedEmpNo = param["EMP_NO"].ToString().Trim();

                return empInfo;
            }
            else
            {
                empInfo.ErrorMsg = dbConn.ErrMsg;
                return empInfo;
            }
        }
        #endregion

        /// <summary>
        /// Fills the dashboard labels for the month given by PERIOD. The adapter row is read by
        /// column position: 0 last action, 1 hired, 2 terminated, 3 employee number, 4 password
        /// date, 5 total.
        /// </summary>
        private void LoadData()
        {

            string UserId = EPayrollSession.sUserId;

            OpenDB();

            AutoPromptAdapter adp = new AutoPromptAdapter();

            DataTable dt = new DataTable();

            string PP = PERIOD.Substring(4, 2);
            string yy = PERIOD.Substring(0, 4);

            DateTime dtStart = new DateTime(int.Parse(yy), int.Parse(PP), 1);
            // Start of next month minus one day gives the month's last day. For example, month 02
            // in a leap year gives day 1 to day 29.
            DateTime dtEnd = dtStart.AddMonths(1).AddDays(-1);

            string xCondition = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery,
                EMSGlobal.UserQuery());

            dt = adp.GetDashboardInformation(UserId, dtStart, dtEnd, xCondition, ref DbConn);

            if (dt != null && dt.Rows.Count > 0)
            {
                string LastAction = dt.Rows[0][0].ToString();
                string Hired = dt.Rows[0][1].ToString();
                string Terminate = dt.Rows[0][2].ToString();
                // A blank employee number is shown as "-", and a blank password date as an empty
                // string.
                string EmpNo = dt.Rows[0][3].ToString().Trim() == string.Empty ? "-" : dt.Rows[0][3].ToString();
                string PD = dt.Rows[0][4].ToString().Trim() != string.Empty ? Convert.ToDateTime(dt.Rows[0][4]).ToString("dd-MMM-yyyy") : "";
                string Total = dt.Rows[0][5].ToString();
                if (LastAction != string.Empty)
                    lblLastAction.Text = "Your last action is at " + Convert.ToDateTime(LastAction).ToString("dd-MMM-yyyy HH:mm:ss");
                lblHired.Text = Hired;
                lblTerminate.Text = Terminate;
                lblEmpNo.Text = EmpNo;
                lblPasswordExpired.Text = PD;
            }
            CloseDB();
        }

        /// <summary>
        /// Fills the database script version label and the last-write times of three named
        /// assemblies from the solution's bin folder. It then sets the support contact and hides
        /// the support panel when setup flag hid_supp_info is "1".
        /// </summary>
        private void BindVersionInformation()
        {
            string webPath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/bin");
            string[] files = System.IO.Directory.GetFiles(webPath);

            DataTable dtTblTsVersion = new DataTable();

            OpenDB();
            if (new BaseAdapter().GetTsVersion(ref DbConn, ref dtTblTsVersion))
            {
                if (dtTblTsVersion != null && dtTblTsVersion.Rows.Count > 0)
                    tsVersion = dtTblTsVersion.Rows[0]["VERSION"].ToString().Trim().ToUpper();
                lblDBScriptVersion.Text = tsVersion;
            }

            CloseDB();
            foreach (string file in files)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(file);
                // Only .dll files whose first dot-separated name segment matches the product
                // prefix, compared in upper case, go on to the three-name check below.
                if (fi.Name.ToLower().Substring(fi.Name.Length - 4).Equals(".dll"))
                {
                    string lastUpdate = !System.IO.File.Exists(file) ? "Not available" : fi.LastWriteTime.ToString("yyyy-MMM-dd HH:mm");

                    if (!string.IsNullOrEmpty("Lorrerex"))
                    {
                        string[] _filename = fi.Name.Split('.');

                        if (_filename.Length > 0)
                        {
                            if (!_filename[0].Trim().ToUpper().Equals("LORREREX"))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }

                    if (fi.Name == "Lorrerex.eSolution.ePayroll.dll" || fi.Name == "Lorrerex.eSolution.ePayroll.Iras.dll" || fi.Name == "Lorrerex.PayrollCore.dll")
                    {
                        string project = string.Empty;
                        if (fi.Name == "Lorrerex.eSolution.ePayroll.dll")
                        {
                            project = "E-Payroll";
                            this.lblEPayrollVersion.Text = lastUpdate;
                        }
                        if (fi.Name == "Lorrerex.eSolution.ePayroll.Iras.dll")
                        {
                            project = "Income Tax";
                            this.lblIncomeTaxVersion.Text = lastUpdate;
                        }
                        if (fi.Name == "Lorrerex.PayrollCore.dll")
                        {
                            project = "Payroll Engine";
                            this.lblPayrollEngineVersion.Text = lastUpdate;
                        }
                    }
                }
            }


            lblEmail.Text = "support@payrollhelp.example";
            lblPhone.Text = "(65) 6000 0000";
            // The default support contact is replaced only when the "support" app setting equals
            // "malaysia", in any letter case.
            if (System.Configuration.ConfigurationManager.AppSettings["support"] != null)
            {
                if (System.Configuration.ConfigurationManager.AppSettings["support"].ToString().ToLower() == "malaysia")
                {
                    lblEmail.Text = "support@payrollhelp-my.example";
                    lblPhone.Text = "+603-90000000";
                }
            }


            BaseAdapter baseAdapter = new BaseAdapter();

            string get_info_setup_val = baseAdapter.LoadSetupParam("hid_supp_info", "ePayroll").Trim();

            if (get_info_setup_val == "1")
            {
                this.SupportInfoPanel.Visible = false;

            }

        }
        #region AccessRight

        /// <summary>
        /// Walks nodes 200010 to 200019 under parent 1005010 in fixed order and returns the page of
        /// the first node whose ALLOW_VIEW is 'T'. Returns an empty string when none match. For
        /// example, a user without 200010 and 200011 but with 200012 gets the bank page.
        /// </summary>
        public static string GetEMS_UrlByAccessRight()
        {

            DataView dv = new DataView(EPayrollSession.dtUserAccess);
            string sURL = String.Empty;

            string sFilter = string.Empty;

            sFilter = "PARENT_ID = '1005010' AND NODE_ID = '200010' AND ALLOW_VIEW= 'T'";

            dv.RowFilter = sFilter;


            if (dv.Count > 0)
            {
                return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSDetails.aspx";
            }
            else
            {
                dv.RowFilter = "PARENT_ID = '1005010' AND NODE_ID = '200011' AND ALLOW_VIEW= 'T'";
                if (dv.Count > 0)
                {
                    // A specific customised company code gets its own career page instead of the
                    // standard one.
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        return sURL = PathUtil.GetPayrollPath() + "/LORREVEX/N_Career_LORREVEX.aspx";
                    }
                    else
                    {
                        return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_Career.aspx";
                    }

                }
                else
                {
                    dv.RowFilter = "PARENT_ID = '1005010' AND NODE_ID = '200012' AND ALLOW_VIEW= 'T'";
                    if (dv.Count > 0)
                    {
                        return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSBank.aspx";
                    }
                    else
                    {
                        dv.RowFilter = "PARENT_ID = '1005010' AND NODE_ID = '200013' AND ALLOW_VIEW= 'T'";
                        if (dv.Count > 0)
                        {
                            return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSEmployment.aspx";
                        }
                        else
                        {
                            dv.RowFilter = "PARENT_ID = '1005010' AND NODE_ID = '200014' AND ALLOW_VIEW= 'T'";
                            if (dv.Count > 0)
                            {
                                return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSAddress.aspx";
                            }
                            else
                            {
                                dv.RowFilter = "PARENT_ID = '1005010' AND NODE_ID = '200015' AND ALLOW_VIEW= 'T'";
                                if (dv.Count > 0)
                                {
                                    return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSLeaveBenefit.aspx";
                                }
                                else
                                {
                                    dv.RowFilter = "PARENT_ID = '1005010' AND NODE_ID = '200016' AND ALLOW_VIEW= 'T'";
                                    if (dv.Count > 0)
                                    {
                                        return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSCalendar.aspx";
                                    }
                                    else
                                    {
                                        dv.RowFilter = "PARENT_ID = '1005010' AND NODE_ID = '200017' AND ALLOW_VIEW= 'T'";
                                        if (dv.Count > 0)
                                        {
                                            return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSMisc.aspx";
                                        }
                                        else
                                        {
                                            dv.RowFilter = "PARENT_ID = '1005010' AND NODE_ID = '200018' AND ALLOW_VIEW= 'T'";
                                            if (dv.Count > 0)
                                            {
                                                return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSFreeField.aspx";
                                            }
                                            else
                                            {
                                                dv.RowFilter = "PARENT_ID = '1005010' AND NODE_ID = '200019' AND ALLOW_VIEW= 'T'";
                                                if (dv.Count > 0)
                                                {
                                                    return sURL = PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSExitRecord.aspx";
                                                }
                                                else return sURL;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the first user-access row with this NODE_ID has ALLOW_VIEW equal
        /// to "T" after trimming. No matching row gives false.
        /// </summary>
        private static bool GetUserAccess(string NodeId)
        {
            DataView dv = new DataView(EPayrollSession.dtUserAccess);

            if (dv == null && dv.Count == 0) return false;
            else
            {
                dv.RowFilter = "NODE_ID = '" + NodeId + "'";

                if (dv != null && dv.Count > 0)
                {

                    if (dv.ToTable().Rows[0]["ALLOW_VIEW"].ToString().Trim() != "T")
                        return false;
                    else
                        return true;
                }
                else
                    return false;


            }
        }




        /// <summary>
        /// Decides whether wages are hidden for an employee. "Y" always hides them. "Q" hides them
        /// when the employee is returned by the session's WQuery filter. Any other value shows
        /// them.
        /// </summary>
        private static bool ChechkIsHideWage(DbConnect db, string EmpNo)
        {
            bool iswagehide = false;

            if (EPayrollSession.sIsWageHIde != "Y")
            {
                if (EPayrollSession.sIsWageHIde == "Q")
                {
                    DataTable dt = new DataTable();

                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("EMP_NO", EmpNo);

                    // WQuery is appended unchanged, so it must be empty or a SQL fragment that
                    // starts with a connector such as AND.
                    string sSql = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO=@EMP_NO AND EMP_NO<>'' " + EPayrollSession.WQuery;

                    if (db.FillTable(sSql, false, ref dt, param))
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            if (dt.Rows[0]["EMP_NO"].ToString().Trim().ToUpper() == EmpNo.Trim().ToUpper())
                            {
                            }
                            iswagehide = true;
                        }
                    }

                }
            }
            else if (EPayrollSession.sIsWageHIde == "Y")
                iswagehide = true;

            return iswagehide;

        }



        #endregion

        /// <summary>
        /// Reopens the modal update popup on postback.
        /// </summary>
        protected void ShowConfirmation_Click(object sender, EventArgs e)
        {
            ModalPopupExtender1.Show();
        }
    }
}
