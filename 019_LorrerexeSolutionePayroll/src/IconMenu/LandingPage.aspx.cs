/*
 * Drives the payroll landing page: on the first request it counts employees per pay cycle, fills
 * the dashboard repeaters and labels, checks the head-count subscription and password expiry, and
 * compares the database script version with the patch files to decide whether to offer a script
 * update. The update runs in two steps. The progress bar's RunTask handler executes each script
 * listed in the linkage XML and leaves StringBuilders of successes and failures in session.
 * btnLoadAfterProcessed_Click then reads those builders, records the new version, writes an audit
 * entry and shows the result popup. The hidden field hfIsRunScript carries the version state: "1"
 * means the patch is newer, "F" means a version is invalid, "" means nothing to do and "C" means
 * the scripts have run. Two static web methods return per-department and per-company employee
 * counts for charts.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using System.Collections.Generic;
using System.Text;
using System.IO;
using EO.Web;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using BaseAdapter = Lorrerex.eSolution.ePayroll.Core.BaseAdapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using EWSoftware.Web;
using static EWSoftware.Web.BasePageEWS;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.WebUtil;
using System.ServiceModel;
using System.Linq;
using System.ServiceModel.Channels;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Globalization;
using System.Configuration;
using Lorrerex.Web.Misc;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class LandingPage : EPayrollBasePage
    {

        /// <summary>
        /// Both are copied from the login session in Page_Load. LoadData takes the first four
        /// characters of PERIOD as the year and the next two as the month, so PERIOD must be at
        /// least six characters long.
        /// </summary>
        string PERIOD = string.Empty,CYCLE = string.Empty;
        /// <summary>
        /// Always "DEFAULT". It travels to the adapter only through dic.
        /// </summary>
        private string BATCH_GROUP;
        /// <summary>
        /// Row count of the employee table from GetEmployeeTableNew, shown by Page_PreRender as the
        /// total head count. It stays 0 when that query throws or returns no rows.
        /// </summary>
        private int iTotalCntr=0;
        /// <summary>
        /// Parameter bag given to both employee queries, holding the PERIOD, CYCLE and BATCH_GROUP
        /// keys.
        /// </summary>
        public Dictionary<string, object> dic { get; set; }
        public int ShowBankNotTally=0;
        public string ShowBankNotTallyUrl = string.Empty;
        private DataTable dtUserAccess;
        /// <summary>
        /// Head-count date range for MustLoad. It defaults to the whole login year and is replaced
        /// by the current calendar month when SaasHeadCount is "1".
        /// </summary>
        private DateTime FromDate, ToDate;
        private string sYear, view = string.Empty, NodeID = string.Empty;
        /// <summary>
        /// Head count filled by the GetHeadCount* adapter calls in MustLoad. LoadData declares its
        /// own local iCount, so the adapter call there never touches this field.
        /// </summary>
        private int iCount=0;
        /// <summary>
        /// Set to "1" by MustLoad on first load and cleared by the progress task once the scripts
        /// have run.
        /// </summary>
        public string IsPageLoad = string.Empty;
        private string sUserID = string.Empty;
        /// <summary>
        /// iCountSub is the decrypted subscribed head count and iAvailable is iCountSub minus
        /// iCount; MustLoad shows either one as "-" when it is 0.
        /// </summary>
        private int iCountSub, iAvailable = 0;
        /// <summary>
        /// tsVersion comes from the TsVersion table (trimmed and upper-cased) and logVersion from
        /// the last line of TsVersion.txt. GetTsVersionDate fills both and MustLoad puts them into
        /// the popup text.
        /// </summary>
        private string tsVersion = string.Empty;
        private string logVersion = string.Empty;
        /// <summary>
        /// URL holds the url_dpp setup value. MeMo is its description text with the url_dpp
        /// placeholder replaced by that URL.
        /// </summary>
        public string URL = string.Empty;
        public string MeMo = string.Empty;
        /// <summary>
        /// Value of the auto_update_script setup parameter: "1" makes MustLoad compare versions,
        /// "2" makes it show the update popup whatever the versions are.
        /// </summary>
        public string IsAutoUpdateScript = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {

            // Read before the postback check, so the field is filled on every request, postbacks
            // included.
            BaseAdapter BaseAdapter = new BaseAdapter();
            IsAutoUpdateScript = BaseAdapter.LoadSetupParam("auto_update_script", "ePayroll").Trim();

            // All dashboard work happens on the first request only. Postbacks, such as the script
            // update, rely on what was left in session and in the controls.
            if (!IsPostBack)
            {


                // This adapter connection serves both employee queries and stays open until
                // CloseDB below, before LoadData opens its own connection.
                PayrollRunAdapter PayrollRunAdapter = new PayrollRunAdapter();
                PayrollRunAdapter.OpenDB();

                CheckForDataChanges = false;
                
                
                 _EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;
                 PERIOD = LoginSession.Period;
                 CYCLE = LoginSession.Cycle;
                 BATCH_GROUP = "DEFAULT";
                dic = new Dictionary<string, object>();
                dic.Add("PERIOD", PERIOD);
                dic.Add("CYCLE", CYCLE);
                dic.Add("BATCH_GROUP", BATCH_GROUP);


                DataTable dtEmployee = new DataTable();

                // Combines the login period with the session's extra filter and the user's query
                // restriction. The same string feeds both employee queries.
                string xquery = GetAllQuery(PERIOD, EPayrollSession.XQuery, EMSGlobal.UserQuery());

                // Any exception is swallowed and dtEmployee stays the empty table created above,
                // so the counts below stay 0 and iTotalCntr stays 0.
                try
                {
                    PayrollRunAdapter.GetEmployeeTableNew(xquery, "", "", ref dtEmployee, dic);
                }
                catch(Exception coe)
                {
                    string a = coe.Message.ToString();
                }
             

                #region Table Breakdown

                // Breakdown grid seeded with Mid Month (M), End Month (E) and Bonus (B) rows at
                // zero, so these three always appear even with no data.
                DataTable dt = new DataTable();

                dt.Columns.Add(new DataColumn("CYCLE", typeof(string)));
                dt.Columns.Add(new DataColumn("NAME", typeof(string)));
                dt.Columns.Add(new DataColumn("COUNT", typeof(int)));

                DataRow dNewRow = dt.NewRow();
                dNewRow["NAME"] = "Mid Month";
                dNewRow["CYCLE"] = "M";
                dNewRow["COUNT"] = 0;
                dt.Rows.Add(dNewRow);

                dNewRow = dt.NewRow();
                dNewRow["NAME"] = "End Month";
                dNewRow["CYCLE"] = "E";
                dNewRow["COUNT"] = 0;
                dt.Rows.Add(dNewRow);

                dNewRow = dt.NewRow();
                dNewRow["NAME"] = "Bonus";
                dNewRow["CYCLE"] = "B";
                dNewRow["COUNT"] = 0;
                dt.Rows.Add(dNewRow);
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    this.iTotalCntr = dtEmployee.Rows.Count;

                    // Employees with GENERATEDB4 above 0 are counted against the current login
                    // cycle. For example, if CYCLE is "E" and 12 rows match, the End Month row
                    // shows 12. The CopyToDataTable row count below equals drProcess.Length.
                    DataRow[] drProcess = dtEmployee.Select("GENERATEDB4 > 0");

                    if (drProcess != null && drProcess.Length > 0)
                    {
                        bool isMatch = false;

                        for (int a = 0; a < dt.Rows.Count; a++)
                        {
                            if (dt.Rows[a]["CYCLE"].ToString() == CYCLE)
                            {
                                isMatch = true;
                                dt.Rows[a]["COUNT"] = drProcess.CopyToDataTable().Rows.Count;
                            }
                        }

                        // A login cycle other than M, E or B gets its own row: "S" is named
                        // Special and any other code becomes "Cycle " plus the code.
                        if (!isMatch)
                        {
                            dNewRow = dt.NewRow();
                            if (CYCLE == "S")
                            {
                                dNewRow["NAME"] = "Special";
                            }
                            else
                            {
                                dNewRow["NAME"] = "Cycle " + CYCLE;
                            }
                            dNewRow["CYCLE"] = CYCLE;
                            dNewRow["COUNT"] = drProcess.CopyToDataTable().Rows.Count;
                            dt.Rows.Add(dNewRow);
                        }
                    }
                }

                if (!IsPostBack)
                {
                    try
                    {
                        DataTable dtEmployees = new DataTable();
                        // Each returned row carries a cycle code in CYCLE and a count in CT. This
                        // runs after the GENERATEDB4 pass, so a cycle present in both takes the CT
                        // value. CT is written as a string and the DataTable converts it to the
                        // int column.
                        PayrollRunAdapter.GetEmployeeTableOtherCycle(xquery, "", "", ref dtEmployees, dic);

                        if (dtEmployees != null && dtEmployees.Rows.Count > 0)
                        {

                            foreach (DataRow drNew in dtEmployees.Rows)
                            {
                                bool isMatch = false;
                                for (int a = 0; a < dt.Rows.Count; a++)
                                {
                                    if (dt.Rows[a]["CYCLE"].ToString() == drNew["CYCLE"].ToString())
                                    {
                                        dt.Rows[a]["COUNT"] = drNew["CT"].ToString();
                                        isMatch = true;
                                    }
                                }
                                if (!isMatch)
                                {
                                    dNewRow = dt.NewRow();
                                    if (drNew["CYCLE"].ToString() == "S")
                                    {
                                        dNewRow["NAME"] = "Special";
                                    }
                                    else
                                    {
                                        dNewRow["NAME"] = "Cycle " + drNew["CYCLE"].ToString();
                                    }
                                    dNewRow["CYCLE"] = drNew["CYCLE"].ToString();
                                    dNewRow["COUNT"] = drNew["CT"].ToString();
                                    dt.Rows.Add(dNewRow);
                                }
                            }
                        }
                    }
                    catch (Exception coe)
                    {
                        string a = coe.Message.ToString();
                    }

                    // The full employee table, or the empty one after a failed query, is kept in
                    // session under "dtEmployee".
                    Session["dtEmployee"] = dtEmployee;
                    BindVersionInformation();
                }

                // Bound after both passes, so the grid shows the merged counts.
                gvProcessed.DataSource = dt;

                gvProcessed.DataBind();

                PayrollRunAdapter.CloseDB();
                PayrollRunAdapter = null;

                // LoadData opens and closes its own connection through OpenDB and CloseDB.
                LoadData();

                // The greeting depends on the server hour: before 12 is morning, 12 to 16 is
                // afternoon and 17 onward is evening. Hour 16 gives afternoon and hour 17 gives
                // evening.
                if (DateTime.Now.Hour < 12)
                {
                    lblGreeting.Text = "Good Morning " + EPayrollSession.sUserId + ", Today is " + DateTime.Now.ToString("dd-MMM-yyyy");
                }
                else if (DateTime.Now.Hour < 17)
                {
                    lblGreeting.Text = "Good Afternoon " + EPayrollSession.sUserId + ", Today is " + DateTime.Now.ToString("dd-MMM-yyyy");
                }
                else
                {
                    lblGreeting.Text = "Good Evening " + EPayrollSession.sUserId + ", Today is " + DateTime.Now.ToString("dd-MMM-yyyy");
                }


                // Runs last because it can register a logout script and return early, skipping its
                // own later steps.
                MustLoad();



                #endregion
            }
        }


        /// <summary>
        /// Progress bar task handler. The scripts run first, then hfIsRunScript is set to "C" and
        /// IsPageLoad is cleared; the results wait in session for btnLoadAfterProcessed_Click.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            // Call GetScriptFromMainTain to perform the actual work of executing all the scripts
            GetScriptFromMainTain(e);



            IsPageLoad = "";
            hfIsRunScript.Value = "C";

        }

        protected void btnLoadAfterProcessed_Click(Object sender, EventArgs e)
        {


            // Header used when a script failed. The success branch below replaces it instead of
            // appending to it.
            string sFullMessage = "Script Updating completed. Please see log.\r\n=========================================\r\n\r\n";
            string s_sessionFailMsg = string.Empty;
            string s_sessionSuccessMsg = string.Empty;

            // These session entries hold the StringBuilders stored by GetScriptFromMainTain. They
            // are null when no script run has happened in this session, and both messages then
            // stay empty.
            if (Session["session_fail_script_run"] != null)
                s_sessionFailMsg = Session["session_fail_script_run"].ToString().Trim();

            if (Session["session_success_script_run"] != null)
                s_sessionSuccessMsg = Session["session_success_script_run"].ToString().Trim();

            // A non-empty failure text decides the whole outcome: the failure list is shown with
            // the release notes, and the version row and success audit are skipped.
            if (s_sessionFailMsg.Trim() != string.Empty)
            {
                sFullMessage += "Fail Script: Please calls support at 60000000 for assistance.!\r\n-------------------------------------------\r\n";
                sFullMessage += s_sessionFailMsg + "\r\n\r\n";
                sFullMessage += "================================================\r\n\r\n";
                sFullMessage += "Release Note.\r\n..............\r\n";
                string strChangeSet = GetChangeSetVersion();
                sFullMessage += strChangeSet;

            }
            else
            {

                sFullMessage = "\r\nCurrent version of the database is updated.\r\n===========================================\r\n\r\n";
                sFullMessage += "Release Note.\r\n..............\r\n";
                string strChangeSet = GetChangeSetVersion();
                sFullMessage += strChangeSet;

            }
            //Update TS Version
            string strVersion = GetlogVersion();
            // The version row is written only when nothing failed, so a failed run leaves the
            // stored database version unchanged.
            if (s_sessionFailMsg.Trim() == string.Empty)
            {
                OpenDB();
                BaseAdapter BaseAdapters = new BaseAdapter();
                TsVersion info = new TsVersion
                {
                    Vesion = strVersion,
                    ModifyDate = DateTime.Now,
                    Category = "EPAYROLL",
                    Type = "SQL"
                };
                // If the insert fails the error box is shown and the method returns, so no audit
                // is written and the result popup is not opened.
                if (!BaseAdapters.InsertTsVersion(ref DbConn, info))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "TS Version table update fail.\r\n" + BaseAdapters.ErrMsg);
                    CloseDB();
                    return;
                }

                CloseDB();
            }
            // Failure takes precedence over success in the audit. When both texts are empty, as
            // when no run happened, no audit is written.
            if (s_sessionFailMsg != string.Empty)
            {
                AuditAll(strVersion, "Script Update Fail.", s_sessionFailMsg);
            }
            else if (s_sessionSuccessMsg != string.Empty)
            {
                AuditAll(strVersion, "Sript Update Success.", s_sessionSuccessMsg);

            }
            // The popup shows the message built above, holding either the failure list or the
            // up-to-date notice, each followed by the release notes.
            ModalPopupExtender1.Show();
            txtStatus.Text = sFullMessage;


        }

        /// <summary>
        /// return database conn string
        /// </summary>
        /// <returns></returns>
        public string ConnectionString()
        {
            // The connection string is built from the session DbToken: Database becomes the
            // catalog, Server the data source, User the user id and the Id value fills the pwd
            // slot, with a fixed packet size of 8060. Without a token the result is null.
            // GetScriptFromMainTain passes it to ExecuteScript.
            DbToken dbToken = (DbToken)Session["DbToken"];
            string connString;
            if (dbToken != null)
            {
                connString = String.Format(
                    "data source={3};packet size={4};user id={1};pwd={2};persist security info=False;initial catalog={0}", dbToken.Database,
                    dbToken.User, dbToken.Id, dbToken.Server, 8060);
            }
            else
            {
                connString = null;
            }
            return connString;
        }

        /// <summary>
        /// Reads every line of Maintain/TsVersion.txt and keeps only the last one. A missing file
        /// gives an empty string, and so does a blank last line, which GetTsVersionDate treats as
        /// "no patch version".
        /// </summary>
        private string GetlogVersion()
        {

            string ss = string.Empty;
            string directory = Server.MapPath("~/Maintain/");
            string path = directory + "TsVersion.txt";

            if (File.Exists(path))
            {
                foreach (var line in File.ReadLines(path))
                {
                    ss = line;
                }
            }
            return ss;
        }

        /// <summary>
        /// Returns the whole of Maintain/TsVersion.txt's sibling TsChangeSet.txt, with CRLF after
        /// each line, used as release notes. A missing file gives an empty string.
        /// </summary>
        private string GetChangeSetVersion()
        {

            string ss = string.Empty;
            string directory = Server.MapPath("~/Maintain/");
            string path = directory + "TsChangeSet.txt";

            if (File.Exists(path))
            {
                foreach (var line in File.ReadLines(path))
                {

                    ss = ss + line + "\r\n";
                }
            }
            return ss;
        }



        /// <summary>
        /// Runs each script listed in the linkage table, in row order, and reports progress and
        /// results. The failure and success lists are stored in session for
        /// btnLoadAfterProcessed_Click to read after the task ends.
        /// </summary>
        private void GetScriptFromMainTain(ProgressTaskEventArgs e)
        {
            System.Data.DataTable dtLinkage = GetScriptName();

            BaseAdapter BaseAdapter = new BaseAdapter();

            StringBuilder sbSuccess = new StringBuilder();
            StringBuilder sbFail = new StringBuilder();


            // An empty or missing linkage table skips the loop and falls through to the single
            // failure entry after it.
            if (dtLinkage != null && dtLinkage.Rows.Count > 0)
                {
                    for (int i = 0; i < dtLinkage.Rows.Count; i++)
                    {

                        // Reset on every pass because ExecuteScript reports failure only through
                        // ErrMsg. Without the reset, one failed script would mark every later one
                        // as failed.
                        BaseAdapter.ErrMsg = string.Empty;

                        // Progress is the share of scripts already started, in integer arithmetic.
                        // With a Maximum of 100 and 3 scripts the steps are 0, 33 and 66, and the
                        // final update below sets 100.
                        int iCurrProgress = Convert.ToInt32(i * pbProcessStatus.Maximum / dtLinkage.Rows.Count);

                        // RELATIVE_PATH is app-relative and is mapped to a physical path;
                        // FILE_DESC is the label used in messages and the log.
                        string filename = Server.MapPath(dtLinkage.Rows[i]["RELATIVE_PATH"].ToString().Trim());
                        string fileDesc = dtLinkage.Rows[i]["FILE_DESC"].ToString().Trim();
                        string extension = Path.GetExtension(filename).ToLower();
                        string check_DIR = Path.GetDirectoryName(filename);
                        string check_FN = Path.GetFileName(filename);

                        // A missing file counts as a failure and gets logged, but the loop carries
                        // on with the next script.
                        if (!File.Exists(filename))
                        {
                            sbFail.Append("Fail: Script not found: [" + fileDesc + "] " + "" + "\r\n");
                            e.UpdateProgress(iCurrProgress, "Fail: Script not found: [" + fileDesc + "] " + "");

                            BaseAdapter.ErrMsg = "Script file not found.";

                        }
                        else
                        {

                            BaseAdapter.ExecuteScript(ConnectionString(), filename, extension, check_DIR, check_FN);

                            if (BaseAdapter.ErrMsg == string.Empty)
                            {
                                sbSuccess.Append("Success :" + fileDesc + "\r\n");
                                e.UpdateProgress(iCurrProgress, "Updating script. Please wait...");
                            }
                            else
                            {
                                sbFail.Append("Fail: [" + fileDesc + "] " + BaseAdapter.ErrMsg + "\r\n");
                                e.UpdateProgress(iCurrProgress, "Fail: [" + fileDesc + "] " + BaseAdapter.ErrMsg);
                            }
                        }
                        // Every script gets a log entry. An empty ErrMsg is written as "Success".
                        LogFile(fileDesc, Lorrerex.WebUtil.LoginSession.Company, BaseAdapter.ErrMsg);
                    }
                e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");
                // The StringBuilder objects themselves go into session;
                // btnLoadAfterProcessed_Click turns them into text with ToString.
                Session["session_fail_script_run"] = sbFail;
                Session["session_success_script_run"] = sbSuccess;
                return;
            }
            //Add Log. Failed to retrieving data from XML.
            sbFail.Append("Fail:" + ErrorMessage + "\r\n");
            e.UpdateProgress(0, "Fail: " + ErrorMessage);
            LogFile("Error", Lorrerex.WebUtil.LoginSession.Company,  BaseAdapter.ErrMsg);

            e.UpdateProgress(pbProcessStatus.Maximum, "Processing Finished!");
            Session["session_fail_script_run"] = sbFail;
            Session["session_success_script_run"] = sbSuccess;
            // Cleared so a later run does not report a stale error.
            ErrorMessage = string.Empty;

        }

        /// <summary>
        /// Loads the script list from Maintain/MaintainDataLinkage.xml only when both the folder
        /// and the file exist; otherwise the table is empty. An adapter error is copied into
        /// ErrorMessage for GetScriptFromMainTain to report.
        /// </summary>
        private DataTable GetScriptName()
        {

            BaseAdapter BaseAdapter = new BaseAdapter();

            string directory = Server.MapPath("~/Maintain/");
            string path = directory + "MaintainDataLinkage.xml";

            DataTable dtResult = new DataTable();

            if (Directory.Exists(directory) && File.Exists(path))
            {
                dtResult = BaseAdapter.GetLinkageData(path);
            }



            if (BaseAdapter.ErrMsg != string.Empty)
            {
                ErrorMessage = BaseAdapter.ErrMsg;
            }

            BaseAdapter = null;

            return dtResult;
        }

        /// <summary>
        /// Requires DbConn to be open, which MustLoad arranges. Sets hfIsRunScript to "1" when the
        /// patch is newer, to "" when it is not newer or has no version, and to "F" with a red
        /// status message when either version is invalid. Returns false when the table read fails,
        /// when the patch has no version, or on an invalid version.
        /// </summary>
        public bool GetTsVersionDate()
        {
            DataTable tbTsVersion = new DataTable();
            BaseAdapter BaseAdapters = new BaseAdapter();
            if (BaseAdapters.GetTsVersion(ref DbConn, ref tbTsVersion))
            {
                if ((tbTsVersion != null) && (tbTsVersion.Rows.Count > 0))
                {
                    // Only the first row's VERSION is used. If the table has no rows, tsVersion
                    // keeps its empty default and becomes "0.01" below.
                    tsVersion = tbTsVersion.Rows[0]["VERSION"].ToString().Trim().ToUpper();
                }

                logVersion = GetlogVersion();

                if (logVersion == string.Empty)
                {
                    hfIsRunScript.Value = "";
                    return false;
                }

                // An empty database version becomes "0.01", which parses to major 0 and minor 1,
                // so any patch with major 1 or more counts as newer. MustLoad shows "0.01" as
                // blank.
                if (tsVersion == string.Empty)
                {
                    tsVersion = "0.01";
                }

                decimal result, result1;

                if (!IsDecimal(tsVersion, out result))
                {
                    txtStatus.Text = "Invalid script version number in Database.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = System.Drawing.Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }

                if (!IsDecimal(logVersion, out result1))
                {
                    txtStatus.Text = "Invalid script version number in Patch.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = System.Drawing.Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }

                // Versions are compared as major.minor integers after a decimal round trip, which
                // keeps trailing zeros. A database value of "1.9" against a patch value of "1.10"
                // gives minor 10 > 9, so the patch is newer. A value with no dot, such as "2",
                // splits into one part and is rejected below.
                string[] patch = result1.ToString().Split('.');
                string[] ver = result.ToString().Split('.');

                if (patch.Length != 2)
                {
                    txtStatus.Text = "Invalid script version number in Patch.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = System.Drawing.Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }

                if (ver.Length != 2)
                {
                    txtStatus.Text = "Invalid script version number in Database.\r\nPlease calls support at 60000000 for assistance.";
                    txtStatus.ForeColor = System.Drawing.Color.Red;
                    hfIsRunScript.Value = "F";
                    return false;
                }

                // The major parts are compared first; the minor parts count only when the majors
                // are equal. Equal or older patches set "".
                if (Convert.ToInt32(patch[0]) > Convert.ToInt32(ver[0]))
                {
                    hfIsRunScript.Value = "1";
                }
                else if (Convert.ToInt32(patch[0]) == Convert.ToInt32(ver[0]) && Convert.ToInt32(patch[1]) > Convert.ToInt32(ver[1]))
                {
                    hfIsRunScript.Value = "1";
                }
                else
                {
                    hfIsRunScript.Value = "";
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Thin wrapper over decimal.TryParse that uses the current culture; dVersion is 0 on
        /// failure.
        /// </summary>
        private Boolean IsDecimal(string version, out decimal dVersion)
        {

            if (decimal.TryParse(version, out dVersion))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends a five-line block (file, company, date, result and a separator) to
        /// Maintain/Log/Log.txt, creating the folder and file when needed. The date is written
        /// without the time of day. An empty errorMsg is written as Success.
        /// </summary>
        private void LogFile(string executedFileName, string company, string errorMsg)
        {
            bool checkFile = false;
            string directory = Server.MapPath("~/Maintain/Log/");
            string path = directory + "Log.txt";

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            if (File.Exists(path))
            {
                checkFile = true;
            }
            else
            {
                try
                {
                    // If the file can't be created nothing is written. errorMsg is only a local
                    // copy here, so the caller never sees the exception text.
                    File.Create(path).Close();
                    checkFile = true;
                }
                catch (Exception ex)
                {
                    checkFile = false;
                    errorMsg = ex.ToString();
                }

            }

            if (checkFile)
            {
                // The writer opens outside the try; write errors are caught and the writer is
                // still closed below.
                StreamWriter sw = File.AppendText(path);

                try
                {
                    string txt = string.IsNullOrEmpty(errorMsg) ? "Success" : "Fail - " + errorMsg;
                    sw.WriteLine("Filename : " + executedFileName);
                    sw.WriteLine("DB : " + company);
                    DateTime dt = DateTime.Now;
                    sw.WriteLine("Datetime : " + dt.ToString("yyyy-MM-dd"));
                    sw.WriteLine("Note : " + txt);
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
        /// Sends one audit record through the audit service client, using the session access token,
        /// with the login period and cycle, operation EXECUTE, table "Script Update", the version
        /// as the new value and the script log as the extra description. Nothing here catches a
        /// service exception, so it reaches the click handler.
        /// </summary>
        private void AuditAll(string Version, string Message, string Log)
        {

            Lorrerex.eSolution.ePayroll.BO.AccessToken    m_Accesstoken = GetAccessToken();

            eSolution.ePayroll.AuditService.AuditBALClient m_Service = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
            Lorrerex.eSolution.ePayroll.BO.Audit m_Audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
            {
                m_Audit.Period.Value = LoginSession.Period;
                m_Audit.Cycle.Code = LoginSession.Cycle;
                m_Audit.Operation = "EXECUTE";
                m_Audit.NewValue = "Version: " + Version;
                m_Audit.TableName = "Script Update";
                m_Audit.Description = Message;
                m_Audit.User.UserID = EPayrollSession.sUserId;
                m_Audit.TranStamp = DateTime.Now;
                m_Audit.Otherdesciption = Log;

            };

            m_Service.InsertAuditMain(m_Audit, m_Accesstoken);


        }

        /// <summary>
        /// Opens the connection and returns the COMPANY value of the first row of the company
        /// profile table. An empty string is returned when the table can't be opened. The table
        /// must then hold at least one row.
        /// </summary>
        public  string GetCompanyName()
        {
            OpenDB();
            CompanynameAdapter CompanynameAdapter = new CompanynameAdapter();
            string strCompanyName = string.Empty;
            if (!CompanynameAdapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
                return "";
            strCompanyName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            CloseDB();

            return strCompanyName;
        }

        /// <summary>
        /// Runs after Page_Load, so iTotalCntr already holds the employee count. The flag labels
        /// map Y to Yes, Q to Query, and N or empty to No; any other value leaves the label as the
        /// markup set it.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                lblTotalHeadCount.Text = this.iTotalCntr.ToString();
                lblCompanySelected.Text = EPayrollSession.sCompanyCode.ToString().ToUpper();
                lblCompanySelected.ToolTip = GetCompanyName();

                lblQuerySelected.Text = string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode;

                if (EPayrollSession.sIsWageHIde == "Y")
                {
                    lblHideWage.Text = "Yes";
                }
                else if (EPayrollSession.sIsWageHIde == "Q")
                {
                    lblHideWage.Text = "Query";
                }
                else if (EPayrollSession.sIsWageHIde == "N" || EPayrollSession.sIsWageHIde == string.Empty)
                {
                    lblHideWage.Text = "No";
                }

                if (EPayrollSession.sIsQuery == "Y")
                {
                    lblUserAcess.Text = "Yes";
                }
                else if (EPayrollSession.sIsQuery == "Q")
                {
                    lblUserAcess.Text = "Query";
                }
                else if (EPayrollSession.sIsQuery == "N" || EPayrollSession.sIsQuery == string.Empty)
                {
                    lblUserAcess.Text = "No";
                }
            }
        }

        /// <summary>
        /// Static page method callable from client script; it reaches the session through
        /// HttpContext. It counts employees per department among those hired by the end of the
        /// login year and either paid on or after the year's start or never paid (null or the
        /// 01/01/1900 value), plus the session and user filters.
        /// </summary>
        [WebMethod]
        public static List<object> GetChartByDepartment()
        {
            DateTime fromDate = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime toDate = Convert.ToDateTime(LoginSession.Year + "-12-31");


            string queryString = " AND EMPLOYEE.HIRED_DATE <= '" + toDate.ToString("yyyy-MM-dd") + "' " +
                " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + fromDate.ToString("yyyy-MM-dd") +
                "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " +
                EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();



            string sSQL = "SELECT COUNT(EMPLOYEE.DEPARTMENT_CODE)COUNTS" +
                ",dbo.udf_TitleCase(RTRIM(EMPLOYEE.DEPARTMENT_CODE)) DEPARTMENT" +
                " FROM EMPLOYEE" +
                " WHERE EMP_NO <>''" + queryString +
                "\r\nGROUP BY EMPLOYEE.DEPARTMENT_CODE";

            List<object> chartData = new List<object>();
            // The first entry holds the column labels; each department then adds one entry of name
            // and count.
            chartData.Add(new object[] { "COUNTS", "DEPARTMENT" });

            DataTable dtResult = new DataTable();
            DbToken m_DbToken = (DbToken)HttpContext.Current.Session["DbToken"];
            DbConnect m_DbConnect = new DbConnect();
            m_DbConnect.OpenConnection(m_DbToken);
            // The connection is closed in finally, so a failing query does not leave it open.
            try
            {
                m_DbConnect.FillTable(sSQL, false, ref dtResult);
            }
            finally
            {
                m_DbConnect.CloseConnection();
            }

            foreach (DataRow row in dtResult.Rows)
            {
                chartData.Add(new object[] { row["DEPARTMENT"], row["COUNTS"] });
            }


            return chartData;
        }

        /// <summary>
        /// Same filter and result shape as GetChartByDepartment, grouped by company code instead of
        /// department.
        /// </summary>
        [WebMethod]
        public static List<object> GetChatByCompany()
        {
            DateTime fromDate = Convert.ToDateTime(LoginSession.Year + "-01-01");
            DateTime toDate = Convert.ToDateTime(LoginSession.Year + "-12-31");

            string queryString = " AND EMPLOYEE.HIRED_DATE <= '" + toDate.ToString("yyyy-MM-dd") + "' " +
                " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + fromDate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " +
                EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();


            string sSQL = "SELECT COUNT(EMPLOYEE.COMPANYCODE)COUNTS" +
                ",dbo.udf_TitleCase(RTRIM(EMPLOYEE.COMPANYCODE)) COMPANYCODE" +
                " FROM EMPLOYEE" +
                " WHERE EMP_NO <>''" + queryString +
                "\r\nGROUP BY EMPLOYEE.COMPANYCODE";


            List<object> chartData = new List<object>();
            chartData.Add(new object[] { "COUNTS", "COMPANYCODE" });

            DataTable dtResult = new DataTable();
            DbToken m_DbToken = (DbToken)HttpContext.Current.Session["DbToken"];
            DbConnect m_DbConnect = new DbConnect();
            m_DbConnect.OpenConnection(m_DbToken);
            try
            {
                m_DbConnect.FillTable(sSQL, false, ref dtResult);
            }
            finally
            {
                m_DbConnect.CloseConnection();
            }

            foreach (DataRow row in dtResult.Rows)
            {
                chartData.Add(new object[] { row["COMPANYCODE"], row["COUNTS"] });
            }


            return chartData;
        }
        /// <summary>
        /// Builds the three dashboard repeaters from the date-field tables the auto-prompt adapter
        /// loads into DbConn.dbDataSet. The first lists every table's row count, the second the
        /// rows whose date falls in the current month of any year, and the third the rows matching
        /// today's month and day. It then fills the last-action, hire, termination, employee number
        /// and password labels.
        /// </summary>
        private void LoadData()
        {
            string myUserID = EPayrollSession.sUserId;
            OpenDB();
            AutoPromptProfileItem DCInfo = new AutoPromptProfileItem();
            DCInfo.UserId = myUserID;
            DCInfo.Period = PERIOD;
            DCInfo.UQUERY = EMSGlobal.UserQuery();
            DCInfo.XQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            int iCount = 0;
            AutoPromptAdapter ds = new AutoPromptAdapter();

            // Fills DbConn.dbDataSet with TempTable1 (field definitions with FIELDNAME, REPCODE,
            // REPDESC and ID), DESCTEMP and one table per date field.
            ds.OpenDataTablebyDateField_Thet(ref DbConn, false, DCInfo, ref iCount, null);

            DataSet dsDT = DbConn.dbDataSet;

            DataTable dtResultData = new DataTable();
            DataTable dtResultDataMonth = new DataTable();
            DataTable dtResultDataDay = new DataTable();

            // Copied before the loop below removes TempTable1 from the DataSet. COLUMNNAME keeps
            // the raw field name for reading the date column.
            DataTable dtField = dsDT.Tables["TempTable1"].Copy();
            dtField.Columns.Add(new DataColumn("COLUMNNAME", typeof(string)));
            foreach (DataRow drField in dtField.Rows)
            {
                drField["COLUMNNAME"] = drField["FIELDNAME"];
            }
            // FIELDNAME is reshaped to match the per-field table names: underscores are dropped,
            // and HIREDDATE also gets its REPCODE appended, so HIRED_DATE turns into HIREDDATE
            // followed by that row's REPCODE.
            foreach (DataRow drField in dtField.Rows)
            {
                drField["FIELDNAME"] = drField["FIELDNAME"].ToString().Replace("_", "");

                if (drField["FIELDNAME"].ToString().Trim() == "HIREDDATE")
                {
                    drField["FIELDNAME"] = drField["FIELDNAME"].ToString().Trim() + drField["REPCODE"].ToString().Trim();

                }
            }

            if (dsDT != null && dsDT.Tables.Count > 0)
            {
                List<string> lstSkippingFiles = new List<string>();
                for (int t = 0; t < dsDT.Tables.Count; t++)
                {
                    DataTable dtTemp = dsDT.Tables[t];

                    // Empty tables and the two helper tables are collected first and removed
                    // afterwards, because removing while indexing would skip the table after each
                    // removed one.
                    if (dtTemp.Rows.Count == 0 || dtTemp == null || dtTemp.TableName == "TempTable1" || dtTemp.TableName == "DESCTEMP")
                    {
                        lstSkippingFiles.Add(dtTemp.TableName);
                    }
                }

                if (lstSkippingFiles.Count > 0)
                {
                    for (int i = 0; i < lstSkippingFiles.Count; i++)
                    {
                        dsDT.Tables.Remove(lstSkippingFiles[i]);
                    }
                }

                TextInfo myTI = new CultureInfo("en-US", false).TextInfo;

                dsDT.AcceptChanges();


                //create datatable
                dtResultData.Columns.Add(new DataColumn("COUNT", typeof(int)));
                dtResultData.Columns.Add(new DataColumn("NAME", typeof(string)));
                dtResultData.Columns.Add(new DataColumn("FILENAME", typeof(string)));
                dtResultData.Columns.Add(new DataColumn("ID", typeof(int)));
                dtResultData.Columns.Add(new DataColumn("COLUMNNAME", typeof(string)));


                // Every remaining table has at least one row, so when no field definition matches,
                // the fallback can take ID from the first row.
                for (int t = 0; t < dsDT.Tables.Count; t++)
                {
                    DataRow drNew = dtResultData.NewRow();

                    drNew["COUNT"] = dsDT.Tables[t].Rows.Count;
                    drNew["FILENAME"] = dsDT.Tables[t].TableName;
                    DataRow[] selectedrows = dtField.Select("FIELDNAME='" + dsDT.Tables[t].TableName + "'");
                    if (selectedrows != null && selectedrows.Length > 0)
                    {
                        drNew["NAME"] = myTI.ToTitleCase(selectedrows[0]["REPDESC"].ToString().Trim().ToLower());
                        drNew["ID"] = selectedrows[0]["ID"];
                        drNew["COLUMNNAME"] = selectedrows[0]["COLUMNNAME"].ToString().Trim();
                    }
                    else
                    {
                        drNew["NAME"] = dsDT.Tables[t].TableName;
                        drNew["ID"] = dsDT.Tables[t].Rows[0]["ID"];
                    }
                    dtResultData.Rows.Add(drNew);
                }


                // Clone copies only the schema, so the month and day tables start empty with the
                // same columns.
                dtResultDataMonth = dtResultData.Clone();
                for (int t = 0; t < dsDT.Tables.Count; t++)
                {
                    DataTable dtTemp = dsDT.Tables[t];

                    DataRow[] selectedrows = dtField.Select("FIELDNAME='" + dsDT.Tables[t].TableName + "'");
                    if (selectedrows != null && selectedrows.Length > 0)
                    {
                        string columnname = selectedrows[0]["COLUMNNAME"].ToString().Trim();
                        // The column is converted to DateTime so the filter below can read it. The
                        // change stays on the table in the DataSet, so the day pass sees it
                        // already converted.
                        ChangeColumnDataType(dtTemp, columnname, typeof(DateTime));

                        if (dtTemp != null && dtTemp.Rows.Count > 0)
                        {

                            // Only the month is compared, not the year. A DBNull or any value that
                            // isn't a DateTime fails the "is DateTime" test and is skipped.
                            var query = from r in dtTemp.AsEnumerable()
                                        where r.Table.Columns.Contains(columnname) && r[columnname] is DateTime
                                        && ((DateTime)r[columnname]).Month == DateTime.Now.Month
                                        select r;

                            // Only tables with at least one match add a row, so the month repeater
                            // can be shorter than the system one.
                            if (query != null && query.Count() > 0)
                            {
                                // dtTemp now points to the filtered copy; the table in dsDT is
                                // unchanged and is used again in the day pass.
                                dtTemp = query.CopyToDataTable();

                                DataRow drNew = dtResultDataMonth.NewRow();

                                drNew["COUNT"] = dtTemp.Rows.Count;
                                drNew["FILENAME"] = dsDT.Tables[t].TableName;
                                drNew["COLUMNNAME"] = columnname;
                                selectedrows = dtField.Select("FIELDNAME='" + dsDT.Tables[t].TableName + "'");
                                if (selectedrows != null && selectedrows.Length > 0)
                                {
                                    drNew["NAME"] = myTI.ToTitleCase(selectedrows[0]["REPDESC"].ToString().Trim().ToLower());
                                    drNew["ID"] = selectedrows[0]["ID"];
                                }
                                else
                                {
                                    drNew["NAME"] = dsDT.Tables[t].TableName;
                                    drNew["ID"] = dsDT.Tables[t].Rows[0]["ID"];
                                }
                                dtResultDataMonth.Rows.Add(drNew);
                            }
                        }
                    }
                }
                dtResultDataDay = dtResultData.Clone();
                for (int t = 0; t < dsDT.Tables.Count; t++)
                {
                    DataTable dtTemp = dsDT.Tables[t];

                    DataRow[] selectedrows = dtField.Select("FIELDNAME='" + dsDT.Tables[t].TableName + "'");
                    if (selectedrows != null && selectedrows.Length > 0)
                    {
                        string columnname = selectedrows[0]["COLUMNNAME"].ToString().Trim();
                        ChangeColumnDataType(dtTemp, columnname, typeof(DateTime));

                        if (dtTemp != null && dtTemp.Rows.Count > 0)
                        {

                            // A row matches when its month and day of month equal today's, in any
                            // year.
                            var query = from r in dtTemp.AsEnumerable()
                                        where r.Table.Columns.Contains(columnname) && r[columnname] is DateTime &&
                                        ((DateTime)r[columnname]).Month == DateTime.Now.Month &&
                                        ((DateTime)r[columnname]).Day == DateTime.Now.Day
                                        select r;

                            if (query != null && query.Count() > 0)
                            {
                                dtTemp = query.CopyToDataTable();

                                DataRow drNew = dtResultDataDay.NewRow();

                                drNew["COUNT"] = dtTemp.Rows.Count;
                                drNew["FILENAME"] = dsDT.Tables[t].TableName;
                                drNew["COLUMNNAME"] = columnname;
                                selectedrows = dtField.Select("FIELDNAME='" + dsDT.Tables[t].TableName + "'");
                                if (selectedrows != null && selectedrows.Length > 0)
                                {
                                    drNew["NAME"] = myTI.ToTitleCase(selectedrows[0]["REPDESC"].ToString().Trim().ToLower());
                                    drNew["ID"] = selectedrows[0]["ID"];
                                }
                                else
                                {
                                    drNew["NAME"] = dsDT.Tables[t].TableName;
                                    drNew["ID"] = dsDT.Tables[t].Rows[0]["ID"];
                                }
                                dtResultDataDay.Rows.Add(drNew);
                            }
                        }
                    }
                }
            }

            // Repeaters bound to a DataTable enumerate its DefaultView, so these sorts fix the
            // displayed order by NAME.
            dtResultData.DefaultView.Sort = "NAME ASC";
            dtResultDataMonth.DefaultView.Sort = "NAME ASC";
            dtResultDataDay.DefaultView.Sort = "NAME ASC";
            rptThisMonth.DataSource = dtResultDataMonth;
            rptThisMonth.DataBind();
            rptSystem.DataSource = dtResultData;
            rptSystem.DataBind();
            rptToday.DataSource = dtResultDataDay;
            rptToday.DataBind();
            //Get Other Information For Dashboard

            string sMonth = PERIOD.Substring(4, 2);
            string sYear = PERIOD.Substring(0, 4);
            DateTime StartDate = new DateTime(int.Parse(sYear), int.Parse(sMonth), 1);
            DateTime EndDate = StartDate.AddMonths(1).AddDays(-1);

            string xquery = GetAllQuery(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

            // The result columns are read by position: 0 is the last action, 1 new hires, 2
            // terminations, 3 employee number, 4 password expiry date and 5 user status.
            DataTable dtResultEmp = ds.GetDashboardInformation(myUserID, StartDate, EndDate, xquery, ref DbConn);
            string LastActionTime = string.Empty, LastLogin = string.Empty, LastLogout = string.Empty;
            string newhired = string.Empty, terminate = string.Empty;
            if (dtResultEmp != null && dtResultEmp.Rows.Count > 0)
            {
                LastActionTime = dtResultEmp.Rows[0][0].ToString();
                newhired = dtResultEmp.Rows[0][1].ToString();
                terminate = dtResultEmp.Rows[0][2].ToString();

                // A blank employee number is shown as "-", and a blank password date as an empty
                // label.
                string empNO = dtResultEmp.Rows[0][3].ToString().Trim() == string.Empty ? "-" : dtResultEmp.Rows[0][3].ToString(); ;
                string passwordDate = dtResultEmp.Rows[0][4].ToString().Trim() != string.Empty ? Convert.ToDateTime(dtResultEmp.Rows[0][4]).ToString("dd-MMM-yyyy") : "";
                string userStatus = dtResultEmp.Rows[0][5].ToString();

                if (LastActionTime != string.Empty)
                {
                    lblLastAction.Text = "Your last action is at " + Convert.ToDateTime(LastActionTime).ToString("dd-MMM-yyyy HH:mm:ss");
                }

                lblHired.Text = newhired;
                lblTerminate.Text = terminate;

                lblEmpNo.Text = empNO;
                lblPasswordExpired.Text = passwordDate;
            }

            // LoadData opened this connection itself and closes it here.
            CloseDB();
        }


        /// <summary>
        /// Runs the subscription and account checks that gate the landing page: tender date, head
        /// count against subscription, password expiry, the data privacy memo and the
        /// script-version popup. Session["LoginToken"] must be present, because its Year is read
        /// straight away.
        /// </summary>
        private void MustLoad()
        {
            DataTable dtbl = new DataTable();
            Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter employeeadapter = new EmployeeAdapter();
            BaseAdapter adapter = new BaseAdapter();
            LoginToken logintoken = Session["LoginToken"] as LoginToken;
            BaseAdapter baseAdapter = new BaseAdapter();
            sYear = logintoken.Year;


            // The default head-count range is the whole login year.
            FromDate = Convert.ToDateTime("01/01/" + sYear);
            ToDate = Convert.ToDateTime("31/12/" + sYear);

            sUserID = EPayrollSession.sUserId;

            // When no PayrollToken is in session, one is built by reflection from the connection
            // and the login token and stored in session before the redirect check.
            if (Session["PayrollToken"] == null)
            {
                OpenDB();
                object newPayrollToken = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.ePayroll.Adapter", "Lorrerex.eSolution.ePayroll.Adapters.PayrollToken", DbConn, Session["LoginToken"]);
                ReflectionUtilSingleton.Instance.SetSessionInstance("PayrollToken", newPayrollToken);

                if (!string.IsNullOrEmpty(ModuleUtil.ProcessRedirectWithQuery("eSolution.ePayroll.Adapters", DbConn)))
                {

                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                }
                DbConn = null;
                CloseDB();
            }



            if (!IsPostBack)
            {
                hfIsRunScript.Value = "";

                IsPageLoad = "1";

                OpenDB();
                dtbl = new DataTable();


                DbConn.IsEncrypt = EPayrollSession.IsEncrypt;

                // A tender-date failure only shows a message; the checks continue.
                if (!employeeadapter.CheckTenderDate(ref DbConn))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                }

                if (!EPayrollSession.SkipHeadCountChecking)
                {
                    // Both counters are 0 on a fresh page instance, so on first load this block
                    // always runs unless head-count checking is skipped.
                    if (iCount == 0 || iCountSub == 0)
                    {
                        string compKey = string.Empty;
                        // The company key comes from the DefaultCompany app setting when it
                        // exists, otherwise from the login company.
                        if (ConfigurationManager.AppSettings["DefaultCompany"] != null)
                            compKey = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                        else
                            compKey = LoginSession.Company;

                        // When the subscription row can't be read, a script alerts the user and
                        // sends the parent window to Logout.aspx. The return then skips the
                        // password check, the version check and the rest of the method.
                        if (!baseAdapter.GetHeadCount(ref DbConn, compKey, "H", ref dtbl))
                        {

                            // "\\n" puts a backslash-n into the script text, which the JavaScript
                            // string literal turns into a line break in the alert.
                            string strErr = "HEADCOUNT table is missing. System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";

                            string subdomainName = PathUtil.GetSolutionName();
                            string str = "<script>";

                            str += "alert('" + strErr + "');";
                            str += "parent.window.location='/" + subdomainName + "/Logout.aspx';";

                            str += "</script>";

                            Type cstype = typeof(Page);
                            ClientScript.RegisterStartupScript(cstype, "callscriptPwd", str);
                            return;
                        }

                        // HeadCountByNewIC "1" chooses the NRIC-based count. SaasHeadCount "1"
                        // narrows either count to the current month, from the 1st to DaysInMonth.
                        if (EPayrollSession.HeadCountByNewIC == "1")
                        {
                            DateTime scurr = DateTime.Today;
                            int monthDays = DateTime.DaysInMonth(scurr.Year, scurr.Month);
                            if (EPayrollSession.SaasHeadCount == "1")
                            {
                                FromDate = new DateTime(scurr.Year, scurr.Month, 1);
                                ToDate = new DateTime(scurr.Year, scurr.Month, monthDays);
                            }

                            if (!baseAdapter.GetHeadCountByNricByDB(ref DbConn, false, FromDate, ToDate, ref iCount))
                            {

                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            }
                        }
                        else
                        {
                            if (EPayrollSession.SaasHeadCount == "1")
                            {
                                DateTime scurr = DateTime.Today;
                                int monthDays = DateTime.DaysInMonth(scurr.Year, scurr.Month);
                                FromDate = new DateTime(scurr.Year, scurr.Month, 1);
                                ToDate = new DateTime(scurr.Year, scurr.Month, monthDays);

                                if (!baseAdapter.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount, null))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                }
                            }
                            else
                            {
                                // Only the non-SaaS count passes a database access token; the SaaS
                                // path passes null.
                                if (!baseAdapter.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount, GetAccessTokenDB()))
                                {

                                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                }
                            }
                        }
                    }
                }

                int reminderDate = 0;
                // True only while the session key is null, so the adapter check runs at most once
                // per session. The key is set to "1" right after, whatever the result.
                if (Session["is_pw_expired_alert_checked"] == null && (string)Session["is_pw_expired_alert_checked"] != "1")
                {
                    if (!employeeadapter.GetPasswordAlertDays(ref DbConn, false, EPayrollSession.sCompanyProfileCode, EPayrollSession.sUserId, ref reminderDate))
                    {

                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    }
                }
                Session["is_pw_expired_alert_checked"] = "1";
                // A positive reminderDate warns of the days left, -99 means the password expires
                // today, and 0 shows nothing.
                if (reminderDate > 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Your Login password will expire in " + reminderDate + " day(s)");
                }
                else if (reminderDate == -99)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Your Login password will expire in Today.");
                }
                CloseDB();

            }
            // GetScriptFromMainTain scales its progress steps by this Maximum.
            pbProcessStatus.Maximum = 100;
            pbProcessStatus.Minimum = 1;
            // The description is a template containing the url_dpp placeholder, replaced by the
            // URL; an empty description falls back to the built-in link text. When URL is empty
            // MeMo stays empty.
            URL = baseAdapter.LoadSetupParam("url_dpp", "ePayroll").Trim();
            if (URL != string.Empty)
            {
                MeMo = baseAdapter.LoadSetupParamDescNoUpper("url_dpp", "ePayroll").Trim();
                if (MeMo == string.Empty)
                {
                    MeMo = "Please click <a href= \"url_dpp\" target=\"_blank\">here</a> to visit Data Privacy Policy URL.";
                }
                MeMo = MeMo.Replace("url_dpp", URL);
            }


            if (!EPayrollSession.SkipHeadCountChecking)
            {
                // dtbl has rows only when GetHeadCount ran above. Its HEADCOUNT value is decrypted
                // and must parse as an int, otherwise the same logout script is registered and the
                // method returns.
                if (dtbl != null && dtbl.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dtbl.Rows[0]["HEADCOUNT"].ToString()))
                    {
                        int iTest;
                        bool flag = int.TryParse(CryptorEngine.Decrypt(dtbl.Rows[0]["HEADCOUNT"].ToString(), true), out iTest);
                        if (flag)
                        {
                            // Decrypts again to the same value that TryParse already placed in
                            // iTest.
                            iCountSub = Convert.ToInt32(CryptorEngine.Decrypt(dtbl.Rows[0]["HEADCOUNT"].ToString(), true));
                        }
                        else
                        {
                            string strErr = "Incorrect HEAD COUNT value found.System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";

                            string subdomainName = PathUtil.GetSolutionName();
                            string str = "<script>";

                            str += "alert('" + strErr + "');";
                            str += "parent.window.location='/" + subdomainName + "/Logout.aspx';";

                            str += "</script>";

                            Type cstype = typeof(Page);
                            ClientScript.RegisterStartupScript(cstype, "callscriptPwd", str);
                            return;

                        }
                    }
                    else
                    {
                        string strErr = "HEAD COUNT cannot be empty.System will automatically logout due to the subscription issue.\\nPlease contact to your Vendor.";

                        string subdomainName = PathUtil.GetSolutionName();
                        string str = "<script>";

                        str += "alert('" + strErr + "');";
                        str += "parent.window.location='/" + subdomainName + "/Logout.aspx';";

                        str += "</script>";

                        Type cstype = typeof(Page);
                        ClientScript.RegisterStartupScript(cstype, "callscriptPwd", str);
                        return;
                    }
                }

                // With 50 subscribed and 42 counted, 8 are available. Both counts are then saved
                // on the session EPayrollToken.
                iAvailable = iCountSub - iCount;

                ((EPayrollToken)Session["EpayrollToken"]).iHeadCount = iCount;
                ((EPayrollToken)Session["EpayrollToken"]).iHeadCountSubscribed = iCountSub;
            }


            // Zero is shown as "-", so a subscription that is exactly full (available 0) also
            // shows "-".
            lblSubscribedCount.Text = iCountSub == 0 ? "-" : iCountSub.ToString();
            lblAvailableCount.Text = iAvailable == 0 ? "-" : iAvailable.ToString();

            if (!IsPostBack)
            {
                hfIsRunScript.Value = "";
                IsPageLoad = "1";
                OpenDB();

                // Versions are compared only when auto_update_script is "1". A setting of "2"
                // always takes the first branch below, so the "F" branch is reached only through
                // an invalid version.
                if (IsAutoUpdateScript == "1")
                {
                    GetTsVersionDate();
                }

                if (hfIsRunScript.Value == "1" || IsAutoUpdateScript == "2")
                {
                    ModalPopupExtender1.Show();
                    string StrPatchVersion = "\r\nCurrent Database Version :" + (tsVersion == "0.01" ? "" : tsVersion) + "\r\n";
                    StrPatchVersion += "Script Version from Patch :" + logVersion;
                    StrPatchVersion += "\r\n\r\nPlease click [ UPDATE SCRIPT ] button to update the database.\r\n";
                    StrPatchVersion += "\r\n===========================================\r\n\r\n";
                    StrPatchVersion += "Release Note.\r\n..............\r\n";
                    string strChangeSet = GetChangeSetVersion();
                    StrPatchVersion += strChangeSet;
                    txtStatus.Text = StrPatchVersion;
                }
                else if (hfIsRunScript.Value == "F" || IsAutoUpdateScript == "2")
                {
                    ModalPopupExtender1.Show();
                }
                CloseDB();
            }
        }

        /// <summary>
        /// Scans the solution's bin folder for .dll files whose first dot-separated name part
        /// matches the prefix checked below. It shows the last write time of the three payroll
        /// assemblies as their version labels, then sets the support contact labels.
        /// </summary>
        private void BindVersionInformation()
        {
            String FileVersion = Server.MapPath("/" + PathUtil.GetSolutionName() + "/bin");
            string[] files = Directory.GetFiles(FileVersion);

            foreach (var item in files)
            {
                FileInfo fileInfo = new FileInfo(item);
                // The last four characters of the lower-cased name must be ".dll".
                if (fileInfo.Name.ToLower().Substring(fileInfo.Name.Length - 4).Equals(".dll"))
                {
                    string timeTxt = File.Exists(item) ? fileInfo.LastWriteTime.ToString("yyyy-MMM-dd HH:mm") : "Not available";

                    if (!string.IsNullOrEmpty("Lorrerex"))
                    {
                        string[] names = fileInfo.Name.Split(new char[] { '.' });
                        if (names.Length == 0 || !names[0].Trim().ToUpper().Equals("LORREREX"))
                            continue;
                    }
                    if (fileInfo.Name == "Lorrerex.eSolution.ePayroll.dll" || fileInfo.Name == "Lorrerex.eSolution.ePayroll.Iras.dll" || fileInfo.Name == "Lorrerex.PayrollCore.dll")
                    {
                        if (fileInfo.Name == "Lorrerex.eSolution.ePayroll.dll")
                        {
                            lblEPayrollVersion.Text = timeTxt;
                        }
                        if (fileInfo.Name == "Lorrerex.eSolution.ePayroll.Iras.dll")
                        {
                            lblIncomeTaxVersion.Text = timeTxt;
                        }

                        if (fileInfo.Name == "Lorrerex.PayrollCore.dll")
                        {
                            lblPayrollEngineVersion.Text = timeTxt;
                        }
                    }

                }
            }

            // Default support contacts, replaced when the "support" app setting equals "malaysia"
            // in any letter case.
            lblEmail.Text = "support@payrollhelp.example";
            lblPhone.Text = "(65) 6000 0000";

            if (ConfigurationManager.AppSettings["support"] != null)
            {
                if (ConfigurationManager.AppSettings["support"].ToString().ToLower() == "malaysia")
                {
                    lblEmail.Text = "support@payroll-my.example";
                    lblPhone.Text = "+603-00000000";
                }
            }
        }
    }
}
