/*
 * Shows and edits a company's subscribed head count, stored encrypted in a HEADCOUNT row of type
 * "H", beside the current actual head count and its breakdown. On first load, GetHeadCount picks a
 * target database from app settings, decrypts the stored value, counts employees over a date
 * range, binds the list to the repeater and saves totals on the session token. btnSave, shown only
 * to the SUPPORT user, checks a password, encrypts the new value, inserts or updates the row,
 * audits it and reloads through GetHeadCount. When enabled, Page_Init and a PreLoad handler keep a
 * rotating anti-forgery token in a cookie and ViewState.
 */
using Lorrerex.PayrollCore.BusinessLogic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Misc2.Utils;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Utility
{

    public partial class HeadCount : EPayrollBasePage
    {
        private bool bResult = false;
        private String sSQL = "";
        string sCompanyProfileCode = String.Empty;
        string sUserID = String.Empty;
        /// <summary>
        /// Default to the whole login year, from 1 January to 31 December; GetHeadCount may narrow
        /// them to the current month.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;
        private string sYear;
        /// <summary>
        /// Set by reference by the head count adapter calls, together with array, and shown as the
        /// total.
        /// </summary>
        private int iCount = 0;
        readonly string[] sIgnoreURL = { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };
        /// <summary>
        /// Created per save on DbConn's connection and transaction, so audit rows share the save's
        /// transaction.
        /// </summary>
        private AUDIT auditmain;
        ArrayList array;
        /// <summary>
        /// Name used both for the cookie and for the ViewState entry that must match it on
        /// postback.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private string _antiXsrfTokenValue;

        #region INITIALIZATION

        protected void Page_Load(object sender, EventArgs e)
        {
             if (HttpContext.Current.Session["LoginToken"] != null)
            {
                this.sUserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                this.sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            }

            if (Session["EPayrollToken"] != null)
            {
                this.sCompanyProfileCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyProfileCode;
                // Both strings are parsed with the current culture, so "31/12/" reads as 31
                // December only where the culture puts the day first.
                FromDate = Convert.ToDateTime("01/01/" + this.sYear);
                ToDate = Convert.ToDateTime("31/12/" + this.sYear);

            }
            // Data loads only on the first GET; on postback the controls keep their values from
            // ViewState, and a save reloads them itself.
            if (!IsPostBack){
                OpenDB();

                GetHeadCount();

                CloseDB();
            }

            // Any user other than SUPPORT, compared trimmed and case-insensitively, sees the
            // figures but gets neither the admin password field nor the save button.
            if (EPayrollSession.sUserId.Trim().ToUpper() != "SUPPORT"){
                this.fieldAdmin.Visible = false;

                                this.btnSave.Visible = false;

                            }
            JqueryAlertBox(MessageIcon.Info);
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
                        LinkedPress();
                    }

        /// <summary>
        /// Runs at PreRender so it styles the menu after all handlers have run; the HeadCount query
        /// value must be the id of an anchor on this page, such as H or L.
        /// </summary>
        protected void LinkedPress()
        {
            string page = "";
            if (Request.QueryString["HeadCount"] != null)
            {
                page = Request.QueryString["HeadCount"].ToString();
                HtmlAnchor hyperlink = (HtmlAnchor)this.Page.FindControl(page);
                hyperlink.Attributes.Add("class", "nav-link active");
            }
        }

        #endregion
        #region LOAD DATA

        /// <summary>
        /// Needs DbConn already open. The stored value is read from the chosen database, while the
        /// actual count is always taken through DbConn.
        /// </summary>
        protected void GetHeadCount()
        { 
            string sLicenseCountCompany = ConfigurationManager.AppSettings["LicenseCountCompany"];
            string sSaaS = ConfigurationManager.AppSettings["SaaS"];
            if (!string.IsNullOrWhiteSpace(sSaaS))
            {
                sSaaS = ConfigurationManager.AppSettings["SaaS"].ToString().Trim();
            }

            string sClientDB = "";

            // DefaultCompany wins outright. Otherwise an empty SaaS setting, or a SaaS value other
            // than "1" with LicenseCountCompany set, selects LicenseCountCompany; SaaS "1" with
            // LicenseCountCompany set selects the login company. Example: SaaS "1" and
            // LicenseCountCompany "X" give LoginSession.Company.
            if (ConfigurationManager.AppSettings["DefaultCompany"] != null)
            {
                sClientDB = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
            }
            else if (string.IsNullOrEmpty(sSaaS) || (sSaaS != "1" && !string.IsNullOrWhiteSpace(sLicenseCountCompany)))
            {
                sClientDB = ConfigurationManager.AppSettings["LicenseCountCompany"].ToString();
            }
            else if (!string.IsNullOrEmpty(sSaaS) && sSaaS == "1" && !string.IsNullOrWhiteSpace(sLicenseCountCompany))
            {
                sClientDB = LoginSession.Company;
            }


            array = new ArrayList();
            BaseAdapter ba = new BaseAdapter();
            DataTable dt = new DataTable();

            // A database other than the login company is read by GetAzureHeadCountTable without
            // DbConn; the login company or a DefaultCompany is read through the open DbConn.
            if (ConfigurationManager.AppSettings["DefaultCompany"] == null && sClientDB != LoginSession.Company)
            {
                if (!ba.GetAzureHeadCountTable(sClientDB, "H", ref dt))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }
            }
            else if (!ba.GetHeadCount(ref DbConn,sClientDB, "H", ref dt))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }

            // Only the first row's HEADCOUNT is used. It is decrypted and must parse as an
            // integer; otherwise the page shows "0".
            if (dt.Rows.Count > 0 && !String.IsNullOrEmpty(dt.Rows[0]["HEADCOUNT"].ToString()))
            {
                int number;
                bool result = Int32.TryParse(CryptorEngine.Decrypt(dt.Rows[0]["HEADCOUNT"].ToString(), true), out number);
                if (result)
                {
                    this.txtHeadCount.Text = CryptorEngine.Decrypt(dt.Rows[0]["HEADCOUNT"].ToString(), true);
                    // The hidden field keeps the value as loaded so a later save can audit old
                    // against new; it is not reset on the "0" paths, so it keeps any earlier
                    // value.
                    hfheadcount.Value = txtHeadCount.Text;
                    this.lblMaxSub.Text = CryptorEngine.Decrypt(dt.Rows[0]["HEADCOUNT"].ToString(), true);
                }
                else
                {
                    this.txtHeadCount.Text = "0";
                    this.lblMaxSub.Text = "0";
                }
            }
            else
            {
                this.txtHeadCount.Text = "0";
                this.lblMaxSub.Text = "0";
            }

            // The HeadCountByNewIC setting chooses a count by NRIC instead of the plain count; in
            // both branches SaasHeadCount "1" replaces the login-year range with the current
            // month.
            if (EPayrollSession.HeadCountByNewIC == "1")
            {
                DateTime m_StartDate = DateTime.Today;
                // DaysInMonth gives the last day, so in a 30-day month the range runs from day 1
                // to day 30.
                int days = DateTime.DaysInMonth(m_StartDate.Year, m_StartDate.Month);
                if (EPayrollSession.SaasHeadCount == "1")
                {
                    FromDate = new DateTime(m_StartDate.Year, m_StartDate.Month, 1);
                    ToDate = new DateTime(m_StartDate.Year, m_StartDate.Month, days);
                }

                if (!ba.GetHeadCountByNricByDB(ref DbConn, false, FromDate, ToDate, ref iCount, ref array))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                if(EPayrollSession.SaasHeadCount == "1")
                {
                    DateTime m_StartDate = DateTime.Today;
                    int days = DateTime.DaysInMonth(m_StartDate.Year, m_StartDate.Month);

                    FromDate = new DateTime(m_StartDate.Year, m_StartDate.Month, 1);
                    ToDate = new DateTime(m_StartDate.Year, m_StartDate.Month, days);
                    if (!ba.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount, ref array, null))
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                }
                else
                {
                    // Only this path passes GetAccessTokenDB(); the SaaS current-month path passes
                    // null.
                    if (!ba.GetHeadCountByDB(ref DbConn, false, FromDate, ToDate, ref iCount, ref array, GetAccessTokenDB()))
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                }
            }



            if (array != null)
            {
                Repeater1.DataSource = array;
                Repeater1.DataBind();
            }

            // The session key's casing differs from "EPayrollToken", but ASP.NET session keys are
            // case-insensitive, so this updates the same token.
            lblTotalHeadCount.Text = iCount.ToString();
            ((EPayrollToken)Session["EpayrollToken"]).iHeadCount = iCount;


        }


        /// <summary>
        /// Runs steps in order: validate the number, require the password, open DbConn, compare the
        /// password, find whether a row exists, write it, audit, update the session and reload.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {

            string sLicenseCountCompany = ConfigurationManager.AppSettings["LicenseCountCompany"];
            string sSaaS = ConfigurationManager.AppSettings["SaaS"];
            string sClientDB = "";
 
            if (ConfigurationManager.AppSettings["DefaultCompany"] != null)
            {
                sClientDB = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
            }
            else if (string.IsNullOrEmpty(sSaaS) || (sSaaS != "1" && !string.IsNullOrWhiteSpace(sLicenseCountCompany)))
            {
                sClientDB = ConfigurationManager.AppSettings["LicenseCountCompany"].ToString();
            }
            else if (!string.IsNullOrEmpty(sSaaS) && sSaaS == "1" && !string.IsNullOrWhiteSpace(sLicenseCountCompany))
            {
                sClientDB = LoginSession.Company;
            }

            // An empty box counts as 0, so saving blank stores an encrypted "0".
            if (this.txtHeadCount.Text == "") this.txtHeadCount.Text = "0";
            if (Convert.ToInt32(txtHeadCount.Text) < 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid head count");
            }
            else
            {
                if (this.txtAdminPassword.Text.Trim() == String.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "Password required.");
                }
                else
                {
                    OpenDB();
                    EmployeeAdapter adap = new EmployeeAdapter();
                    BaseAdapter ba = new BaseAdapter();

                    string sEncryptedHeadCount = "";
                    int iRowCount = 0;
                    // The entered password must equal, after trimming, the string returned by
                    // ScrambleUtil.Encrypt().
                    string sEpassword = ScrambleUtil.Encrypt();
                    if (this.txtAdminPassword.Text.Trim() != sEpassword)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "invalid password");
                    }
                    else
                    {
                        // Encrypted with the same CryptorEngine mode that GetHeadCount uses to
                        // decrypt, so the stored value round-trips.
                        sEncryptedHeadCount = CryptorEngine.Encrypt(txtHeadCount.Text.Trim(), true);
                        Dictionary<string, Object> dictamaster = new Dictionary<string, Object>();

                        Dictionary<string, Object> dicam = new Dictionary<string, Object>();

                        auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);

                        // Sets iRowCount to the number of type "H" rows; 0 leads to an insert,
                        // anything else to an update.
                        if (!bHasRecordInMasterDB(ref DbConn, "H", ref iRowCount))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                            return;
                        }

                        // A database other than the login company is written over a separate
                        // connection built from the session DbToken's user, id and server, with
                        // only Database changed.
                        if (sClientDB.Trim().ToUpper() != LoginSession.Company.ToUpper())
                        {
                            DbConnect dc = new DbConnect();
                            DbToken dt = new DbToken();
                            
                            try {


                                dt.Database = sClientDB;
                                dt.User = ((DbToken)HttpContext.Current.Session["DbToken"]).User;
                                dt.Id = ((DbToken)HttpContext.Current.Session["DbToken"]).Id;
                                dt.Server = ((DbToken)HttpContext.Current.Session["DbToken"]).Server;
                                dt.DbSource = Convert.ToInt32(1);
                                dt.ParamSyntax = "@";

                                if (dc.OpenConnection(dt)) bResult = true; else bResult = false;

                            } catch {
                                MsgBox.ErrPrompt(Page, dc.ErrMsg);
                                return;
                            }
                            if (iRowCount == 0)
                            {
                                dictamaster.Add("HEADCOUNT", sEncryptedHeadCount);
                                dictamaster.Add("TYPE", "H");


                                if (!ba.InserHeadCountAzure(ref dc, false, dictamaster ))
                                {
                                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                    return;
                                }
                                // For an insert the audit row is written after the data, with the
                                // hidden field's earlier value as the old value.
                                auditmain.Generate("HEADCOUNT", "HEADCOUNT", hfheadcount.Value, txtHeadCount.Text, EPayrollSession.sUserId, DateTime.Now, "", "INSERT", sClientDB, "", LoginSession.Period, LoginSession.Cycle);
                                auditmain = null;
                            }
                            else
                            {
                                // For an update the audit row is written before the data call, so
                                // it is written even if UpdateHeadCountAzure then fails.
                                auditmain.Generate("HEADCOUNT", "HEADCOUNT", hfheadcount.Value, txtHeadCount.Text, EPayrollSession.sUserId, DateTime.Now, "", "UPDATE", sClientDB, "", LoginSession.Period, LoginSession.Cycle);

                                dictamaster.Add("HEADCOUNT", sEncryptedHeadCount);
                                dictamaster.Add("TYPE", "H");
                                if (!ba.UpdateHeadCountAzure(ref dc, false, dictamaster))
                                {
                                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                    return;
                                }
                            }
                            // The separate connection is closed only on success; error returns
                            // leave before this line.
                            dc.CloseConnection();
                        }
                        else
                        {
                            if (iRowCount == 0)
                            {
                                dictamaster.Add("HEADCOUNT", sEncryptedHeadCount);
                                dictamaster.Add("TYPE", "H");

                                if (!ba.InserHeadCount(ref DbConn, sClientDB,false, dictamaster))
                                {
                                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                    return;
                                }
                                auditmain.Generate("HEADCOUNT", "HEADCOUNT", hfheadcount.Value, txtHeadCount.Text, EPayrollSession.sUserId, DateTime.Now, "", "INSERT", sClientDB, "", LoginSession.Period, LoginSession.Cycle);
                                auditmain = null;
                            }
                            else
                            {
                                auditmain.Generate("HEADCOUNT", "HEADCOUNT", hfheadcount.Value, txtHeadCount.Text, EPayrollSession.sUserId, DateTime.Now, "", "UPDATE", sClientDB, "", LoginSession.Period, LoginSession.Cycle);

                                dictamaster.Add("HEADCOUNT", sEncryptedHeadCount);
                                dictamaster.Add("TYPE", "H");
                                if (!ba.UpdateHeadCount(ref DbConn, sClientDB, false, dictamaster))
                                {
                                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                    return;
                                }
                            }
                        }

                        if (!String.IsNullOrEmpty(txtHeadCount.Text))
                        {
                            ((EPayrollToken)Page.Session["EpayrollToken"]).iHeadCountSubscribed = Convert.ToInt32(txtHeadCount.Text);
                        }
                        else
                        {
                            ((EPayrollToken)Page.Session["EpayrollToken"]).iHeadCountSubscribed = 00;
                        }
                        // GetHeadCount reloads the stored and actual counts through the still-open
                        // DbConn before it is closed.
                        MsgBoxPayroll(Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
                        GetHeadCount();
                        auditmain = null;
                        base.CloseDB();
                    }
                }
            }
        }
        /// <summary>
        /// Resolves the database with the same setting rules as GetHeadCount and btnSave and
        /// reports how many rows of the given type exist.
        /// </summary>
        protected bool bHasRecordInMasterDB(ref DbConnect DbConn,string headcountType,ref int rowcount)
        {
            string sLicenseCountCompany = ConfigurationManager.AppSettings["LicenseCountCompany"];
            string sSaaS = ConfigurationManager.AppSettings["SaaS"];
            string sClientDB = "";

            if (ConfigurationManager.AppSettings["DefaultCompany"] != null)
            {
                sClientDB = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
            }
            else if (string.IsNullOrEmpty(sSaaS) || (sSaaS != "1" && !string.IsNullOrWhiteSpace(sLicenseCountCompany)))
            {
                sClientDB = ConfigurationManager.AppSettings["LicenseCountCompany"].ToString();
            }
            else if (!string.IsNullOrEmpty(sSaaS) && sSaaS == "1" && !string.IsNullOrWhiteSpace(sLicenseCountCompany))
            {
                sClientDB = LoginSession.Company;
            }

            DataTable dtHeadcount = new DataTable();

            if (ConfigurationManager.AppSettings["DefaultCompany"] == null && sClientDB != LoginSession.Company)
            {
                BaseAdapter ba = new BaseAdapter();
                if (!ba.GetAzureHeadCountTable(sClientDB, "H", ref dtHeadcount))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return false;
                }
            }
                else
            {
                // The database name is bracket-quoted with "]" doubled and the type is quoted with
                // "'" doubled before both are joined into the query.
                sSQL = "SELECT * FROM " + "[" + (sClientDB ?? "").Replace("]", "]]") + "]" + ".DBO.HEADCOUNT" + " WHERE " + "[TYPE]" + "=" + "'" + (headcountType ?? "").Replace("'", "''") + "'";
                bResult = DbConn.FillTable(sSQL, false, ref dtHeadcount);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return false;
                }
            }

            // With no rows the result is bResult as it stands: true after the FillTable path, so
            // the caller inserts with rowcount 0, but false on the GetAzureHeadCountTable path,
            // where bResult has not yet been set in this request.
            if (dtHeadcount == null || dtHeadcount.Rows.Count == 0)
            {
                base.ErrMsg = "HEADCOUNT table is missing in " + sClientDB + " database."
                        + @"\nPlease contact to your Vendor.";
                return bResult;
            }

            rowcount = dtHeadcount.Rows.Count;
            bResult = true;
            return bResult;
        }

        #endregion
        #region ANTI-XSRF
        /// <summary>
        /// Only when EnableCSRF is "1". A cookie holding a valid GUID is reused; otherwise a new
        /// 32-hex-digit token is issued as an HttpOnly cookie, marked Secure only when RequireSSL
        /// is on and the request is HTTPS.
        /// </summary>
        protected void Page_Init(object sender, System.EventArgs e)
        {
            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                var requestCookie = Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;
                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    _antiXsrfTokenValue = requestCookie.Value;
                }
                else
                {
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };

                    if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                    {
                        responseCookie.Secure = true;
                    }

                    Response.Cookies.Set(responseCookie);
                }

                // Checking waits for PreLoad because ViewState from the postback has been loaded
                // by then.
                Page.PreLoad += master_Page_PreLoad;
            }
        }

        /// <summary>
        /// A first GET stores the cookie token in ViewState; a postback must carry the same token
        /// back in ViewState or the request throws.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
            {
                throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
            }

            // The token is replaced on every request, so each postback needs the ViewState and
            // cookie written by the previous response.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;


            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };          

            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                responseCookie.Secure = true;
            }

            Response.Cookies.Set(responseCookie);
        }

        #endregion
    }
}
