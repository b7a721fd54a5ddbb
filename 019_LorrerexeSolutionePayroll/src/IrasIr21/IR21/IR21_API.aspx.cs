/*
 * Runs the IR21 submission page: it builds a per-request context from the session, fills an
 * employee range, and on submit turns that range into IR21 JSON, records it as a batch, sends it
 * through the IRAS API client and returns the reply as a text download. When the query parameter
 * is "C", a CorpPass login must first yield a token. CorpPass opens the login window and stores a
 * GUID in session, and the page method RefreshApiTokenChecker then polls with that GUID and counts
 * attempts down. Page_Load and the polling method look at the same session keys to decide whether
 * Submit can be enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.IrasApiService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using System.Data;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using WebControl = Lorrerex.WebUtil.WebControl;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21_API : EPayrollBasePage
    {
        #region Global Variable
        /// <summary>
        /// Set in Page_Load from the session on every request, since each request gets a new page
        /// object; handlers such as getIr21Json depend on Page_Load having run first.
        /// </summary>
        LoginToken loginToken;
        IRASAdapter irasAdapter = new IRASAdapter();
        /// <summary>
        /// Per-request context passed to CommonAdapter, holding company, country, year and period
        /// values that Page_Load fills before any data access.
        /// </summary>
        CommonClass item = new CommonClass();
        EMSGlobal adtEG = new EMSGlobal();
        /// <summary>
        /// Receives either the generated JSON or an exception message from getIr21Json, depending
        /// on its boolean result.
        /// </summary>
        String sJson = String.Empty;
        String ApiType = String.Empty;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // "C" selects the CorpPass flow below; any other value or no parameter hides the
            // CorpPass step.
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"];
                ApiType = Request.QueryString["param"];
            }


            loginToken = Session["LoginToken"] as LoginToken;

            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

            // The "ALL" pseudo-company cannot be filed for, so the user is sent to company
            // selection and no further setup is done.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }

            item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country.ToString().Trim();

            item.sProfileCode = ((EPayrollToken)Session["EPayrollToken"]).SProfileID.ToString().Trim();

            item.sXquery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;

            item.sUquery = adtEG.EmsGlobalQuery();

            // Only SINGAPORE sets a country code; for other countries sCountryCode keeps whatever
            // CommonClass gives it.
            switch (item.sCountryName)
            {
                case "SINGAPORE":
                    item.sCountryCode = "SGD";
                    break;

            }           

            // The session is read again here, but the values come from the loginToken field
            // assigned above.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = (Convert.ToInt16(loginToken.Year) + 1);
                item.iLastYear = (Convert.ToInt16(loginToken.Year) - 1);
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // The string puts the day first, with day 01 of the login month and year.
                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                // Gets the last day of the month: day 1 moved forward one month and back one day,
                // so month "4" ends on day 30 and month "2" on day 28 or 29.
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

                // Periods are the year with "01" and "12" appended, covering January to December
                // of the login year and of the year before.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "12";
            }

            // The database is opened only for the first render; the employee bind needs DbConn
            // open, and it is closed again after the CorpPass checks.
            if (!IsPostBack)
            {
                OpenDB();

                this.ddlEmployee_DataBind();
               

                // In CorpPass mode Submit starts disabled and is enabled only once a token is
                // returned for the GUID stored by CorpPass().
                if (ApiType == "C")
                {
                    btnSubmit.Enabled = false;

                    
                    if (Session["guid_corpPass_token"] != null)
                    {
                        // TLS 1.2 is forced process-wide before the CorpPass service is called.
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;


                        string istg = Session["guid_corpPass_token"].ToString();

                        //Get token !
                        global::IR21.corppass_dist.Corppass cs_corppass = new global::IR21.corppass_dist.Corppass();
                        // A non-empty result means the CorpPass login behind the stored GUID has
                        // finished; an empty or null result leaves Submit disabled.
                        string isCorppathreturn = cs_corppass.GetToken(istg);
                        if (isCorppathreturn != null && isCorppathreturn.ToString() != string.Empty)
                        {
                            this.btnCorPass.Enabled = false;
                            lblCorpPassExpired.Text = "CorpPass token is ready. Please proceed to Submit.";
                            lblCorpPassExpired.ForeColor = System.Drawing.Color.Green;
                        }
                        if (isCorppathreturn != null && isCorppathreturn.ToString() != string.Empty)
                        {
                            this.btnSubmit.Enabled = true;
                        }
                        else
                        {
                            this.btnSubmit.Enabled = false;
                        }
                    }
                }
                else
                {
                    // Without CorpPass the first step is hidden and the submit step is renumbered
                    // as step 1.
                    tdCorpPass.Visible = false;
                    btnCorPass.Enabled = false;
                    lblStep2.Text = "Step 1 - Submit";
                }

                CloseDB();

            }


            // Sets up the confirm dialog on every request, postbacks included.
            JqueryConfirmDialog(EPayrollBasePage.MessageIcon.Warning, 300);
        }       

        private void ddlEmployee_DataBind()
        {
            CommonAdapter cs = new CommonAdapter();
            DataTable dtEmp = new DataTable();

            // A false result aborts the bind with an error prompt; a true result with no rows
            // leaves each list with a single blank entry.
            if (!cs.GetAllEmployee_IR21(ref DbConn, false, item, ref dtEmp))
            {
                MsgBox.ErrPrompt(this, irasAdapter.ErrMsg);
                return;
            }
            else if (dtEmp != null && dtEmp.Rows.Count > 0)
            {
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                
                WebControl.FillDropDownList(dtEmp, ddlFromEmployee, "EMP_NO", "EMP_NO");
                WebControl.FillDropDownList(dtEmp, ddlToEmployee, "EMP_NO", "EMP_NO");

                // The lists default to the first and last employee number, so an untouched range
                // covers every employee returned.
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlFromEmployee.Items.Count - 1;



                // The table is kept in session and on the EPayrollToken, so other controls can
                // reuse it without querying again.
                Session["Session_dtEMP_IR21"] = dtEmp;


                ((EPayrollToken)Session["EPayrollToken"]).dtEmpUserControl = dtEmp;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // The IR21 checkbox must be ticked before anything is generated or sent.
            if (!chkIR21.Checked)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Please select file type before generate.", false, null);
                return;
            }

            // On success the response has already been replaced by the downloaded text file, so
            // nothing more is written; on failure sJson holds the exception message shown below.
            bool bFlag = getIr21Json(ref sJson, "S");

            if (bFlag)
            {
                return;
            }

            MsgBox.ErrPrompt(this.Page, sJson);
        }
        /// <summary>
        /// ApiType and sJson here shadow the fields of the same names; btnSubmit_Click passes "S".
        /// </summary>
        private bool getIr21Json(ref String sJson, string ApiType)
        {
            try
            {
                // Connection details come from the DbToken in session, so the JSON is built by a
                // separate component rather than through this page's DbConn.
                IEpayroll.EpayrollInterface myInterface = new IEpayroll.EpayrollInterface();

                DbToken dbToken = (DbToken)Session["DbToken"];
                myInterface.sServer = dbToken.Server;
                myInterface.sName = dbToken.Database;
                myInterface.sUser = dbToken.User;
                myInterface.sPassword = dbToken.Id;



                myInterface.sRepoType = "MSSQL";

                myInterface.sCountry = EPayrollSession.Country;
                myInterface.CompanyName = EPayrollSession.sCompanyDesc;

                // The employee filter comes from the from/to dropdowns, as trimmed by
                // GetEmployeeRange.
                myInterface.sEmployeeList = GetEmployeeRange();

                myInterface.sYear = loginToken.Year;
                myInterface.iLastYear = ((Convert.ToInt16(loginToken.Year) - 1));
                myInterface.sFromPeriod = item.sYear + "01";
                myInterface.sToPeriod = item.sYear + "12";
                myInterface.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "01";
                myInterface.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "12";
                // Batch indicator "1" marks a new submission; any other value sets IsAddNew to
                // false.
                myInterface.IsAddNew = ddlBatchIndi.SelectedValue == "1" ? true : false;

                myInterface.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
               
                sJson = myInterface.GetIraJson();

                //Insert into Database
                List<IrasApi> irasApiList = new List<IrasApi>();

                // The earlier batch for the same key is deleted before the new row is inserted, so
                // repeated submits replace the stored JSON; the detail list is passed empty.
                IrasApiBALClient obj = new IrasApiBALClient();

                IrasApi IrasApi = new IrasApi();
                IrasApi.COMPANY_CODE = item.sCompanyCode;
                IrasApi.YEAR = loginToken.Year;
                IrasApi.BATCH = loginToken.Month;
                IrasApi.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
                IrasApi.DOCUMENTID = "IR21";
                IrasApi.DOCUMENTDATA = sJson;
                IrasApi.SUB_STATUS = "";
                IrasApi.IRAS_STATUSCODE = "0";
                IrasApi.IRAS_MESSAGE = "";
                IrasApi.SUB_DATE = DateTime.Now;
                IrasApi.TOTAL = 0;
                IrasApi.USERID = EPayrollSession.sUserId;


                irasApiList.Add(IrasApi);


                List<IrasApiDetail> irasApiDetailList = new List<IrasApiDetail>();

                AccessToken sAccessToken = GetAccessToken();
                obj.DeleteBatchBeforeInsert(IrasApi, sAccessToken);
                obj.InsertBatchDataAndSummary(irasApiList, irasApiDetailList, null, sAccessToken);



                // A second record, with status "Y" and the API type, carries the same JSON to
                // SendToIr21.
                IrasApi API_item = new IrasApi();

                API_item.USERID = EPayrollSession.sUserId;
                API_item.COMPANY_CODE = item.sCompanyCode;
                API_item.YEAR = loginToken.Year; ;
                API_item.USER_IC = "";
                API_item.DOCUMENT_IND = ddlBatchIndi.SelectedValue; //1 = first transaction !
                API_item.SUB_STATUS = "Y";
                // Going through the short date string drops the time, leaving midnight of the
                // current day.
                API_item.SUB_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                API_item.ApiType = ApiType;

                API_item.DOCUMENTID = "IR21";
                API_item.DOCUMENTDATA = sJson;
                API_item.BATCH = loginToken.Month;


                // Each inner list of the reply is read as status code at index 0 and message at
                // index 1, so each must hold at least two entries.
                List<List<string>> message_ir21 = obj.SendToIr21(API_item, sAccessToken);

                string sData = string.Empty;
                List<string> sData1 = new List<string>();
                if (message_ir21 != null && message_ir21.Count > 0)
                {
                    // Non-empty messages at index 1 are joined into one string.
                    for (int i = 0; i < message_ir21.Count; i++)
                    {
                        sData1 = message_ir21[i];
                        sData += sData1[1].ToString() != string.Empty ? sData1[1].ToString() : sData;
                    }
                }

                // The file name takes the status code from the last inner list read, or is empty
                // if there was no reply.
                GenerateTextFile(sData, "Ir21ApiMessage_StatusCode(" + (sData1.Count > 0 ? sData1[0].ToString() : string.Empty) + ").txt");

                return true;

            }
            catch (Exception ex)
            {
                // Any exception, including ones from the IRAS client, is turned into a false
                // result with its message.
                sJson = ex.Message;
                return false;
            }
        }

        private string GetEmployeeRange()
        {
            string sData = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            // The first and last characters of the query text are removed before it is passed on
            // as the employee list.
            if (sData != string.Empty) sData = sData.Substring(1, sData.Length - 2);
            return sData;
        }

        protected void GenerateTextFile(string message, string fileName)
        {
            // StreamWriter writes UTF-8 by default, which matches the charset declared below.
            MemoryStream stream = new MemoryStream();
            StreamWriter sw = new StreamWriter(stream);
            byte[] output = null;

            sw.Write(message);
            sw.Flush();
            sw.Close();

            output = stream.ToArray();

            stream.Flush();
            stream.Close();

            // Clearing content and headers removes any page output so the response holds only the
            // file.
            Response.Buffer = true;

            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            Response.AddHeader("Content-Length", message.Length.ToString());
            Response.BinaryWrite(output);
            // The cookie carries the value of the TokenValue field back with the download.
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            Response.Flush();

            // Stops page rendering so no HTML is appended after the file bytes.
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }
        /// <summary>
        /// Starting a new login resets the polling counter, the success timestamp and the old GUID,
        /// so the poller starts its attempt count again.
        /// </summary>
        protected void btnCorPass_Click(object sender, EventArgs e)
        {
            try
            {
                //check time validate !
                if (HttpContext.Current.Session["attempt_fail_Count"] != null)
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = null;
                }

                if (HttpContext.Current.Session["start_counting_timer"] != null)
                {
                    HttpContext.Current.Session["start_counting_timer"] = null;
                }

                Session["guid_corpPass_token"] = null;

                CorpPass();

                //Disable after click !
                btnCorPass.Enabled = false;

                // Setting the hidden field to "1" tells the page's client side to poll for the
                // token.
                hidApiRefresh.Value = "1";
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        protected void CorpPass()
        {
            // The GUID ties this login to a later GetToken call; it is stored only after the popup
            // script is registered.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            string guid = System.Guid.NewGuid().ToString();


            global::IR21.corppass_dist.Corppass cs_corppass = new global::IR21.corppass_dist.Corppass();
            // The login call returns the URL that the startup script opens in a popup window.
            string ReturnUrl = cs_corppass.login(guid);
            string gUrl = "window.open('" + ReturnUrl + "', '_blank', 'menubar=no, scrollbars=yes, resizable=no,width=800, height=680,top=200,left=200');";
            ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "show_corpPass_Login", gUrl, true);

            Session["guid_corpPass_token"] = guid;
        }

        /// <summary>
        /// Works like btnCorPass_Click but leaves the CorpPass button enabled.
        /// </summary>
        protected void ResetCorpasCall()
        {

            //check time validate !
            if (HttpContext.Current.Session["attempt_fail_Count"] != null)
            {
                HttpContext.Current.Session["attempt_fail_Count"] = null;
            }

            if (HttpContext.Current.Session["start_counting_timer"] != null)
            {
                HttpContext.Current.Session["start_counting_timer"] = null;
            }

            Session["guid_corpPass_token"] = null;
            btnCorPass.Enabled = true;

            CorpPass();

            hidApiRefresh.Value = "1";
        }

        /// <summary>
        /// Page method polled from the browser. The first call sets the counter to 90, and each
        /// later call lowers it by one before the GUID is checked.
        /// </summary>
        [WebMethod()]
        public static String RefreshApiTokenChecker(Dictionary<string, object> param)
        {
            string api_return = string.Empty;
            int int_sesstime_counter = 0;
            if (HttpContext.Current.Session["attempt_fail_Count"] != null)
            {
                int_sesstime_counter = (int)HttpContext.Current.Session["attempt_fail_Count"];
                HttpContext.Current.Session["attempt_fail_Count"] = int_sesstime_counter - 1;
            }
            else
            {
                HttpContext.Current.Session["attempt_fail_Count"] = 90;
            }

            // Example: calls return "90", "89" and so on while no token arrives, and the call that
            // lowers the counter to 0 returns "0".
            int_sesstime_counter = (int)HttpContext.Current.Session["attempt_fail_Count"];

            string sess_guid = "";
            if (HttpContext.Current.Session["guid_corpPass_token"] != null)
                sess_guid = HttpContext.Current.Session["guid_corpPass_token"].ToString();
            else
            {
                // No GUID means no login is pending, so only the current count is returned.
                return int_sesstime_counter.ToString();
            }

            global::IR21.corppass_dist.Corppass cs_corppass = new global::IR21.corppass_dist.Corppass();
            api_return = cs_corppass.GetToken(sess_guid);

            // A failed lookup ends the attempt only when the counter is exactly 0, and then clears
            // both the counter and the GUID so a new login must be started.
            if (api_return == null || api_return == "")
            {
                //check attempts exhausted !

                if ((int)HttpContext.Current.Session["attempt_fail_Count"] == 0)
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = null;
                    HttpContext.Current.Session["guid_corpPass_token"] = null;
                    return "0";
                }
                return int_sesstime_counter.ToString();
            }
            else
            {
                //success !

                HttpContext.Current.Session["attempt_fail_Count"] = null;

                // On success the counter is cleared and the time of success is recorded under
                // start_counting_timer.
                HttpContext.Current.Session["start_counting_timer"] = DateTime.Now;



                return "success";
            }
        }

        //end of page
    }
}
