/*
 * Drives a payroll dashboard page: it checks the login state, fills summary labels and counts,
 * enforces the subscribed head count, and offers a database script update. On first load,
 * Page_Load calls LoadDefaultPage, which may redirect and end the request. It then fills version
 * and dashboard labels and calls MustLoad for head count, password and data validation checks,
 * followed by the retention and approval counts. A script update runs in pbProcessStatus_RunTask,
 * which leaves its success and failure text in two session keys; btnLoadAfterProcessed_Click reads
 * those keys to record the new version and write an audit entry. The static web methods serve
 * chart data and employee detail popups from the session DbToken and the session user access
 * table, separately from the page instance fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.AuditService;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Globalization;
using System.Net;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.Class;
using Newtonsoft.Json;
using System.Reflection;
using Lorrerex.eSolution.ePayroll.Adapter;
using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class TimesSolutionIconMenu : EPayrollBasePage
    {
        /// <summary>
        /// Batch group passed to the dashboard data validation; Page_Load sets it to "DEFAULT" on
        /// first load, before MustLoad reads it.
        /// </summary>
        string BATCH_GROUP;
        /// <summary>
        /// Current period copied from LoginSession in Page_Load; LoadData slices it as yyyyMM, so
        /// it must be set before LoadData runs.
        /// </summary>
        string PERIOD = string.Empty;
        string CYCLE = string.Empty;
        public int ShowBankNotTally = 0;
        public string ShowBankNotTallyUrl = string.Empty;
        private DataTable dtUserAccess = null;
        private string view = string.Empty;
        private string NodeID = string.Empty;
        private int iTotalCntr;
        /// <summary>
        /// Backing store for the public dic property.
        /// </summary>
        private Dictionary<string, Object> _dic;
        /// <summary>
        /// Head count in use, filled by reference from one of the GetHeadCount adapter calls in
        /// MustLoad. It starts at zero for each page instance.
        /// </summary>
        private int iCount = 0;
        /// <summary>
        /// Subscribed head count, taken from the decrypted HEADCOUNT column of the head count
        /// table. It stays zero when that table returns no rows.
        /// </summary>
        private int iCountSub = 0;
        /// <summary>
        /// Remaining head count, iCountSub minus iCount, shown in lblAvailableCount.
        /// </summary>
        private int iAvailable = 0;
        /// <summary>
        /// Start of the head count date range. MustLoad sets it to 1 January of the login year, or
        /// to the first day of the current month when SaaS head counting is on.
        /// </summary>
        private DateTime FromDate;
        /// <summary>
        /// End of the head count date range: 31 December of the login year, or the last day of the
        /// current month in the SaaS cases.
        /// </summary>
        private DateTime ToDate;
        private string sUserID = string.Empty;
        private string sYear;
        /// <summary>
        /// Data privacy policy link from the url_dpp setup parameter, exposed publicly for the page
        /// markup; it is empty when the parameter is not set.
        /// </summary>
        public string URL = string.Empty;
        /// <summary>
        /// Data privacy message shown with URL; its "url_dpp" placeholder is replaced by the actual
        /// link in MustLoad.
        /// </summary>
        public string MeMo = string.Empty;
        /// <summary>
        /// Set to "1" on first load and cleared after a script run task, so the markup can tell an
        /// initial render from a post-update render.
        /// </summary>
        public string IsPageLoad = string.Empty;
        /// <summary>
        /// Database script version read from the version table, trimmed and upper-cased.
        /// GetTsVersionDate substitutes "0.01" when the table gives nothing.
        /// </summary>
        private string tsVersion = string.Empty;
        /// <summary>
        /// Patch script version, taken from the last line of Maintain/TsVersion.txt by
        /// GetTsVersionDate.
        /// </summary>
        private string logVersion = "";
        /// <summary>
        /// Script update mode from setup: "1" compares the database and patch versions, and "2"
        /// opens the update popup without comparing.
        /// </summary>
        public string IsAutoUpdateScript = string.Empty;
        public string Notification = string.Empty;
        /// <summary>
        /// Comma-separated validation names from setup, lower-cased and split in MustLoad. It is
        /// blanked when the Singapore validation returns no rows.
        /// </summary>
        public string Validation = string.Empty;
        /// <summary>
        /// Read in Page_Load from the same auto_update_script setup parameter as
        /// IsAutoUpdateScript. A value of "1" allows the retention email and makes WriteIntoNotePad
        /// read a recipient field.
        /// </summary>
        string RetentionEmail = string.Empty;
        /// <summary>
        /// When "1", the retention template file has a sender field after the body, which shifts
        /// the recipient field one position to the right.
        /// </summary>
        string ShowFromEmail = string.Empty;
        /// <summary>
        /// Distinct count of employees in the rejected ("R") approval audit details, filled by
        /// BindEmsApproval.
        /// </summary>
        private int RejectCount = 0;
        /// <summary>
        /// Distinct count of employees in the pending ("0") approval audit details, filled by
        /// BindEmsApproval.
        /// </summary>
        private int PendingCount = 0;
        /// <summary>
        /// Static, so one value is shared by every request in the application domain.
        /// GetEmployeePayroll overwrites it with the cycle of the latest popup request.
        /// </summary>
        public static string PayrollCycle = string.Empty;

        public Dictionary<string, Object> dic
        {
            get
            {
                return this._dic;
            }
            set
            {
                this._dic = value;
            }
        }

        /// <summary>
        /// Setup parameters are read on every request, postbacks included, because the public
        /// fields they fill start empty on each page instance and the markup reads them. Dashboard
        /// work runs only on first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {


            BaseAdapter badp = new BaseAdapter();
            IsAutoUpdateScript = badp.LoadSetupParam("auto_update_script", "ePayroll").Trim();
            string IsNewsEnabled = badp.LoadSetupParam("landing-page-notification", "ePayroll").Trim();
            // Only a value of exactly "1" after trimming turns the notification on; the
            // parameter's description then becomes the notification text.
            if (IsNewsEnabled == "1")
            {
                Notification = badp.LoadSetupParamDescNoUpper("landing-page-notification", "ePayroll").Trim();

            }

            string IsValidationEnabled = badp.LoadSetupParam("landing-page-validation", "ePayroll").Trim();
            // Same switch pattern as the notification: "1" loads the description, which MustLoad
            // later splits into validation names.
            if (IsValidationEnabled == "1")
            {
                Validation = badp.LoadSetupParamDescNoUpper("landing-page-validation", "ePayroll").Trim();

            }

            ShowFromEmail = badp.LoadSetupParam("enable_from_email", "ePayroll");

            RetentionEmail = badp.LoadSetupParam("auto_update_script", "ePayroll").Trim();
            // Postbacks, such as the script update button, skip the whole dashboard build so they
            // do not repeat the redirects, checks or emails.
            if (!IsPostBack)
            {
                // LoadDefaultPage may call Response.Redirect. In ASP.NET that ends the response,
                // so nothing below runs for users sent to the password or master login pages.
                LoadDefaultPage();

                // PERIOD and CYCLE must be filled before LoadData, which parses PERIOD
                // positionally.
                PERIOD = LoginSession.Period;
                CYCLE = LoginSession.Cycle;
                BATCH_GROUP = "DEFAULT";
                // Also stores the database script version in tsVersion, which the update popup
                // text can show later.
                BindVersionInformation();


                try
                {
                    LoadData();

                    // The greeting is chosen by server hour: 0 to 11 gives morning, 12 to 16
                    // afternoon, and 17 onward evening, so 16:59 is afternoon and 17:00 is
                    // evening.
                    if (DateTime.Now.Hour < 12)
                        lblGreeting.Text = "Good Morning " + EPayrollSession.sUserId + ", Today is " + DateTime.Now.ToString("dd-MMM-yyyy");
                    else if (DateTime.Now.Hour < 17)
                        lblGreeting.Text = "Good Afternoon " + EPayrollSession.sUserId + ", Today is " + DateTime.Now.ToString("dd-MMM-yyyy");
                    else
                        lblGreeting.Text = "Good Evening " + EPayrollSession.sUserId + ", Today is " + DateTime.Now.ToString("dd-MMM-yyyy");

                }
                catch (Exception ex)
                {
                    // Dashboard load failures are shown as a message box and do not stop the page;
                    // the head count and other checks below still run.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
                    // Clears the shared connection error so a later check does not show this stale
                    // message again.
                    DbConn.ErrMsg = "";
                }

                // MustLoad runs after the greeting and dashboard labels, so its logout script can
                // appear over an already filled page.
                MustLoad();
                // Not inside the try block above, so an exception from the retention lookup
                // propagates out of Page_Load.
                GetRetentionEmployees();
                //Bind employee detail for approval
                if (EPayrollSession.EmsApproval == "Y")
                {
                    // The approval counts are computed only for users with EMS approval "Y"; for
                    // other users the labels keep their markup values.
                    BindEmsApproval();
                    lblRejectedCount.Text = RejectCount.ToString();
                    lblPendingCount.Text = PendingCount.ToString();
                }
            }
        }

        /// <summary>
        /// Counts employees with approval audit entries in two passes: status "0" for pending and
        /// status "R" for rejected. Each pass gets the employee numbers awaiting that status, joins
        /// them into a quoted comma list, fetches the audit details for that list, and counts
        /// distinct non-null EMP_NO values.
        /// </summary>
        private void BindEmsApproval()
        {
            AuditBALClient client = new AuditBALClient();

            AccessToken accessToken = GetAccessToken();

            // The query condition combines the period, the session ad-hoc query and the user
            // query, and it is reused for both passes.
            string sXQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

            // Status "0" selects the pending pass; the same call with "R" is made below for
            // rejected entries.
            DataSet ds = client.GetEmployesByApprovals(EPayrollSession.sUserId, sXQuery, "0", false, accessToken);

            DataTable dt = ds.Tables[0];

            string EmpNos = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Builds a list such as " 'A01',  'B02', " with one quoted number per row,
                    // ready to go into an IN-style list after the trimming below.
                    EmpNos = EmpNos + " '" + dr["EMP_NO"].ToString().Trim() + "', ";
                }
            }

            // Trim removes the leading and trailing spaces, leaving "'A01',  'B02'," with a
            // trailing comma that is stripped next.
            EmpNos = EmpNos.Trim();

            // With no pending employees the audit lookup is skipped and PendingCount stays 0, but
            // the rejected pass below still runs.
            if (EmpNos != string.Empty)
            {
            if (EmpNos.Substring(EmpNos.Length - 1, 1) == ",")
                EmpNos = EmpNos.Substring(0, EmpNos.Length - 1);

            ds = new DataSet();
            ds = client.GetAuditDetailForApproval(EPayrollSession.sUserId, EmpNos, "0", false, accessToken);


            dt = new DataTable();
            dt = ds.Tables[0];


            if (dt != null && dt.Rows.Count > 0)
            {

                // Distinct on EMP_NO makes an employee with several audit rows count once; for
                // example, rows A01, A01 and B02 give 2.
                PendingCount = (from DataRow row in dt.AsEnumerable()
                                select row["EMP_NO"]
                              into empNo
                                where empNo != DBNull.Value
                                select empNo).Distinct().Count<object>();
            }
            }


            //For rejected approval count

            ds = client.GetEmployesByApprovals(EPayrollSession.sUserId, sXQuery, "R", false, accessToken);

            dt = ds.Tables[0];

            EmpNos = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    EmpNos = EmpNos + " '" + dr["EMP_NO"].ToString().Trim() + "', ";
                }
            }

            EmpNos = EmpNos.Trim();

            // With no rejected employees, RejectCount stays at 0.
            if (EmpNos == string.Empty)
                return;

            if (EmpNos.Substring(EmpNos.Length - 1, 1) == ",")
                EmpNos = EmpNos.Substring(0, EmpNos.Length - 1);

            ds = new DataSet();
            ds = client.GetAuditDetailForApproval(EPayrollSession.sUserId, EmpNos, "R", false, accessToken);


            dt = new DataTable();
            dt = ds.Tables[0];


            if (dt != null && dt.Rows.Count > 0)
            {

                // Same distinct employee count as the pending pass, stored in RejectCount.
                RejectCount = (from DataRow row in dt.AsEnumerable()
                               select row["EMP_NO"]
                              into empNo
                               where empNo != DBNull.Value
                               select empNo).Distinct().Count<object>();
            }
        }

        /// <summary>
        /// Builds a SQL condition fragment from the first four characters of Period as the year.
        /// For "202405" the year is 2024, and the fragment keeps employees whose last payment date
        /// is on or after 2024-01-01, is null, or is the 01/01/1900 placeholder, with xQuery and
        /// UQuery appended as raw text.
        /// </summary>
        private string GetAllQueryCondition(string Period, string xQuery, string UQuery)
        {
            DateTime jandate;
            jandate = Convert.ToDateTime(Period.Substring(0, 4) + "-01-01");
            string sXCondition = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + jandate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " + xQuery + UQuery;
            return sXCondition;
        }

        /// <summary>
        /// Runs the first-load checks in order: creates the payroll token if it is missing, checks
        /// the tender date, checks the subscribed head count (possibly logging out), warns about
        /// password expiry, runs the Singapore data validation, builds the data privacy memo, fills
        /// the head count labels, and finally handles the script version popup and the
        /// over-subscription audit.
        /// </summary>
        private void MustLoad()
        {
            DataTable dtTable = new DataTable();
            EmployeeAdapter employeeAdp = new EmployeeAdapter();
            BaseAdapter badp = new BaseAdapter();
            LoginToken loginToken = Session["LoginToken"] as LoginToken;
            BaseAdapter baseAdp = new BaseAdapter();
            sYear = loginToken.Year;
            // Both conversions use the current culture, so "31/12/" plus the year parses only
            // where dates are read day first.
            FromDate = Convert.ToDateTime("01/01/" + sYear);
            ToDate = Convert.ToDateTime("31/12/" + sYear);
            sUserID = EPayrollSession.sUserId;

            // The payroll token is created by reflection only when it is missing from the session,
            // using the open connection and the login token, and it is then stored in the session.
            if (Session["PayrollToken"] == null)
            {
                base.OpenDB();
                object instance = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.ePayroll.Adapter", "Lorrerex.eSolution.ePayroll.Adapters.PayrollToken", new object[] { DbConn, ((LoginToken)Session["LoginToken"]) });
                ReflectionUtilSingleton.Instance.SetSessionInstance("PayrollToken", instance);
                string sMsg = ModuleUtil.ProcessRedirectWithQuery("eSolution.ePayroll.Adapters", DbConn);
                if (!string.IsNullOrEmpty(sMsg))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                }
                // DbConn is set to null before CloseDB, so later code opens a fresh connection
                // through OpenDB.
                DbConn = null;
                base.CloseDB();
            }

            if (!IsPostBack)
            {
                //Reset execute sql script
                hfIsRunScript.Value = "";
                IsPageLoad = "1";

                base.OpenDB();
                dtTable = new DataTable();

                // The encryption flag is copied to the connection before the tender date check
                // uses it.
                DbConn.IsEncrypt = EPayrollSession.IsEncrypt;
                if (!employeeAdp.CheckTenderDate(ref DbConn))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                }

                // Sessions with SkipHeadCountChecking skip the whole head count fetch; the labels
                // then show "-" unless the counts were set elsewhere.
                if (!EPayrollSession.SkipHeadCountChecking)
                {
                    string LicenseCountCompany = ConfigurationManager.AppSettings["LicenseCountCompany"];

                    string SaaS = ConfigurationManager.AppSettings["SaaS"];
                    // SaaS is trimmed only when it has visible text, so an all-space setting keeps
                    // its spaces and counts as not "1".
                    if (!string.IsNullOrWhiteSpace(SaaS))
                        SaaS = ConfigurationManager.AppSettings["SaaS"].ToString().Trim();

                    //- Start : Head count round robin implementation
                    if (iCount == 0 || iCountSub == 0)
                    {
                        //'Default values
                        string sHeadCountCompany = "";

                        // The head count company is chosen in priority order. An explicit
                        // DefaultCompany wins; otherwise a non-SaaS setup (or a SaaS value other
                        // than "1") with LicenseCountCompany uses that company; SaaS "1" with
                        // LicenseCountCompany uses the login company. SaaS "1" without
                        // LicenseCountCompany leaves it empty.
                        if (ConfigurationManager.AppSettings["DefaultCompany"] != null)
                        {
                            sHeadCountCompany = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                        }
                        else if (string.IsNullOrEmpty(SaaS) || (SaaS != "1" && !string.IsNullOrWhiteSpace(LicenseCountCompany)))
                        {
                            sHeadCountCompany = ConfigurationManager.AppSettings["LicenseCountCompany"].ToString();
                        }
                        else if (!string.IsNullOrEmpty(SaaS) && SaaS == "1" && !string.IsNullOrWhiteSpace(LicenseCountCompany))
                        {
                            sHeadCountCompany = LoginSession.Company;
                        }

                        // Without DefaultCompany, and when the counting company differs from the
                        // login company, the head count table is read from the cloud head count
                        // store; otherwise it is read through the current connection.
                        if (ConfigurationManager.AppSettings["DefaultCompany"] == null && sHeadCountCompany != LoginSession.Company)
                        {

                            if (!baseAdp.GetAzureHeadCountTable(sHeadCountCompany, "H", ref dtTable))
                            {
                                // The doubled backslash puts a literal \n into the script, which
                                // the JavaScript alert shows as a line break.
                                string sMsg="HEADCOUNT table is missing. System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";
                            string sPath = PathUtil.GetSolutionName();

                            string script = "<script>";
                            script += "alert('" + sMsg + "');";
                            // Sends the top-level window, not just this frame, to the logout page
                            // after the alert is dismissed.
                            script += "parent.window.location='/" + sPath + "/Logout.aspx';";
                            script += "</script>";


                            // All logout scripts here share the key "callscriptPwd". ClientScript
                            // registers a type and key pair only once, so the first registered
                            // script is the one emitted.
                            Page.ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", script);
                                // Leaving here skips the password, validation and head count label
                                // steps; the logout itself happens in the browser when the script
                                // runs.
                                return;
                            }
                            

                        }
                        else
                        {
                            if (!baseAdp.GetHeadCount(ref DbConn, sHeadCountCompany, "H", ref dtTable))
                            {
                            string sMsg="HEADCOUNT table is missing. System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";
                            string sPath = PathUtil.GetSolutionName();

                            string script = "<script>";
                            script += "alert('" + sMsg + "');";
                            script += "parent.window.location='/" + sPath + "/Logout.aspx';";
                            script += "</script>";


                            Page.ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", script);
                                return;
                            }
                        }


                        // When HeadCountByNewIC is "1", the count is taken by NRIC rather than by
                        // employee record; SaaS head counting also narrows the range to the
                        // current calendar month.
                        if (EPayrollSession.HeadCountByNewIC == "1")
                        {
                            DateTime dtFrom = DateTime.Today;

                            // The day count gives the month's last day; in a leap-year February it
                            // is 29, so the range runs from the 1st to the 29th.
                            int days = DateTime.DaysInMonth(dtFrom.Year, dtFrom.Month);

                            //set for saas head count
                            if (EPayrollSession.SaasHeadCount == "1")
                            {
                                FromDate = new DateTime(dtFrom.Year, dtFrom.Month, 1);
                                ToDate = new DateTime(dtFrom.Year, dtFrom.Month, days);
                            }

                            // iCount is filled by reference; a failure shows the connection error
                            // but the method continues, leaving iCount at zero.
                            if (!baseAdp.GetHeadCountByNricByDB(ref DbConn, false, FromDate, ToDate, ref iCount))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            }
                        }
                        else if (EPayrollSession.SaasHeadCount == "1")
                        {
                            DateTime dtFrom = DateTime.Today;

                            int days = DateTime.DaysInMonth(dtFrom.Year, dtFrom.Month);

                            FromDate = new DateTime(dtFrom.Year, dtFrom.Month, 1);
                            ToDate = new DateTime(dtFrom.Year, dtFrom.Month, days);

                            if (!baseAdp.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            }
                        }
                        else
                        {
                            // The default count uses the login year range, and this overload also
                            // passes the database access token.
                            if (!baseAdp.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount, GetAccessTokenDB()))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            }
                        }
                    }
                    //'- End : Head count round robin implementation
                }
                // this checking cannot move to another place, because when login by login.aspx will have no password message shown.
                int pwd_alert_prior_expire = 0;
                // Password expiry is looked up once per session; the flag below is set whatever
                // the lookup returns, so later visits to this page skip it.
                if (Session["is_pw_expired_alert_checked"] == null && (string)Session["is_pw_expired_alert_checked"] != "1")
                {
                    if (!employeeAdp.GetPasswordAlertDays(ref DbConn, false, EPayrollSession.sCompanyProfileCode, EPayrollSession.sUserId, ref pwd_alert_prior_expire))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    }
                }

                Session["is_pw_expired_alert_checked"] = "1";
                // A positive value warns with the number of days left, for example 3 gives "expire
                // in 3 day(s)"; -99 means expiry today, and 0 shows nothing.
                if (pwd_alert_prior_expire > 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Your Login password will expire in " + pwd_alert_prior_expire.ToString() + " day(s)", false);

                }
                else if (pwd_alert_prior_expire == -99)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Your Login password will expire in Today.", false);
                }


                DataTable dtResult = new DataTable();
                int intEmailCount = 0;

                // Dashboard data validation runs only for companies whose country is "SINGAPORE".
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    List<string> lstValidations = new List<string>();

                    // Names are lower-cased and split on commas without trimming each item, so
                    // "Employment, Pay Record" gives "employment" and " pay record" with its
                    // leading space.
                    if (Validation != string.Empty)
                        lstValidations = Validation.ToLower().Trim().Split(',').ToList<string>();

                    // Besides the validation rows, the adapter returns intEmailCount by reference,
                    // which drives the retirement age warning below.
                    DataSet ds = employeeAdp.DataValidationInDashboar(GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()), BATCH_GROUP, LoginSession.Period, lstValidations, true, ref intEmailCount, ref DbConn);

                    if (employeeAdp.ErrMsg != null && employeeAdp.ErrMsg.Trim() != string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    }

                    //Notify when the retirement age is not updated
                    if (intEmailCount < 63)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "System detected that the Retirement age is not updated, kindly update it at Global Setup -> System setting AND perform global change to update for all employees.", false);
                    }

                    // The repeater is bound even when ds is null or empty, so stale items from
                    // view state do not remain.
                    repeaterValidate.DataSource = ds;
                    repeaterValidate.DataBind();

                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        string sErrMsg = string.Empty;

                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // Each validation row adds a fixed message chosen by its TableName
                            // ("employment" or "pay record"); other table names add nothing.
                            if (ds.Tables[0].Rows[i]["TableName"].ToString().Trim().ToLower() == "employment")
                                sErrMsg += "Confirmation On/Due fields are blank,<br>kindly update it at Employment Tab.\r\n\r\n";
                            else if (ds.Tables[0].Rows[i]["TableName"].ToString().Trim().ToLower() == "pay record")
                                sErrMsg += "Modify Pay Record allownace did not compute correctly,<br>kindly check it at Modify Page.";
                        }

                        // This overload sizes the message box at 500 by 200 so several messages
                        // fit.
                        if (sErrMsg != string.Empty)
                            MsgBoxPayroll(this.Page, MessageIcon.Error, sErrMsg, 500, 200, false);

                    }
                    else
                    {
                        // No validation rows clears Validation, so the markup has nothing to
                        // display.
                        Validation = "";
                    }
                }

                // Closes the connection opened for this first-load block; the early logout returns
                // above leave before reaching this line.
                base.CloseDB();
            }


            #region DataPrivacyPolicyMemo

            // The progress bar runs from 1 to 100, and the script runner scales its progress steps
            // against this Maximum.
            pbProcessStatus.Maximum = 100;
            pbProcessStatus.Minimum = 1;



            // The data privacy memo is rebuilt on each call, so the link text follows the current
            // setup.
            URL = badp.LoadSetupParam("url_dpp", "ePayroll").Trim();
            if (URL != string.Empty)
            {
                MeMo = badp.LoadSetupParamDescNoUpper("url_dpp", "ePayroll").Trim();

                if (MeMo == string.Empty)
                    MeMo = "Please click <a href= \"url_dpp\" target=\"_blank\">here</a> to visit Data Privacy Policy URL.";

                // For a URL parameter of "https-site" and the default text, the href becomes
                // "https-site".
                MeMo = MeMo.Replace("url_dpp", URL);

            }


            #endregion

            #region Change Headcount

            if (!EPayrollSession.SkipHeadCountChecking)
            {
                // When the head count table returned no rows, iCountSub stays 0 and the labels
                // show "-".
                if (dtTable != null && dtTable.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dtTable.Rows[0]["HEADCOUNT"].ToString()))
                    {
                        int num;
                        // The stored HEADCOUNT is encrypted; it must decrypt to an integer.
                        // Anything else logs the user out with the "Incorrect HEAD COUNT" message.
                        bool isNum = Int32.TryParse(CryptorEngine.Decrypt(dtTable.Rows[0]["HEADCOUNT"].ToString(), true), out num);


                        if (isNum)

                            iCountSub = Convert.ToInt32(CryptorEngine.Decrypt(dtTable.Rows[0]["HEADCOUNT"].ToString(), true));
                        else
                        {
                            string sMsg="Incorrect HEAD COUNT value found."+"System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";
                            string sPath = PathUtil.GetSolutionName();

                            string script = "<script>";
                            script += "alert('" + sMsg + "');";
                            script += "parent.window.location='/" + sPath + "/Logout.aspx';";
                            script += "</script>";


                            Page.ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", script);
                                return;


                        }
                    }
                    else
                    {

                           // A present but empty HEADCOUNT value logs the user out with its own
                           // message.
                           string sMsg = "HEAD COUNT cannot be empty." + "System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";
                    string sPath = PathUtil.GetSolutionName();

                    string script = "<script>";
                    script += "alert('" + sMsg + "');";
                    script += "parent.window.location='/" + sPath + "/Logout.aspx';";
                    script += "</script>";


                    Page.ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", script);
                        return;

                    }
                }



                // For example, 100 subscribed and 87 in use gives 13 available; usage above the
                // subscription gives a negative number.
                iAvailable = iCountSub - iCount;


                ((EPayrollToken)Session["EpayrollToken"]).iHeadCount = iCount;
                ((EPayrollToken)Session["EpayrollToken"]).iHeadCountSubscribed = iCountSub;
            }


            // Zero is shown as "-", so a fully used subscription (available exactly 0) also shows
            // "-"; negative values are shown as numbers.
            lblSubscribedCount.Text = iCountSub == 0 ? "-" : iCountSub.ToString();
            lblAvailableCount.Text = iAvailable == 0 ? "-" : iAvailable.ToString();

            #endregion




            // The second first-load block handles the script version popup and the
            // over-subscription log, using a fresh connection.
            if (!IsPostBack)
            {
                hfIsRunScript.Value = "";
                IsPageLoad = "1";
                base.OpenDB();

                #region Check is TimesSolution version need to update

                // Only mode "1" compares versions. GetTsVersionDate sets hfIsRunScript to "1" when
                // an update is needed, "F" for a bad version string, or leaves it empty.
                if (IsAutoUpdateScript == "1")
                {
                    GetTsVersionDate();
                }


                // Mode "2" also opens the popup, but logVersion is then empty because the
                // comparison did not run.
                if (hfIsRunScript.Value == "1" || IsAutoUpdateScript == "2")
                {
                    ModalPopupExtender1.Show();
                    // The "0.01" placeholder that GetTsVersionDate uses for an empty database
                    // version is shown as blank.
                    string sData = "\r\nCurrent Database Version :" + (tsVersion == "0.01" ? "" : tsVersion) + "\r\n";
                    sData += "Script Version from Patch :" + logVersion;
                    sData += "\r\n\r\nPlease click [ UPDATE SCRIPT ] button to update the database.\r\n";
                    sData += "\r\n===========================================\r\n\r\n";
                    sData += GetChangeSetVersion();
                    txtStatus.Text = sData;
                }
                else if (hfIsRunScript.Value == "F" || IsAutoUpdateScript == "2")
                {
                    ModalPopupExtender1.Show();
                }



                if (!EPayrollSession.SkipHeadCountChecking)
                {

                    UtilityPayRoll utpaypadp = new UtilityPayRoll();
                    // Logs when usage exceeds the subscription; a failure is appended to the
                    // session import error log rather than shown to the user.
                    if (!utpaypadp.ExecuteLogAuditExceedSubscription(iCountSub, iCount, this.DbConn))
                    {

                        Session["ErrorImportLog"] = Session["ErrorImportLog"].ToString() + "\r\n" + DbConn.ErrMsg;
                    }
                }

                base.CloseDB();
                #endregion
            }

           
        }

        /// <summary>
        /// Run by the progress bar control when the update starts. It executes the maintain scripts
        /// and marks the run complete with "C". Exceptions are logged and rethrown so the control
        /// sees the failure.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            try
            {
                //override getting scripts from Script.sql
                GetScriptFromMainTain(e);

                IsPageLoad = "";
                hfIsRunScript.Value = "C";
            }
            catch (Exception ex)
            {
                WriteLog("pbProcessStatus_RunTask", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the final status text from the script outcome stored in session by the run task.
        /// It records the new version only when no script failed, audits either outcome, and
        /// reopens the popup with the result.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            string sData = "Script Updating completed. Please see log.\r\n=========================================\r\n\r\n";

            string sResult = string.Empty;
            string sFailScript = string.Empty;
            string sSuccessScript = string.Empty;
            if (Session["session_fail_script_run"] != null)
            {
                // The session value is a StringBuilder, so ToString gives its accumulated lines.
                sFailScript = Session["session_fail_script_run"].ToString().Trim();
            }

            if (Session["session_success_script_run"] != null)
            {
                sSuccessScript = Session["session_success_script_run"].ToString().Trim();
            }

            // Any failure text keeps the "please see log" heading and appends the failures; a
            // clean run replaces the whole text with the "updated" message.
            if (sFailScript.Trim() != string.Empty)
            {
                sData += "Fail Script: Please calls support at 60000000 for assistance.!\r\n-------------------------------------------\r\n";
                sData += sFailScript + "\r\n\r\n================================================\r\n\r\n";

                string sScriptVerion = GetChangeSetVersion();
                sData += sScriptVerion;
            }
            else
            {
                sData = "\r\nCurrent version of the database is updated.\r\n===========================================\r\n\r\n";

                string sScriptVerion = GetChangeSetVersion();
                sData += sScriptVerion;
            }

            // The version recorded is the last line of the patch version file at the time of the
            // click.
            string currentVersion = GetlogVersion();

            // The version row is inserted only after a fully successful run, so a failed run
            // leaves the database version unchanged and the popup offers the update again on a
            // later load.
            if (sFailScript.Trim() == string.Empty)
            {
                base.OpenDB();
                BaseAdapter baseAdp = new BaseAdapter();
                TsVersion tsVersion = new TsVersion();
                tsVersion.Vesion = currentVersion;
                tsVersion.ModifyDate = DateTime.Now;
                tsVersion.Category = "EPAYROLL";
                tsVersion.Type = "SQL";

                if (!baseAdp.InsertTsVersion(ref DbConn, tsVersion))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "TS Version table update fail.\r\n" + baseAdp.ErrMsg, false);
                    base.CloseDB();
                    // If the version insert fails, the method returns before the audit and before
                    // reopening the popup.
                    return;
                }
                base.CloseDB();
            }

            // Failure text is audited first; success text is audited only when there were no
            // failures.
            if (sFailScript != string.Empty)
            {
                //call API to insert log when update fail
                AuditAll(currentVersion, "Script Update Fail.", sFailScript);
            }
            else if (sSuccessScript != string.Empty)
            {
                AuditAll(currentVersion, "Sript Update Success.", sSuccessScript);
            }

            ModalPopupExtender1.Show();
            txtStatus.Text = sData;
        }

        /// <summary>
        /// Builds a connection string from the session DbToken for running script files outside
        /// DbConn. AzureSQL "1" uses Active Directory Default authentication; "2" encrypts and
        /// validates the server certificate; any other value encrypts but trusts the certificate.
        /// Without a DbToken it returns null.
        /// </summary>
        public String ConnectionString()
        {
            DbToken dbToken = (DbToken)Session["DbToken"];

            if (dbToken != null)
            {

                if (ConfigurationManager.AppSettings["AzureSQL"] == "1")
                {
                    return string.Format("Data Source={0}; Initial Catalog={1}; Authentication=Active Directory Default", dbToken.Server, dbToken.Database);
                }
                else if(ConfigurationManager.AppSettings["AzureSQL"] == "2")
                {
                    // Format slots map {0} to the database, {1} to the user, {2} to the Id used as
                    // password, {3} to the server and {4} to a packet size of 8060.
                    return String.Format("data source={3};packet size={4};user id={1};pwd={2};persist security info=False;initial catalog={0};Encrypt=True; TrustServerCertificate=False;", dbToken.Database, dbToken.User, dbToken.Id, dbToken.Server, 8060);
                }
                else
                {
                    return String.Format("data source={3};packet size={4};user id={1};pwd={2};persist security info=False;initial catalog={0};Encrypt=True; TrustServerCertificate=True;", dbToken.Database, dbToken.User, dbToken.Id, dbToken.Server, 8060);
                }

            }
            else
                return null;
        }

        /// <summary>
        /// Returns the last line of Maintain/TsVersion.txt; a file with lines "1.10" then "1.11"
        /// gives "1.11". A missing or empty file gives an empty string.
        /// </summary>
        private string GetlogVersion()
        {
            string logVersion = string.Empty;
            string dbPath = this.Server.MapPath("~/Maintain/");
            string logFilePath = dbPath + "TsVersion.txt";
            if (File.Exists(logFilePath))
            {
                foreach (string line in File.ReadLines(logFilePath))
                {
                    logVersion = line;
                }
            }
            return logVersion;
        }

        /// <summary>
        /// Returns every line of Maintain/TsChangeSet.txt, each ending with CRLF, for display in
        /// the update popup; a missing file gives an empty string.
        /// </summary>
        private string GetChangeSetVersion()
        {
            string scriptVersion = string.Empty;
            string dbPath = this.Server.MapPath("~/Maintain/");
            string logFilePath = dbPath + "TsChangeSet.txt";
            if (File.Exists(logFilePath))
            {
                foreach (string line in File.ReadLines(logFilePath))
                {
                    scriptVersion = scriptVersion + line + "\r\n";
                }
            }
            return scriptVersion;
        }

        /// <summary>
        /// Runs every script listed in the maintain linkage file in order, reporting progress after
        /// each one. Pre and post configuration steps wrap the loop, and failures are gathered in
        /// memory. The success and failure text goes into session for the click handler, and
        /// failure details are rewritten to the version detail table.
        /// </summary>
        private void GetScriptFromMainTain(EO.Web.ProgressTaskEventArgs e)
        {
            DataTable scriptDataTable = GetScriptName();

            BaseAdapter baseAdp = new BaseAdapter();

            StringBuilder sbSuccessScript = new StringBuilder();

            StringBuilder sbFailScript = new StringBuilder();

            string sResult = string.Empty;

            List<TsVersionDetail> lstLogs = new List<TsVersionDetail>();

            // Every failure detail logged in this run is stamped with the patch version read here.
            string currentVersion = GetlogVersion();

            //Get pre configuration script filename from configuration setting
            //for example dynamic linkage file that will need to update during upgrade
            if (scriptDataTable != null && scriptDataTable.Rows.Count > 0)
            {
                base.OpenDB();

                // A pre-configuration failure is logged, but the scripts still run.
                if (!baseAdp.PreConfigureDatabase(ref DbConn))
                {
                    TsVersionDetail log = new TsVersionDetail();
                    log.Vesion = currentVersion;
                    log.FileName = "Pre Configuration Failed";
                    log.ErrorDetail = baseAdp.ErrMsg;
                    log.UserId = EPayrollSession.sUserId;
                    log.CreatedDateTime = DateTime.Now;
                    lstLogs.Add(log);
                }

                for (int i = 0; i < scriptDataTable.Rows.Count; i++)
                {
                    // The error is cleared before each script, so an earlier failure does not mark
                    // this script as failed.
                    baseAdp.ErrMsg = string.Empty;
                    // Progress is i times Maximum divided by the script count; with 4 scripts and
                    // a maximum of 100 the steps are 0, 25, 50 and 75, and the finish line sets
                    // 100.
                    int progress = Convert.ToInt32(i * pbProcessStatus.Maximum / scriptDataTable.Rows.Count);
                    // RELATIVE_PATH is resolved against this page with MapPath, so relative
                    // entries depend on the page's location.
                    string sScriptPath = this.MapPath(scriptDataTable.Rows[i]["RELATIVE_PATH"].ToString().Trim());

                    string sDescription = scriptDataTable.Rows[i]["FILE_DESC"].ToString().Trim();

                    string sExtension = Path.GetExtension(sScriptPath).ToLower();
                    string sDirName = Path.GetDirectoryName(sScriptPath);
                    string sFileName = Path.GetFileName(sScriptPath);

                    // A missing file is reported with its description and given an error text, so
                    // it still reaches the failure detail list below.
                    if (!System.IO.File.Exists(sScriptPath))
                    {
                        sbFailScript.Append("Fail: Script not found: [" + sDescription + "] " + "" + "\r\n");
                        e.UpdateProgress(progress, "Fail: Script not found: [" + sDescription + "] " + "");
                        baseAdp.ErrMsg = "Script file not found.";

                    }
                    else
                    {
                        // Scripts run on their own connection from ConnectionString rather than
                        // DbConn; ExecuteScript reports failure through baseAdp.ErrMsg.
                        baseAdp.ExecuteScript(ConnectionString(), sScriptPath, sExtension, sDirName,sFileName);


                        if (baseAdp.ErrMsg == string.Empty)
                        {
                            sbSuccessScript.Append("Success :" + sDescription + "\r\n");
                            e.UpdateProgress(progress, "Updating script. Please wait...");



                        }
                        else
                        {
                            sbFailScript.Append("Fail: [" + sDescription + "] " + baseAdp.ErrMsg + "\r\n");
                            e.UpdateProgress(progress, "Fail: [" + sDescription + "] " + baseAdp.ErrMsg);
                        }
                    }

                    //Log file create at specific path
                    LogFile(sDescription, LoginSession.Company, baseAdp.ErrMsg);

                    // Only failed scripts are added to the version detail list.
                    if (baseAdp.ErrMsg != string.Empty)
                    {
                        TsVersionDetail log = new TsVersionDetail();
                        log.Vesion = currentVersion;
                        log.FileName = sFileName;
                        log.ErrorDetail = baseAdp.ErrMsg;
                        log.UserId = EPayrollSession.sUserId;
                        log.CreatedDateTime = DateTime.Now;
                        lstLogs.Add(log);
                    }

                }
                //Get post configuration script filename from configuration setting
                //for example dynamic linkage file that will need to update during upgrade
                if (!baseAdp.PostConfigureDatabase(ref DbConn))
                {
                    TsVersionDetail log = new TsVersionDetail();
                    log.Vesion = currentVersion;
                    log.FileName = "Post Configuration Failed";
                    log.ErrorDetail = baseAdp.ErrMsg;
                    log.UserId = EPayrollSession.sUserId;
                    log.CreatedDateTime = DateTime.Now;
                    lstLogs.Add(log);
                }

                base.CloseDB();
                e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");
                // The StringBuilder objects themselves are stored; btnLoadAfterProcessed_Click
                // turns them into text with ToString.
                Session["session_fail_script_run"] = sbFailScript;
                Session["session_success_script_run"] = sbSuccessScript;
            }
            else
            {
                // The message comes from the shared static ErrorMessage, which GetScriptName sets
                // when the linkage file cannot be read.
                sbFailScript.Append("Fail:" + EWSoftware.Web.BasePageEWS.ErrorMessage + "\r\n");
                e.UpdateProgress(0, "Fail: " + EWSoftware.Web.BasePageEWS.ErrorMessage);
                LogFile("Error", LoginSession.Company, baseAdp.ErrMsg);
                e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");
                Session["session_fail_script_run"] = sbFailScript;
                Session["session_success_script_run"] = sbSuccessScript;
                //clear the error message
                EWSoftware.Web.BasePageEWS.ErrorMessage = string.Empty;
            }

            //bulk insert into TsVersionDetail table
            if (lstLogs.Count > 0)
            {
                base.OpenDB();
                baseAdp.DeleteTsVersionDetail(ref DbConn);

                foreach (TsVersionDetail log in lstLogs)
                    baseAdp.InsertTsVersionDetail(ref DbConn, log);

                base.CloseDB();
            }
        }

        /// <summary>
        /// Loads the script list from Maintain/MaintainDataLinkage.xml. It returns an empty table
        /// when the folder or file is missing, and copies any adapter error into the shared static
        /// ErrorMessage that the script runner reports.
        /// </summary>
        private DataTable GetScriptName()
        {
            BaseAdapter baseAdp = new BaseAdapter();

            string path = this.Server.MapPath("~/Maintain/");
            string logFilePath = path + "MaintainDataLinkage.xml"; //Maintain Script path

            DataTable dtScripts = new DataTable();

            if (Directory.Exists(path) && File.Exists(logFilePath))
            {
                dtScripts = baseAdp.GetLinkageData(logFilePath);
            }

            if (baseAdp.ErrMsg != string.Empty) EWSoftware.Web.BasePageEWS.ErrorMessage = baseAdp.ErrMsg;

            baseAdp = null;

            return dtScripts;
        }
        /// <summary>
        /// Compares the database script version with the patch version and sets hfIsRunScript: "1"
        /// when the patch is newer, "F" with a red message when either version is not a two-part
        /// decimal, and empty otherwise. It returns false when the version read fails, when there
        /// is no patch version, or when a version is invalid.
        /// </summary>
        public bool GetTsVersionDate()
        {
            bool bResult;
            DataTable dtTable = new DataTable();
            BaseAdapter baseAdp = new BaseAdapter();
            if (!baseAdp.GetTsVersion(ref DbConn, ref dtTable))
            {
                bResult = false;
            }
            else
            {
                if (dtTable != null && dtTable.Rows.Count > 0)
                {
                    tsVersion = dtTable.Rows[0]["VERSION"].ToString().Trim().ToUpper();
                }

                logVersion = GetlogVersion();
                // No patch version file means nothing to apply, so the popup flag is cleared.
                if (logVersion == string.Empty)
                {
                    hfIsRunScript.Value = "";
                    return false;
                }

                // An empty database version becomes "0.01". A patch of "0.02" is then newer (same
                // major 0, minor 2 > 1), while "0.01" is not.
                if (tsVersion == string.Empty)
                    tsVersion = "0.01";

                decimal newTsversion = 0;
                decimal newLogVersion = 0;

                // Both versions must parse as decimals under the current culture before they are
                // split.
                if (!IsDecimal(tsVersion, ref newTsversion))
                {
                    txtStatus.Text = "Invalid script version number in Database.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = System.Drawing.Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }
                if (!IsDecimal(logVersion, ref newLogVersion))
                {
                    txtStatus.Text = "Invalid script version number in Patch.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = System.Drawing.Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }


                // The decimal's string form keeps its scale, so "1.50" splits into 1 and 50 while
                // "1.5" gives 1 and 5. A whole number such as "2" gives one part and is rejected
                // below.
                string[] y = newLogVersion.ToString().Split(new char[] { '.' });
                string[] z = newTsversion.ToString().Split(new char[] { '.' });

                if (!(y.Length == 2))
                {
                    txtStatus.Text = "Invalid script version number in Patch.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = System.Drawing.Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }

                if (!(z.Length == 2))
                {
                    txtStatus.Text = "Invalid script version number in Database.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = System.Drawing.Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }

                // The major parts are compared first, then the minor parts as integers. A patch of
                // 1.12 against a database of 1.9 runs, since 12 > 9; 2.0 against 1.99 runs on the
                // major part.
                if (Convert.ToInt32(y[0]) > Convert.ToInt32(z[0]))
                    hfIsRunScript.Value = "1";
                else if (Convert.ToInt32(y[0]) == Convert.ToInt32(z[0]) && Convert.ToInt32(y[1]) > Convert.ToInt32(z[1]))
                    hfIsRunScript.Value = "1";
                else
                    hfIsRunScript.Value = "";

                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Wraps decimal.TryParse, returning the parsed value by reference; on failure the value is
        /// 0.
        /// </summary>
        private bool IsDecimal(string version, ref decimal dVersion)
        {
            if (decimal.TryParse(version, out dVersion))
                return true;
            else
                return false;

        }

        /// <summary>
        /// Appends a five-line entry (file name, company, date, note and a separator) to
        /// Maintain/Log/Log.txt, creating the folder and file when needed. An empty error message
        /// is recorded as "Success".
        /// </summary>
        private void LogFile(string executedFileName, string company, string errorMsg)
        {
            bool isCreated = false;
            //1st Create specific folder
            string dir = this.Server.MapPath("~/Maintain/Log/");

            string logFilePath = dir + "Log.txt";

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            if (File.Exists(logFilePath))
            {
                isCreated = true;
            }
            else
            {
                try
                {
                    // Create a file to write to.
                    File.Create(logFilePath).Close();
                    isCreated = true;
                }
                catch (Exception ex)
                {
                    isCreated = false;
                    // If the file cannot be created, isCreated stays false and nothing is written;
                    // the exception text only replaces the local errorMsg.
                    errorMsg = ex.ToString();

                }
            }


            if (isCreated)
            {
                StreamWriter logWriter = File.AppendText(logFilePath);
                try
                {

                    // Write to the file:
                    string note = string.IsNullOrEmpty(errorMsg) ? "Success" : "Fail - " + errorMsg;
                    logWriter.WriteLine("Filename : " + executedFileName);
                    logWriter.WriteLine("DB : " + company);
                    // Only the date is written, without a time, so entries from the same day share
                    // one timestamp.
                    logWriter.WriteLine("Datetime : " + DateTime.Now.ToString("yyyy-MM-dd"));
                    logWriter.WriteLine("Note : " + note);
                    logWriter.WriteLine("-------------------------------------------------------");

                }
                catch (Exception ex)
                {
                    errorMsg = ex.ToString();
                }
                if (logWriter != null)
                {
                    logWriter.Close();
                }


            }
        }

        /// <summary>
        /// Writes one audit entry for a script update with operation "EXECUTE", table "Script
        /// Update", the version in NewValue and the full script log in Otherdesciption, stamped
        /// with the session period, cycle and user.
        /// </summary>
        private void AuditAll(string Version, string Message, string Log)
        {
            AccessToken accessToken = GetAccessToken();
            AuditBALClient client = new AuditBALClient();
            Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
            audit.Period.Value = LoginSession.Period;
            audit.Cycle.Code = LoginSession.Cycle;
            audit.Operation = "EXECUTE";
            audit.NewValue = "Version: " + Version;
            audit.TableName = "Script Update";
            audit.Description = Message;
            audit.User.UserID = EPayrollSession.sUserId;
            audit.TranStamp = DateTime.Now;
            audit.Otherdesciption = Log;
            client.InsertAuditMain(audit, accessToken);
        }

        /// <summary>
        /// Returns the COMPANY value from the first row of the company profile table loaded into
        /// the connection's dataset, or an empty string when the load fails.
        /// </summary>
        public string GetCompanyName()
        {
            base.OpenDB();
            string strName = string.Empty;
            CompanynameAdapter adp = new CompanynameAdapter();

            bool blnIsSucc = adp.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (!blnIsSucc)
            {
                return "";

            }

            System.Data.DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            strName = dr["COMPANY"].ToString().Trim();

            base.CloseDB();

            return strName;
        }

        /// <summary>
        /// Fills the header labels just before rendering on first load: the company code with its
        /// full name as tooltip, the selected query (or "ALL"), and the wage hiding and user access
        /// modes.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The company name for the tooltip comes from a separate database read in
                // GetCompanyName.
                lblCompanySelected.Text = EPayrollSession.sCompanyCode.ToString().ToUpper();
                lblCompanySelected.ToolTip = GetCompanyName();
                lblQuerySelected.Text = string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode;

                //START:HIDE WAGE
                if (EPayrollSession.sIsWageHIde == "Y") lblHideWage.Text = "Yes";
                else if (EPayrollSession.sIsWageHIde == "Q") lblHideWage.Text = "Query";
                else if (EPayrollSession.sIsWageHIde == "N" || EPayrollSession.sIsWageHIde == string.Empty) lblHideWage.Text = "No";

                // Same mapping for the query-access flag; other values leave the label unchanged.
                if (EPayrollSession.sIsQuery == "Y") lblUserAcess.Text = "Yes";
                else if (EPayrollSession.sIsQuery == "Q") lblUserAcess.Text = "Query";
                if (EPayrollSession.sIsQuery == "N" || EPayrollSession.sIsQuery == string.Empty) lblUserAcess.Text = "No";
                //END:HIDE WAGE                
            }
        }

        #region Web Methods For Chart
        /// <summary>
        /// Page web method returning employee counts per department for the login year. The first
        /// element is a header pair; each later element is a department name and its count. It
        /// keeps employees hired by 31 December and either paid on or after 1 January, never paid,
        /// or holding the 1900 placeholder date, then applies the session and user query
        /// conditions.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<object> GetChartByDepartment()
        {
            DateTime jandate;
            // Both bounds come only from LoginSession.Year, so the chart covers the whole year
            // whatever the current period is.
            jandate = Convert.ToDateTime(LoginSession.Year + "-01-01"); //show all shown records without considering the query

            DateTime lastDay;
            lastDay = Convert.ToDateTime(LoginSession.Year + "-12-31"); //show all shown records without considering the query

            string sXCondition = " AND EMPLOYEE.HIRED_DATE <= '" + lastDay.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + jandate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') "
                + EPayrollSession.XQuery + EMSGlobal.UserQuery();

            // The base condition EMP_NO <> '' gives the appended " AND ..." fragments a clause to
            // attach to. Grouping is by the raw code, while the displayed name is trimmed and
            // title-cased.
            string sSQL = "SELECT COUNT(EMPLOYEE.DEPARTMENT_CODE)COUNTS,dbo.udf_TitleCase(RTRIM(EMPLOYEE.DEPARTMENT_CODE)) DEPARTMENT FROM EMPLOYEE WHERE EMP_NO <>''" +
                          sXCondition + "\r\nGROUP BY EMPLOYEE.DEPARTMENT_CODE";

            List<object> iTotalEmps = new List<object>();
            iTotalEmps.Add(new[] { "COUNTS", "DEPARTMENT" });

            DataTable dt = new DataTable();
            DbToken dbToken = (DbToken)HttpContext.Current.Session["DbToken"];
            // Static web methods cannot use the page's DbConn, so each call opens its own
            // connection from the session DbToken and closes it in the finally block.
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(dbToken);
            try
            {
                dbConn.FillTable(sSQL, false, ref dt);
            }
            finally
            {
                dbConn.CloseConnection();
            }
            foreach (DataRow dr in dt.Rows)
            {
                iTotalEmps.Add(new object[] { dr["DEPARTMENT"], dr["COUNTS"] });
            }

            return iTotalEmps;

        }
        /// <summary>
        /// Same as the department chart, but grouped by employee company code.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<object> GetChatByCompany()
        {
            DateTime jandate;
            jandate = Convert.ToDateTime(LoginSession.Year + "-01-01"); //show all shown records without considering the query

            DateTime lastDay;
            lastDay = Convert.ToDateTime(LoginSession.Year + "-12-31"); //show all shown records without considering the query

            string sXCondition = " AND EMPLOYEE.HIRED_DATE <= '" + lastDay.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + jandate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') "
                + EPayrollSession.XQuery + EMSGlobal.UserQuery();

            string sSQL = "SELECT COUNT(EMPLOYEE.COMPANYCODE)COUNTS,dbo.udf_TitleCase(RTRIM(EMPLOYEE.COMPANYCODE)) COMPANYCODE FROM EMPLOYEE WHERE EMP_NO <>''" +
                          sXCondition + "\r\nGROUP BY EMPLOYEE.COMPANYCODE";

            List<object> iTotalEmps = new List<object>();
            iTotalEmps.Add(new[] { "COUNTS", "COMPANYCODE" });

            DataTable dt = new DataTable();
            DbToken dbToken = (DbToken)HttpContext.Current.Session["DbToken"];
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(dbToken);
            try
            {
                dbConn.FillTable(sSQL, false, ref dt);
            }
            finally
            {
                dbConn.CloseConnection();
            }
            foreach (DataRow dr in dt.Rows)
            {
                iTotalEmps.Add(new object[] { dr["COMPANYCODE"], dr["COUNTS"] });
            }

            return iTotalEmps;

        }
        #region Web Methods For Chart
        /// <summary>
        /// Returns contact and employment details for one employee (by EMP_NO) to a client-side
        /// popup. Code columns are resolved to their descriptions through the CODE table, and blank
        /// text fields are shown as "-". Salary is masked unless the wage rules and access node
        /// 200011 allow it, and the employee is remembered as the session's selected employee.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static EmployeeDetailsInfo GetEmployeeIconDetails(Dictionary<string, Object> param)
        {
            Dictionary<string, Object> colList = new Dictionary<string, Object>();

            // EMP_NO is passed as the @EMP_NO parameter rather than joined into the SQL text.
            colList.Add("EMP_NO", param["EMP_NO"].ToString());

            string sSQL = "SELECT EMP_NAME,EMAIL_AC_NO,TEL_NO_HOME,MOBILE_PHONE,ADDR1,ADDR2,ADDR3,POSTAL_CODE, (SELECT TOP 1[DESC] FROM CODE WHERE CODE = OCCUPATION_CODE AND CATEGORY = 'OCU') OCCUPATION, \r\n" +
                           "  TERMINATION_DATE,REASON_TERMINATE_CODE,HIRED_DATE,DOB, NEW_IC, BATCH_NO,\r\n" +
                           "  (SELECT TOP 1 [DESC] FROM CODE WHERE CODE =RELIGION_CODE AND CATEGORY='REL')RELIGION_CODE, \r\n" +
                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = NATIONAL_CODE AND CATEGORY = 'NAT')NATIONAL_CODE,\r\n" +
                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = DEPARTMENT_CODE AND CATEGORY = 'DEP')DEPARTMENT,\r\n" +

                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = EMPLOYEE.CATEGORY_CODE AND CODE.CATEGORY='CAT')CATEGORY, \r\n" +
                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = COST_CENTRE_CODE AND CATEGORY = 'CST')COST_CENTRE_CODE, \r\n" +
                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = SECTION_CODE AND CATEGORY = 'SEC')SECTION_CODE, \r\n" +
                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = JOB_GRADE_CODE AND CATEGORY = 'JOB')JOB_GRADE_CODE, \r\n" +

                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = GRADE AND CATEGORY = 'OVL')GRADE, \r\n" +
                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = CLASSIFICATION_CODE AND CATEGORY = 'CLS')CLASSIFICATION_CODE, \r\n" +
                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = DIVISION_CODE AND CATEGORY = 'DIV')DIVISION_CODE, \r\n" +
                           " COMPANY_CODE,IS_SEMI_MTH,PAY_TYPE,PAY_GROUP \r\n" +
                           " FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
            DataTable dt = new DataTable();
            DbToken dbToken = (DbToken)HttpContext.Current.Session["DbToken"];
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(dbToken);
            EmployeeDetailsInfo empInfo = new EmployeeDetailsInfo();
            // The branch reads row 0, so it expects the parameter to match an employee row
            // whenever the fill succeeds.
            if (dbConn.FillTable(sSQL, false, ref dt, colList))
            {
                empInfo.EmpName = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                empInfo.Email = dt.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                empInfo.HomePhone = dt.Rows[0]["TEL_NO_HOME"].ToString().Trim();
                empInfo.Mobile = dt.Rows[0]["MOBILE_PHONE"].ToString().Trim();
                string addr1 = dt.Rows[0]["ADDR1"].ToString().Trim();
                string addr2 = dt.Rows[0]["ADDR2"].ToString().Trim();
                string addr3 = dt.Rows[0]["ADDR3"].ToString().Trim();
                string postalcode = dt.Rows[0]["POSTAL_CODE"].ToString().Trim();
                // Non-empty parts are joined with commas; parts "A", "", "C" and postal code "P"
                // give "A,C,P".
                if (addr2 != string.Empty) addr1 = addr1 + "," + addr2;
                if (addr3 != string.Empty) addr1 = addr1 + "," + addr3;
                if (postalcode != string.Empty) addr1 = addr1 + "," + postalcode;
                empInfo.Address = addr1;
                if (empInfo.EmpName == string.Empty) empInfo.EmpName = "-";
                if (empInfo.HomePhone == string.Empty) empInfo.HomePhone = "-";
                if (empInfo.Mobile == string.Empty) empInfo.Mobile = "-";
                if (empInfo.Address == string.Empty) empInfo.Address = "-";
                if (empInfo.Email == string.Empty) empInfo.Email = "-";
                empInfo.Occupation = dt.Rows[0]["OCCUPATION"].ToString().Trim();
                empInfo.Department = dt.Rows[0]["DEPARTMENT"].ToString().Trim();
                // Dates are formatted dd-MM-yyyy; a blank hire date or birth date gives an empty
                // string rather than "-".
                if (dt.Rows[0]["HIRED_DATE"] == null || dt.Rows[0]["HIRED_DATE"].ToString() == "") empInfo.HiredDate = "";
                else empInfo.HiredDate = Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]).ToString("dd-MM-yyyy");
                if (dt.Rows[0]["DOB"] == null || dt.Rows[0]["DOB"].ToString() == "") empInfo.DateOfBirth = "";
                else empInfo.DateOfBirth = Convert.ToDateTime(dt.Rows[0]["DOB"]).ToString("dd-MM-yyyy");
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

                // "T" is shown as "Semi Monthly"; any other value, including blank, is shown as
                // "Monthly".
                if (empInfo.IsSemiMonth == "T") empInfo.IsSemiMonth = "Semi Monthly";
                else empInfo.IsSemiMonth = "Monthly";
                empInfo.PayType = dt.Rows[0]["PAY_TYPE"].ToString().Trim();
                empInfo.PayGroup = dt.Rows[0]["PAY_GROUP"].ToString().Trim();
                // Termination dates in or before 1900 are treated as no termination and shown as
                // "-".
                if (dt.Rows[0]["TERMINATION_DATE"] == null || dt.Rows[0]["TERMINATION_DATE"].ToString() == "") empInfo.TerminationDate = "-";
                else empInfo.TerminationDate = Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]).Year <= 1900 ? "-" : Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]).ToString("dd-MM-yyyy");



                // Salary is shown only when the user can view node 200011 and the hide-wage check
                // returns false for this employee.
                bool UserAccess = GetUserAccess("200011");
                bool IsHideWage = ChechkIsHideWage(dbConn, param["EMP_NO"].ToString());

                // The mask is the default and stays in place unless the salary read below
                // succeeds.
                empInfo.Salary = "*********";
                if (!IsHideWage & UserAccess)
                {
                    // Takes the latest NEW_SALARY by effective date, with CAREERID breaking ties;
                    // no career row shows a zero amount in the server culture's currency format.
                    sSQL = "SELECT TOP 1 NEW_SALARY FROM EMP_PROS WHERE EMP_NO =@EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";

                    if (dbConn.FillTable(sSQL, false, ref dt, colList))
                    {
                        if (dt != null && dt.Rows.Count > 0)
                            empInfo.Salary = Convert.ToDecimal(dt.Rows[0]["NEW_SALARY"]).ToString("C");
                        else
                            empInfo.Salary = 0.ToString("C");
                    }
                }

                // Stores the employee in session so later page navigation can act on the same
                // employee.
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
        /// Returns an employee's payroll summary for a popup tab by totalling P_HTRX WAGES rows per
        /// pay code. The amounts are shown as currency when the user has the access node for the
        /// requested cycle and the employee's wages are not hidden; otherwise every amount shows
        /// the "*********" mask.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static EmployeeDetailsInfo GetEmployeePayroll(Dictionary<string, Object> param)
        {
            bool ValidUser = false;
            bool UserAccess = false;

            Dictionary<string, Object> colList = new Dictionary<string, Object>();

            colList.Add("EMP_NO", param["EMP_NO"].ToString());

            string sSQL = "SELECT EMP_NAME,EMAIL_AC_NO,TEL_NO_HOME,MOBILE_PHONE,ADDR1,ADDR2,ADDR3,POSTAL_CODE, (SELECT TOP 1[DESC] FROM CODE WHERE CODE = OCCUPATION_CODE AND CATEGORY = 'OCU') OCCUPATION, \r\n" +
                           "  TERMINATION_DATE,HIRED_DATE,\r\n" +
                           " (SELECT TOP 1[DESC] FROM CODE WHERE CODE = DEPARTMENT_CODE AND CATEGORY = 'DEP')DEPARTMENT,\r\n" +
                           " COMPANY_CODE,IS_SEMI_MTH,PAY_TYPE,PAY_GROUP,FUND_LEVY \r\n" +
                           " FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
            DataTable dt = new DataTable();
            DbToken dbToken = (DbToken)HttpContext.Current.Session["DbToken"];
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(dbToken);
            EmployeeDetailsInfo empInfo = new EmployeeDetailsInfo();
            if (dbConn.FillTable(sSQL, false, ref dt, colList))
            {
                empInfo.EmpName = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                empInfo.Occupation = dt.Rows[0]["OCCUPATION"].ToString().Trim();
                empInfo.Department = dt.Rows[0]["DEPARTMENT"].ToString().Trim();
                empInfo.Email = dt.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                empInfo.HomePhone = dt.Rows[0]["TEL_NO_HOME"].ToString().Trim();
                empInfo.Mobile = dt.Rows[0]["MOBILE_PHONE"].ToString().Trim();
                string addr1 = dt.Rows[0]["ADDR1"].ToString().Trim();
                string addr2 = dt.Rows[0]["ADDR2"].ToString().Trim();
                string addr3 = dt.Rows[0]["ADDR3"].ToString().Trim();
                string postalcode = dt.Rows[0]["POSTAL_CODE"].ToString().Trim();
                if (addr2 != string.Empty) addr1 = addr1 + "," + addr2;
                if (addr3 != string.Empty) addr1 = addr1 + "," + addr3;
                if (postalcode != string.Empty) addr1 = addr1 + "," + postalcode;
                empInfo.Address = addr1;
                if (dt.Rows[0]["HIRED_DATE"] == null || dt.Rows[0]["HIRED_DATE"].ToString() == "") empInfo.HiredDate = "";
                else empInfo.HiredDate = Convert.ToDateTime(dt.Rows[0]["HIRED_DATE"]).ToString("dd-MM-yyyy");

                if (empInfo.EmpName == string.Empty) empInfo.EmpName = "-";
                if (empInfo.HomePhone == string.Empty) empInfo.HomePhone = "-";
                if (empInfo.Mobile == string.Empty) empInfo.Mobile = "-";
                if (empInfo.Address == string.Empty) empInfo.Address = "-";
                if (empInfo.Email == string.Empty) empInfo.Email = "-";
                empInfo.Company = dt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                empInfo.IsSemiMonth = dt.Rows[0]["IS_SEMI_MTH"].ToString().Trim();
                empInfo.FundClass = dt.Rows[0]["FUND_LEVY"].ToString().Trim();
                if (empInfo.IsSemiMonth == "T") empInfo.IsSemiMonth = "Simi Month";
                else empInfo.IsSemiMonth = "Monthly";
                empInfo.PayType = dt.Rows[0]["PAY_TYPE"].ToString().Trim();
                empInfo.PayGroup = dt.Rows[0]["PAY_GROUP"].ToString().Trim();
                if (dt.Rows[0]["TERMINATION_DATE"] == null || dt.Rows[0]["TERMINATION_DATE"].ToString() == "") empInfo.TerminationDate = "-";
                else empInfo.TerminationDate = Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]).Year <= 1900 ? "-" : Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]).ToString("dd-MM-yyyy");

                empInfo.Salary = "*********";
                // A true result from the hide-wage check means the wages must be masked.
                ValidUser = ChechkIsHideWage(dbConn, param["EMP_NO"].ToString());
                // The shared static PayrollCycle takes the requested cycle on every call.
                PayrollCycle = param["CYCLE"].ToString();
                // Cycles E, M and 1 to 5 need node 7010, B needs 7020 and S needs 7030; any other
                // cycle leaves access false, so the figures are masked.
                if (param["CYCLE"].ToString() == "E" || param["CYCLE"].ToString() == "M" || param["CYCLE"].ToString() == "1" || param["CYCLE"].ToString() == "2" || param["CYCLE"].ToString() == "3" || param["CYCLE"].ToString() == "4" || param["CYCLE"].ToString() == "5") UserAccess = GetUserAccess("7010");
                if (param["CYCLE"].ToString() == "B") UserAccess = GetUserAccess("7020");
                if (param["CYCLE"].ToString() == "S") UserAccess = GetUserAccess("7030");
                if (!ValidUser & UserAccess)
                {
                    colList = new Dictionary<string, Object>();
                    colList.Add("EMP_NO", param["EMP_NO"].ToString());

                    // Tab "2" totals the year to date, from period YYYY01 through the current
                    // period across all cycles; tab "1" takes the current period across all
                    // cycles; other tabs take the current period for the requested cycle only.
                    if (param["TabIndex"] != null && param["TabIndex"].ToString() == "2")
                    {
                        colList.Add("FromPeriod", LoginSession.Year + "01");
                        colList.Add("ToPeriod", LoginSession.Period);
                        sSQL = "SELECT PAYCODE,ISNULL(AMT_EE,0)AMT_EE, ISNULL(AMT_ER,0)AMT_ER,TRANSTYPE,CPFREFERENCE,FREQUENCY FROM P_HTRX WHERE EMPCODE = @EMP_NO AND PERIOD >= @FromPeriod AND PERIOD <=@ToPeriod AND TRANSTYPE = 'WAGES'";
                    }
                    else if (param["TabIndex"] != null && param["TabIndex"].ToString() == "1")
                    {
                        colList.Add("PERIOD", LoginSession.Period);
                        sSQL = "SELECT PAYCODE,ISNULL(AMT_EE,0)AMT_EE, ISNULL(AMT_ER,0)AMT_ER,TRANSTYPE,CPFREFERENCE,FREQUENCY FROM P_HTRX WHERE EMPCODE = @EMP_NO AND PERIOD = @PERIOD AND TRANSTYPE = 'WAGES'";
                    }
                    else
                    {
                        colList.Add("CYCLE", param["CYCLE"].ToString());
                        colList.Add("PERIOD", LoginSession.Period);
                        sSQL = "SELECT PAYCODE,ISNULL(AMT_EE,0)AMT_EE, ISNULL(AMT_ER,0)AMT_ER,TRANSTYPE,CPFREFERENCE,FREQUENCY FROM P_HTRX WHERE EMPCODE = @EMP_NO AND PERIOD = @PERIOD AND CYCLE = @CYCLE AND TRANSTYPE = 'WAGES'";
                    }
                    decimal TotalDeductionTmp = 0;
                    decimal BasicTmp = 0;
                    decimal LeaveTmp = 0;
                    decimal OTTmp = 0;
                    decimal RestDayTmp = 0;
                    decimal ShiftTmp = 0;
                    decimal FWLTmp = 0;
                    decimal SDFTmp = 0;
                    decimal MSOTmp = 0;
                    decimal TotalAllownceTmp = 0;
                    decimal TotalDeductTmp = 0;
                    decimal GrossWageTmp = 0;
                    decimal NetSalWageTmp = 0;
                    decimal CpfSubTmp = 0;
                    decimal EETmp = 0;
                    decimal ERTmp = 0;
                    decimal Frequency = 0;

                    // Rows are summed per pay code name, trimmed and upper-cased; pay codes not
                    // listed are ignored.
                    if (dbConn.FillTable(sSQL, false, ref dt, colList))
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "BASIC") BasicTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            // Daily and hourly rates are overwritten on each matching row, so over
                            // several periods the last row returned wins.
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "DAILY_RATE") empInfo.DaliyRate = Convert.ToDecimal(dr["AMT_EE"]).ToString("C");
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "HOURLY_RATE") empInfo.HourlyRate = Convert.ToDecimal(dr["AMT_EE"]).ToString("C");
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "TOTAL_NPL") LeaveTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "OTAMT") OTTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "RESTAMT") RestDayTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "SHIFTAMT") ShiftTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "FWL") FWLTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            // SDF is taken from the employer amount, while the other totals use
                            // the employee amount.
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "SDF") SDFTmp += Convert.ToDecimal(dr["AMT_ER"]);
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "ANLV_BAL") MSOTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "TOTAL_ALLOWANCE") TotalAllownceTmp += Convert.ToDecimal(dr["AMT_EE"]);

                            // The total deduction keeps its sign in TotalDeduction, and its
                            // absolute value also feeds the combined Deduction figure.
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "TOTAL_DEDUCTION")
                            {
                                TotalDeductTmp += Convert.ToDecimal(dr["AMT_EE"]);
                                TotalDeductionTmp += Math.Abs(Convert.ToDecimal(dr["AMT_EE"]));
                            }

                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "GROSS_WAGE") GrossWageTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "NETT_WAGE") NetSalWageTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "CPF_WAGE") CpfSubTmp += Convert.ToDecimal(dr["AMT_EE"]);
                            // CPFEMP rows supply the employee share (also added to the combined
                            // deduction) and, on the next check, the employer share from the same
                            // row.
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "CPFEMP")
                            {
                                EETmp += Convert.ToDecimal(dr["AMT_EE"]);
                                TotalDeductionTmp += Math.Abs(Convert.ToDecimal(dr["AMT_EE"]));
                            }
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "CPFEMP") ERTmp += Convert.ToDecimal(dr["AMT_ER"]);
                            // CPF reference and frequency come only from BASIC rows; a blank
                            // frequency adds 0, and the last BASIC row's reference is kept.
                            if (dr["PAYCODE"].ToString().Trim().ToUpper() == "BASIC")
                            {
                                empInfo.CpfReference = dr["CPFREFERENCE"].ToString().Trim();
                                Frequency += dr["FREQUENCY"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dr["FREQUENCY"]);
                            }
                        }
                        // Combined deduction is the absolute total deduction plus the absolute
                        // employee CPF, negated; a total deduction of -50 and CPFEMP of 200 give
                        // -250.
                        empInfo.Deduction = ((decimal)(TotalDeductionTmp * -1)).ToString("C");
                        empInfo.BasicSalary = BasicTmp.ToString("C");
                        empInfo.Leave = LeaveTmp.ToString("C");
                        empInfo.OverTime = OTTmp.ToString("C");
                        empInfo.RestDay = RestDayTmp.ToString("C");
                        empInfo.Shift = ShiftTmp.ToString("C");
                        empInfo.FWL = FWLTmp.ToString("C");
                        empInfo.SDF = SDFTmp.ToString("C");
                        empInfo.MSO = MSOTmp.ToString("C");
                        empInfo.TotalAllowance = TotalAllownceTmp.ToString("C");
                        empInfo.TotalDeduction = TotalDeductTmp.ToString("C");
                        empInfo.GrossWage = GrossWageTmp.ToString("C");
                        empInfo.NettWage = NetSalWageTmp.ToString("C");
                        empInfo.CpfWage = CpfSubTmp.ToString("C");
                        empInfo.EE = EETmp.ToString("C");
                        empInfo.ER = ERTmp.ToString("C");
                        empInfo.Frequency = Frequency.ToString("0.00");
                        // A pay type starting with "H" is shown in hours; any other pay type is
                        // shown in days.
                        if (empInfo.PayType.Substring(0, 1) == "H") empInfo.IsDayOrHourly = "Hours";
                        else empInfo.IsDayOrHourly = "Days";

                    }
                    else
                    {
                        // A failed transaction read shows zero for every figure; frequency is
                        // formatted as currency here but as a plain number on success.
                        empInfo.BasicSalary = 0.ToString("C");
                        empInfo.Frequency = 0.ToString("C");
                        empInfo.DaliyRate = 0.ToString("C");
                        empInfo.HourlyRate = 0.ToString("C");
                        empInfo.CpfWage = 0.ToString("C");
                        empInfo.EE = 0.ToString("C");
                        empInfo.ER = 0.ToString("C");
                        empInfo.TotalAllowance = 0.ToString("C");
                        empInfo.TotalDeduction = 0.ToString("C");
                        empInfo.GrossWage = 0.ToString("C");
                        empInfo.NettWage = 0.ToString("C");
                        empInfo.SDF = 0.ToString("C");
                        empInfo.FWL = 0.ToString("C");
                        empInfo.MSO = 0.ToString("C");
                        empInfo.Leave = 0.ToString("C");
                        empInfo.OverTime = 0.ToString("C");
                        empInfo.RestDay = 0.ToString("C");
                        empInfo.Shift = 0.ToString("C");
                        empInfo.Deduction = 0.ToString("C");
                    }
                }
                else
                {
                    //Salary Amount Dispalying asterisk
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
                    empInfo.Deduction = empInfo.Salary;
                }
                // The login period must be yyyyMM; a period ending in 05 shows as "May" followed
                // by the year.
                empInfo.MonthYear = DateTime.ParseExact(LoginSession.Period, "yyyyMM", CultureInfo.InvariantCulture).ToString("MMM yyyy");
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

        #endregion

        #region Load Data
        /// <summary>
        /// Fills the dashboard labels for the current period's month: last action time, hired and
        /// terminated counts, employee number and password expiry date. The adapter returns them as
        /// one row read by column position.
        /// </summary>
        private void LoadData()
        {

            string username = EPayrollSession.sUserId;
            base.OpenDB();
            AutoPromptAdapter autoPromptAdapter = new AutoPromptAdapter();

            // PERIOD must be at least six characters in yyyyMM form, or these substrings or the
            // date construction below throw.
            string M = PERIOD.Substring(4, 2);
            string Y = PERIOD.Substring(0, 4);

            DateTime dt = new DateTime(int.Parse(Y), int.Parse(M), 1);

            // The first of next month minus one day gives the month's last day, so a February
            // period in a leap year ends on the 29th.
            DateTime dt_last = dt.AddMonths(1).AddDays(-1);

            string sXQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

            DataTable dt2 = autoPromptAdapter.GetDashboardInformation(username, dt, dt_last,sXQuery, ref DbConn);

            if (dt2 != null && dt2.Rows.Count > 0)
            {
                String lastAction = dt2.Rows[0][0].ToString();
                String hired = dt2.Rows[0][1].ToString();
                String terminate = dt2.Rows[0][2].ToString();
                // A blank employee number is shown as "-".
                String empNo = dt2.Rows[0][3].ToString().Trim() == string.Empty ? "-" : dt2.Rows[0][3].ToString();
                // The expiry date is formatted dd-MMM-yyyy; blank stays empty.
                String ExpiredDate = dt2.Rows[0][4].ToString().Trim() != string.Empty ? Convert.ToDateTime(dt2.Rows[0][4]).ToString("dd-MMM-yyyy") : "";
                String ppwd_alert_prior_expire = dt2.Rows[0][5].ToString();

                // The last action line is set only when a value exists; otherwise the label keeps
                // its markup text.
                if (lastAction != string.Empty) lblLastAction.Text = "Your last action is at " + Convert.ToDateTime(lastAction).ToString("dd-MMM-yyyy HH:mm:ss");
                lblHired.Text = hired;
                lblTerminate.Text = terminate;
                lblEmpNo.Text = empNo;
                lblPasswordExpired.Text = ExpiredDate;


            }


            base.CloseDB();
        }
        #endregion

        #region Version

        /// <summary>
        /// Shows the database script version and the last-write times of three application
        /// assemblies from the bin folder. It then sets the support contact details, switching them
        /// by the "support" setting, and hides the support panel when hid_supp_info is "1".
        /// </summary>
        private void BindVersionInformation()
        {
            string appPath = this.Server.MapPath("/" + PathUtil.GetSolutionName() + "/bin");
            string[] files = Directory.GetFiles(appPath);

            DataTable dtResult = new DataTable();

            base.OpenDB();
            BaseAdapter baseAdp = new BaseAdapter();
            // tsVersion is set here on first load, before the script version check in MustLoad
            // reads it again.
            if (baseAdp.GetTsVersion(ref DbConn, ref dtResult))
            {
                if (dtResult != null && dtResult.Rows.Count > 0)
                    tsVersion = dtResult.Rows[0]["VERSION"].ToString().Trim().ToUpper();

                lblDBScriptVersion.Text = tsVersion;
            }

            base.CloseDB();


            foreach (string filePath in files)
            {
                FileInfo fi = new FileInfo(filePath);
                // The last four characters of the name, lower-cased, decide whether the file is a
                // DLL.
                string ext = fi.Name.ToLower().Substring(fi.Name.Length - 4);
                if (ext.Equals(".dll"))
                {
                    string fileDate = File.Exists(filePath) ? fi.LastWriteTime.ToString("yyyy-MMM-dd HH:mm") : "Not available";
                    if (!string.IsNullOrEmpty("Lorrerex"))
                    {
                        // Only DLLs whose first dot-separated name segment matches the product
                        // prefix are examined; others are skipped.
                        string[] parts = fi.Name.Split('.');


                        if (parts.Length != 0)
                        {
                            if (!parts[0].Trim().ToUpper().Equals("LORREREX"))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Only these three assemblies fill labels; the moduleName value is assigned
                    // but not used further.
                    if ((fi.Name == "Lorrerex.eSolution.ePayroll.dll")
                      || (fi.Name == "Lorrerex.eSolution.ePayroll.Iras.dll")
                      || (fi.Name == "Lorrerex.PayrollCore.dll")
                    )
                    {
                        string moduleName = string.Empty;

                        if (fi.Name == "Lorrerex.eSolution.ePayroll.dll")
                        {
                            moduleName = "E-Payroll";
                            lblEPayrollVersion.Text = fileDate;
                        }

                        if (fi.Name == "Lorrerex.eSolution.ePayroll.Iras.dll")
                        {
                            moduleName = "Income Tax";
                            lblIncomeTaxVersion.Text = fileDate;
                        }

                        if (fi.Name == "Lorrerex.PayrollCore.dll")
                        {
                            moduleName = "Payroll Engine";
                            lblPayrollEngineVersion.Text = fileDate;
                        }

                    }
                }
            }

            lblEmail.Text = "support@sg-help.example";
            lblPhone.Text = "(65) 6000 0000";

            // The default support details are replaced only when the "support" setting is
            // "malaysia" in any letter case.
            if (ConfigurationManager.AppSettings["support"] != null)
            {
                if (ConfigurationManager.AppSettings["support"].ToString().ToLower() == "malaysia")
                {
                    lblEmail.Text = "support@my-help.example";
                    lblPhone.Text = "+603-00000000";
                }
            }

            BaseAdapter baseAdp3 = new BaseAdapter();
            string sSupInfo = baseAdp3.LoadSetupParam("hid_supp_info", "ePayroll").Trim();

            if (sSupInfo == "1")
            {
                SupportInfoPanel.Visible = false;
            }
        }
        #endregion

        #region Link

        /// <summary>
        /// Returns the first employee page, in the fixed node order 200010 to 200019 under parent
        /// 1005010, that the session user may view. It returns an empty string when none is
        /// allowed.
        /// </summary>
        public static string GetEMS_UrlByAccessRight()
        {
            DataView dtChild = new DataView(EPayrollSession.dtUserAccess);
            string strEMS_Page = string.Empty;
            string filter = "";

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200010' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
                return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSDetails.aspx";

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200011' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
            {
                // Node 200011 opens a customised career page for one specific Customize_Company
                // value and the standard career page for everyone else.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/LORREVEX/N_Career_LORREVEX.aspx";
                }
                else
                {
                    return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_Career.aspx";
                }
            }

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200012' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
                return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSBank.aspx";

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200013' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
                return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSEmployment.aspx";

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200014' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
                return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSAddress.aspx";

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200015' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
                return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSLeaveBenefit.aspx";

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200016' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
                return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSCalendar.aspx";

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200017' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
                return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSMisc.aspx";

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200018' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
                return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSFreeField.aspx";

            filter = "PARENT_ID = '1005010' AND NODE_ID = '200019' AND ALLOW_VIEW= 'T'";
            dtChild.RowFilter = filter;
            if (dtChild.Count > 0)
                return strEMS_Page = "../" + PathUtil.GetPayrollPath() + "/PayrollSetup/N_EMSExitRecord.aspx";

            return strEMS_Page;

        }
        #endregion

        #region UserAccess
        /// <summary>
        /// Returns true only when the session access table has a row for NodeId whose ALLOW_VIEW is
        /// "T"; no matching row gives false.
        /// </summary>
        private static bool GetUserAccess(string NodeId)
        {
            DataView dtChild = new DataView(EPayrollSession.dtUserAccess);

            if (dtChild == null && dtChild.Count == 0) return false;

            dtChild.RowFilter = "NODE_ID = '" + NodeId + "'";
            if (dtChild != null && dtChild.Count > 0)
            {
                // When several rows match, only the first row's ALLOW_VIEW decides.
                if (dtChild.ToTable().Rows[0]["ALLOW_VIEW"].ToString().Trim() != "T") return false;
                else return true;
            }
            else return false;

        }
        #endregion

        #region Check Is Hide Wage
        /// <summary>
        /// Decides whether wages are hidden for an employee: mode "Y" always hides, mode "Q" hides
        /// only employees matched by the session wage query WQuery, and any other mode shows wages.
        /// True means hide.
        /// </summary>
        private static bool ChechkIsHideWage(DbConnect db, string EmpNo)
        {
            bool IsValidUser = false;

            if (EPayrollSession.sIsWageHIde != "Y") //Not-Hide Wage
            {
                if (EPayrollSession.sIsWageHIde == "Q") //Query-Hide Wage
                {
                    DataTable dtTmp = new DataTable();
                    Dictionary<string, object> colListTmp = new Dictionary<string, object>();
                    colListTmp.Add("EMP_NO", EmpNo);
                    // WQuery is appended as raw SQL after the parameterised employee number, so an
                    // employee outside the query returns no row and keeps wages visible.
                    string stmtTmp = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO=@EMP_NO AND EMP_NO<>'' " + EPayrollSession.WQuery + "";
                    if (db.FillTable(stmtTmp, false, ref dtTmp, colListTmp))
                    {
                        if (dtTmp != null && dtTmp.Rows.Count > 0)
                        {
                            IsValidUser = true;
                        }
                    }


                }
            }
            else if (EPayrollSession.sIsWageHIde == "Y")
                IsValidUser = true;


            return IsValidUser;
        }

        #endregion

        /// <summary>
        /// Reads a public instance property by name through reflection; it returns null for a null
        /// object or an unknown property.
        /// </summary>
        public static object GetPropertyValue(object obj, string propName)
        {

            if (null == obj) return null;
            Type srcObj = obj.GetType();
            PropertyInfo srcProp = srcObj.GetProperty(propName);
            if (srcProp != null)
                return srcProp.GetValue(obj, null);
            else
                return null;
        }
        /// <summary>
        /// Sets a public instance property by name through reflection; it does nothing for a null
        /// object, an empty name or an unknown property.
        /// </summary>
        public static void SetPropertyValue(object obj, string propName, object propValue)
        {
            if (null == obj || string.IsNullOrEmpty(propName))
                return;
            Type srcObj = obj.GetType();
            PropertyInfo srcProp = srcObj.GetProperty(propName);

            if (srcProp != null)
                srcProp.SetValue(obj, propValue, null);
        }
        #region Load Default Page

        /// <summary>
        /// Sends users who must change their password to the change password page. It first marks
        /// them as master users when their company is on the custom login list and custom login has
        /// not succeeded. Users of listed companies who do not need a password change go to the
        /// master login page; everyone else stays and has NeedChangePwd reset.
        /// </summary>
        public void LoadDefaultPage()
        {
            string sPage = string.Empty;

            // The password change redirect applies only without AD sign-on, for NeedChangePwd
            // values 1 to 3, and never to the built-in ADMIN, ADMINISTRATOR or FINANCE accounts.
            if ((ConfigurationManager.AppSettings["ADSignOn"] == null || !(ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1")) &&
                (LoginSession.NeedChangePwd == "1" || LoginSession.NeedChangePwd == "2" || LoginSession.NeedChangePwd == "3") &&
                EPayrollSession.Empno.ToUpper() != "ADMIN" && EPayrollSession.Empno.ToUpper() != "ADMINISTRATOR" && EPayrollSession.Empno.ToUpper() != "FINANCE")
            {

                // The company list is split on commas without trimming each entry, so "A, B"
                // matches company "A" but not "B".
                if (ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"] != null && ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"].ToString().Trim().Split(',').ToList<string>().Find(p => p == LoginSession.Company.ToString().Trim()) != null && LoginSession.IsCustomLoginSucceeded == false)
                {
                    LoginSession.IsMasterUser = true;

                    var signInToken = (Lorrerex.Solution.Shared.Tokens.SignInToken)HttpContext.Current.Session["SignInToken"];
                    var payrollToken = GetPropertyValue(signInToken, "PayrollToken");
                    // The master user flag is set both in LoginSession and, through reflection, on
                    // the payroll token inside the sign-in token.
                    SetPropertyValue(payrollToken, "IsMasterUser", true);
                }
                // Redirect ends the response here, so Page_Load's dashboard work does not run.
                Response.Redirect("../Utility/ChangePassword.aspx");
                return;


            }
            else
            {
                if (ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"] != null && ConfigurationManager.AppSettings["CompanyRedirectToCustomLoginPage"].ToString().Trim().Split(',').ToList<string>().Find(p => p == LoginSession.Company.ToString().Trim()) != null && LoginSession.IsCustomLoginSucceeded == false)
                {

                    // Clears the custom login flag before the master login redirect.
                    System.Web.HttpContext.Current.Session["IsCustomLoginRequired"] = null;

                    Response.Redirect("../MasterDBLogin.aspx");
                    return;
                }

                if (string.IsNullOrEmpty(sPage))
                {
                    sPage = "Index.aspx";
                    //updating neednewpwd to 0 so that the password expiry timer does not start over every time index.aspx is loaded
                    LoginSession.NeedChangePwd = "0";
                }

            }
        }
        #endregion

        #region Retention

        /// <summary>
        /// Shows how many resigned staff reached their retention period and sends the retention
        /// email at most once per calendar month. It checks the mail log for the current month
        /// first, then queries the employees with the "retention" key, and mails only when nothing
        /// was logged, RetentionEmail is "1" and at least one employee is listed.
        /// </summary>
        protected void GetRetentionEmployees()
        {
            base.OpenDB();
            AutoPromptAdapter autoPromptAdapter = new AutoPromptAdapter();
            DateTime today = DateTime.Today;
            DateTime lastDay = new DateTime(today.Year, today.Month, DateTime.DaysInMonth(today.Year, today.Month));
            DateTime firstDay = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // The mail log check covers the first through the last day of the current server
            // month.
            bool isMailSent = autoPromptAdapter.LoadLogMain(firstDay, lastDay, ref DbConn);
            base.CloseDB();

            EmployeeBALClient client = new EmployeeBALClient();
            try
            {
                AccessTokenDB accessTokenDB = GetAccessTokenDB();
                EmployeeSearchParam searchParam = new EmployeeSearchParam();
                searchParam.Year = LoginSession.Year;
                searchParam.XQuery = EPayrollSession.XQuery;
                searchParam.StartDate = new DateTime(int.Parse(searchParam.Year), 1, 1);
                // December 1 plus one month minus one day gives 31 December of the login year.
                searchParam.EndDate = new DateTime(int.Parse(searchParam.Year), 12, 1).AddMonths(1).AddDays(-1);

                DataSet ds = new DataSet();
                accessTokenDB.CustomKey = "retention";
                // The period sent is the server's current yyyyMM, not the login period.
                searchParam.Period.Value = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');

                ds = client.GetAllEmpNoAndNameByQuery(searchParam, accessTokenDB);

                lblRetentionPeriodCount.Text = "0";
                // Zero rows hide both the count and the retention block.
                if (ds != null && ds.Tables[0] != null)
                {
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        lblRetentionPeriodCount.Visible = false;
                        retention.Visible = false;
                    }
                    else
                    {
                        lblRetentionPeriodCount.Text = ds.Tables[0].Rows.Count.ToString();
                        // The retention years come from the first row's RETENTION_YEAR.
                        lblRetensionYear.Text = "Resign staff count who reaches retention " + ds.Tables[0].Rows[0]["RETENTION_YEAR"].ToString() + " year(s): ";

                        if (!isMailSent && RetentionEmail == "1" && ds.Tables[0].Rows.Count > 0)
                        {
                            // RETENTION_YEAR is passed as the EmployeeCount argument, so it is the
                            // value that replaces {#COUNT} in the template.
                            SendEmail(ds.Tables[0].Rows[0]["RETENTION_YEAR"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sends the retention notification to each recipient listed in the template file, filling
        /// the template placeholders first. It sends through either the mail utility path or the
        /// plain email path, logs each attempt, and on the plain path also audits each successful
        /// send and optionally waits between sends.
        /// </summary>
        private void SendEmail(string EmployeeCount)
        {
            string errMsg = string.Empty;
            string sEmail = string.Empty;
            string sBody = string.Empty;
            string sSubject = string.Empty;
            string sSignature = string.Empty;
            string sFrom = string.Empty;

            WriteIntoNotePad(ref sSubject, ref sBody, ref sFrom, ref sEmail);

            // No recipient field in the template means no email is sent.
            if (sEmail == null || sEmail.Length == 0)
                return;

            // Commas and semicolons both separate recipients, and empty entries are dropped;
            // "r1;r2,,r3" gives three recipients.
            string[] recipients = sEmail.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            string smtpServer = LoginSession.SMTPServer;
            string smtpPort = EPayrollSession.SMTPPort;

            if (sFrom == string.Empty)
                sFrom = EPayrollSession.MailSender;

            BaseAdapter baseAdp = new BaseAdapter();
            sSignature = baseAdp.LoadSetupParamNoUpper("email_signature", "ePayroll");

            if (string.IsNullOrEmpty(smtpServer))
            {
                errMsg += "Please setup the Smtp Server/r/n";
            }

            // Without a configured port, port 25 is used.
            if (string.IsNullOrEmpty(smtpPort))
            {
                smtpPort = "25";
            }

            if (string.IsNullOrEmpty(sFrom))
            {
                errMsg += "Please setup the mail sender.";
            }

            string sImage = string.Empty;
            // The image block is built only when the body asks for it and a signature image is
            // set; otherwise the token is replaced with an empty string.
            if (sBody.Trim().Contains("{EmailBodyImage}") && sSignature.Trim() != string.Empty)
            {
                sImage = "\r\n                                        <html>" +
                         "\r\n                                            <body>" +
                         "\r\n                                                <p><img  src='" + sSignature + "'  alt='Embedded Image'></p>" +
                         "\r\n                                            </body>" +
                         "\r\n                                        </html>";
            }

            string sUrl = string.Empty;
            // Placeholders are replaced by plain string substitution, so each occurrence of
            // {#COM}, {#PERIOD}, {#CYCLE}, {#YEAR} or {#COUNT} is filled.
            sBody = sBody.Replace("{#COM}", EPayrollSession.sCompanyCode);
            sBody = sBody.Replace("{#PERIOD}", LoginSession.Period);
            sBody = sBody.Replace("{#CYCLE}", LoginSession.Cycle);
            sBody = sBody.Replace("{#YEAR}", LoginSession.Year);
            sBody = sBody.Replace("{#COUNT}", EmployeeCount.ToString());

            if (sBody.Contains("{EmailBodyImage}"))
            {
                sBody = sBody.Replace("{EmailBodyImage}", sImage);
            }

            sUrl = LoginSession.Domain + "/" + PathUtil.GetSolutionName() + "/Login.aspx";

            sBody = sBody.Replace("{#URL}", sUrl);
            // Line breaks become <br> after the image block is inserted, so the block's own line
            // breaks also turn into <br>.
            sBody = sBody.Replace("\r\n", "<br>");

            sSubject = sSubject.Replace("{#COM}", EPayrollSession.sCompanyCode);
            sSubject = sSubject.Replace("{#PERIOD}", LoginSession.Period);
            sSubject = sSubject.Replace("{#CYCLE}", LoginSession.Cycle);
            sSubject = sSubject.Replace("{#YEAR}", LoginSession.Year);
            sSubject = sSubject.Replace("{#COUNT}", EmployeeCount.ToString());

            for (int i = 0; i < recipients.Length; i++)
            {
                // The mail path settings are read again for every recipient, so each send follows
                // the current setup.
                string mailUsingEmodule = baseAdp.LoadSetupParam("mail_using_emodule_config", "ePayroll").ToString().Trim();
                string smtpType = baseAdp.LoadCfgParamDesc("smtp_type", "SYSTEM").ToString().Trim();

                base.OpenDB();

                // "1" sends through the mail utility adapter with its own logging; any other value
                // uses the plain email helper.
                if (mailUsingEmodule == "1")
                {
                    MailUtilAdapter mailUtil = new MailUtilAdapter
                    {
                        mailUtilItem = new MailUtilAdapter.MailUtilItem
                        {
                            ServerIp = smtpServer,
                            ServerPort = smtpPort,
                            AuthPassword = EPayrollSession.SMTPAuthPwd,
                            AuthId = EPayrollSession.SMTPAuthID,
                            Method = smtpType,
                            EnableSsl = EPayrollSession.SMTPSSL == "1",
                            EnableAuthenticate = EPayrollSession.SMTPAuth == "1",
                            Subject = sSubject,
                            Body = sBody,
                            To = recipients[i],
                            Cc = string.Empty,
                            From = sFrom,
                            EnableLogging = true,
                            ExportFile = false
                        },
                        payrollMailLogAdapter = new PayrollMailLogAdapter
                        {
                            userId = EPayrollSession.sUserId,
                            transactionType = "Send",
                            action = "Email Notification Retention",
                            category = "System",
                            userIpAddress = GetIPV4Address()
                        },
                        dbConn = DbConn
                    };

                    bool isSent = mailUtil.SendEmailViaMailUtil();
                    AutoPromptAdapter logAdp = new AutoPromptAdapter();

                    if (!isSent)
                    {
                        errMsg += "\r\nFail:" + mailUtil.responseMessage;
                        // Each attempt, successful or failed, is written to the mail log with the
                        // "Retention" type; GetRetentionEmployees finds these entries through
                        // LoadLogMain.
                        logAdp.InsertLogMail("Fail", sFrom, recipients[i], sSubject, sBody, "ePayroll", "Retention", "System", ref DbConn);
                    }
                    else
                    {
                        logAdp.InsertLogMail("Success", sFrom, recipients[i], sSubject, sBody, "ePayroll", "Retention", "System", ref DbConn);
                    }
                }
                else
                {
                    Lorrerex.WebUtil.Email email = new Lorrerex.WebUtil.Email();
                    Lorrerex.WebUtil.Email.Parameter mailParam = new Lorrerex.WebUtil.Email.Parameter();
                    mailParam.IsSaveLog = true;
                    mailParam.MailServerIP = smtpServer;
                    mailParam.MailServerPort = smtpPort;
                    mailParam.EnableSSL = EPayrollSession.SMTPSSL == "1";
                    mailParam.From = sFrom;
                    mailParam.To = recipients[i];
                    mailParam.CC = string.Empty;
                    mailParam.Subject = sSubject;
                    mailParam.Body = sBody;
                    mailParam.EnableAuthentication = EPayrollSession.SMTPAuth == "1";
                    mailParam.LoginId = EPayrollSession.SMTPAuthID;
                    mailParam.LoginName = EPayrollSession.SMTPAuthName;
                    mailParam.LoginPwd = EPayrollSession.SMTPAuthPwd;
                    mailParam.Log.EmpNo = EPayrollSession.sUserId;
                    mailParam.Log.Trans = "Send";
                    mailParam.Log.Action = "Email Notification Retention";
                    mailParam.Log.Category = "System";
                    mailParam.Log.IP = GetIPV4Address();

                    bool isSent = email.Send(mailParam);
                    AutoPromptAdapter logAdp = new AutoPromptAdapter();

                    if (!isSent)
                    {
                        errMsg += "\r\nFail:" + email.ErrMsg;
                        logAdp.InsertLogMail("Fail", sFrom, recipients[i], sSubject, sBody, "ePayroll", "Retention", "System", ref DbConn);
                    }
                    else
                    {
                        logAdp.InsertLogMail("Success", sFrom, recipients[i], sSubject, sBody, "ePayroll", "Retention", "System", ref DbConn);
                        // On the plain path the connection is closed after each successful send,
                        // and the next loop iteration opens it again.
                        base.CloseDB();

                        AuditBALClient auditClient = new AuditBALClient();
                        Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                        audit.Period.Value = LoginSession.Period;
                        audit.Cycle.Code = LoginSession.Cycle;
                        audit.Operation = "Send Email";
                        audit.NewValue = recipients[i];
                        audit.TableName = "RETENTION";
                        audit.FieldName = "RETENTION";
                        audit.User.UserID = EPayrollSession.sUserId;
                        audit.TranStamp = DateTime.Now;
                        // Otherdesciption notes when an ad-hoc query was active during the send.
                        audit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                        auditClient.InsertAuditMain(audit, GetAccessToken());

                        if (ConfigurationManager.AppSettings["SendEmailThreadInSecond"] != null)
                        {
                            // The setting is in seconds; a value of 2 pauses the request thread
                            // for 2000 ms after each successful send.
                            int delay = ConfigurationManager.AppSettings["SendEmailThreadInSecond"].ToString() != string.Empty ? Convert.ToInt16(ConfigurationManager.AppSettings["SendEmailThreadInSecond"]) : 0;
                            if (delay > 0)
                                System.Threading.Thread.Sleep(delay * 1000);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first IPv4 address of the server host for mail logging, or an empty string
        /// when the host has none.
        /// </summary>
        private string GetIPV4Address()
        {
            string sAddress = string.Empty;
            foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    sAddress = address.ToString();
                    break;
                }
            }
            return sAddress;
        }

        /// <summary>
        /// Reads the retention template from Upload/Retention/&lt;company
        /// key&gt;/SubjectAndBody.txt, creating an empty file when it is missing. It splits the
        /// text on '|' into subject, body, an optional sender (when ShowFromEmail is "1") and then
        /// the recipients (when RetentionEmail is "1").
        /// </summary>
        private void WriteIntoNotePad(ref string sub, ref string body, ref string sFrom, ref string Email)
        {
            string sFolder = "ePayroll/Upload/Retention/" + GetAccessToken().CompanyKey + "/";
            string sPath = this.Server.MapPath("../../" + sFolder);
            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(this.Server.MapPath("../../" + sFolder));
            }

            string sFile = string.Empty;
            sFile = this.Server.MapPath("~/" + sFolder + "SubjectAndBody.txt");
            if (!File.Exists(sFile))
                File.Create(sFile).Dispose();

            string sContent = File.ReadAllText(sFile);
            if (sContent.Length > 0)
            {
                // Angle brackets become braces, so "<#COM>" in the file reads as "{#COM}" and
                // matches the placeholders SendEmail replaces.
                sContent = sContent.Replace('<', '{');
                sContent = sContent.Replace('>', '}');
                string[] parts = sContent.Split('|');
                sub = parts[0].Trim();
                // A file without '|' gives the whole text as subject and an empty body.
                body = parts.Length > 1 ? parts[1].Trim() : string.Empty;

                int count = parts.Length;
                int index = 2;

                // With both flags "1", "S|B|F|R1;R2" gives sender F and recipients R1;R2. With
                // ShowFromEmail off, the third field is read as the recipients instead.
                if (ShowFromEmail == "1")
                {
                    if (index < count)
                    {
                        sFrom = parts[index].Trim();
                        index++;
                    }
                }

                if (RetentionEmail == "1")
                {
                    if (index < count)
                    {
                        Email = parts[index].Trim();
                    }
                }
            }
        }

        #endregion

    }
}
