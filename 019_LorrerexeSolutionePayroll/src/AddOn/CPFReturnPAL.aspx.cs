/*
 * Builds the CPF contribution file for a chosen account and period, and in API mode can also send
 * it through an external CorpPass/APEX interface. On the first load the page fills the account and
 * period lists and restores the Community Chest factor from a cookie. Generating validates the
 * inputs, asks CPFGenerateAdapter for the file text and a pay advice, and stores both with a file
 * name in session; it then either redirects to the viewer or writes the file under a per-database,
 * per-company folder. The API flow runs in this order: the CorpPass button opens a login popup,
 * the static web method polls until the login GUID in session is replaced by a token, and Submit
 * sends the written file with that token. The static _apexApiInterface is rebuilt from the
 * session's DbToken before each use.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using AjaxControlToolkit;
using System.ServiceModel;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.StatutoryCodeService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using BO = Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

using System.Net;
using System.IO;
using IEpayroll;
using System.Web.Services;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class CPFReturnPAL : EPayrollBasePage
    {
        /// <summary>
        /// Holds the generated file text from GeneratePAL; it is empty or null when the period has
        /// no data, or holds the error text when a contribution is invalid.
        /// </summary>
        protected string FileWriter;
        StatutoryCodeBALClient statutorycodeBAL;
        StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Filled only on the first load, in Page_Load; instance fields are not carried between
        /// requests.
        /// </summary>
        private BO.Query query;
        /// <summary>
        /// Static, so one instance is shared across requests; ApiDllParam replaces it before every
        /// call.
        /// </summary>
        private static ApexApiInterface _apexApiInterface;

        /// <summary>
        /// A new cookie object per page instance; SetCookie fills it and appends it to the
        /// response.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("CPFReturnPALCookies");
        /// <summary>
        /// Set from the first comma-separated part of the Page query value; "API" turns on the
        /// submission controls and the write-to-disk path.
        /// </summary>
        private string _page = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so a user flagged to hide wages is
            // redirected before anything else.
            string iswagehide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (iswagehide == "Y")
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
             
            // A zero Community Chest factor is replaced with 1 before any handler reads it.
            if (WebNumChestFactor.Text == "0.00")
                WebNumChestFactor.Value = 1;

            txtFileName.Text = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";

            if (Request.QueryString["Page"] != null)
            {
                // The query value is split on commas and only the first part is URL-decoded and
                // kept, e.g. "API,x" gives "API".
                string[] param = Request.QueryString["Page"].ToString().Trim().Split(',');
                _page = Server.UrlDecode(param[0]);
            }

            if (!IsPostBack)
            {
                retrieveCookie();
                // The query object must exist before BindDropdownlistAcc, which passes it to the
                // service.
                query = new BO.Query();
                query.UQuery = EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;

                BindDropdownlistAcc();
                PeriodDataBind();
                txtAdviceCode.Text = "01";

                // The payment mode, deduction date, CorpPass, Submit and QR controls appear only
                // in API mode; the deduction date defaults to today as dd/MM/yyyy.
                if (_page == "API")
                {
                    trPaymentMode.Visible = true;
                    trDDate.Visible = true;
                    btnCorPass.Visible = true;
                    btnSubmit.Visible = true;
                    btnQR.Visible = true;
                    txtDDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
                }
                else
                {
                    trPaymentMode.Visible = false;
                    trDDate.Visible = false;
                    btnCorPass.Visible = false;
                    btnSubmit.Visible = false;
                    btnQR.Visible = false;
                }
            }

            // Repeated on every load so the extra FWL box stays disabled and zeroed across
            // postbacks while Exclude FWL is ticked.
            if (chkExcludeFWL.Checked)
            {
                WebNumAddFWL.Enabled = false;
                WebNumAddFWL.Text = "0.00";
            }
            else
                WebNumAddFWL.Enabled = true;

            // The period value begins with a four-digit year; from 2022 onward the version is
            // locked to "N".
            if (Convert.ToInt32(ddlPeriod.SelectedValue.Substring(0, 4)) >= 2022)
            {
                this.ddlVersion.SelectedValue = "N";
                this.ddlVersion.Enabled = false;
            }

            // Both base-page helpers are called on every load, postbacks included.
            JqueryAlertBox(Core.EPayrollBasePage.MessageIcon.Info, "AlertCorpassInfo");
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// The deduction date row is shown only for mode "G", the one mode for which
        /// btnSubmit_Click sends a deduction date.
        /// </summary>
        protected void ddlPaymentMode_OnChanged(object sender, EventArgs e)
        {
            if (this.ddlPaymentMode.SelectedValue == "G")
            {
                trDDate.Visible = true;
            }
            else
            {
                trDDate.Visible = false;
            }
        }

        /// <summary>
        /// Loads the CPFACCNO values for the session country into the account list; the company
        /// filter is set only when the customised-company setting equals that exact literal.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new StatutoryCodeBALClient();
            List<BO.Category> category = new List<BO.Category>();

            BO.Country country = new BO.Country();
            country.Code = EPayrollSession.Country;
            country.Type = "CPFACCNO";
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                country.CompanySelect = EPayrollSession.sCompanyCode;
            }

			BO.AccessToken accessToken = GetAccessToken();

            category = statutorycodeBAL.LoadAllTransValueByCountry(country, query, accessToken);

            if (category.Count > 0)
            {
                ddlCpfAccount.DataSource = category;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }

            // A placeholder is added when there are zero accounts or more than one, so a single
            // account is selected without a choice; e.g. three accounts give four items, with
            // "-PLEASE SELECT-" first.
            if (category.Count > 1 || category.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-",""));
            }
        }

        /// <summary>
        /// Lists the periods of the login period's year, or of the current year when the login
        /// period is missing or shorter than four characters, then selects the item that equals the
        /// login period; if none matches, the first item stays selected.
        /// </summary>
        protected void PeriodDataBind()
        {
            string CurPeriodCpf = LoginSession.Period;
            List<string> lstPeriodCpf = new List<string>();
            Library PeriodCpf = new Library();
            if (CurPeriodCpf != null && CurPeriodCpf.Trim().Length >= 4)
                lstPeriodCpf = PeriodCpf.PeriodInAYear(Convert.ToInt32(CurPeriodCpf.Substring(0, 4)));
            else
                lstPeriodCpf = PeriodCpf.PeriodInAYear(DateTime.Now.Year);  
            
            ddlPeriod.DataSource = lstPeriodCpf;
            ddlPeriod.DataBind();
            
            for (int icount = 0; icount < ddlPeriod.Items.Count; icount++)
            {
                if (ddlPeriod.Items[icount].Value == CurPeriodCpf.ToString().Trim())
                    ddlPeriod.SelectedIndex = icount;
            }
        }  

        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            BindDropdownlistAcc();
            PeriodDataBind();
        }

        /// <summary>
        /// Runs every check rather than stopping at the first failure, so several warnings can
        /// appear at once; any failure returns false.
        /// </summary>
        private bool Check()
        {
            bool result = true;
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                this.MsgBoxPayroll(Page, MessageIcon.Warning, "You are not allowed to see the salary.");
                result = false;
            }

            // The session's connection settings are applied before the adapter reads the CPF
            // format table.
            DbToken token2 = Session["DbToken"] as DbToken;

            if (token2 != null)
            {
                DbConnect.SetDbVar(token2.Server, token2.Database, token2.User, token2.Id, token2.DbSource, token2.PromptDebugInfo, token2.DebugFilePath);
            }

            CPFGenerateAdapter adapter = new CPFGenerateAdapter();
            if (adapter.GetCPF_FORMAT("PAL") == false)
            {
                this.MsgBoxPayroll(Page, MessageIcon.Warning, "CPF Format Table is blank!");
                result = false;
            }

            // The factor must lie in 0 to 2 inclusive; e.g. 2.5 is rejected and 2 is accepted.
            if (Convert.ToDecimal(WebNumChestFactor.Value) < 0 || Convert.ToDecimal(WebNumChestFactor.Value) > 2)
            {
                this.MsgBoxPayroll(Page, MessageIcon.Warning, "Please enter Community Chest Factor range from zero to two ");
                result = false;
            } 

            return result;
        }

        /// <summary>
        /// Restores the factor saved by SetCookie; called only on the first load, so posted values
        /// are not overwritten.
        /// </summary>
        private void retrieveCookie()
        {
            if (Request.Cookies["CPFReturnPALCookies"] != null)
                WebNumChestFactor.Text = Request.Cookies["CPFReturnPALCookies"].Values["commChest_factor"].ToString().Trim();
        }

        private void SetCookie()
        {
            mycookie.Values["commChest_factor"] = WebNumChestFactor.Text;
            Response.AppendCookie(mycookie);
        }

        protected void btnGen_Click(object sender, EventArgs e)
        {
            
            if (Check())
            {
                SetCookie();
                // An account value such as "ABC123[XYZ]" becomes "ABC123" (the "]" is removed,
                // then the text before "[" is taken); a value without "[" is used trimmed.
                string sAccNo = ddlCpfAccount.SelectedValue.ToString().Trim().Contains("[") ? ddlCpfAccount.SelectedValue.ToString().Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue.ToString().Trim();
                // The company code is the bracketed part of the item text, e.g. "Acc [CO1]" gives
                // "CO1"; without brackets the session company code is used.
                string sCompanyCode = ddlCpfAccount.SelectedItem.Text.Trim().Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;
                
                CPFGenerateAdapter adapter = new CPFGenerateAdapter();
                FileWriter = adapter.GeneratePAL("CPFACCNO", ddlPeriod.SelectedItem.Text, sAccNo, null, sCompanyCode,
                    Convert.ToDecimal(WebNumCPFLate.Text), Convert.ToDecimal(WebNumFWLLate.Text),
                    Convert.ToDecimal(WebNumAddFWL.Text), txtAdviceCode.Text, Convert.ToDecimal(WebNumChestFactor.Text), chkExcludeFWL.Checked, ddlVersion.SelectedValue);

                string CoCode = string.Empty;


                    CoCode = sAccNo ;



                // The name is account + month/year of the period + advice code; e.g. account
                // ABC123, period 202403 and advice 01 give "ABC123Mar202401.DTL".
                txtFileName.Text = CoCode + DateTime.ParseExact(ddlPeriod.SelectedValue + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("MMMyyyy") + txtAdviceCode.Text.ToString().Trim() + ".DTL";

                
                BO.CpfPayment payment = new BO.CpfPayment();
                payment.Statutory.StatutoryCode.Code = "CPFACCNO";
                payment.Statutory.TransValue = ddlCpfAccount.SelectedValue.Split('[').GetValue(0).ToString();
                payment.Statutory.VolTransValue = ddlCpfAccount.SelectedItem.Text.Split('[').GetValue(0).ToString();
                payment.CommunityChestFactor = WebNumChestFactor.Value.ToDouble();
                payment.ExtraFwl = WebNumAddFWL.Value.ToDouble();
                payment.FwlInterest = WebNumFWLLate.Value.ToDouble();
                payment.ContributionInterest = WebNumCPFLate.Value.ToDouble();
                payment.ExcludeFWL = chkExcludeFWL.Checked;
                payment.Period.Value = ddlPeriod.SelectedItem.Text;
                // The code was set to CPFACCNO just above, so the type is always 'N' here.
                payment.Type = payment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? 'V' : 'N';
                payment.IsMultiCurrency = EPayrollSession.sMultiCurrency.ToString().Trim().ToUpper() == "MULTI" ? true : false;
                payment.AdviseCode = "PAL";

                BO.Query query = new BO.Query();
                query.XQuery = EPayrollSession.XQuery;
                query.WageQuery = EPayrollSession.sIsWageHIde;
                query.WQuery = EPayrollSession.WQuery;
                query.UQuery = EMSGlobal.UserQuery();

                BO.AccessToken accessToken;
                // Nothing is stored in session unless the adapter returned text without the
                // invalid-contribution marker.
                if (string.IsNullOrEmpty(FileWriter))
                    this.MsgBoxPayroll(Page, MessageIcon.Warning, "No CPF Line data for period " + LoginSession.Period);
                else if (FileWriter.Contains("Invalid CPF contribution"))
                    this.MsgBoxPayroll(Page, MessageIcon.Error, FileWriter,750,300);
                else
                {
                    accessToken = GetAccessToken();
                    // These session entries carry the result to later requests; btnSubmit_Click
                    // reads FileName and WriteCPF reads TextOutput and FileName.
                    Session["TextOutput"] = FileWriter;
                    Session["FileName"] = txtFileName.Text;
                    Session["CPFPayAdvice"] = adapter.CreateCPFPayAdvice(ddlCpfAccount.SelectedItem.Text, payment, query, accessToken);
                    
                    if(_page == "API")
                    {
                        // API mode replaces the name with an underscore form, e.g.
                        // "ABC123_Mar202401.DTL", before writing it to disk.
                        Session["FileName"] = sAccNo + "_" + DateTime.ParseExact(ddlPeriod.SelectedValue + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("MMMyyyy") + txtAdviceCode.Text.ToString().Trim() + ".DTL";
                        WriteCPF(sCompanyCode);
                    }
                    else
                    {
                        Response.Redirect("CPFPayAdvise_Viewer.aspx");
                    }
                }
            }
                     
        }

        /// <summary>
        /// Same rule as in Page_Load, applied when the checkbox itself posts back.
        /// </summary>
        protected void onCheckExcludeFWL(object sender, EventArgs e)
        {
            if (chkExcludeFWL.Checked)
            {
                WebNumAddFWL.Enabled = false;
                WebNumAddFWL.Text = "0.00";
            }
            else
                WebNumAddFWL.Enabled = true;
        }


        
        /// <summary>
        /// Writes the text stored in session to
        /// CFPAPI/&lt;database&gt;/&lt;company&gt;/&lt;FileName&gt;, which btnSubmit_Click rebuilds
        /// from the same parts; a different company selection at submit time points to another
        /// folder.
        /// </summary>
        public void WriteCPF(string companycode)
        {
            DbToken token = Session["DbToken"] as DbToken;

            if (token != null)
            {
                DbConnect.SetDbVar(token.Server, token.Database, token.User, token.Id, token.DbSource, token.PromptDebugInfo, token.DebugFilePath);
            }

            string baseFolder = HttpContext.Current.Server.MapPath("../AddOn/CFPAPI/");
            // Reads token.Database, so it relies on a DbToken being present in session.
            string path = HttpContext.Current.Server.MapPath("../AddOn/CFPAPI/"+ token.Database + "//" + companycode);
            string filePath = path + "//" + Session["FileName"].ToString();

            // Both the company folder and the file must resolve inside the base folder; a name
            // that climbs out with ".." fails the check, and nothing is written.
            if (!IsUnderFolder(baseFolder, path) || !IsUnderFolder(path, filePath))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file name.");
                return;
            }

            //create folder if not exist
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
           
            //delete previous reports
            DirectoryInfo di = new DirectoryInfo(path);
            // Every file already in the company folder is deleted first, so only the latest
            // generated file remains there.
            foreach (FileInfo file in di.GetFiles()) {
                file.Delete();
            }

            
            using (StreamWriter w = new StreamWriter(filePath))
            {
                // WriteLine appends a line break after the stored text.
                w.WriteLine(Session["TextOutput"].ToString());
            }
        }

        /// <summary>
        /// Both paths are made absolute and the folder gets exactly one trailing separator, so
        /// "C:\x\CFPAPI" accepts "C:\x\CFPAPI\db\co" but rejects "C:\x\CFPAPIx\co"; the prefix test
        /// ignores case.
        /// </summary>
        private static bool IsUnderFolder(string folder, string fullPath)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        protected void btnCorPass_Click(object sender, EventArgs e)
        {
            // This sets the protocol process-wide through ServicePointManager, not just for this
            // call.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            string gID = Guid.NewGuid().ToString();
            string url = "";
            ApiDllParam();

            // On success url holds a format string: the new GUID goes into {0} and "c" into {1};
            // on failure url holds the message that is shown.
            if (_apexApiInterface.GetCorPassUrl(ref url, "APEX_CORPPASS_URL"))
            {
                string sFunction = "window.open('" +
                string.Format(url, gID, "c") +
                "', '_blank', 'menubar=no, scrollbars=yes, resizable=no,width=800, height=680,top=200,left=200');";
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "show_corpPass_Login", sFunction, true);

                hidApiRefresh.Value = "1";
                // The GUID is stored so the token poll can look it up, and the counter and timer
                // are cleared so polling starts again at 90.
                Session["guid_corpPass_apex_token"] = gID;
                HttpContext.Current.Session["attempt_fail_Count"] = null;
                HttpContext.Current.Session["start_counting_timer"] = null;
            }
            else
                MsgBoxPayroll(Page, MessageIcon.Error, url);
        }

        // Attempt-Fail-Count
        [System.Web.Services.WebMethod()]
        public static string RefreshApiTokenChecker(Dictionary<string, object> param)
        {
            // Called by the client as a page method; it uses session state only through
            // HttpContext because it is static.
            string Rerult = string.Empty;

            
            // The first call sets the counter to 90 and each later call lowers it by one, so with
            // blank token results "0" comes back on the 91st call.
            if (HttpContext.Current.Session["attempt_fail_Count"] != null)
            {
                HttpContext.Current.Session["attempt_fail_Count"] = (int)HttpContext.Current.Session["attempt_fail_Count"] - 1;
            }
            else
            {
                HttpContext.Current.Session["attempt_fail_Count"] = 90;
            }

            int sAttempt_fail_Count = (int)HttpContext.Current.Session["attempt_fail_Count"];

            string gId;
            if (HttpContext.Current.Session["guid_corpPass_apex_token"] != null)
            {
                gId = HttpContext.Current.Session["guid_corpPass_apex_token"].ToString();
            }
            else
            {
                // With no login GUID in session, the remaining count is returned without calling
                // the API.
                return sAttempt_fail_Count.ToString();
            }

            ApiDllParam();
            if (!_apexApiInterface.GetCorPassToken(ref Rerult, "APEX_CORPPASS_TOKEN_URL", gId))
            {
                HttpContext.Current.Session["attempt_fail_Count"] = null;   //set null if fail
                // A failed lookup clears the counter, so the next poll restarts at 90.
                return "Error - " + Rerult;
            }
            else if (Rerult == null || Rerult == "")
            {
                if ((int)HttpContext.Current.Session["attempt_fail_Count"] == 0)
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = null;    //set null if token result is blank
                    return "0";  //attempt exceed return 0
                }
                else
                    return sAttempt_fail_Count.ToString();
            }
            else
            {
                // On success the GUID entry is overwritten with the token itself, and the timer
                // starts the 20-minute window checked in btnSubmit_Click.
                HttpContext.Current.Session["guid_corpPass_apex_token"] = Rerult;
                HttpContext.Current.Session["attempt_fail_Count"] = null;
                HttpContext.Current.Session["start_counting_timer"] = DateTime.Now;
             
                
                return "success";
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            DbConnect db = new DbConnect();

            DbToken token2 = Session["DbToken"] as DbToken;
            CPFGenerateAdapter adapter = new CPFGenerateAdapter();
            CommonClass ObjParam = new CommonClass();
            CommonAdapter objAdp = new CommonAdapter();
           
            string _nric = string.Empty;
            string _pass = string.Empty;
            string url = string.Empty;

            // Parses the account and company the same way btnGen_Click does, so the folder
            // computed here matches the one written there for the same selection.
            string sAccNo = ddlCpfAccount.SelectedValue.ToString().Trim().Contains("[") ? ddlCpfAccount.SelectedValue.ToString().Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue.ToString().Trim();
            string sCompanyCode = ddlCpfAccount.SelectedItem.Text.Trim().Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;
                
            if (HttpContext.Current.Session["guid_corpPass_apex_token"] == null)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "CorpPass token not found, Please login to CorpPass again.");
                return;
            }


            if(HttpContext.Current.Session["start_counting_timer"] != null)
            {
                DateTime startTime = (DateTime)HttpContext.Current.Session["start_counting_timer"];

                // A token older than 20 minutes is discarded together with the counter and timer,
                // and the user must log in to CorpPass again.
                if ((DateTime.Now - startTime).TotalMinutes > 20)    //min
                {
                    HttpContext.Current.Session["attempt_fail_Count"] = null;
                    HttpContext.Current.Session["start_counting_timer"] = null;

                    Session["guid_corpPass_apex_token"] = null;

                    MsgBoxPayroll(Page, MessageIcon.Info, "CorpPass token is expired, Please login to CorpPass again.");

                    return;
                }
            }

            db.OpenConnection();
            ObjParam.sRCBNo = "";
            ObjParam.sCompanyCode = sCompanyCode;
            // The connection is closed on both the failure and success paths before continuing.
            if (!objAdp.GetNricFromCompaniesForAPIsubmission(ref db, false, ObjParam, ref _nric))
            {
                db.CloseConnection();
                MsgBoxPayroll(Page, MessageIcon.Error, db.ErrMsg);
                return;
            }

            db.CloseConnection();


            if (token2 != null)
            {
                DbConnect.SetDbVar(token2.Server, token2.Database, token2.User, token2.Id, token2.DbSource, token2.PromptDebugInfo, token2.DebugFilePath);
            }


            // FileName exists only after a successful generation in this session.
            if (Session["FileName"] == null || string.IsNullOrEmpty(Session["FileName"].ToString()))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Please Generate File First.");
                return;
            }

            string path = HttpContext.Current.Server.MapPath("../AddOn/CFPAPI/" + token2.Database + "//" + sCompanyCode + "//" + Session["FileName"].ToString());
            string companyFolder = HttpContext.Current.Server.MapPath("../AddOn/CFPAPI/" + token2.Database + "//" + sCompanyCode);

            if (!IsUnderFolder(HttpContext.Current.Server.MapPath("../AddOn/CFPAPI/"), companyFolder) || !IsUnderFolder(companyFolder, path))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file name.");
                return;
            }
                    
            Dictionary<string, string> ParameterDictionary = new Dictionary<string, string>
            {
                { "companyCode", sCompanyCode },
                { "period", ddlPeriod.SelectedValue },
                { "batch", "0001" },
                { "userId", EPayrollSession.sUserId },
                { "filePath", path },
                { "csn", sAccNo.Replace("PTE","-PTE-") },   // replace All PTE
                { "nric", _nric },
                { "submissionFileName", Session["FileName"].ToString().Replace(".DTL","").Replace(".TXT", "") },
     
                { "paymentMode", ddlPaymentMode.SelectedValue},
                { "deductionDate", ddlPaymentMode.SelectedValue == "G" ? DateTime.ParseExact(txtDDate.Text, "dd/MM/yyyy", null).ToString("yyyy-MM-dd") : "" },

                { "url", "" },
                { "auth", HttpContext.Current.Session["guid_corpPass_apex_token"].ToString() },
                { "apiid", "" }
            };

            ApiDllParam();
            // As with GetCorPassUrl, url comes back holding either "Success" or a message for the
            // user.
            if (!_apexApiInterface.ProcessApi(ref url, ParameterDictionary, "APEX_CORPPASS_CPF_URL", "APEX_CORPPASS_CPF_APIID"))
                MsgBoxPayroll(Page, MessageIcon.Error, url);
            else
            {
                // A successful submission in mode "P" shows the QR code at once; any other outcome
                // shows the returned text.
                if (url == "Success" && ddlPaymentMode.SelectedValue == "P")
                    getQR();
                else
                    MsgBoxPayroll(Page, MessageIcon.Info, url);
            }
        }

        /// <summary>
        /// Rebuilds the shared interface from the session's DbToken with a fixed "MSSQL" repository
        /// type; it expects a DbToken in session.
        /// </summary>
        private static void ApiDllParam()
        {
            var token2 = (DbToken)HttpContext.Current.Session["DbToken"];

            _apexApiInterface = new ApexApiInterface
            {
                sServer = token2.Server,
                sName = token2.Database,
                sUser = token2.User,
                sPassword = token2.Id,
                sRepoType = "MSSQL"
            };
        }

        protected void btnQR_Click(object sender, EventArgs e)
        {
            getQR();
        }

        private void getQR()
        {
            string qrCode = string.Empty;
            string sCompanyCode = ddlCpfAccount.SelectedItem.Text.Trim().Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;

            ApiDllParam();
            // The QR code comes back as base64 PNG text and is put into a data URI for the image,
            // then a modal jQuery UI dialog is opened on page ready.
            if (_apexApiInterface.LoadLatestQRCode(ref qrCode, sCompanyCode))
            {
                imgQR.Src = "data:image/png;base64, " + qrCode;
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "modalscript", @"$(document).ready(function() {jQuery('#dialog').dialog({title: 'Paynow Qr Code',autoOpen: true,minWidth: 625,show: 'fade',hide: 'fade',resizable: false,open: function(event, ui){$('body').css('overflow','auto');$('.ui-widget-overlay').css('width','100%'); },close: function(event, ui){$('body').css('overflow','auto'); },modal: true });});", true);
            }
            else
                MsgBoxPayroll(Page, MessageIcon.Info, "No QR code found.");
        }
      
    }
}
