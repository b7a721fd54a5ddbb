/*
 * Gathers OED payroll data for a chosen company and period, has the user sign in to CorpPass in a
 * popup, and then submits the data through the APEX API interface. The page relies on an order of
 * steps. Generating data enables the CorpPass button, and btnCorPass_Click stores a fresh GUID
 * token in session. The static web method RefreshApiTokenChecker is then polled, and it swaps that
 * GUID for a real token and starts a 20-minute timer. btnSubmit_Click reads the token and timer
 * back from session. When Customize_Company is "MELRARA", a fixed three-item company list and a
 * two-database generator take the place of the UEN-based path.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Bank;
using System.Web;
using Newtonsoft.Json;
using System.Collections.Generic;
using IEpayroll;
using System.Net;
using Lorrerex.PayrollCore.Lib;
using System.Web.UI.HtmlControls;
using static Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage;
using Lorrerex.eSolution.ePayroll.Core;
using System.Linq;
using System.Web.WebSockets;
using Lorrerex.eSolution.ePayroll.Adapter;
using Aspose.Cells;
using DataAccess;
using System.Xml.XPath;
using IEpayroll.Models;
using Lorrerex.Solution.Shared;
using Lorrerex.DbUtil;
using System.Web.Services;
using System.Windows.Forms;

namespace Lorrerex.eSolution.ePayroll.Report
{
	public partial class ApiSubmissionOED : EPayrollBasePage
    {
        /// <summary>
        /// Static so that the static web method can use it as well as the instance handlers. On any
        /// thread that has not run ApiDllParam, a thread-static field starts out null.
        /// </summary>
        [ThreadStatic]
        static IEpayroll.ApexApiInterface _apexApiInterface; 
        BO.Query query;

        /// <summary>
        /// On first load the period and company lists are filled, the requestor details are loaded,
        /// and the page opens in view mode. CorpPass and Submit stay disabled until later steps
        /// enable them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                this.PeriodDataBind();
                // The customized company gets a fixed list of three codes instead of the UEN list
                // read from the database.
                if (EPayrollSession.Customize_Company == "MELRARA")
                    this.CompanyDataBind_MELRARA();
                else
                    this.CompanyDataBind();
                this.LoadRequestorDetail();
                this.LoadApexData();

                this.btnUpdReq.Visible = true;
                this.btnSaveReq.Visible = false;
                this.btnCancelReq.Visible = false;
                this.txtReqEmail.Enabled = false;
                this.txtReqName.Enabled = false;
                this.btnCorPass.Enabled = false;
                this.btnSubmit.Enabled = false;
            }


            // This sits outside the IsPostBack check, so the alert and the confirm dialog are
            // registered on every request, postbacks included.
            this.JqueryAlertBox(MessageIcon.Info, "AlertCorpassInfo");

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Only an exception stops CorpPass from being enabled. A generator that returns false
        /// shows its own error message but does not throw, so the button is still enabled.
        /// </summary>
        protected void btnGen_Click(object sender, EventArgs e)
        {
            try
            {
                if (EPayrollSession.Customize_Company == "MELRARA")
                    this.GenerateOedData_MELRARA();
                else
                    this.GenerateOedData();

                this.btnCorPass.Enabled = true;


            }
            catch (Exception ex)
            {
                this.Log("Failed to generate OED", ex);
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to generate data. Please check detail error in DebugLog.", false);
            }
        }
        protected void btnCorPass_Click(object sender, EventArgs e)
        {
            // ServicePointManager is process-wide, so this sets TLS 1.2 for every later outgoing
            // connection, not only this call.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // A new GUID on each click becomes the session token until RefreshApiTokenChecker
            // replaces it with a real one.
            var token = Guid.NewGuid().ToString();

            string returnStr = "";
            ApiDllParam();
            // On success returnStr receives a URL template; on failure it receives the error
            // message shown in the else branch.
            if (_apexApiInterface.GetCorPassUrl(ref returnStr, "APEX_CORPPASS_URL"))
            {
                // Placeholder {0} in the template receives the token and {1} receives "m".
                string url = "window.open('" + string.Format(returnStr, token, "m") + "', '_blank', 'menubar=no, scrollbars=yes, resizable=no,width=800, height=680,top=200,left=200');"; // user frame name to load link as a popup

                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "show_corpPass_Login", url, true);
                this.hidApiRefresh.Value = "1";
                // Any earlier token is overwritten. Clearing the counter makes the next poll start
                // again at 90, and clearing the timer turns off the expiry check until a new token
                // arrives.
                Session["guid_corpPass_apex_token"] = token; // save token

                HttpContext.Current.Session["attempt_fail_Count"] = null;
                HttpContext.Current.Session["start_counting_timer"] = null;
            }
            else
                MsgBoxPayroll(this.Page, MessageIcon.Error, returnStr, false);


        }

        /// <summary>
        /// A missing token stops the submit at once. If RefreshApiTokenChecker has stored a token
        /// at, say, 10:00, a submit at 10:21 gives 21 minutes, which is more than 20, so all three
        /// session keys are cleared and the user must sign in again. While the timer is null, the
        /// GUID token is sent with no age check.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {

            string returnStr = "";
            if (HttpContext.Current.Session["guid_corpPass_apex_token"] == null)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "CorpPass token not found, Please login to CorpPass again.", false);
                return;
            }
            else
            {
                if (HttpContext.Current.Session["start_counting_timer"] != null)
                {
                    DateTime startCountingTime = (DateTime)HttpContext.Current.Session["start_counting_timer"];

                    TimeSpan timeSpan = DateTime.Now - startCountingTime;

                    if (timeSpan.TotalMinutes > 20)
                    {
                        HttpContext.Current.Session["attempt_fail_Count"] = null;
                        HttpContext.Current.Session["start_counting_timer"] = null;
                        Session["guid_corpPass_apex_token"] = null;
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "CorpPass token is expired, Please login to CorpPass again.", false);
                        return;

                    }
                }
            }
            ApiDllParam();
            var UEN = ddlCompanySelect.SelectedValue;
            // The selected value has the form "<UEN>_<suffix>", and only the part before the first
            // underscore is used. A value with no underscore is used as it is.
            UEN = UEN.IndexOf('_') >= 0 ? UEN.Substring(0, UEN.IndexOf('_')) : UEN;

            // "auth" carries whichever token is in session at this point, either the GUID or the
            // value stored by the poller. "url" and "apiid" are empty, and the config key names
            // are passed as separate arguments.
            var parameters = new Dictionary<string, string>
                {
                    { "companyCode", UEN },
                    { "period", ddlPeriod.SelectedValue },
                    { "userId", EPayrollSession.sUserId },
                    { "auth", HttpContext.Current.Session["guid_corpPass_apex_token"].ToString() },
                    { "url", "" },
                    { "apiid", "" },
                };
            // The MELRARA dropdown values are not UENs, so a fixed company code is sent in their
            // place.
            if (EPayrollSession.Customize_Company == "MELRARA")
                parameters["companyCode"] = "SINAZ";

            // returnStr holds the message shown in both branches.
            if (!_apexApiInterface.ProcessOedApi(ref returnStr, parameters, "APEX_CORPPASS_MOM_URL", "APEX_CORPPASS_MOM_APIID"))
                MsgBoxPayroll(this.Page, MessageIcon.Error, returnStr, false);
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info,returnStr, false);
            }



        }


        /// <summary>
        /// Each call counts down from 90, which is set on the first call and decremented on each
        /// later one, so the 91st call with no new token sees 0. Returns are as follows: the count
        /// when no token is in session; "Error - ..." when the lookup fails, which also resets the
        /// count; the count while no token has arrived yet; "0" once the count runs out, with a
        /// reset so the next call starts at 90 again; and "success" after the new token is stored.
        /// </summary>
        [WebMethod]
        public static string RefreshApiTokenChecker(Dictionary<string, object> param)
        {
            string result = string.Empty;
            if (HttpContext.Current.Session["attempt_fail_Count"] != null)
            {
                HttpContext.Current.Session["attempt_fail_Count"] = ((int)HttpContext.Current.Session["attempt_fail_Count"]) - 1;
            }
            else
            {
                HttpContext.Current.Session["attempt_fail_Count"] = 90;
            }
            int attemptCounter = (int)HttpContext.Current.Session["attempt_fail_Count"];
            string authToken;
            if (HttpContext.Current.Session["guid_corpPass_apex_token"] != null)
            {
                authToken = HttpContext.Current.Session["guid_corpPass_apex_token"].ToString();
            }
            else
            {
                return attemptCounter.ToString();
            }

            ApiDllParam();


            // check whether new token available
            if (!_apexApiInterface.GetCorPassToken(ref result, "APEX_CORPPASS_TOKEN_URL", authToken))
            {
                HttpContext.Current.Session["attempt_fail_Count"] = null;
                return "Error - " + result;
            }
            else if (result == null || result == "") // return empty string then return what we want
            {
                if ((int)HttpContext.Current.Session["attempt_fail_Count" ]  == 0)
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = null;
                    return "0";
                }
                else
                    return attemptCounter.ToString();
            }
            // end checking new token available

            HttpContext.Current.Session["guid_corpPass_apex_token"] = result;
            HttpContext.Current.Session["attempt_fail_Count"] = null; // once get the data from daabase than reset the checking
            HttpContext.Current.Session["start_counting_timer"] = DateTime.Now; // button the timer that will counting down the time
            return "success";
        }

        /// <summary>
        /// This rebuilds the static interface from the DbToken in the current session on
        /// every call. Because the field is thread-static, each request thread has its own, and each
        /// caller sets it just before use.
        /// </summary>
        private static void ApiDllParam()
        {
            // A session without a DbToken makes the next statement throw a NullReferenceException.
            // The interface is built against the same server and database as the user's session.
            var dbToken = (DbToken)System.Web.HttpContext.Current.Session["DbToken"];

            _apexApiInterface = new ApexApiInterface()
            {
                sServer = dbToken.Server,
                sName = dbToken.Database,
                sUser = dbToken.User,
                sPassword = dbToken.Id,
                sRepoType = "MSSQL"
            };
        }

        protected void LoadApexData()
        {
        }

        /// <summary>
        /// Limits generation to employees found for the selected UEN and period by adding their
        /// codes to the static xQuery filter, and then runs the generator.
        /// </summary>
        protected void GenerateOedData()
        {
			string employeeCodes = string.Empty;
			EmployeeAdapter emp = new EmployeeAdapter();
			this.OpenDB();
			string UEN = ddlCompanySelect.SelectedValue;
			// Unlike btnSubmit_Click, this has no fallback. A value without an underscore makes
			// Substring throw, and btnGen_Click catches that and reports a generation failure.
			UEN = UEN.Substring(0, UEN.IndexOf('_'));
			DataTable emplist = emp.GetPhtrxEmpListByUEN(ref this.DbConn, UEN, ddlPeriod.SelectedValue);
			if (emplist.Rows.Count > 0)
				employeeCodes = string.Join("','", emplist.AsEnumerable().Select(row => row["EMPCODE"].ToString().Replace("'", "''")));
			// The page connection closes here because the generator is given the server and
			// credentials from DbToken instead of this connection.
			this.CloseDB();
			IEpayroll.EpayrollInterface epayroll = new IEpayroll.EpayrollInterface();

			Lorrerex.DbUtil.DbToken dbToken = (Lorrerex.DbUtil.DbToken)this.Session["DbToken"];
			epayroll.cUserID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
			epayroll.TemplateAndPath = "";
			epayroll.sServer = dbToken.Server;
			epayroll.sName = dbToken.Database;
			epayroll.sUser = dbToken.User;
			epayroll.sPassword = dbToken.Id;
			epayroll.sRepoType = "MSSQL";
			epayroll.sCountry = EPayrollSession.Country;
			epayroll.sPath = "";
			epayroll.sDBEncrypt = EPayrollSession.IsEncrypt;
			// If the app setting is absent, an empty string is used.
			epayroll.sDBEncryptPhraseLevel = System.Configuration.ConfigurationManager.AppSettings["EncryptPhraseLevel"] != null ? System.Configuration.ConfigurationManager.AppSettings["EncryptPhraseLevel"].ToString().Trim() : "";
			epayroll.CompanyName = UEN;
			// uQuery, xQuery, Year, Month and Cycle are static members of EpayrollInterface. They
			// are set through the type, not through epayroll, just before the generate call.
			IEpayroll.EpayrollInterface.uQuery = EPayrollSession.UQuery;
			IEpayroll.EpayrollInterface.xQuery = EPayrollSession.XQuery + " AND (EMPLOYEE.EMP_NO IN ( '" + employeeCodes + "')) ";
			// The period value is split by position, so "202403" gives Year "2024" and Month "03".
			// A value shorter than six characters throws.
			IEpayroll.EpayrollInterface.Year = ddlPeriod.SelectedValue.Substring(0, 4);
			IEpayroll.EpayrollInterface.Month = ddlPeriod.SelectedValue.Substring(4, 2);
			IEpayroll.EpayrollInterface.Cycle = "E,M,S,B,1,2,3,4,5";
			bool success = epayroll.GenerateOEDDataForAPI();
			if (success)
			{
				MsgBoxPayroll(this.Page, MessageIcon.Success, "OED Data Generated.", false);
			}
			else {

				MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to generate data. Please check detail error in DebugLog.", false);
			}
				
		}

        /// <summary>
        /// The year comes from the first four characters of the login period, falling back to the
        /// current year, and the login period itself is then selected. For example, "202407" lists
        /// PeriodInAYear(2024) and selects "202407". If nothing matches, the first item stays
        /// selected, and a non-numeric year makes Convert.ToInt32 throw.
        /// </summary>
        protected void PeriodDataBind()
        {
            string period = Lorrerex.WebUtil.LoginSession.Period;
            List<string> periodList = new List<string>();
            Lorrerex.PayrollCore.Lib.Library library = new Library();
            if (period != null && period.Trim().Length >= 4)
                periodList = library.PeriodInAYear(Convert.ToInt32(period.Substring(0, 4)));
            else
                periodList = library.PeriodInAYear(DateTime.Now.Year);
            this.ddlPeriod.DataSource = periodList;
            this.ddlPeriod.DataBind();
            for (int i = 0; i < ddlPeriod.Items.Count; i++)
            {
                if (period != null && ddlPeriod.Items[i].Value == period.ToString().Trim())
                    ddlPeriod.SelectedIndex = i;
            }
        }

        protected void CompanyDataBind()
        {
            try
            {
                string c, p;
                var userInfo = EPayrollSession.sCompanyCode;
                c = userInfo; p = Lorrerex.WebUtil.LoginSession.Period;
                var xQuery = EPayrollSession.XQuery;
                var uQuery = EPayrollSession.UQuery;
                // When sIsQuery is "N", the user query part is dropped, so only xQuery filters the
                // company list.
                if (EPayrollSession.sIsQuery == "N")
                    uQuery = "";
                var query = xQuery + uQuery;
                ePayroll.Adapters.CompanyAdapter company = new ePayroll.Adapters.CompanyAdapter();
                this.OpenDB();
                bool success = company.LoadAllUen(ref this.DbConn, query);
                if (!success)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false);
                    return;
                }
                DataTable uenList = this.DbConn.dbDataSet.Tables["DtUenList"];
                if (uenList.Rows.Count > 0)
                {
                    this.ddlCompanySelect.DataSource = uenList;
                    this.ddlCompanySelect.DataTextField = "CompanyCode";
                    // The value is the registration number, which GenerateOedData and
                    // btnSubmit_Click later cut at the first underscore to get the UEN.
                    this.ddlCompanySelect.DataValueField = "RegistrationNumber";
                    this.ddlCompanySelect.DataBind();
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Company Registration Number is not found. Please setup in Company Profile.", false);
                    return;
                }
                this.CloseDB();
            }
            catch (Exception ex)
            {
                this.Log("Load Company Failed", ex);
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message + ". Pls check error detail in DebugLog.");
            }
        }

        /// <summary>
        /// Each text box takes PARAMETER from the first row with the matching CODE. A missing row
        /// leaves that box unchanged. After a failed query the prompt is shown and the empty table
        /// is still checked.
        /// </summary>
        protected void LoadRequestorDetail()
        {
            this.OpenDB();
            DataTable dt = new DataTable();
            var q = "SELECT * FROM IRASAPI_SETUP WHERE CODE IN('APEX_MOM_REQ_NAME','APEX_MOM_REQ_EMAIL')";
            var success = this.DbConn.FillTable(q, true, ref dt);
            if (!success)
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
            if(dt.Rows.Count > 0)
            {
                var nameRows = dt.AsEnumerable().Where(c => c.Field<string>("CODE") == "APEX_MOM_REQ_NAME");
                if (nameRows.Any())
                    this.txtReqName.Text = nameRows.First()["PARAMETER"].ToString();
                var emailRows = dt.AsEnumerable().Where(c => c.Field<string>("CODE") == "APEX_MOM_REQ_EMAIL");
                if (emailRows.Any())
                    this.txtReqEmail.Text = emailRows.First()["PARAMETER"].ToString();
            }
            this.CloseDB();
        }

        /// <summary>
        /// Enters edit mode. Generate is disabled until Save or Cancel ends editing.
        /// </summary>
        protected void btnUpdReq_Click(object sender, EventArgs e)
        {
            this.btnGen.Enabled = false;

            this.btnUpdReq.Visible = false;
            this.btnSaveReq.Visible = true;
            this.btnCancelReq.Visible = true;
            this.txtReqName.Enabled = true;
            this.txtReqEmail.Enabled = true;

        }

        /// <summary>
        /// Reloading from the database throws away any unsaved edits in the text boxes.
        /// </summary>
        protected void btnCancelReq_Click(object sender, EventArgs e)
        {
            this.btnGen.Enabled = true;

            this.btnUpdReq.Visible = true;
            this.btnSaveReq.Visible = false;
            this.btnCancelReq.Visible = false;
            this.txtReqEmail.Enabled = false;
            this.txtReqName.Enabled = false;
            LoadRequestorDetail();
        }

        /// <summary>
        /// View mode is restored before the update runs, so the page stays in view mode even when
        /// saving fails.
        /// </summary>
        protected void btnSaveReq_Click(object sender, EventArgs e)
        {
            this.btnGen.Enabled = true;

            this.btnUpdReq.Visible = true;
            this.btnSaveReq.Visible = false;
            this.btnCancelReq.Visible = false;
            this.txtReqName.Enabled = false;
            this.txtReqEmail.Enabled = false;

            try
            {
                this.OpenDB();
                var query = @"
	UPDATE  IRASAPI_SETUP 	
	SET PARAMETER = @PARA	
	WHERE CODE =@CODE	";
                // One parameterized UPDATE runs twice, changing only CODE and PARA between the
                // runs. The name is written first, so if the email update fails the new name stays
                // saved.
                var param = new Dictionary<string, object>();
                param.Add("CODE", "APEX_MOM_REQ_NAME");
                param.Add("PARA", this.txtReqName.Text.Trim());
                var res = this.DbConn.ExecuteNonQuery(query, false, param);
                if (!res)
                    throw new Exception("Failed to update : " + this.DbConn.ErrMsg);
                param["CODE"] = "APEX_MOM_REQ_EMAIL";
                param["PARA"] = this.txtReqEmail.Text.Trim();
                res = this.DbConn.ExecuteNonQuery(query, false, param);
                if (!res)
                    throw new Exception("Failed to update : " + this.DbConn.ErrMsg);
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Saved Requestor Detail Scuccessfully.", false);
            }
            catch (Exception ex)
            {
                this.Log("Failed to update", ex);
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message + ". Pls check error detail in DebugLog.");
            }
        }

        /// <summary>
        /// This is the only handler that enables Submit, and it enables Generate and CorPass along
        /// with it.
        /// </summary>
        protected void btnLoadCallBack_Click(object sender, EventArgs e)
        {
            this.btnGen.Enabled = true;
            this.btnCorPass.Enabled = true;
            this.btnSubmit.Enabled = true;
        }

        /// <summary>
        /// Collects OED rows from up to two databases and combines them. The session database is
        /// read with company code "SINAZ", and a database named "ANDAZCL" on the same server is
        /// read as well. "ALL" reads both, "MELRARA" reads only the first and "ANDAZCL" reads only
        /// the second. The combined list is then passed to the first instance for the API
        /// generation step.
        /// </summary>
        private void GenerateOedData_MELRARA()
        {
            Lorrerex.DbUtil.DbToken dbToken = (Lorrerex.DbUtil.DbToken)this.Session["DbToken"];
            List<OedDataModel> data_combined = new List<OedDataModel>();
            List<OedDataModel> data_ANDAZCL = new List<OedDataModel>();

            IEpayroll.EpayrollInterface epayroll = new IEpayroll.EpayrollInterface();
            IEpayroll.EpayrollInterface epayroll_ANDAZCL = new IEpayroll.EpayrollInterface();

            epayroll.cUserID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            epayroll.TemplateAndPath = "";
            epayroll.sServer = dbToken.Server;
            epayroll.sName = dbToken.Database;
            epayroll.sUser = dbToken.User;
            epayroll.sPassword = dbToken.Id;
            epayroll.sRepoType = "MSSQL";
            epayroll.sCountry = EPayrollSession.Country; ;
            epayroll.sPath = "";
            epayroll.bEncrypt = false;

            epayroll.CompanyName = "SINAZ";
            IEpayroll.EpayrollInterface.Year = ddlPeriod.SelectedValue.Substring(0, 4);
            IEpayroll.EpayrollInterface.Month = ddlPeriod.SelectedValue.Substring(4, 2);
            IEpayroll.EpayrollInterface.Cycle = "E,M,S,B,1,2,3,4,5";
            IEpayroll.EpayrollInterface.uQuery = EPayrollSession.UQuery;
            // Unlike GenerateOedData, no employee filter is added to xQuery here.
            IEpayroll.EpayrollInterface.xQuery = EPayrollSession.XQuery;


            if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "MELRARA")
                data_combined = epayroll.GetOEDData();


            epayroll.cUserID = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            epayroll_ANDAZCL.TemplateAndPath = "";
            epayroll_ANDAZCL.sServer = dbToken.Server;
            epayroll_ANDAZCL.sName = "ANDAZCL";
            epayroll_ANDAZCL.sUser = dbToken.User;
            epayroll_ANDAZCL.sPassword = dbToken.Id;
            epayroll_ANDAZCL.sRepoType = "MSSQL";
            epayroll_ANDAZCL.sCountry = EPayrollSession.Country; ;
            epayroll_ANDAZCL.sPath = "";
            epayroll_ANDAZCL.bEncrypt = false;
            // The static period values are set again with the same values before the second read.
            // The static query filters keep the values set above.
            IEpayroll.EpayrollInterface.Year = ddlPeriod.SelectedValue.Substring(0, 4);
            IEpayroll.EpayrollInterface.Month = ddlPeriod.SelectedValue.Substring(4, 2);
            IEpayroll.EpayrollInterface.Cycle = "E,M,S,B,1,2,3,4,5";
           
            if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "ANDAZCL")
                data_ANDAZCL = epayroll_ANDAZCL.GetOEDData();
            // When the second database was not selected, an empty list is appended, so only the
            // first source's rows remain.
            data_combined.AddRange(data_ANDAZCL);

            bool success = epayroll.GenerateOEDDataForAPI_MELRARA(data_combined);
            if (success)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, "OED Data Generated.", false);
            }
            else
            {

                MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to generate data. Please check detail error in DebugLog.", false);
            }
        }

        /// <summary>
        /// These values have no underscore, so btnSubmit_Click keeps them whole, and it then
        /// replaces companyCode with "SINAZ" anyway.
        /// </summary>
        protected void CompanyDataBind_MELRARA()
        {
            ddlCompanySelect.Items.Add(new ListItem("ALL", "ALL"));
            ddlCompanySelect.Items.Add(new ListItem("MELRARA", "MELRARA"));
            ddlCompanySelect.Items.Add(new ListItem("ANDAZCL", "ANDAZCL"));
        }
    }


}
