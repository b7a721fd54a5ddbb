/*
 * Shows the licensed head count for one company, lets only the SUPPORT user change it, and lists
 * the users who are online. The company comes from app settings. In SaaS mode it is the login
 * company or, for a grouped company, its "-Group" value; otherwise it is LicenseCountCompany. The
 * count is stored encrypted in a HEADCOUNT table row of TYPE 'U'. When the SQL server is an Azure
 * SQL host, there is no DefaultCompany and the target company is not the login company, reads and
 * writes go through separate Azure adapter calls instead of the shared DbConn. Page_Load opens
 * DbConn on the first request only and runs GetHeadCount, InitControl and BindData in turn.
 * btnSave_Click checks the input and the admin password, inserts or updates the row, writes an
 * audit entry and then re-reads the count. Page_Init and its PreLoad handler pass an anti-forgery
 * token between a cookie and ViewState when EnableCSRF is 1.
 */
using System;
using System.Linq;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.PayrollCore.BusinessLogic;
using System.IO;
using System.Collections.Generic;
using Lorrerex.Misc2.Utils;
using System.Net;
using Newtonsoft.Json;
using System.Security.Policy;
using System.ComponentModel.Design;
using System.Reflection;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    /// <summary>
    /// Page to capture head count, authorized by Administrator
    /// </summary>
    public partial class LicenseHeadCount : EPayrollBasePage
    {
        /// <summary>
        /// Together with ToDate, spans the whole login year. Both are set in Page_Load from sYear.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;
        /// <summary>
        /// Login year text taken from the LoginToken session entry. FromDate and ToDate are parsed
        /// from it.
        /// </summary>
        string sYear;
        /// <summary>
        /// Audit writer created for each save on the current DbConn connection and transaction, and
        /// cleared after the entry is written.
        /// </summary>
        AUDIT auditmain = null;
        #region Variables                  
        /// <summary>
        /// Shared result flag, written by the Azure connection attempt in btnSave_Click and by
        /// bHasRecordInMasterDB.
        /// </summary>
        private bool bResult = false;
        /// <summary>
        /// Holds the last query text built by bHasRecordInMasterDB.
        /// </summary>
        private string sSQL = "";

        string sCompanyProfileCode = string.Empty;
        /// <summary>
        /// Holds the system User Id
        /// </summary>
        string sUserID = string.Empty;

        /// <summary>
        /// Holds the number of Payroll Employee
        /// </summary>
        int iCount = 0;
        /// <summary>
        /// Replaced with a new empty list each time GetHeadCount gets past company resolution.
        /// </summary>
        System.Collections.ArrayList array = null;

        /// <summary>
        /// Token for the current request. Page_Init takes it from the cookie or makes a new one,
        /// and master_Page_PreLoad then checks it and replaces it.
        /// </summary>
        private string _antiXsrfTokenValue;
        #endregion
        #region Constant

        /// <summary>
        /// Serves as both the cookie name and the ViewState key, so the two copies of the token can
        /// be compared.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private readonly string[] sIgnoreURL = { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };
        #endregion
        #region Page Event Handlers
        /// <summary>
        /// Page Load event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The user id is read from EPayrollToken while the year comes from LoginToken, so both
            // session entries must be present when LoginToken is.
            if (Session["LoginToken"] != null)
            {
                sUserID = ((EPayrollToken)Context.Session["EPayrollToken"]).SUserId;
                sYear = ((WebUtil.LoginToken)Context.Session["LoginToken"]).Year;
            }

            if (Session["EPayrollToken"] != null)
            {
                sCompanyProfileCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyProfileCode;
                // For a year Y this parses "01/01/Y" and "31/12/Y" with the current culture's date
                // rules, giving the first and last day of that year.
                FromDate = Convert.ToDateTime("01/01/" + sYear);
                ToDate = Convert.ToDateTime("31/12/" + sYear);
            }
            // Data loads only on the first GET. DbConn is opened around the loaders because
            // GetHeadCount reads through it, and GetHeadCount may already close it on a read
            // failure.
            if (!IsPostBack)
            {
                OpenDB();
                GetHeadCount();
                InitControl();
                BindData();

                CloseDB();
            }
            // Runs on every request, postbacks included. Any user other than SUPPORT (compared
            // trimmed and case-insensitively) loses the admin fields and the Save button.
            if (EPayrollSession.sUserId.Trim().ToUpper() != "SUPPORT")
            {
                fieldAdmin.Visible = false;
                btnSave.Visible = false;
            }
            JqueryAlertBox(EPayrollBasePage.MessageIcon.Info);
        }
        /// <summary>
        /// PreRender Page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Runs after the event handlers, so the active-link class is added just before the
            // page renders.
            LinkedPress();
        }
        /// <summary>
        /// To track selected system link
        /// </summary>
        protected void LinkedPress()
        {
            string sLinkButton = "";
            // The HeadCount query value is taken as the id of an anchor on the page, which is then
            // marked with the "nav-link active" class.
            if (Request.QueryString["HeadCount"] != null)
            {
                sLinkButton = Request.QueryString["HeadCount"].ToString();
                HtmlAnchor aBCButton = (HtmlAnchor)this.Page.FindControl(sLinkButton);
                aBCButton.Attributes.Add("class", "nav-link active");
            }
        }
        #endregion

        #region Private Event Handlers
        /// <summary>
        /// To get User's Head
        /// </summary>
        protected void GetHeadCount()
        {
            string sCompany = "";
            // In SaaS mode, a company with no "<company>-Group" setting reads its own database. A
            // grouped company instead shows the app setting named after its group. For example, if
            // X-Group is G1, the page shows AppSettings["G1-LicenseCount"] and makes no database
            // read.
            if (ConfigurationManager.AppSettings["SaaS"] != null && ConfigurationManager.AppSettings["SaaS"] == "1")
            {
                    if(ConfigurationManager.AppSettings[WebUtil.LoginSession.Company + "-Group"]==null)
                        sCompany = WebUtil.LoginSession.Company;
                    else
                    {
                       if (ConfigurationManager.AppSettings[WebUtil.LoginSession.Company + "-Group"] != null)
                       {
                        var sAppSetting = ConfigurationManager.AppSettings[WebUtil.LoginSession.Company + "-Group"];
                        var licensecount = sAppSetting + "-LicenseCount";
                        var sLicensecount = ConfigurationManager.AppSettings[licensecount];
                        txtHeadCount.Text = sLicensecount;
                        lblMaxSubscribe.Text = sLicensecount;
                       }
                    // On this path hfheadcount is left unchanged. btnSave_Click refuses grouped
                    // companies before that value would be used.
                    return;
                    }
        
            }
            else // get from web config
            {
                // Outside SaaS mode, a missing or empty LicenseCountCompany shows a warning and
                // stops before any read.
                if (ConfigurationManager.AppSettings["LicenseCountCompany"] != null && ConfigurationManager.AppSettings["LicenseCountCompany"] != "") sCompany = ConfigurationManager.AppSettings["LicenseCountCompany"].ToString();
                else { MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "License Count Company setting is missing. Please contact the administrator.", false, null); return; }
            }
            array = new ArrayList();
            BaseAdapter oBaseAdapter = new BaseAdapter();
            DataTable dtHeadCount = new DataTable();

            bool bIsAzureDB = false; 
            // The Azure path is taken only when all three hold: the server setting contains the
            // Azure SQL host suffix, DefaultCompany is absent, and the target company differs from
            // the login company. It uses an adapter call that does not take DbConn.
            if (ConfigurationManager.AppSettings["SqlServer"] != null && ConfigurationManager.AppSettings["SqlServer"].ToString().ToLower().Contains("database.windows.net"))
            {
                if (ConfigurationManager.AppSettings["DefaultCompany"] == null && sCompany != WebUtil.LoginSession.Company)
                {
                    bIsAzureDB = true;
                }
            }

           

            if (bIsAzureDB)
            {
                // On either path a failed read shows the error, closes DbConn and returns.
                // Page_Load still goes on to InitControl and BindData afterwards.
                if (!oBaseAdapter.GetAzureHeadCountTable(sCompany, "U", ref dtHeadCount))
                {
                    WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            else
            {
                if (!oBaseAdapter.GetHeadCount(ref DbConn, sCompany, "U", ref dtHeadCount))
                {
                    WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            // The stored value is encrypted. It is decrypted and parsed, and only a value that
            // parses as an int fills the text box, the hidden field and the label. A missing row,
            // a blank value or a non-numeric result shows "0" in the text box and leaves the label
            // and hfheadcount as they were.
            if (dtHeadCount != null && dtHeadCount.Rows.Count > 0 && !string.IsNullOrEmpty(dtHeadCount.Rows[0]["HEADCOUNT"].ToString()))
            {
                int iHeadCount;
                bool bParsed = int.TryParse(WebUtil.CryptorEngine.Decrypt(dtHeadCount.Rows[0]["HEADCOUNT"].ToString(), true), out iHeadCount);
                if (bParsed)
                {
                    txtHeadCount.Text = WebUtil.CryptorEngine.Decrypt(dtHeadCount.Rows[0]["HEADCOUNT"].ToString(), true);
                    // hfheadcount keeps the value last read from storage. btnSave_Click records it
                    // as the old value in the audit entry.
                    hfheadcount.Value = txtHeadCount.Text;
                    lblMaxSubscribe.Text = WebUtil.CryptorEngine.Decrypt(dtHeadCount.Rows[0]["HEADCOUNT"].ToString(), true);
                }
                else
                { txtHeadCount.Text = "0"; }
            }
            else
                txtHeadCount.Text = "0";
        }
        /// <summary>
        /// To save head count.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string sCompany = "";
            // Company resolution matches GetHeadCount, except that a grouped SaaS company is
            // refused here instead of read from settings.
            if (ConfigurationManager.AppSettings["SaaS"] != null && ConfigurationManager.AppSettings["SaaS"] == "1")
            {
                if (ConfigurationManager.AppSettings[WebUtil.LoginSession.Company + "-Group"] == null)
                    sCompany = WebUtil.LoginSession.Company;
                else
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please contact the administrator to update the license count for the grouped databases.", false, null);
                    return;
                }

            }
            else // get from web config
            {
                if (ConfigurationManager.AppSettings["LicenseCountCompany"] != null && ConfigurationManager.AppSettings["LicenseCountCompany"] != "") sCompany = ConfigurationManager.AppSettings["LicenseCountCompany"].ToString();
                else { MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "License Count Company setting is missing. Please contact the administrator.", false, null); return; }
            }
            
            // Same Azure test as in GetHeadCount, so the save writes to the store the page read
            // from.
            bool bIsAzureDB = false;
            if (ConfigurationManager.AppSettings["SqlServer"] != null && ConfigurationManager.AppSettings["SqlServer"].ToString().ToLower().Contains("database.windows.net"))
            {
                if (ConfigurationManager.AppSettings["DefaultCompany"] == null && sCompany != WebUtil.LoginSession.Company)
                {
                    bIsAzureDB = true;
                }
            }

            // A blank box is saved as 0.
            if (txtHeadCount.Text == "") txtHeadCount.Text = "0";

            int iNewHeadCount;
            // Rejects any text that is not a whole number, such as "12a", and any negative value
            // such as "-1". "0" is accepted.
            if (!int.TryParse(txtHeadCount.Text, out iNewHeadCount) || iNewHeadCount < 0)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Invalid head count", false,null);
            }
            else if (txtAdminPassword.Text.Trim() == string.Empty)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Password required.", false,null);
            }
            else
            {
                // DbConn is opened only after the input and password-presence checks pass.
                OpenDB();
                EmployeeAdapter oEmployeeAdapter = new EmployeeAdapter();

                BaseAdapter oBaseAdapter = new BaseAdapter();
                string sHeadCount = "";
                int rowCount = 0;
                // The trimmed admin password must equal the string returned by
                // ScrambleUtil.Encrypt() at the moment of the click.
                string sScrambleDate = ScrambleUtil.Encrypt();
                if (txtAdminPassword.Text.Trim() != sScrambleDate)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "invalid password", false,null);
                }
                else
                {
                    // Encrypted with the same engine and flag that GetHeadCount uses to decrypt,
                    // so the saved value reads back as the same number.
                    sHeadCount = WebUtil.CryptorEngine.Encrypt(txtHeadCount.Text.Trim(), true);

                     Dictionary<string, object> oProperties = new Dictionary<string, object>();
                     Dictionary<string, object> oRestrict = new Dictionary<string, object>();

                    // The audit writer is bound to DbConn's connection and transaction, even when
                    // the head count itself is written through the separate Azure connection.
                    auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);

                    if (bIsAzureDB)
                    {
                        DataTable dtAzureHeadCount = new DataTable();
                        // On the Azure path the number of existing rows comes from fetching the
                        // table. A failed fetch shows an error, closes DbConn and stops.
                        if (!oBaseAdapter.GetAzureHeadCountTable(sCompany, "U",ref dtAzureHeadCount))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error,"HEADCOUNT Table missing in Master Database.\r\nPlease Contact your Vendor.", false, null);
                            CloseDB();
                            return;
                        }
                        rowCount  = dtAzureHeadCount.Rows.Count;
                    }
                    else
                    {
                        // rowCount stays 0 when the query succeeds but finds no rows, which leads
                        // to an insert below.
                        if (!bHasRecordInMasterDB(ref DbConn, "U",ref rowCount))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg, false,null);
                            return;
                        }
                    }

                    if (bIsAzureDB)
                    {
                        // Opens a second connection to the target company's database, reusing the
                        // session DbToken's user, id and server with Database set to sCompany.
                        Lorrerex.DbUtil.DbConnect dbAzureConn = new Lorrerex.DbUtil.DbConnect();
                        Lorrerex.DbUtil.DbToken dbAzureToken = new Lorrerex.DbUtil.DbToken();

                        try
                        {
                            dbAzureToken.Database = sCompany;
                            dbAzureToken.User = ((Lorrerex.DbUtil.DbToken)Context.Session["DbToken"]).User;
                            dbAzureToken.Id = ((Lorrerex.DbUtil.DbToken)Context.Session["DbToken"]).Id;
                            dbAzureToken.Server = ((Lorrerex.DbUtil.DbToken)Context.Session["DbToken"]).Server;
                            dbAzureToken.DbSource = 1;
                            dbAzureToken.ParamSyntax = "@";

                            if (dbAzureConn.OpenConnection(dbAzureToken))
                                bResult = true; else bResult = false;
                        }
                        catch
                        {
                            WebUtil.MsgBox.ErrPrompt(Page, dbAzureConn.ErrMsg);
                            return;
                        }


                        // With no existing row the count is inserted as TYPE 'U' and then audited
                        // as INSERT. The audit records hfheadcount as the old value and the text
                        // box as the new plain value.
                        if (rowCount == 0)
                        {
                            oProperties.Add("HEADCOUNT", sHeadCount);
                            oProperties.Add("TYPE", "U");

                            if (!oBaseAdapter.InserHeadCountAzure(ref dbAzureConn, false, oProperties))
                            {
                                WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                return;
                            }

                            auditmain.Generate("HEADCOUNT", "HEADCOUNT", hfheadcount.Value, txtHeadCount.Text, EPayrollSession.sUserId, DateTime.Now, "", "INSERT", sCompany, "",
                                      WebUtil.LoginSession.Period, WebUtil.LoginSession.Cycle);
                            auditmain = null;
                        }
                        else
                        {
                            // The UPDATE audit entry is generated before the update runs, so it is
                            // written even when the update then fails.
                            auditmain.Generate("HEADCOUNT", "HEADCOUNT", hfheadcount.Value, txtHeadCount.Text, EPayrollSession.sUserId, DateTime.Now, "", "UPDATE", sCompany, "",
                                      WebUtil.LoginSession.Period, WebUtil.LoginSession.Cycle);

                            oProperties.Add("HEADCOUNT", sHeadCount);
                            oProperties.Add("TYPE", "U");

                            if (!oBaseAdapter.UpdateHeadCountAzure(ref dbAzureConn, false, oProperties))
                            {
                                WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Same insert-or-update choice as the Azure branch, this time through
                        // DbConn. The audit's company argument is empty here instead of sCompany.
                        if (rowCount == 0)
                        {
                            oProperties.Add("HEADCOUNT", sHeadCount);
                            oProperties.Add("TYPE", "U");

                            if (!oBaseAdapter.InserHeadCount(ref DbConn, sCompany, false, oProperties))
                            {
                                WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                return;
                            }
                            auditmain.Generate("HEADCOUNT", "HEADCOUNT", hfheadcount.Value, txtHeadCount.Text, EPayrollSession.sUserId, DateTime.Now, "", "INSERT", "", "",
                                      WebUtil.LoginSession.Period, WebUtil.LoginSession.Cycle);
                            auditmain = null;
                        }
                        else
                        {
                            auditmain.Generate("HEADCOUNT", "HEADCOUNT", hfheadcount.Value, txtHeadCount.Text, EPayrollSession.sUserId, DateTime.Now, "", "UPDATE", "", "",
                                      WebUtil.LoginSession.Period, WebUtil.LoginSession.Cycle);

                            oProperties.Add("HEADCOUNT", sHeadCount);
                            oProperties.Add("TYPE", "U");

                            if (!oBaseAdapter.UpdateHeadCount(ref DbConn, sCompany, false, oProperties))
                            {
                                WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                return;
                            }
                        }
                    }



                    

                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success,MsgBoxMessageType.Save);

                    // Re-reading after a successful save refreshes the label and hfheadcount, so
                    // the next save audits against the new value.
                    GetHeadCount();

                    auditmain = null;

                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Resolves the company the same way as the other methods; a grouped SaaS company leaves it
        /// empty. It then runs a HEADCOUNT query on DbConn and returns false when the query fails.
        /// On success rowcount is set only when rows exist, so a caller's 0 stays 0 for an empty
        /// table.
        /// </summary>
        protected bool bHasRecordInMasterDB(ref Lorrerex.DbUtil.DbConnect DbConn, string headcountType,  ref int rowcount)
        {
            string sCompany = "";
            if (ConfigurationManager.AppSettings["SaaS"] != null && ConfigurationManager.AppSettings["SaaS"] == "1")
            {
                if (ConfigurationManager.AppSettings[WebUtil.LoginSession.Company + "-Group"] == null)
                    sCompany = WebUtil.LoginSession.Company;

            }
            else // get from web config
            {
                if (ConfigurationManager.AppSettings["LicenseCountCompany"] != null && ConfigurationManager.AppSettings["LicenseCountCompany"] != "") sCompany = ConfigurationManager.AppSettings["LicenseCountCompany"].ToString();
            }

            // Doubling "]" keeps the company inside the bracketed database name, and doubling "'"
            // keeps the type inside the string literal. For example, company A]B becomes [A]]B]
            // and type 'U' becomes WHERE [TYPE]='U'.
            sSQL = "SELECT * FROM [" + (sCompany ?? "").Replace("]", "]]") + "].DBO.HEADCOUNT WHERE [TYPE]='"+ (headcountType ?? "").Replace("'", "''") +"'";
            bResult = DbConn.OpenTable(sSQL, "tblHeadCount");
            if (!bResult)
            {
                ErrMsg = "HEADCOUNT Table missing in Master Database.\r\nPlease Contact your Vendor.";
                return bResult;
            }
            else
            {
                if ((DbConn.dbDataSet.Tables["tblHeadCount"] != null) && (DbConn.dbDataSet.Tables["tblHeadCount"].Rows.Count > 0))
                {
                    rowcount = DbConn.dbDataSet.Tables["tblHeadCount"].Rows.Count;
                }
                return bResult;
            }
        }


        /// <summary>
        /// Runs only when EnableCSRF is 1. A cookie value that does not parse as a Guid is replaced
        /// by a new 32-hex-digit token in an HttpOnly cookie.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                var requestCookie = Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;

                // Validate the Anti-XSRF token
                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    // Use the Anti-XSRF token from the cookie
                    _antiXsrfTokenValue = requestCookie.Value;
                }
                else
                {
                    // Generate a new Anti-XSRF token and save to the cookie
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };
                    Response.Cookies.Set(responseCookie);
                }

                // PreLoad fires after ViewState has been restored, so the handler can compare the
                // token posted back in ViewState with the cookie's token.
                Page.PreLoad += master_Page_PreLoad;
            }

           
        }

        #region Protected members

        /// <summary>
        /// On a first GET the token is stored in ViewState. On a postback, a ViewState token that
        /// differs from the cookie's throws and ends the request. On either path a new token then
        /// replaces the old one in both ViewState and the cookie.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else
            {
                // Validate the Anti-XSRF token

                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
            // Regenerate the new Anti-XSRF token and save to the cookie at every postback
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            Response.Cookies.Set(responseCookie);
        }


        #endregion

        /// <summary>
        /// Shows the App_Start_On application value and the managed heap size in bytes. Passing
        /// false reads the size without forcing a collection.
        /// </summary>
        private void InitControl()
        {
            // To get application memory
            if (Application["App_Start_On"] != null)
            {
                DateTime dateValue = Convert.ToDateTime(Application["App_Start_On"]);
                lblAppStartOn.Text = dateValue.ToString();
            }
            long memory = GC.GetTotalMemory(false);
            lblMemory.Text = memory.ToString();
        }

        /// <summary>
        /// Works out which company's online users to list. If saas_payroll_license names
        /// comma-separated group keys and a group's comma list contains the login company, the
        /// company becomes that whole upper-cased list. For example, with G1="a,b" and login "B",
        /// the company becomes "A,B". The SaaS and LicenseCountCompany settings below then override
        /// that result when they apply.
        /// </summary>
        private void BindData()
        {
            //get online users from db
            string company = SignInToken.Company;
            string sCompanyGroup = Misc.Utils.ConfigUtil.Key("saas_payroll_license");
            if (!string.IsNullOrEmpty(sCompanyGroup))
            {
                //check current login use the which DB
                string[] companyGroups = sCompanyGroup.Split(',');
                foreach (string loginGroup in companyGroups)
                {
                    string[] loginUserParse = Misc.Utils.ConfigUtil.Key(loginGroup).ToUpper().Split(',');
                    foreach (string oneUser in loginUserParse)
                    {
                        if (oneUser.Trim() == SignInToken.Company.Trim().ToUpper())
                            company = Misc.Utils.ConfigUtil.Key(loginGroup).ToUpper();
                    }
                    // Second match on the list as stored. It sets the same value as the loop above
                    // when it also matches.
                    if (loginUserParse.Contains(SignInToken.Company.Trim()))
                        company = Misc.Utils.ConfigUtil.Key(loginGroup).ToUpper();

                }
            }
            if (ConfigurationManager.AppSettings["SaaS"] != null && ConfigurationManager.AppSettings["SaaS"] == "1")
            {
                if (ConfigurationManager.AppSettings[WebUtil.LoginSession.Company + "-Group"] == null)
                    company = WebUtil.LoginSession.Company;
                else if (ConfigurationManager.AppSettings[WebUtil.LoginSession.Company + "-Group"] != null)
                {
                    var sLogin = ConfigurationManager.AppSettings[WebUtil.LoginSession.Company + "-Group"];
                    company = sLogin;
                }

            }
            else // get from web config
            {
                if (ConfigurationManager.AppSettings["LicenseCountCompany"] != null && ConfigurationManager.AppSettings["LicenseCountCompany"] != "")
                {
                    company = ConfigurationManager.AppSettings["LicenseCountCompany"].ToString();
                }
            }

            if(ConfigurationManager.AppSettings["ApiUrl"] != null)
            {
                // The request object is created by type name through reflection. If it cannot be
                // created, the grid is left unbound.
                object oRequest = WebUtil.ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.Solution.Repository", "Lorrerex.Solution.Repository.Requests.OnlineUserRequest", new object[] { });
                if (oRequest != null)
                {
                    WebUtil.ReflectionUtilSingleton.Instance.SetInstanceValue(oRequest, "Company", company);
                    string url =Misc.Utils.ConfigUtil.Key("ApiUrl") + "/OnlineUser/Gets";
                    var uri = new Uri(url);
                    
                    WebRequest request = WebRequest.Create(uri);
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    // Each call builds a fresh AT header from the signed-in user's token, as
                    // produced by the AuthToken property.
                    request.Headers.Add("AT", AuthToken);
                    string jsonParam = JsonConvert.SerializeObject(oRequest);
                    using (var writer = new StreamWriter(request.GetRequestStream()))
                    {
                        writer.Write(jsonParam);
                        writer.Flush();
                    }

                    try
                    {
                        using (WebResponse response = request.GetResponse())
                        {
                            using (var stream = response.GetResponseStream())
                            {
                                if (stream == null)
                                    throw (new Exception("Response stream is null."));

                                // Open the stream using a StreamReader for easy access.  
                                using (var reader = new StreamReader(stream))
                                {
                                    // Read the content.
                                    string responseFromServer = reader.ReadToEnd();

                                    // The JSON response is deserialized directly into a DataTable,
                                    // so its fields become the grid's columns.
                                    var dtOnlineUser = JsonConvert.DeserializeObject<DataTable>(responseFromServer);
                                    gvOnlineUser.DataSource = dtOnlineUser;
                                    gvOnlineUser.DataBind();
                                }
                            }
                        }
                    }
                    catch (WebException webex)
                    {
                        using (var response = webex.Response)
                        {
                            using (var data = response?.GetResponseStream())
                            {
                                string text = data != null ? new StreamReader(data).ReadToEnd() : string.Empty;
                                var error = webex.Message;
                                throw (new Exception(error));
                            }
                        }
                    }
                }
            }
            else
            {
                // Without ApiUrl, the online-user table is read from Application state under the
                // resolved company string and bound only if present.
                if (Context.Application[company] != null)
                {
                    DataTable dtSessionId = System.Web.HttpContext.Current.Application[company] as DataTable;
                    gvOnlineUser.DataSource = dtSessionId;
                    gvOnlineUser.DataBind();
                }
            }
        }
        /// <summary>
        /// Built anew on each read from the signed-in user's token fields plus the current local
        /// time, then serialized by AuthTokenUtil.Get.
        /// </summary>
        public string AuthToken
        {
            get
            {
                var oAuthToken = new Misc.Utils.AuthTokenUtil
                {
                    Company = SignInToken.Company,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    Password = SignInToken.P,
                    Period = SignInToken.Period,
                    Cycle = SignInToken.Cycle,
                    LoginMethod = SignInToken.LoginMethod,
                    LogDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Ip = SignInToken.Ip,
                    DbType = SignInToken.DbType,
                    SolutioName = SignInToken.SolutionName,
                    Module = SignInToken.Module,
                    Role = SignInToken.Role,
                    Languge = "En",
                    Mobile = SignInToken.Mobile,
                    ApiKey = "",
                    ExpireDateTime = ""
                };
                return oAuthToken.Get();
            }
           
        }
        /// <summary>
        /// Builds one column per public property of T and one row per item. A Nullable&lt;&gt; type
        /// is unwrapped because a DataColumn cannot have a nullable type. For example, an int? Age
        /// property becomes an Int32 column, and a null value is stored as DBNull.
        /// </summary>
        public static DataTable ConvertToDataTable<T>(IEnumerable<T> list)
        {
            var dataTable = new DataTable();
            PropertyInfo[] props = typeof(T).GetProperties();
            foreach (var prop in props)
            {
                var t = prop.PropertyType;
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    t = Nullable.GetUnderlyingType(t);
                }
                dataTable.Columns.Add(prop.Name, t);
            }
            foreach (var item in list)
            {
                DataRow row = dataTable.NewRow();
                foreach (var prop in props)
                {
                    object value = prop.GetValue(item, null);
                    row[prop.Name] = value ?? DBNull.Value;
                }
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }

        /// <summary>
        /// For a Delete command, finds the LoginId and SystemId columns by header text and reads
        /// those cells from the row of the clicked image button, then rebinds the grid. A header
        /// that is not found leaves its index at 0.
        /// </summary>
        protected void gvOnlineUser_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string cmd = e.CommandName;
            switch (cmd)
            {
                case "Delete":
                    int cellLoginId = 0;
                    int cellSystemId = 0;
                    GridView MYGRID = this.FindControl("gvOnlineUser") as GridView;
                    if (MYGRID != null && MYGRID.HeaderRow != null)
                    {
                        for (int i = 0; i < MYGRID.HeaderRow.Cells.Count; i++)

                        {
                            if (MYGRID.HeaderRow.Cells[i].Text == "LoginId")
                                cellLoginId = i;
                            else if (MYGRID.HeaderRow.Cells[i].Text == "SystemId")
                                cellSystemId = i;
                        }
                    }
                   
                        // Only an ImageButton source is handled. Other command sources fall
                        // through without rebinding.
                        ImageButton wc = (e.CommandSource) as ImageButton;

                        if (wc != null)
                        {
                            var row = wc.NamingContainer as GridViewRow;

                            string sLoginId = row.Cells[cellLoginId].Text.Trim();
                            string sSystemId = row.Cells[cellSystemId].Text.Trim();
                            string sCompany = SignInToken.Company;

                        string sCompanyGroup = Misc.Utils.ConfigUtil.Key("saas_payroll_license");
                            if (!string.IsNullOrEmpty(sCompanyGroup))
                            {
                                //check current login use the which DB
                                string[] companyGroups = sCompanyGroup.Split(',');
                                foreach (string loginGroup in companyGroups)
                                {
                                    string[] loginUserParse = Misc.Utils.ConfigUtil.Key(loginGroup).ToUpper().Split(',');
                                    foreach (string oneUser in loginUserParse)
                                    {
                                        if (oneUser.Trim() == SignInToken.Company.Trim().ToUpper())
                                        sCompany = Misc.Utils.ConfigUtil.Key(loginGroup).ToUpper();
                                    }
                                    if (loginUserParse.Contains(SignInToken.Company.Trim()))
                                    sCompany = Misc.Utils.ConfigUtil.Key(loginGroup).ToUpper();

                                }
                            }

                            // Rebinds the grid from the API or from Application state.
                            BindData();
                        }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// GridView raises RowDeleting for a "Delete" command and throws if no handler exists. This
        /// empty handler lets the command complete.
        /// </summary>
        protected void gvOnlineUser_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }
        #endregion
    }
}
