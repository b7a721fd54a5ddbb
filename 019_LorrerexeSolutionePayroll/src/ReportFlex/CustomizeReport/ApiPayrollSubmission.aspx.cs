/*
 * Builds salary totals per department for a pay period and posts them to an outside payroll web
 * API. It also shows the stored totals and the API call log in two grids. Generate loads the raw
 * pay-item rows and groups them by company, department and period. It then inserts one total row
 * per group. Call API reads those stored totals back for the chosen departments and sends one POST
 * per row through WebAPIAdapter, collecting failures in ApiLogMessage. Most handlers open the
 * shared DbConn before calling GetApiData or GetApiLog and close it afterwards, because those
 * helpers use DbConn without opening it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Class;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.PeriodService;


namespace Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport
{
    public partial class ApiPayrollSubmission : EPayrollBasePage
    {
        Code code = new Code();
        CodeBALClient codeBAL;
        AccessToken accesstoken;
        string SelectedDepartment = String.Empty;
        /// <summary>
        /// One name serves three roles: the API name used to filter the log, the table name
        /// LoadData fills in DbConn.dbDataSet, and the endpoint name passed to SendRequest.
        /// </summary>
        private const string APINAME = "TotalSalary";
        /// <summary>
        /// Gathers progress and error text for the Generate handler. It is replaced at the start of
        /// each click, so messages from one run never carry into the next.
        /// </summary>
        StringBuilder LogMessage = new StringBuilder();
        /// <summary>
        /// Gathers errors from the Call API loop. If any text is present when the loop ends, an
        /// error box is shown instead of success.
        /// </summary>
        private StringBuilder ApiLogMessage = new StringBuilder();

        protected void Page_Load(object sender, EventArgs e)
        {
            // The token is fetched on every request, postbacks included, because BindPeriod,
            // BindDepartment and ImportTotalSalaryAPI all pass it to services.
            accesstoken = GetAccessToken();

            if (!IsPostBack)
            {
                lblSuccessMessage.Visible = false;
                lblMessageError.Visible = false;
                BindPeriod();
                BindDepartment();
                gvApiLog.DataSource = null;
                gvApiLog.DataBind();
                gvDetails.DataSource = null;
                gvDetails.DataBind();
                OpenDB();
                // No department is selected yet on first load, so GetDepartmentList checks them
                // all and the grid shows every department.
                GetApiData(ddlPeriod.SelectedValue, GetDepartmentList());
                GetApiLog();
                CloseDB();
            }
        }

        /// <summary>
        /// Loads the stored totals for the period and the quoted department list, then binds the
        /// first table. If no table comes back, the grid keeps its earlier binding.
        /// </summary>
        private void GetApiData(string Period, string departmentList )
        {
            PayrollAdapter PayrollAdapter = new PayrollAdapter();

            DataSet ds = PayrollAdapter.LoadApiTotalSalaryByPeriod(Period, departmentList, DbConn);

            if (ds.Tables.Count > 0)
            {
                DataTable dtdetail = ds.Tables[0];
                gvDetails.DataSource = null;
                gvDetails.DataSource = dtdetail;
                gvDetails.DataBind();
            }

            // The Call API button follows the grid's row count, so sending is blocked until totals
            // exist for this period and these departments.
            if (gvDetails.Rows.Count == 0)
                btnCallApi.Enabled = false;
            else
                btnCallApi.Enabled = true;
        }

        /// <summary>
        /// Loads the log rows for APINAME and the selected period. It rewrites each JSON ARGUMENT
        /// into the readable text returned by the request object's ConvertToFormattedString before
        /// binding.
        /// </summary>
        private void GetApiLog()
        {
            WebAPIStatusDAL WebAPIStatusDAL = new WebAPIStatusDAL(DbConn);

            DataTable dt = WebAPIStatusDAL.LoadByApiNameAndPeriod(APINAME, ddlPeriod.SelectedValue, DbConn);

            foreach (DataRow row in dt.Rows)
            {
                string argument = row["ARGUMENT"].ToString().Trim();
                // Blank arguments are left as they are, so they are never passed to the JSON
                // deserializer.
                if (!string.IsNullOrEmpty(argument))
                {
                    var request = JsonConvert.DeserializeObject<CYVEFENPayrollAPIRequest>(argument);
                    row["ARGUMENT"] = request.ConvertToFormattedString();
                }
            }
            dt.AcceptChanges();

            gvApiLog.DataSource = dt;
            gvApiLog.DataBind();
        }

        /// <summary>
        /// Opens and closes its own connection. It asks the adapter to fill a table named APINAME
        /// in DbConn.dbDataSet. Exceptions are appended to LogMessage rather than thrown, so the
        /// caller always gets the data set back, whatever it holds.
        /// </summary>
        private DataSet LoadData()
        {
            try
            {
                OpenDB();

                PayrollAdapter PayrollAdapter = new PayrollAdapter();
                bool result = PayrollAdapter.openTotalSalary(ref DbConn, false, APINAME, ddlPeriod.SelectedValue);
            }
            catch (Exception ex)
            {
                LogMessage.AppendLine(ex.Message);
            }
            finally
            {
                CloseDB();
            }
            return DbConn.dbDataSet;
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            LogMessage = new StringBuilder();
            lblMessageError.Text = "";
            lblSuccessMessage.Text = "";

            try
            {
                DataSet ds = new DataSet();
                String payPeriod = ddlPeriod.SelectedValue;
                PayrollAdapter PayrollAdapter = new PayrollAdapter();

                DataTable dt = new DataTable();
                string departmentList = GetDepartmentList();
                dt = LoadData().Tables[APINAME];
                // An empty table only adds a note and processing goes on. Zero rows produce no
                // groups below, so nothing is inserted.
                if (dt == null || dt.Rows.Count == 0)
                    LogMessage.Append($"No Data Generated.");

                // Get the current time
                DateTime currentTime = DateTime.Now;

                // Perform the grouping and summing
                DataTable summaryData = dt.AsEnumerable()
                                            .GroupBy(row => new
                                            {
                                                COMPANY = row["COMPANY"].ToString().Trim(),
                                                DEPARTMENT = row["DEPARTMENT"].ToString().Trim(),
                                                PERIOD = row["PERIOD"].ToString().Trim()
                                            })
                                            .Select(group => new
                                            {
                                                group.Key.COMPANY,
                                                group.Key.DEPARTMENT,
                                                group.Key.PERIOD,
                                                TOTAL_SALARY = group.Where(row => row["PAYITEM"].ToString().Trim() != "MANHOUR")
                                                                    .Sum(row => Convert.ToDecimal(row["AMOUNT"])),
                                                FREQ = group.Where(row => row["PAYITEM"].ToString().Trim() == "MANHOUR")
                                                            .Sum(row => Convert.ToDecimal(row["AMOUNT"])),
                                                TIMESTAMP = currentTime.ToString("yyyy-MM-dd HH:mm:ss") // Use current time
                                            })
                                            .ToDataTable("Result");

                // In each group, MANHOUR amounts add up to FREQ and every other pay item adds to
                // TOTAL_SALARY. For example, BASIC 3000, OT 500 and MANHOUR 160 give TOTAL_SALARY
                // 3500 and FREQ 160.
                LogMessage.Append($"\r\nInsert Api Total Salary");
                OpenDB();

                // At the first failed insert, the adapter's ErrMsg is added and an exception is
                // thrown, so later groups are not tried. The catch then shows all of LogMessage.
                foreach (DataRow row in summaryData.Rows)
                {
                    LogMessage.Append($"\r\nInsert Total Salary:{row["DEPARTMENT"].ToString().Trim()}");

                    string company = row["COMPANY"].ToString().Trim();
                    string department = row["DEPARTMENT"].ToString().Trim();
                    double amount = row["TOTAL_SALARY"] != DBNull.Value ? Convert.ToDouble(row["TOTAL_SALARY"]) : 0;
                    double frequency = row["FREQ"] != DBNull.Value ? Convert.ToDouble(row["FREQ"]) : 0;
                    // Each insert gets its own fresh timestamp rather than the TIMESTAMP column
                    // computed during grouping.
                    string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    if (!PayrollAdapter.InsertApiTotalSalary(company, department, frequency, amount, payPeriod, timestamp, DbConn))
                    {
                        LogMessage.Append(PayrollAdapter.ErrMsg.Trim());
                        throw new Exception("Insert API Total Salary Failed.");
                    }
                }
                // Reload the grid
                GetApiData(ddlPeriod.SelectedValue, GetDepartmentList());
                CloseDB();

                MsgBoxPayroll(this.Page, MessageIcon.Success, "Generated successful.");

            }
            catch (Exception ex)
            {
                LogMessage.AppendLine(ex.Message);
                MsgBoxPayroll(this.Page, MessageIcon.Error, LogMessage.ToString());
            }
        }

        /// <summary>
        /// Asks the period service for the list tied to the login period, then selects that login
        /// period in the dropdown.
        /// </summary>
        protected void BindPeriod()
        {
            DataSet dsPeriod = new DataSet();
            PeriodBALClient PeriodBAL = new PeriodBALClient();
            Period period = new Period();
            period = new Period();
            period.Value = Lorrerex.WebUtil.LoginSession.Period;
            dsPeriod = PeriodBAL.BindDDLPeriod(period, accesstoken);
            ddlPeriod.DataSource = dsPeriod;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();

            ddlPeriod.SelectedValue = Lorrerex.WebUtil.LoginSession.Period;
        }

        /// <summary>
        /// Binds the multi-select to the DEP category codes, requested with IsActive set to -1,
        /// showing DESC and using CODE as the value.
        /// </summary>
        protected void BindDepartment()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            codeBAL = new CodeBALClient();
            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            mtsddlDepartment.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        /// <summary>
        /// A period change reloads both grids under one open connection.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            GetApiData(ddlPeriod.SelectedValue, GetDepartmentList());
            GetApiLog();
            CloseDB();
        }

        /// <summary>
        /// Sends the totals stored in the database, not the summary built in memory, so only
        /// generated data goes out.
        /// </summary>
        protected void btnCallApi_Click(object sender, EventArgs e)
        {
            List<WebApiResponse<CYVEFENPayrollAPIResponse>> responses = new List<WebApiResponse<CYVEFENPayrollAPIResponse>>();
            ApiLogMessage = new StringBuilder();

            OpenDB();

            PayrollAdapter PayrollAdapter = new PayrollAdapter();

            DataTable dtTotalSalary = new DataTable();
            string departmentList = GetDepartmentList();
            dtTotalSalary = PayrollAdapter.LoadApiTotalSalaryByPeriod(ddlPeriod.SelectedValue, departmentList, DbConn).Tables[0];
            if (dtTotalSalary != null && dtTotalSalary.Rows.Count > 0)
            {
                WebAPIDAL WebAPIDAL = new WebAPIDAL(DbConn);
                // A missing key only adds a message. The loop below still runs, and that message
                // forces the error box at the end.
                var APIKey = WebAPIDAL.GetParamValue("PayslipComponent", "EVVIRIO", "APIKEY", DbConn);

                if (string.IsNullOrEmpty(APIKey))
                    ApiLogMessage.AppendLine("API Key is not found in the database.");
                    
                foreach (DataRow row in dtTotalSalary.Rows)
                {
                    string company = row["COMPANY"].ToString().Trim();
                    string department = row["DEPARTMENT"].ToString().Trim();
                    double amount = row["TOTAL_SALARY"] != DBNull.Value ? Convert.ToDouble(row["TOTAL_SALARY"]) : 0;
                    double frequency = row["FREQ"] != DBNull.Value ? Convert.ToDouble(row["FREQ"]) : 0;
                    // Uses the stored TIMESTAMP when it is present and falls back to the current
                    // time otherwise.
                    string timestamp = row["TIMESTAMP"] != DBNull.Value ? row["TIMESTAMP"].ToString().Trim() : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                    // Amounts go out as strings made by double.ToString, which uses the current
                    // culture. For example, 3500.5 is sent as "3500.5".
                    var apiRequestObj = new CYVEFENPayrollAPIRequest(company, department, frequency.ToString(), amount.ToString(), ddlPeriod.SelectedValue, timestamp);

                    // One request is made per department row. Exceptions are caught inside and
                    // recorded, so one failure does not stop the other rows.
                    ImportTotalSalaryAPI<CYVEFENPayrollAPIRequest, CYVEFENPayrollAPIResponse>("CYVEFEN", apiRequestObj, ref responses);
                }

                // Any recorded text, including the missing-key note, produces an error box that
                // lists every message.
                if (ApiLogMessage.Length > 0 && !string.IsNullOrEmpty(ApiLogMessage.ToString()))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ApiLogMessage.ToString());
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, $"Data Sent.");
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated. Please generate data first.");
            }

            // Reload the grid
            GetApiData(ddlPeriod.SelectedValue, GetDepartmentList());
            // Both grids are reloaded after sending, whatever the outcome, while the connection is
            // still open.
            GetApiLog();
            CloseDB();

        }

        /// <summary>
        /// Returns a blank for DBNull, null, DateTime.MinValue, or a date whose short-date text
        /// equals "01/01/1900". That last match depends on the current culture's date format.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || value == null || Convert.ToDateTime(value) == default(DateTime) || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            else
            {
                DateTime usedt = Convert.ToDateTime(value);
                return usedt.ToShortDateString();
            }
        }
        /// <summary>
        /// Uses the same blank rules as GetDateFormat but returns only the short time.
        /// </summary>
        public string GetTimeFormat(object value)
        {
            if (value == DBNull.Value || value == null || Convert.ToDateTime(value) == default(DateTime) || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            else
            {
                DateTime usedt = Convert.ToDateTime(value);
                return usedt.ToShortTimeString();
            }
        }

        /// <summary>
        /// An empty selection first checks every department. Values are joined with ',' and any
        /// single quotes are doubled. For example, "A,B'C" becomes A','B''C, with no outer quotes
        /// added.
        /// </summary>
        private string GetDepartmentList()
        {
            if (string.IsNullOrEmpty(mtsddlDepartment.Value))
                mtsddlDepartment.ClickOnCheckAll(true);

            return string.Join("','", mtsddlDepartment.Value.Split(',').Select(d => d.Replace("'", "''")));
        }

        /// <summary>
        /// Creates a new adapter for each call from the client name, connection, token, session
        /// period and cycle. It POSTs the request as JSON to the APINAME endpoint with the payroll
        /// type parameter. On an exception, the error is logged to ApiLogMessage and no response is
        /// added to the list.
        /// </summary>
        protected void ImportTotalSalaryAPI<TObject, TResponse>(string clientName, TObject request, ref List<WebApiResponse<TResponse>> responses) where TObject : class where TResponse : class
        {
            try
            {
                //parameters
                Dictionary<string, object> parameters = new Dictionary<string, object>()
                        {
                            { "type", WebApiType.Payroll },
                        };

                // Create the WebAPIAdapter
                WebAPIAdapter webAPIAdapter = new WebAPIAdapter(clientName, DbConn, accesstoken, Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Cycle, WebApiType.Payroll);

                // Send the request
                WebApiResponse<TResponse> response = webAPIAdapter.SendRequest<TObject, TResponse>(APINAME, WebApiRequestMethod.POST, request, WebApiContentType.JSON, null, parameters);

                responses.Add(response);
            }
            catch (Exception ex)
            {
                ApiLogMessage.AppendLine("Something wrong on calling API : " + ex.Message);
            }
        }
    }
}
