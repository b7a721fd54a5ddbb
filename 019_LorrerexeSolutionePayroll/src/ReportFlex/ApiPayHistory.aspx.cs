/*
 * Lets a user pick a payroll period, build a pay-history JSON payload for it inside a progress-bar
 * task, and store that payload as a header row with one detail row per YTD employee. A later click
 * POSTs the stored payload to an external HTTP endpoint whose URL and credentials are read from
 * the database, and each outcome is logged against the header ID. GenerateData leaves its result
 * in two session keys, which btnHiddenLoadReport_Click shows once and then clears. GetApiData
 * binds the stored header and detail rows for the selected period, and GetApiLog binds the call
 * log of the first header row. GetLogMessage is a page method that turns one stored log message
 * into HTML-encoded display text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using static Lorrerex.WebUtil.LoginSession;
using System.Web.Script.Serialization;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class ApiPayHistory : EPayrollBasePage
    {
        /// <summary>
        /// Collects the step messages of one GenerateData run. It is shown only when generation
        /// fails, where it is appended to the error text saved in session.
        /// </summary>
        private string LogMessage = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // On the first load only, labels are hidden, the progress range is reset to 0..100 and
            // the grids are cleared. BindPeriod must run before GetApiData because it sets the
            // dropdown selection that GetApiData reads.
            if (!IsPostBack)
            {
                lblSuccessMessage.Visible = false;
                lblMessageError.Visible = false;
                pbProcessStatus.Value = 0;
                pbProcessStatus.Maximum = 100;
                BindPeriod();
                gvApiData.DataSource = null;
                gvApiData.DataBind();
                gvApiLog.DataSource = null;
                gvApiLog.DataBind();
                gvDetails.DataSource = null;
                gvDetails.DataBind();
                GetApiData(ddlPeriod.SelectedValue);
            }
        }

        /// <summary>
        /// Table 0 of the returned set holds header rows and table 1 holds detail rows. GetApiLog
        /// runs before CloseDB because it reuses the same open DbConn. The send button is enabled
        /// only when the header grid shows at least one row.
        /// </summary>
        private void GetApiData(string Period)
        {
            OpenDB();
            PayrollAdapter payAdpt = new PayrollAdapter();
            DataSet ds = payAdpt.ApiGetPayHistoryData(Period, DbConn);
            if (ds.Tables.Count > 0)
            {
                DataTable dtApi = ds.Tables[0];
                DataTable dtDetails = ds.Tables[1];
                gvApiData.DataSource = dtApi;
                gvApiData.DataBind();
                gvDetails.DataSource = dtDetails;
                gvDetails.DataBind();
            }
            GetApiLog();
            if (gvApiData.Rows.Count == 0)
                btnCallApi.Enabled = false;
            else
                btnCallApi.Enabled = true;
            CloseDB();

        }

        /// <summary>
        /// The log grid is cleared first so no earlier log stays visible. The log is read for the
        /// ID data key of the first header row, using the connection the caller has already opened.
        /// </summary>
        private void GetApiLog()
        {
            gvApiLog.DataSource = null;
            gvApiLog.DataBind();
            if (gvApiData.Rows.Count > 0)
            {
                PayrollAdapter payAdpt = new PayrollAdapter();
                int HeaderID = Convert.ToInt32(gvApiData.DataKeys[0].Values["ID"]);
                DataTable dtLog = payAdpt.ApiGetPayLog(HeaderID, DbConn);
                if (dtLog.Rows.Count > 0)
                {
                    gvApiLog.DataSource = dtLog;
                    gvApiLog.DataBind();
                }
            }
        }
        /// <summary>
        /// Runs inside the progress task. It loads ten source tables, builds one salary row per YTD
        /// row, turns the result into JSON, and inserts the header and detail rows. Failures are
        /// caught and reported through the label and session rather than thrown.
        /// </summary>
        private void GenerateData(EO.Web.ProgressTaskEventArgs e)
        {
            lblMessageError.Text = "";
            lblSuccessMessage.Text = "";
            try
            {
                e.UpdateProgress(0, "Preparing data. Please wait...");
                DataSet dsMain = new DataSet();
                string Period = ddlPeriod.SelectedValue;
                PayrollAdapter payAdpt = new PayrollAdapter();
                DataTable dtEmployee = new DataTable();
                DataTable dtAllowance = new DataTable();
                DataTable dtPhtrxAllow = new DataTable();
                DataTable dtPhtrxWage = new DataTable();
                DataTable dtBank = new DataTable();
                DataTable dtYTD = new DataTable();
                DataTable dtOT = new DataTable();
                DataTable dtNplAbsent = new DataTable();
                DataTable dtRestDay = new DataTable();
                DataTable dtShift = new DataTable();
                // The working table gets one column per Salary property except Allowances, named
                // by DisplayName and typed by PropertyType. ProcessSalary fills rows of this
                // shape, and GenerateJsonData receives the finished table.
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(Salary));
                DataTable table = new DataTable();

                foreach (PropertyDescriptor prop in props)
                {
                    if (prop.Name != "Allowances")
                    {
                        table.Columns.Add(prop.DisplayName, prop.PropertyType);
                    }
                }
                OpenDB();

                // Each of the ten loads sets progress to TaskNo / TotalTask * Maximum. For
                // example, task 3 gives 3 / 10 * 100 = 30.
                int TotalTask = 10;
                int progPerc = 0;
                int TaskNo = 0;

                #region Procedure
                TaskNo = 1;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing Employee Data...");
                LogMessage += "\r\nPreparing Employee Data...";
                dtEmployee = payAdpt.dtApiEmployee(Period, DbConn);
                // Missing employee data is only noted in the log. The remaining loads and the
                // processing still run.
                if (dtEmployee == null || dtEmployee.Rows.Count == 0)
                    LogMessage += "Employee Main data not found.";
                TaskNo = 2;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing YTD Data...");
                LogMessage += "\r\nPreparing YTD Data...";
                dtYTD = payAdpt.dtApiYtdEmpl(Period, DbConn);

                TaskNo = 3;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing Payroll Data (Allowances)...");
                LogMessage += "\r\nPreparing Payroll Data (Allowances)...";
                dtPhtrxAllow = payAdpt.dtApiPhtrxAllowance(Period, DbConn);

                TaskNo = 4;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing Payroll Data (Wages)...");
                LogMessage += "\r\nPreparing Payroll Data (Wages)...";
                dtPhtrxWage = payAdpt.dtApiPhtrxWages(Period, DbConn);

                TaskNo = 5;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing Payroll Data (Bank)...");
                LogMessage += "\r\nPreparing Payroll Data (Bank)...";
                dtBank = payAdpt.dtApiBankTrax(Period, DbConn);

                TaskNo = 6;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing Allowance Data...");
                LogMessage += "\r\nPreparing Allowance Data...";
                dtAllowance = payAdpt.dtApiAllownace(Period, DbConn);

                TaskNo = 7;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing Over Time...");
                LogMessage += "\r\nPreparing Over Time...";
                dtOT = payAdpt.dtApiPhtrxOverTime(Period, DbConn);


                TaskNo = 8;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing NPL/Absent...");
                LogMessage += "\r\nPreparing NPL/Absent...";
                dtNplAbsent = payAdpt.dtApiPhtrxNplAbsent(Period, DbConn);

                TaskNo = 9;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing Rest Day...");
                LogMessage += "\r\nPreparingAllowance Rest Day...";
                dtRestDay = payAdpt.dtApiPhtrxRestDay(Period, DbConn);

                TaskNo = 10;
                progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);
                e.UpdateProgress(progPerc, "Preparing Shift...");
                LogMessage += "\r\nPreparingAllowance Shift...";
                dtShift = payAdpt.dtApiPhtrxShift(Period, DbConn);
                #endregion

                // The second phase restarts progress, with TotalTask set to the number of YTD
                // rows. With 250 rows, the 50th row reports 50 / 250 * 100 = 20. With no rows the
                // loop body never runs, so nothing is divided.
                TotalTask = dtYTD.Rows.Count;
                progPerc = 0;
                TaskNo = 0;
                e.UpdateProgress(0, "Data Processing start...");
                LogMessage += "\r\nData Processing Start...";
                foreach (DataRow drYTD in dtYTD.Rows)
                {
                    DataRow newRow = table.NewRow();
                    TaskNo = TaskNo + 1;
                    progPerc = Convert.ToInt32((Convert.ToDecimal(TaskNo) / Convert.ToDecimal(TotalTask)) * pbProcessStatus.Maximum);

                    // ProcessSalary fills newRow through ref from the preloaded tables for this
                    // one YTD row. The shift table is not passed here; it is only used when the
                    // JSON is built.
                    payAdpt.ProcessSalary(Period, dtEmployee, dtAllowance, dtPhtrxAllow, dtPhtrxWage, drYTD, dtBank, dtNplAbsent, dtRestDay, dtOT, ref newRow, DbConn);
                    table.Rows.Add(newRow);
                    e.UpdateProgress(progPerc, "Processing @" + TaskNo.ToString() + " Employee Code : " + drYTD["EMP_NO"].ToString() + " - OK\r\n");
                }

                e.UpdateProgress(100, "Json Data generating...");
                LogMessage += "\r\nGenerating Json Data";
                string jsonData = string.Empty;
                // The adapter's ErrorLog is appended whether or not the JSON build succeeds. On
                // failure the exception message is added too, and the rethrow sends control to the
                // outer catch, which saves the log.
                try
                {
                    jsonData = payAdpt.GenerateJsonData(table, dtPhtrxAllow, dtAllowance, dtOT, dtNplAbsent, dtRestDay, dtShift, dtEmployee);
                    LogMessage += "\r\n" + payAdpt.ErrorLog;
                }
                catch (Exception ex)
                {
                    LogMessage += "\r\n" + payAdpt.ErrorLog + "\r\n" + ex.Message;
                    throw;
                }

                // The header insert returns the new header ID through ref. Each YTD row then
                // inserts a detail row with its trimmed EMP_NO and CYCLE, linked to that header.
                LogMessage += "\r\nInsert Pay History Header";
                int headerId = 0;
                payAdpt.ApiInsertPayHistoryHeader(EPayrollSession.sUserId, jsonData, Period, ref headerId, DbConn);
                foreach (DataRow drYTD in dtYTD.Rows)
                {
                    LogMessage += "\r\nInsert Pay History Detail:" + drYTD["EMP_NO"].ToString().Trim();
                    payAdpt.ApiInsertPayHistoryDetail(drYTD["EMP_NO"].ToString().Trim(), drYTD["CYCLE"].ToString().Trim(), headerId, DbConn);
                }
                lblSuccessMessage.Text = "Generated successful.";
                lblSuccessMessage.Visible = true;
                // The outcome is saved under a session key so btnHiddenLoadReport_Click can show
                // it on a later request.
                Session["lblMessageSuccess_PayHistoryAPI"] = lblSuccessMessage.Text;
            }
            catch (Exception ex)
            {
                lblMessageError.Text = ex.Message;
                lblMessageError.Visible = true;
                // The error text is stored with the accumulated LogMessage after a separator line,
                // so the user sees how far generation got.
                Session["lblMessageError_PayHistoryAPI"] = lblMessageError.Text + "\r\n=============\r\n" + LogMessage;
            }
            // Runs after both the success path and a caught failure, so the connection opened
            // before the loads is closed either way.
            CloseDB();
        }
        /// <summary>
        /// Period values come from the period service, using the session access token and the login
        /// period. The PERIOD column serves as both text and value, and the login period is
        /// preselected.
        /// </summary>
        protected void BindPeriod()
        {
            DataSet dsPeriod = new DataSet();
            Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient objPeriodClient = new Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient();
            BO.Period period = new BO.Period();
            AccessToken accessToken = GetAccessToken();

            period = new BO.Period();
            period.Value = LoginSession.Period;

            dsPeriod = objPeriodClient.BindDDLPeriod(period, accessToken);

            ddlPeriod.DataSource = dsPeriod;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();

            ddlPeriod.SelectedValue = LoginSession.Period;
        }


        /// <summary>
        /// The progress bar's task event passes its event args on, so GenerateData can report
        /// progress through UpdateProgress.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            GenerateData(e);
        }

        /// <summary>
        /// Changing the period rebinds the header, detail and log grids for the new value.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetApiData(ddlPeriod.SelectedValue);
        }

        /// <summary>
        /// Only the first stored row for the period is used for the JSON body and header ID. With
        /// no row, an empty body is posted and logging uses header ID 0.
        /// </summary>
        protected void btnCallApi_Click(object sender, EventArgs e)
        {
            OpenDB();
            PayrollAdapter payAdpt = new PayrollAdapter();
            DataTable dt = payAdpt.ApiGetPayHistoryJsonData(ddlPeriod.SelectedValue, DbConn);
            string jsonData = string.Empty;
            int headerId = 0;
            string responseString = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                jsonData = dt.Rows[0]["JSON_DATA"].ToString().Trim();
                headerId = Convert.ToInt32(dt.Rows[0]["ID"]);
            }
            // The vendor ID, the authorization token and the endpoint URL are each read by key
            // from the database. TLS 1.2 is set process-wide before the request is created.
            string id = payAdpt.GetApiKey("vendor-id", DbConn);
            string key = payAdpt.GetApiKey("authorization", DbConn);
            string url = payAdpt.GetApiKey("url", DbConn);
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            try
            {
                var sUrl = (HttpWebRequest)WebRequest.Create(url);

                sUrl.ContentType = "application/json";
                sUrl.Method = "POST";
                sUrl.Headers.Add("vendor-id", id);
                // The stored token is sent as a Bearer credential, next to the vendor ID header.
                sUrl.Headers.Add("authorization", "Bearer " + key);

                using (var streamWriter = new StreamWriter(sUrl.GetRequestStream()))
                    streamWriter.Write(jsonData);

                var httpResponse = (HttpWebResponse)sUrl.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    responseString = streamReader.ReadToEnd();
                }

                var serializer = new JavaScriptSerializer();

                dynamic deserializedResult = serializer.DeserializeObject(responseString);
                // The response is parsed into a dictionary and logged only when it has both status
                // and message. A status of "200" is stored as the result "Pass"; any other status
                // is stored as itself, so 422 gives result "422". The status is also stored as the
                // code.
                if (deserializedResult != null && deserializedResult.ContainsKey("status") && deserializedResult.ContainsKey("message"))
                {
                    var status = deserializedResult["status"].ToString();
                    var message = deserializedResult["message"].ToString();

                    // If writing the log fails, the adapter's ErrMsg is shown instead of the
                    // status message.
                    if (!payAdpt.ApiInsertLog(headerId, status == "200" ? "Pass" : status, message, status, DbConn))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, payAdpt.ErrMsg, false);
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Info, "Status Code: " + status + ": " + message);
                    }
                }
            }

            catch (WebException ex)
            {
                // Non-success HTTP statuses raise WebException, so they arrive here. The error
                // response body is shown and logged when one exists, otherwise the exception
                // message. These entries use result "Fail" and code "000".
                var res = ex.Response != null ? new StreamReader(ex.Response.GetResponseStream()).ReadToEnd().ToString() : ex.Message;
                MsgBoxPayroll(Page, MessageIcon.Error, res, false);
                OpenDB();
                if (!payAdpt.ApiInsertLog(headerId, "Fail", res, "000", DbConn))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, res + "\r\n" + payAdpt.ErrMsg, false);
                }
            }
            // The log grid is rebound from the first header row after either path, then the
            // connection is closed.
            GetApiLog();
            CloseDB();
        }

        /// <summary>
        /// Returns blank for DBNull, null, the default DateTime, or a value whose current-culture
        /// short date text equals "01/01/1900". Otherwise it returns the short date.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if ((value == DBNull.Value || value == null) || (Convert.ToDateTime(value) == new DateTime()) || (Convert.ToDateTime(value).ToShortDateString() == "01/01/1900"))
                return "";
            return Convert.ToDateTime(value).ToShortDateString();
        }
        /// <summary>
        /// Applies the same blank rules as GetDateFormat but returns only the short time.
        /// </summary>
        public string GetTimeFormat(object value)
        {
            if ((value == DBNull.Value || value == null) || (Convert.ToDateTime(value) == new DateTime()) || (Convert.ToDateTime(value).ToShortDateString() == "01/01/1900"))
                return "";
            return Convert.ToDateTime(value).ToShortTimeString();
        }
        /// <summary>
        /// Rebinds the grids after generation, then shows each session message at most once. Each
        /// key is cleared after display, so a later load does not repeat it.
        /// </summary>
        protected void btnHiddenLoadReport_Click(object sender, EventArgs e)
        {
            GetApiData(ddlPeriod.SelectedValue);

            if (Session["lblMessageError_PayHistoryAPI"]  != null && Session["lblMessageError_PayHistoryAPI"].ToString() != string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, Session["lblMessageError_PayHistoryAPI"].ToString(), false);
                Session["lblMessageError_PayHistoryAPI"] = null;
            }
            if (Session["lblMessageSuccess_PayHistoryAPI"] != null && Session["lblMessageSuccess_PayHistoryAPI"].ToString() != string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Success, Session["lblMessageSuccess_PayHistoryAPI"].ToString(), false);
                Session["lblMessageSuccess_PayHistoryAPI"] = null;
            }
            
        }

        /// <summary>
        /// Being static, this method has no page instance. It opens its own connection from the
        /// DbToken held in session. By default it returns the stored message HTML-encoded. When the
        /// message starts with {"status, it is parsed and rebuilt as status and message lines, plus
        /// the data entries sql and message when data holds more than one entry. Every value is
        /// encoded before being joined with &lt;br&gt;.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetLogMessage(Dictionary<string, object> param)
        {
            string returnString = "";
            string id = param["ID"].ToString();
            DataTable dtLog = new DataTable();
            try
            {
                DbConnect dbConn = new DbConnect();
                dbConn.OpenConnection(((DbToken)HttpContext.Current.Session["DbToken"]));
                PayrollAdapter payAdpt = new PayrollAdapter();
                string messageText = payAdpt.GetPayHistoryApiMessage(Convert.ToInt32(id), dbConn);
                returnString = HttpUtility.HtmlEncode(messageText);
                // Requiring a length of 8 or more keeps the eight-character Substring within
                // range.
                if (messageText != string.Empty && messageText.Length > 7)
                {
                    if (messageText.Substring(0, 8) == "{\"status")
                    {
                        var serializer = new JavaScriptSerializer();

                        dynamic deserializedResult = serializer.DeserializeObject(messageText);
                        if (deserializedResult != null && deserializedResult.ContainsKey("status") && deserializedResult.ContainsKey("message"))
                        {
                            var status = deserializedResult["status"].ToString();
                            var message = deserializedResult["message"].ToString();
                            var data = deserializedResult.ContainsKey("data") ? deserializedResult["data"] : null;
                            returnString = "Status Code: " + HttpUtility.HtmlEncode((string)status) + "<br>Status Message: " + HttpUtility.HtmlEncode((string)message) + "<br><br>Details: <br>";
                            if (data != null && data.Count > 1)
                            {
                                if (data.ContainsKey("sql"))
                                {
                                    returnString += "<br>" + HttpUtility.HtmlEncode(Convert.ToString((object)data["sql"]));
                                }
                                if (data.ContainsKey("message"))
                                {
                                    returnString += "<br>" + HttpUtility.HtmlEncode(Convert.ToString((object)data["message"]));
                                }
                            }
                        }
                    }
                }

                dbConn.CloseConnection();
            }
            catch (Exception ex)
            {
                // Database or parsing failures are passed on to the client-side caller.
                throw ex;
            }
            finally
            { }

            return returnString;
        }
    }
}
