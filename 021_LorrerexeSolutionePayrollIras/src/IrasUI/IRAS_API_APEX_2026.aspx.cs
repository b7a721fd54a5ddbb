/*
 * Prepares a year's employee income records, validates them and submits them to IRAS through an
 * API gateway, with a CorpPass login supplying the access token for Validate and Submit. Page_Load
 * fills a shared CommonClass parameter bag from the login and payroll session tokens and binds the
 * company and revision lists, and GetApiData reloads the status grid and decides which buttons are
 * enabled. Generate first rebuilds the IR8AR work table from payroll data and then calls the
 * gateway; Validate and Submit resolve a CorpPass token held in Session and send the same request
 * shape with different flags. For the login, ApexApi puts a fresh GUID in Session and opens a
 * popup, RefreshApiTokenChecker swaps that GUID for an access token, and APEXWindowClosed records
 * that the popup closed. Downloads (text files, JSON and a PDF report) are written straight into
 * the response in place of the page markup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ObjectLayer.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Api;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Report;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Iras.ePayrollAdapter;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using Lorrerex.eSolution.ePayroll.Iras.Requests;
using Lorrerex.WebUtil;

using Newtonsoft.Json;

using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.Core;
using FlexCel.XlsAdapter;

using System.IO;
using System.Net;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    /// <summary>
    /// Each request gets a new page instance, so the private fields below start at their initial
    /// values every time; anything that must last between postbacks is kept in Session or in the
    /// hidden input controls.
    /// </summary>
    public class IRAS_API_APEX_2026 : EPayrollBasePage
    {
        #region Controls
        protected HtmlForm form1;
        protected ScriptManager scriptmanger1;
        protected UpdatePanel updatepanel1;
        /// <summary>
        /// hidApiRefresh becomes "1" after a CorpPass login is launched, hidIsProduction holds "P"
        /// when the configured submit address is the production one, BlockSubmit becomes "T" for
        /// two support user ids on production, hidByPass "T" is forwarded as the bypass flag on
        /// Validate and Submit, and hidProxyUrl "T" makes the proxy fields visible.
        /// </summary>
        protected HtmlInputHidden hidApiRefresh;
        protected HtmlInputHidden BlockSubmit;
        /// <summary>
        /// Echoed back in the fileDownloadToken cookie of every file download sent by
        /// GenerateTextFile and ExportToPDF.
        /// </summary>
        protected HtmlInputHidden TokenValue;
        protected HtmlInputHidden hidIsProduction;
        protected HtmlInputHidden hidByPass;
        protected HtmlInputHidden hidProxyUrl;
        protected Label lblHeader;
        protected Label lblApiUrl;
        protected Label lblRcbNo;
        protected Label lblCompany;
        protected DropDownList ddlCompanyCodeByRcbNo;
        protected Label lblIdOfPerson;
        protected CheckBox chkByTaxAgent;
        protected TextBox txtUserIC;
        protected GridView gvMain;
        protected HtmlGenericControl tableSubmittedBatch;
        protected DropDownList ddlSubmittedBatch;
        protected LinkButton btnSubmittedReportSummary;
        protected LinkButton btnSubmittedIrasReport;
        protected HtmlGenericControl fieldGenerate;
        protected CheckBox chkGeneratePayZero;
        protected CheckBox chkExclude21;
        protected HtmlTable tableBatch;
        protected DropDownList ddlBatchIndi;
        protected CheckBox chkIsNegative;
        protected Label lblRevision;
        protected DropDownList ddlRevision;
        protected HtmlGenericControl fieldProxy;
        protected HtmlTable table1;
        protected TextBox txtProxyDomain;
        protected TextBox txtProxyUser;
        protected TextBox txtProxyPassword;
        protected HtmlTable tableGenerate;
        protected Button btnGenerate;
        protected HtmlTableCell tdCorpPass;
        protected Button btnCorPass;
        protected Label lblStep2;
        protected Button btnValidate;
        protected Label lblStep4;
        protected Button btnSubmit;
        protected Label lblCorpPassExpired;
        protected Label lblCountExpired;
        protected Label lblTotalCount;
        protected Button btnLoadCallBack;
        /// <summary>
        /// Holds "V" after Validate and "Y" after Submit or the summary report;
        /// btnLoadCallBack_Click reads it to word its status message.
        /// </summary>
        protected HiddenField hidSubmitType;
        #endregion

        #region Declared variable
        /// <summary>
        /// ThreadStatic gives each worker thread its own copy of this static, which the static page
        /// methods need because they have no page instance; ApiDllParam replaces it with a freshly
        /// configured instance right before every use, so no call relies on a value left on the
        /// thread by an earlier request.
        /// </summary>
        [ThreadStatic]
        private static IEpayroll.ApexApiInterface _apexApiInterface;
        /// <summary>
        /// Both tokens are re-read from Session on every Page_Load and feed the period, company,
        /// user and country values of the parameter bag.
        /// </summary>
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;
        /// <summary>
        /// Set to "EINCOMETAXAPI" on every load and copied into item.FORMAT by PrepareData.
        /// </summary>
        private string sFormat = string.Empty;
        public string SubmissionType = "";
        private int Count = 0;
        private string sCompnayCode = string.Empty;
        private string sYear = string.Empty;
        private string sfilePath = string.Empty;
        private string sCompanyCode = string.Empty;
        /// <summary>
        /// Outcome flag shared by GenerateIr8ar, PrepareData and InsertIr8ar and read by
        /// btnGenerate_Click; it starts false on each request, so an early return in GenerateIr8ar
        /// that happens before it is set makes btnGenerate_Click stop before the gateway call.
        /// </summary>
        private bool bResult = false;
        private StringBuilder sbErrLog = new StringBuilder();
        /// <summary>
        /// Carries the year, login company and country for the IR8 routines (set on first load) and
        /// the negative-conversion switch set by GenerateIr8ar.
        /// </summary>
        private IR8ParamItem itemIR8 = new IR8ParamItem();
        private EMSGlobal adtEG = new EMSGlobal();
        /// <summary>
        /// Parameter bag handed by reference to the adapter calls; its period range, company, RCB
        /// number, batch indicator, revision, employee lists and pay-code lists are filled in
        /// stages by Page_Load, GenerateIr8ar and PrepareData, so each later step depends on the
        /// earlier ones having run in the same request.
        /// </summary>
        private CommonClass item = new CommonClass();
        private int iZeroCount = 0;
        /// <summary>
        /// Passed by reference to GetIR8AParameter, which may fill it; cleared on first load.
        /// </summary>
        private string ZerorizeList = string.Empty;
        private List<StringBuilder> sbList = new List<StringBuilder>();
        private List<string> fileNameLsit = new List<string>();
        public string IsSupp = string.Empty;
        decimal sum1 = 0;
        decimal sum2 = 0;
        decimal sum3 = 0;
        decimal sum4 = 0;
        decimal total1 = 0;
        decimal total2 = 0;
        decimal total3 = 0;
        decimal total4 = 0;
        decimal item18 = 0;
        decimal item19 = 0;
        decimal item20 = 0;
        decimal item21 = 0;
        decimal item33 = 0;
        decimal item34 = 0;
        decimal item35 = 0;
        decimal item36 = 0;
        decimal item37 = 0;
        decimal item38 = 0;
        decimal item50 = 0;
        decimal item51 = 0;
        decimal item52 = 0;
        decimal item53 = 0;
        decimal item54 = 0;
        decimal item55 = 0;
        decimal ERISitem19 = 0;
        decimal ERISitem20 = 0;
        decimal ERISitem21 = 0;
        decimal ERISitem22 = 0;
        decimal ERISitem23 = 0;
        decimal ERISitem24 = 0;
        string Api_A8A = string.Empty;
        string Api_A8B = string.Empty;
        string Api_IR8A = string.Empty;
        string Api_IR8S = string.Empty;
        string Api_SUPP = string.Empty;
        string Api_A8A_All = string.Empty;
        string Api_A8B_All = string.Empty;
        string Api_IR8A_All = string.Empty;
        string Api_IR8S_All = string.Empty;
        string Api_SUPP_All = string.Empty;
        /// <summary>
        /// Copied from Session["CheckList"] after a gateway call; when non-empty it is offered as
        /// IrasCheckingList.txt.
        /// </summary>
        private string CheckList = string.Empty;
        /// <summary>
        /// Filled from Session by GenerateTextFile and then inserted into the info message that
        /// follows a checking-list download.
        /// </summary>
        private string IsHasCheckingReport = string.Empty;
        /// <summary>
        /// The "param" query value; only "C" turns on the CorpPass path in load, validate and
        /// submit.
        /// </summary>
        private string ApiType = string.Empty;

        #endregion
        /// <summary>
        /// Company last chosen in the dropdown, kept in Session across postbacks; an absent or
        /// empty entry reads as the empty string.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }

        #region Bind

        /// <summary>
        /// Fills the revision list from the highest revision stored so far plus one more, so a new
        /// revision can be picked; a highest revision of 2 gives items 1, 2 and 3, while 0 gives
        /// only "1" through the fallback. "1" is always selected afterwards. It needs DbConn open,
        /// so Page_Load calls it before CloseDB, and a failed lookup throws with the connection's
        /// error text.
        /// </summary>
        protected void BindRevision()
        {
            FormsAdapter fptr = new FormsAdapter();
            int tohsenHighset = 0;

            DataTable dt = new DataTable();
            bool bResult = fptr.GetHighestRevision(ref DbConn, false, item, ref tohsenHighset);
            if (!bResult)
            {
                throw new Exception(DbConn.ErrMsg);
            }

            if (tohsenHighset != 0)
            {
                for (int i = 1; i <= tohsenHighset + 1; i++)
                {
                    string lsItemSeq = i.ToString();
                    ddlRevision.Items.Add(new ListItem(lsItemSeq, lsItemSeq));
                }
            }
            if (ddlRevision.Items.Count == 0)
            {
                ddlRevision.Items.Add(new ListItem("1", "1"));
            }
            ddlRevision.SelectedValue = "1";

        }

        #endregion

        #region Button

        /// <summary>
        /// Runs on every request: resolves ApiType, rebuilds the parameter bag from Session and, on
        /// the first load only, builds the company list, revision list, grid and hidden-field
        /// state. Order matters here: item is filled before BindRevision and GetApiData read it,
        /// and GetApiData must run before the production date check at the end because it is what
        /// sets hidIsProduction.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sFormat = "EINCOMETAXAPI";
            Session["success_year_off_assessment"] = null;
            // The query-string value wins, otherwise the base page's RequestQueryString supplies
            // it; item.sPARAM and ApiType start equal, though PrepareData later overwrites
            // item.sPARAM.
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"];
                ApiType = Request.QueryString["param"];
            }
            else
            {
                item.sPARAM = RequestQueryString();
                ApiType = item.sPARAM;
            }
            string lsUserIC = string.Empty;
            if (!IsPostBack)
            {
                // Revision applies only to amendment ("A") and revised ("R") batches; for any
                // other indicator the list and its label are hidden.
                ddlRevision.Visible = ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "R";
                lblRevision.Visible = ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "R";

                // Only the CorpPass mode sets up the generate, validate and submit layout; the
                // personal id box stays hidden in this mode.
                if (ApiType == "C")
                {
                    lblHeader.Text = "IRAS API - Generate,Validate & Submit";
                    fieldGenerate.Visible = true;
                    tableBatch.Visible = true;
                    tableGenerate.Visible = true;
                    lblTotalCount.Visible = true;
                    tableSubmittedBatch.Visible = false;

                    txtUserIC.Visible = false;
                    lblIdOfPerson.Visible = false;


                    btnCorPass.Enabled = true;

                    // hidProxyUrl still carries its posted value here; GetApiData recomputes it
                    // from the parameter table and repeats this toggle.
                    if (hidProxyUrl.Value != "T") fieldProxy.Visible = false; else fieldProxy.Visible = true;
                }
            }

            // Id remembered by the last Validate; on first load
            // GetNricFromCompaniesForAPIsubmission may replace it before it reaches txtUserIC.
            if (Session["iras_api_submission_ic"] != null)
                lsUserIC = Session["iras_api_submission_ic"].ToString().Trim();

            // The version flag counts as on only for the string "1"; GenerateIr8ar uses it to
            // choose the multi-company path.
            item.IsMcoVersion = (PayrollSession.IsMcoVersion == "1" ? true : false);
            item.IsUseProcessedData = PayrollSession.IsUseProcessedData;
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            if (!IsPostBack)
            {
                if (PayrollSession.Iras_negative_amend == "1")
                {
                    chkIsNegative.Visible = true;
                }
                else
                {
                    chkIsNegative.Visible = false;
                    chkIsNegative.Checked = false;
                }
            }

            item.sProfileCode = PayrollSession.sCompanyProfileCode;
            // Derives the whole-year ranges from the login year: dates from the first of January
            // to the thirty-first of December, periods from the year followed by 01 to the year
            // followed by 12, and the same periods for the previous year; iIrasYear is the year
            // after the income year. A non-numeric year makes the conversions throw.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = new DateTime(Convert.ToInt32(item.sYear), 1, 1);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), 12, 31);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            // When the payroll user id is blank the employee number is used instead; that value is
            // written into every IR8AR row and sent with each gateway request.
            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                // On postbacks the company comes from the dropdown; the first-load block below
                // overwrites it with the session company.
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                item.sCountryName = ePayrollToken.Country;
                // Only SINGAPORE maps to a currency code; any other country leaves sCountryCode as
                // it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            // First-load setup; the connection opened here serves the company list, the id lookup
            // and BindRevision, and is closed on each error path before returning.
            if (!IsPostBack)
            {
                lblCountExpired.Text = "";
                CommonAdapter dt = new CommonAdapter();
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                item.sCompanyCode = PayrollSession.sCompanyCode;
                lblRcbNo.Text = item.sRCBNo;
                
                Session["CheckList"] = null;
                OpenDB();
                chkExclude21.Checked = true;
                // With the "ALL" login company, the list holds the companies registered under the
                // same UEN, sorted by column 1; for a row whose column 1 is X and column 0 is Y,
                // the computed DESC_CODE reads "X [Y]".
                if (item.sCompanyCode == "ALL")
                {
                    DataTable dtCompany = new DataTable();
                    if (!dt.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, PayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (dtCompany.Rows.Count > 0)
                    {
                        DataColumn colDescCode = dtCompany.Columns.Add("DESC_CODE");
                        colDescCode.Expression = dtCompany.Columns[1].ColumnName + "+' ['+" + dtCompany.Columns[0].ColumnName + "+']'";
                        dtCompany.DefaultView.Sort = dtCompany.Columns[1].ColumnName + " ASC";//sorting by code
                    }
                    ddlCompanyCodeByRcbNo.DataSource = dtCompany;
                    ddlCompanyCodeByRcbNo.DataBind();

                    // A remembered company is reselected if still listed, otherwise the first one;
                    // item.sCompanyCode follows that choice, but the visible selection is then
                    // moved to the inserted "ALL" entry.
                    if (SESSION_SelectedCompanyCode != string.Empty)
                    {
                        if (ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null)
                        {
                            ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;
                        }
                        else
                        {
                            ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                        }
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                    else
                    {
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }

                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem("ALL", "ALL"));
                    ddlCompanyCodeByRcbNo.SelectedValue = "ALL";
                }
                else
                {
                    // A single-company login gets a one-item list holding only its own code.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }

                // Fills lsUserIC by reference, so the stored id may replace the value taken from
                // Session before it is shown.
                if (!dt.GetNricFromCompaniesForAPIsubmission(ref DbConn, false, item, ref lsUserIC))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // BindRevision needs the open connection, so it runs before CloseDB; GetApiData
                // then opens and closes its own connections.
                BindRevision();

                CloseDB();
                GetApiData();

                // The IR8 parameter object takes the login year and the trimmed login company and
                // country straight from the session tokens.
                itemIR8.YEAR = ((LoginToken)Session["LoginToken"]).Year;
                itemIR8.LOGIN_COMPANYCODE = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                itemIR8.LOGIN_COUNTRY = ((PayrollToken)Session["PayrollToken"]).Country.ToString().Trim();

                txtUserIC.Text = lsUserIC;
            }

            item.sUquery = adtEG.EmsGlobalQuery();

            // Clears the per-form totals kept in Session so a new visit starts without them.
            if (!IsPostBack)
            {
                ZerorizeList = string.Empty;
                Session["total_ir8a"] = null;
                Session["total_a8a"] = null;
                Session["total_8s"] = null;
                Session["total_8asupp"] = null;
                Session["total_8b"] = null;
                Session["total_a8a_p"] = null;
            }

            // Checked on every request, before the event handlers run; handlers that call
            // GetApiData afterwards set button states again.
            if (ePayrollToken.SIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You do not have access to view due to Hide Wage Query.");
                btnGenerate.Enabled = false;
                btnValidate.Enabled = false;
                btnSubmit.Enabled = false;
            }

            // Registers the confirm dialog and the two named alert boxes used by the page's client
            // script.
            JqueryConfirmDialog(MessageIcon.Info, 300);
            JqueryAlertBox(MessageIcon.Info, "AlertUserToNotAllowed");
            JqueryAlertBox(MessageIcon.Warning, "AlertCorpassInfo");

            // On production, Submit stays disabled up to and including the fifth of January of
            // iIrasYear; formatting and reparsing the current date drops the time, so the whole
            // fifth day counts. With iIrasYear N, a visit on the fourth or fifth of January of N
            // disables Submit and a visit on the sixth does not.
            if (hidIsProduction.Value == "P" && !IsPostBack)
            {
                if (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.iIrasYear.ToString() + "-01-05"))
                {
                    btnSubmit.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Reloads the grid through GetData and recomputes button states and the API address label.
        /// Validate and Submit start disabled; a usable CorpPass token enables Validate when the
        /// grid has employees, and the address search afterwards can disable all action buttons
        /// when the configured address is missing or not one of the two known submit addresses. A
        /// failed token exchange returns early, before the proxy and address part runs.
        /// </summary>
        protected void GetApiData()
        {
            var mIrasApiAdapter = new IrasApiAdapter();
            OpenDB();
            // Parameter rows are read as CODE and PARAMETER pairs; the connection is closed before
            // GetData opens its own.
            DataTable dt = mIrasApiAdapter.GetAipParameter(DbConn);
            CloseDB();

            var isNoCheck = false;
            lblTotalCount.Text = "";
            btnValidate.Enabled = false;
            btnSubmit.Enabled = false;

            var disabledButton = false;

            var dataFound = GetData();

            if (ApiType == "C")
            {
                // The session value is either the GUID put there by ApexApi while the login is
                // pending or, after RefreshApiTokenChecker swapped it, the access token itself;
                // Guid.TryParse tells the two apart.
                if (Session["guid_corpPass_apex_token"] != null)
                {
                    // ServicePointManager.SecurityProtocol is process-wide, so this setting
                    // applies to every outbound HTTPS call in the application.
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    var tempMsg = Session["guid_corpPass_apex_token"].ToString();   
                    var Msg = "";

                    if (!string.IsNullOrEmpty(tempMsg))
                    {
                        Guid guid;
                        if (Guid.TryParse(tempMsg, out guid))
                        {
                            ApiDllParam();
                            // A failed or empty exchange shows an error and returns at once,
                            // leaving the address label and proxy fields as they were posted.
                            if (!_apexApiInterface.GetCorPassToken(ref Msg, "APEX_CORPPASS_TOKEN_URL", tempMsg))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, "GetApiData Error - " + tempMsg);
                                return;
                            }

                            if (string.IsNullOrEmpty(Msg))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, "Corpass Get Token Return Empty Token - " + tempMsg);
                                return;
                            }
                        }
                        else
                        {
                            // Not a GUID, so the value is already the access token.
                            Msg = tempMsg;
                        }
                    }

                    // Any non-empty token enables Validate and shows the ready message; the check
                    // below can still turn Validate off when the grid has no employees.
                    if (Msg != null && Msg.ToString() != string.Empty)
                    {
                        btnValidate.Enabled = true;
                        btnCorPass.Enabled = true;

                        lblCorpPassExpired.Text = "CorpPass token is ready. Please proceed to Validate and Submit.";
                        lblCorpPassExpired.ForeColor = System.Drawing.Color.Green;
                    }
                    if (isNoCheck && Msg != null && Msg.ToString() != string.Empty)
                    {
                        btnSubmit.Enabled = true;
                    }
                    else
                    {
                        btnSubmit.Enabled = false;
                    }
                    // dataFound is GetData's result, true only when the TOTAL column sums above
                    // zero; the proxy fields follow the same rule.
                    if (dataFound && Msg != null && Msg.ToString() != string.Empty)
                    {
                        btnValidate.Enabled = true;
                        fieldProxy.Disabled = false;
                    }
                    else
                    {
                        btnValidate.Enabled = false;
                        fieldProxy.Disabled = true;
                    }
                }
            }

            var showActive = true;
            // Both hidden flags are cleared and set again only from the parameter rows, so a
            // removed setting takes effect on the next refresh.
            hidIsProduction.Value = "";

            hidProxyUrl.Value = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                // A non-blank PROXY_URL only flags that the proxy fields should be shown; domain
                // and user prefill their text boxes, and the password box is not filled here.
                var dr = dt.Select("CODE='PROXY_URL'");
                if (dr != null && dr.Length > 0)
                {
                    if (dr[0]["PARAMETER"].ToString().Trim() != string.Empty)
                    {
                        hidProxyUrl.Value = "T";
                    }
                }

                dr = dt.Select("CODE='PROXY_DOMAIN'");
                if (dr != null && dr.Length > 0)
                {
                    if (dr[0]["PARAMETER"].ToString().Trim() != string.Empty)
                    {
                        txtProxyDomain.Text = dr[0]["PARAMETER"].ToString().Trim();
                    }
                }

                dr = dt.Select("CODE='PROXY_USER'");
                if (dr != null && dr.Length > 0)
                {
                    if (dr[0]["PARAMETER"].ToString().Trim() != string.Empty)
                    {
                        txtProxyUser.Text = dr[0]["PARAMETER"].ToString().Trim();
                    }
                }

                // Only the APEX_CORPPASS_IRAS_URL row matters, and only in CorpPass mode;
                // showActive stays true, meaning no address configured, unless that row is
                // present.
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    if (ApiType == "C")
                    {

                        if (dt.Rows[i]["CODE"].ToString().Trim() == "APEX_CORPPASS_IRAS_URL")
                        {
                            showActive = false;
                            // The stored value is passed through IrasApiAddress.AsIras and
                            // compared case-insensitively with the known sandbox and production
                            // submit addresses; a match ends the search.
                            if (IrasApiAddress.AsIras(dt.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://sandbox.api.gov.sg/iras/employment-income-records/v1/submit".ToUpper())
                            {
                                lblApiUrl.Text = " (Apex-API-Sandbox Testing - CorpPass )";
                                lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");

                                break;
                            }
                            if (IrasApiAddress.AsIras(dt.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://public.api.gov.sg/iras/employment-income-records/v1/submit".ToUpper())
                            {
                                lblApiUrl.Text = " (Apex-API-Production - CorpPass )";
                                lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");

                                hidIsProduction.Value = "P";

                                // On production, the SUPPORT and TSDEV user ids get BlockSubmit
                                // set to "T" for the client side.
                                if (PayrollSession.sUserId.ToUpper().Trim() == "SUPPORT" || PayrollSession.sUserId.ToUpper().Trim() == "TSDEV")
                                {
                                    BlockSubmit.Value = "T";
                                }
                                
                                break;
                            }
                            // An empty value and an unknown address both disable all four action
                            // buttons and differ only in the label text.
                            if (dt.Rows[i]["PARAMETER"].ToString().Trim() == string.Empty)
                            {
                                lblApiUrl.Text = " (APEX-API-URL not found )";
                                lblApiUrl.ForeColor = System.Drawing.Color.Red;
                                DisabledButton();
                            }
                            else
                            {
                                lblApiUrl.Text = " (APEX-API-URL Invalid )";
                                lblApiUrl.ForeColor = System.Drawing.Color.Red;
                                DisabledButton();
                            }
                        }
                        
                    }
                }
            }
            // No address row was found at all.
            if (showActive)
            {
                lblApiUrl.Text = " ( API-URL setting not found )";
                lblApiUrl.ForeColor = System.Drawing.Color.Red;
                DisabledButton();
            }
            

            if (hidProxyUrl.Value != "T") fieldProxy.Visible = false; else fieldProxy.Visible = true;

            if (disabledButton)
            {
                btnValidate.Enabled = false;
                btnCorPass.Enabled = false;
                btnSubmit.Enabled = false;
            }
        }

        /// <summary>
        /// Remembers the choice in Session so the next first load reselects it, then refreshes grid
        /// and buttons; GetData filters by PayrollSession.sCompanyCode, not by this selection.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
            sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";
            GetApiData();
        }

        /// <summary>
        /// Within GetApiData it runs after the token checks, so it overrides any button they
        /// enabled.
        /// </summary>
        protected void DisabledButton()
        {
            btnGenerate.Enabled = false;
            btnValidate.Enabled = false;
            btnSubmit.Enabled = false;
            btnCorPass.Enabled = false;
        }

        #region ApexApi

        /// <summary>
        /// Starts a CorpPass login: reads the login URL template stored under APEX_CORPPASS_URL,
        /// fills it and registers a startup script that opens it in a popup. The new GUID goes into
        /// Session so GetApiData, the button handlers and the page methods can later exchange it
        /// for a token. When the lookup fails, the text left in urlApiCorPass is shown as the
        /// error; exceptions are logged and rethrown.
        /// </summary>
        protected void ApexApi()
        {
            try
            {
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var guestGuid = Guid.NewGuid().ToString();
                var urlApiCorPass = "";

                ApiDllParam();
                if (_apexApiInterface.GetCorPassUrl(ref urlApiCorPass, "APEX_CORPPASS_URL"))
                {
                    // The template takes {0} as the GUID and {1} as "i"; in tax-agent mode an
                    // extra placeholder is appended to the unformatted template and filled with
                    // "y", so the address ends with "&agent=y".
                    var msg = string.Format(urlApiCorPass, guestGuid, "i");

                    if (chkByTaxAgent.Checked)
                    {
                        urlApiCorPass += "&agent={2}";
                        msg = string.Format(urlApiCorPass, guestGuid, "i", "y");
                    }

                    // The popup is checked every 500 ms; once it is closed the timer stops and an
                    // empty JSON POST reaches the APEXWindowClosed page method.
                    string script = @"
                        var externalWindow = window.open('" + msg + @"', '_blank', 
                            'menubar=no, scrollbars=yes, resizable=no, width=800, height=680, top=200, left=200');
        
                        var checkWindowClosed = setInterval(function() {
                            if (externalWindow.closed) {
                                clearInterval(checkWindowClosed);

                                $.ajax({
                                    type: ""POST"",
                                    url: ""IRAS_API_APEX_2026.aspx/APEXWindowClosed"",
                                    contentType: ""application/json; charset=utf-8"",
                                    data: ""{}"",
                                    success: function () {
                                        
                                    },
                                    error: function (err) {
                                       
                                    }
                                });
                            }
                        }, 500);
                    ";

                    // Registered through ScriptManager so the script also runs after a partial
                    // postback inside the UpdatePanel.
                    ScriptManager.RegisterStartupScript(Page, typeof(Page), "show_corpPass_Login", script, true);
                    hidApiRefresh.Value = "1";

                    // Overwrites any earlier value, so a token from a previous login is dropped
                    // when a new login starts.
                    Session["guid_corpPass_apex_token"] = guestGuid;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, urlApiCorPass);
                }
            }
            catch (Exception e)
            {
                Log("ApexApi", e);
                throw e;
            }
        }

        /// <summary>
        /// Called by the popup script when the window closes. Setting corpPass_window_closed to 0
        /// tells RefreshApiTokenChecker the popup is gone; if Session still holds the login GUID,
        /// one exchange is tried, and a failed or empty result clears the GUID so the checker
        /// answers "0" on its next call. A successful exchange here leaves the session value
        /// unchanged.
        /// </summary>
        [WebMethod]
        public static void APEXWindowClosed()
        {
            System.Web.HttpContext.Current.Session["corpPass_window_closed"] = 0;
            if (System.Web.HttpContext.Current.Session["guid_corpPass_apex_token"] != null)
            {
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var tempMsg = System.Web.HttpContext.Current.Session["guid_corpPass_apex_token"].ToString();
                var Msg = "";

                if (!string.IsNullOrEmpty(tempMsg))
                {
                    Guid guid;
                    if (Guid.TryParse(tempMsg, out guid))
                    {
                        ApiDllParam();
                        if (!_apexApiInterface.GetCorPassToken(ref Msg, "APEX_CORPPASS_TOKEN_URL", tempMsg))
                        {
                            System.Web.HttpContext.Current.Session["guid_corpPass_apex_token"] = null;
                            return;
                        }

                        if (string.IsNullOrEmpty(Msg))
                        {
                            System.Web.HttpContext.Current.Session["guid_corpPass_apex_token"] = null;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds a new interface instance on the thread-static field from the database settings of
        /// the session's DbToken, with the repository type fixed to MSSQL. Every caller runs this
        /// right before using the interface; a missing DbToken makes it throw.
        /// </summary>
        private static void ApiDllParam()
        {
            DbToken DbToken = (DbToken)HttpContext.Current.Session["DbToken"];
            _apexApiInterface = new IEpayroll.ApexApiInterface();
            _apexApiInterface.sServer = DbToken.Server;
            _apexApiInterface.sName = DbToken.Database;
            _apexApiInterface.sUser = DbToken.User;
            _apexApiInterface.sPassword = DbToken.Id;
            _apexApiInterface.sRepoType = "MSSQL";
        }

        /// <summary>
        /// Clears the countdown, timer and pending GUID and immediately opens a fresh CorpPass
        /// popup, so a missing or expired token leads straight back to login; Submit stays disabled
        /// until a later successful Validate.
        /// </summary>
        protected void ResetCorpasCall()
        {

            System.Web.HttpContext.Current.Session["attempt_fail_Count"] = null;
            System.Web.HttpContext.Current.Session["start_counting_timer"] = null;
            Session["guid_corpPass_apex_token"] = null;
            btnCorPass.Enabled = true;
            btnSubmit.Enabled = false;
            ApexApi();
            hidApiRefresh.Value = "1";
        }

        /// <summary>
        /// Resolves a CorpPass access token, refuses it when the login is older than 20 minutes,
        /// then sends the submit request and reports the IRAS reply of each grid row. Any token
        /// problem restarts the login through ResetCorpasCall and stops the handler before anything
        /// is sent.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            var accessToken = "";
            var tempMsg = "";

            if (ApiType == "C")
            {
                if (Session["guid_corpPass_apex_token"] != null)
                {
                    tempMsg = Session["guid_corpPass_apex_token"].ToString();

                    if (!string.IsNullOrEmpty(tempMsg))
                    {
                        Guid guid;
                        // A GUID means the login is still pending, so it is exchanged here;
                        // failure or an empty token restarts the login.
                        if (Guid.TryParse(tempMsg, out guid))
                        {
                            ApiDllParam();
                            if (!_apexApiInterface.GetCorPassToken(ref accessToken, "APEX_CORPPASS_TOKEN_URL", tempMsg))
                            {
                                ResetCorpasCall();
                                MsgBoxPayroll(Page, MessageIcon.Error, "GetApiData Error - " + tempMsg);
                                return;
                            }

                            if (string.IsNullOrEmpty(accessToken))
                            {
                                ResetCorpasCall();
                                MsgBoxPayroll(Page, MessageIcon.Error, "Corpass Get Token Return Empty Token - " + tempMsg);
                                return;
                            }
                        }
                        else
                        {
                            // Not a GUID, so the session already holds the access token.
                            accessToken = tempMsg;
                        }
                    }

                    if (accessToken == null || accessToken == "")
                    {
                        ResetCorpasCall();
                        MsgBoxPayroll(Page, MessageIcon.Error, "CorpPass token not found, Please login to CorpPass again.");
                        return;
                    }
                }
                else
                {
                    // No login in progress at all: open the login popup and stop.
                    ResetCorpasCall();
                    return;
                }

                // start_counting_timer is set by RefreshApiTokenChecker when the token arrives; a
                // click 21 minutes later gives 21 > 20 and forces a new login, while exactly 20
                // minutes still passes. A missing timer skips the check.
                if (System.Web.HttpContext.Current.Session["start_counting_timer"] != null)
                {
                    DateTime calculate = (DateTime)System.Web.HttpContext.Current.Session["start_counting_timer"];

                    if ((DateTime.Now - calculate).TotalMinutes > 20)
                    {
                        ResetCorpasCall();
                        MsgBoxPayroll(Page, MessageIcon.Warning, "CorpPass token is expired, Please login to CorpPass again.");
                        return;
                    }
                }
            }

            // Marks the last action as submit for btnLoadCallBack_Click.
            hidSubmitType.Value = "Y";

            try
            {
                OpenDB();
                // Compared with Validate, this request differs only in its first argument (false
                // here, true there); both pass the hidByPass flag, batch indicator, login year,
                // RCB number, revision, IR8A type and user id, then false and the access token.
                IrasApi20Request request = new IrasApi20Request(false, hidByPass.Value == "T", ddlBatchIndi.SelectedValue, Convert.ToInt16(WebUtil.LoginSession.Year), item.sRCBNo, ddlRevision.SelectedValue, GetIr8aType(), item.sUserID, false, accessToken);

                // Gateway failures arrive as exceptions and are shown by the catch below.
                var response = CallIrasAPI<IrasApi20Request, object>(request);

                // The grid is reloaded before the rows are read, so the loop below sees the IRAS
                // messages stored for this submission in the Session copy that GetData writes.
                GetApiData();
                CloseDB();
                if (response != null)
                {
                    if (response.StatusCode != "200")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Status: " + response.StatusCode + ", Message : " + response.Message);
                    }
                    else
                    {
                        StringBuilder dtSB = new StringBuilder();
                        var dt = Session["gvMain"] as DataTable;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string message = dt.Rows[i]["IRAS_MESSAGE"].ToString();
                            string batch = dt.Rows[i]["BATCH"].ToString();
                            IrasApiResponseModel obj = ConvertToIrasApiResponseModel(message);

                            if (obj != null)
                            {
                                // Each row whose message parses adds a line such as "(batch)
                                // Status code - message"; rows that parse to null are left out.
                                dtSB.AppendLine("(" + batch + ") Status " + obj.sReturnCode + " - " + obj.info.Message);
                            }
                        }

                        
                        if (dtSB.Length > 0)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, "IRAS Submission Successful.\r\nGo to API Submission Details to view the report." + dtSB.ToString());
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, "IRAS Submission Successful.\r\nGo to API Submission Details to view the report.");
                        }
                    }
                }


            }
            catch (Exception exp)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, exp.Message);
            }
            // Set even after an error; btnLoadCallBack_Click reads it to treat the next callback
            // as a submit.
            Session["submit_api"] = "Y";
        }

        /// <summary>
        /// Same token handling as btnSubmit_Click followed by a validation request; on success
        /// Submit is enabled unless the production date block still applies, and the id in
        /// txtUserIC is remembered in Session for the next load.
        /// </summary>
        protected void btnValidate_Click(object sender, EventArgs e)
        {
            var accessToken = "";
            var tempMsg = "";

            // Set before the try so btnLoadCallBack_Click knows the last action was a validation
            // even if it fails.
            hidSubmitType.Value = "V";
            try
            {
                if (ApiType == "C")
                {
                    if (Session["guid_corpPass_apex_token"] != null)
                    {
                        tempMsg = Session["guid_corpPass_apex_token"].ToString();

                        if (!string.IsNullOrEmpty(tempMsg))
                        {
                            Guid guid;
                            if (Guid.TryParse(tempMsg, out guid))
                            {
                                ApiDllParam();
                                if (!_apexApiInterface.GetCorPassToken(ref accessToken, "APEX_CORPPASS_TOKEN_URL", tempMsg))
                                {
                                    ResetCorpasCall();
                                    MsgBoxPayroll(Page, MessageIcon.Error, "GetApiData Error - " + tempMsg);
                                    return;
                                }

                                if (string.IsNullOrEmpty(accessToken))
                                {
                                    ResetCorpasCall();
                                    MsgBoxPayroll(Page, MessageIcon.Error, "Corpass Get Token Return Empty Token - " + tempMsg);
                                    return;
                                }
                            }
                            else
                            {
                                accessToken = tempMsg;
                            }
                        }
                    }
                    else
                    {
                        ResetCorpasCall();
                        return;
                    }

                    if (System.Web.HttpContext.Current.Session["start_counting_timer"] != null)
                    {
                        DateTime calculate = (DateTime)System.Web.HttpContext.Current.Session["start_counting_timer"];

                        if ((DateTime.Now - calculate).TotalMinutes > 20)
                        {
                            ResetCorpasCall();
                            MsgBoxPayroll(Page, MessageIcon.Warning, "CorpPass token is expired, Please login to CorpPass again.");
                            return;
                        }
                    }
                }

                
                OpenDB();
                // The first argument true is what separates this request from Submit; the token
                // may be empty when the session value was an empty string.
                IrasApi20Request request = new IrasApi20Request(true, hidByPass.Value == "T", ddlBatchIndi.SelectedValue, Convert.ToInt16(WebUtil.LoginSession.Year), item.sRCBNo, ddlRevision.SelectedValue, GetIr8aType(), item.sUserID, false, accessToken);
                var response = CallIrasAPI<IrasApi20Request, object>(request);

                GetApiData();
                CloseDB();

                // Same date rule as Page_Load: on production, validation does not unlock Submit up
                // to the fifth of January of iIrasYear.
                btnSubmit.Enabled = response != null && response.StatusCode == "200"
                    && !(hidIsProduction.Value == "P" && Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.iIrasYear.ToString() + "-01-05"));
                // Read back by Page_Load as the starting value of the id box.
                Session["iras_api_submission_ic"] = txtUserIC.Text;

                if (response != null)
                {
                    if (response.StatusCode != "200")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "System Error Status: " + response.StatusCode + ", Message : " + response.Message);
                    }
                    else
                    {
                        StringBuilder dtSB = new StringBuilder();
                        
                        var dt = Session["gvMain"] as DataTable;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string message = dt.Rows[i]["IRAS_MESSAGE"].ToString();
                            string batch = dt.Rows[i]["BATCH"].ToString();
                            IrasApiResponseModel obj = ConvertToIrasApiResponseModel(message);

                            if (obj != null)
                            { 
                                dtSB.AppendLine("(" + batch + ") Status " + obj.sReturnCode + " - " + obj.info.Message);
                            }
                        }
                        
                        if (dtSB.Length > 0)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, "All data have been validated.\r\n" + dtSB.ToString());
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, "All data have been validated.");
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // After any failure both CorpPass and Submit are disabled until a later call
                // enables them again.
                Log("btnValidate Process", exp);
                MsgBoxPayroll(Page, MessageIcon.Error, exp.Message);

                btnCorPass.Enabled = false;
                btnSubmit.Enabled = false;
            }

            
        }

        /// <summary>
        /// Rebuilds the IR8AR work table and then asks the gateway to generate records from it,
        /// without a CorpPass token. The connection opened here is used by GenerateIr8ar and the
        /// steps it calls.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            OpenDB();
            GenerateIr8ar();
            // bResult is false when generation stopped early, for example after the
            // duplicate-adjustment or invalid-employee file was sent as a download.
            if (!bResult)
            {
                CloseDB();
                return;
            }
            // Generate passes true both as the bypass flag and as the ninth argument, and an empty
            // token.
            IrasApi20Request request = new IrasApi20Request(false, true, ddlBatchIndi.SelectedValue, Convert.ToInt16(WebUtil.LoginSession.Year), item.sRCBNo, ddlRevision.SelectedValue, GetIr8aType(), item.sUserID, true, "");

            var response = CallIrasAPI<IrasApi20Request, object>(request);

            GetApiData();
            CloseDB();
            // IsHasCheckingReport is filled by GenerateTextFile, so the message must be built
            // after that call to name the missing appendix.
            if (Session["CheckList"] != null) CheckList = Session["CheckList"].ToString();
            if (CheckList != string.Empty)
            {
                Session["CheckList"] = null;
                GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                MsgBoxPayroll(Page, MessageIcon.Info, "Completed!<br><br>Some of employee(s) missing Appendix " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520, false);
            }

            if (response != null)
            {
                if (response.StatusCode != "200")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "No data generated. Please check API Submission Details.");
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Success, "All data have been generated.");
                }

            }
        }

        /// <summary>
        /// Refreshes state after an API call: re-derives the last action from
        /// Session["submit_api"], reloads the grid and reports the status code read from
        /// Session["iras_statuscode_session"].
        /// </summary>
        protected void btnLoadCallBack_Click(object sender, EventArgs e)
        {
            
            string statuscode = string.Empty;
            // A null flag is turned into an empty string so the comparison below works.
            if (Session["submit_api"] == null) Session["submit_api"] = "";
            if (Session["submit_api"].ToString() == "Y")
            {
                hidSubmitType.Value = "Y";
            }

            GetApiData();

            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                statuscode = Session["iras_statuscode_session"].ToString().Trim();

                // Code "0" only offers a pending checking list and returns, leaving submit_api set
                // for the next callback.
                if (statuscode == "0")
                {
                    if (Session["CheckList"] != null) CheckList = Session["CheckList"].ToString();
                    if (CheckList != string.Empty)
                    {
                        GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                        MsgBoxPayroll(Page, MessageIcon.Info, "Completed!<br><br>Some of employee(s) missing " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520, false);
                    }
                    return;
                }
            }
            // Cleared so a later callback is not treated as a submit.
            Session["submit_api"] = null;
            if (Session["iras_statuscode_session"] != null && Session["iras_statuscode_session"].ToString() != string.Empty)
            {
                statuscode = Session["iras_statuscode_session"].ToString().Trim();

                var st = string.Empty;

                // st names the action in the message; when hidSubmitType is neither "V" nor "Y",
                // no message is shown.
                if (hidSubmitType.Value == "V")
                    st = "validate";

                if (hidSubmitType.Value == "Y")
                    st = "submit";

                if (st != string.Empty)
                {
                    // Status "200" is success, and a pending checking list replaces the success
                    // message; any other status is a warning.
                    if (statuscode == "200")
                    {
                        if (Session["CheckList"] != null) CheckList = Session["CheckList"].ToString();
                        if (CheckList != string.Empty)
                        {
                            GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                            MsgBoxPayroll(Page, MessageIcon.Info, "Completed!<br><br>Some of employee(s) missing " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520, false);
                        }
                        else
                            MsgBoxPayroll(Page, MessageIcon.Success, "API " + st + " successfully.");
                    }
                    else
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Status: " + statuscode + ". Fail. Please check detail errors.");
                }

                if (st == "V")
                {
                    if (statuscode == "200")
                    {
                        btnValidate.Enabled = false;
                        btnSubmit.Enabled = false;
                        btnGenerate.Enabled = false;
                    }
                }

                
            }
            // A successful submit also re-enables Generate through LoadAPI.
            if (hidSubmitType.Value == "Y" && statuscode == "200")
            {
                LoadAPI();
            }
        }

        /// <summary>
        /// Reloads grid and buttons through GetApiData, then turns Generate back on, overriding any
        /// disable from that call.
        /// </summary>
        protected void LoadAPI()
        {
            GetApiData();
            btnGenerate.Enabled = true;
        }
        #endregion


        #region Hidden Field

        /// <summary>
        /// Loads the status grid for the year, session company, RCB number, user, batch indicator
        /// and revision, rewrites codes as display text, caches the table in Session["gvMain"] for
        /// the other handlers, and returns true only when the TOTAL column sums to more than zero.
        /// </summary>
        protected bool GetData()
        {
            var param = new BO.IrasApi();
            param.YEAR = WebUtil.LoginSession.Year;
            param.COMPANY_CODE = PayrollSession.sCompanyCode;
            param.RCB_NO = item.sRCBNo;
            param.USERID = item.sUserID;
            param.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
            param.REVISION = ddlRevision.SelectedValue;
            // Three status codes, U, V and F, joined by quote-comma separators in one string.
            param.SUB_STATUS = "U','V','F";

            OpenDB();
            IrasApiAdapter mIrasApiAdapter = new IrasApiAdapter();
            DataTable dt = mIrasApiAdapter.GetIrasData2026(param, ref DbConn);
            // Errors come back in DbConn.ErrMsg rather than as a return value; on error the grid
            // is left unbound and false is returned.
            if (!string.IsNullOrEmpty(DbConn.ErrMsg))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            CloseDB();

            var totalCount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // Only submitted rows ("Y") keep a submission date; the others show it blank.
                var subStatus = dr["SUB_STATUS"].ToString().Trim();

                if (subStatus != "Y")
                {
                    dr["SUB_DATE"] = DBNull.Value;
                }

                int total;
                // TOTAL values that are not whole numbers are skipped; rows of 3, 5 and an empty
                // TOTAL give totalCount 8.
                if (int.TryParse(dr["TOTAL"].ToString(), out total))
                {
                    totalCount += total;
                }

                // O, A and R become Original, Amendment and Revised; any other indicator is shown
                // as stored.
                if (!string.IsNullOrEmpty(dr["DOCUMENT_IND"].ToString()))
                {
                    switch (dr["DOCUMENT_IND"].ToString().Trim())
                    {
                        case "O":
                            dr["DOCUMENT_IND"] = "Original";
                            break;
                        case "A":
                            dr["DOCUMENT_IND"] = "Amendment";
                            break;
                        case "R":
                            dr["DOCUMENT_IND"] = "Revised";
                            break;
                    }
                }

                var irasMsg = string.Empty;
                // Codes 10 and 20 become "Pass", 30 and 40 "Fail", and any other code, including
                // none, becomes empty, which GvMain_RowDataBound uses to hide the message download
                // link.
                switch (dr["IRAS_STATUSCODE"].ToString().Trim())
                { 
                    case "10":
                    case "20":
                        irasMsg = "Pass";
                        break;
                    case "30":
                    case "40":
                        irasMsg = "Fail";
                        break;
                }
                dr["IRAS_STATUSCODE"] = irasMsg;
            }

            // Commits the display rewrites so the cached table carries no pending changes.
            dt.AcceptChanges();
            Session["gvMain"] = dt;
            gvMain.DataSource = dt;
            gvMain.DataBind();

            // Rows whose lblDocumentID label does not read "Pass" get the fourth column shaded;
            // the label must exist in every data row or the lookup fails.
            for (var i = 0; i < gvMain.Rows.Count; i++)
            {
                var lblResult = (Label)gvMain.Rows[i].FindControl("lblDocumentID");
                if (lblResult.Text.Trim() != "Pass")
                    gvMain.Rows[i].Cells[3].BackColor = Color.LightSalmon;
            }

            lblTotalCount.Text = "Total Employee(s) count: " + totalCount.ToString();

            return totalCount > 0;
        }

        /// <summary>
        /// Prepares the IR8AR work table for the selected batch: clears it and the unsubmitted API
        /// rows, checks employees, then builds the income figures either for the one selected
        /// company or, in the multi-company version with "ALL", for every company under the UEN
        /// merged into one data set. Expects DbConn open on entry, sends a download file and
        /// returns early on data problems, and throws with DbConn.ErrMsg when bResult is false at
        /// the end.
        /// </summary>
        private void GenerateIr8ar()
        {
            var mIrasApiAdapter = new IrasApiAdapter();

            var newReport = new NewReportAdapter();
            var mAdapter = new CommonAdapter();

            // An Original batch never converts negatives: the box is cleared and locked; for other
            // batches the user's choice goes into both parameter objects.
            if (ddlBatchIndi.SelectedValue == "O")
            {
                chkIsNegative.Checked = false;
                chkIsNegative.Enabled = false;
            }
            else
            {
                chkIsNegative.Enabled = true;
            }
            if (chkIsNegative.Checked)
            {
                itemIR8.IS_CONV_NEGATIVE = true;
                item.IsNegative = true;
            }
            else
            {
                itemIR8.IS_CONV_NEGATIVE = false;
                item.IsNegative = false;
            }
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;
            // The revision list only holds whole numbers from BindRevision, so the conversion
            // succeeds for any listed value.
            item.iRevision = Convert.ToInt16(ddlRevision.SelectedValue);
            item.IsESubmission = true;
            item.IsUseProcessedData = PayrollSession.IsUseProcessedData;
            item.IsExcludeIr21Emp = chkExclude21.Checked;


            // Clears the whole IR8AR table before rebuilding; DeleteAllIfNotSubmitted then
            // receives the RCB number, year, session user, batch and revision.
            if (!newReport.DeleteTable(ref DbConn, false, "IR8AR", null))
            {
                throw new Exception(DbConn.ErrMsg);
            }
            var param = new BO.IrasApi();
            param.RCB_NO = item.sRCBNo;
            param.YEAR = WebUtil.LoginSession.Year;
            param.USERID = PayrollSession.sUserId;
            param.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
            param.REVISION = ddlRevision.SelectedValue;
            mIrasApiAdapter.DeleteAllIfNotSubmitted(param, DbConn);

            // CheckInvalidEmpNo has already sent InvalidEmployee.txt when it returns false, so
            // generation just stops.
            if (!CheckInvalidEmpNo())
            {
                CloseDB();
                return;
            }

            // Multi-company path: each company is processed on a freshly opened connection and the
            // per-company result sets are merged before a single insert.
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                DataTable dtCompany = new DataTable();
                if (!mAdapter.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                CloseDB();
                if (dtCompany != null && dtCompany.Rows.Count > 0)
                {
                    DataSet dsMerge = new DataSet();
                    DataSet dsTemp = new DataSet();

                    for (var ctr = 0; ctr < dtCompany.Rows.Count; ctr++)
                    {
                        OpenDB();
                        dsTemp = new DataSet();

                        // item.sCompanyCode is switched to each company in turn, so after the loop
                        // it holds the last company's code.
                        item.sCompanyCode = dtCompany.Rows[ctr]["CODE"].ToString().Trim();

                        bResult = newReport.GetCompanyAddress(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.sYear, item.sRCBNo);
                        if (!bResult)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // Any duplicate adjustment aborts the whole run and downloads
                        // InvalidData.txt; bResult is set false so btnGenerate_Click stops.
                        StringBuilder sBuilder = mIrasApiAdapter.CheckDuplicateAdjustment(item, ref DbConn);
                        if (sBuilder.Length > 0)
                        {
                            GenerateTextFile(sBuilder.ToString(), "InvalidData.txt");
                            MsgBoxPayroll(Page, MessageIcon.Info, "IR8A Adjustment duplicate found!");
                            bResult = false;
                            return;
                        }

                        PrepareData();

                        var totalCount = new TotalCount();
                        string ls = string.Empty;
                        // GetIR8AParameter leaves its tables in DbConn.dbDataSet, which is why the
                        // data set is taken from the connection right after the call.
                        bResult = newReport.GetIR8AParameter(ref DbConn, false, item, ref totalCount, ref ZerorizeList, ref ls);
                        if (!bResult)
                        {
                            throw new Exception(DbConn.ErrMsg);
                        }

                        dsTemp = DbConn.dbDataSet;

                        // The first company's data set supplies the schema; Merge with
                        // preserveChanges true then adds each company's rows, combining rows that
                        // share a primary key.
                        if (dsMerge.Tables.Count == 0)
                            dsMerge = dsTemp.Clone();

                        dsMerge.Merge(dsTemp, true);

                        // Resetting the connection's data set keeps the next company's call from
                        // seeing this company's tables.
                        DbConn.dbDataSet = new DataSet();
                        dsTemp = null;
                    }


                    if (item.IsMcoVersion)
                    {
                        dsMerge = newReport.MergeDuplicateData(dsMerge);
                    }

                    bResult = InsertIr8ar(ref DbConn, dsMerge);
                }
            }
            else
            {
                // Single-company path: the same duplicate check, preparation and parameter load on
                // the open connection, inserting straight from DbConn.dbDataSet.
                StringBuilder sBuilder = mIrasApiAdapter.CheckDuplicateAdjustment(item, ref DbConn);
                if (sBuilder.Length > 0)
                {
                    GenerateTextFile(sBuilder.ToString(), "InvalidData.txt");
                    MsgBoxPayroll(Page, MessageIcon.Info, "IR8A Adjustment duplicate found!");
                    return;
                }

                PrepareData();

                var totalCount = new TotalCount();
                string ls = string.Empty;
                bResult = newReport.GetIR8AParameter(ref DbConn, false, item, ref totalCount, ref ZerorizeList, ref ls);
                if (!bResult)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                bResult = InsertIr8ar(ref DbConn, DbConn.dbDataSet);
            }

            if (!bResult)
            {
                throw new Exception(DbConn.ErrMsg);
            }
        }

        /// <summary>
        /// Selects the employees for this batch and fills the pay-code lists in item for the
        /// parameter load. "A" and "J" batches use the adjustment employee list with item.sPARAM
        /// set to that indicator, every other indicator the full list with item.sPARAM "O"; both
        /// lists are sorted by EMP_NAME.
        /// </summary>
        private void PrepareData()
        {
            string empno = string.Empty;
            string empno2 = string.Empty;
            DataTable dt = new DataTable();
            var mIrasApiAdapter = new IrasApiAdapter();
            var mAdapter = new CommonAdapter();

            if (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J")
            {
                item.sPARAM = ddlBatchIndi.SelectedValue;
                bResult = mIrasApiAdapter.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    dt = dt.AsEnumerable()
                            .OrderBy(c => c["EMP_NAME"])
                            .CopyToDataTable();
                }
            }
            else
            {
                item.sPARAM = "O";
                bResult = mIrasApiAdapter.GetAllEmployee(ref DbConn, false, item, ref dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    dt = dt.AsEnumerable()
                            .OrderBy(c => c["EMP_NAME"])
                            .CopyToDataTable();
                }
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // Builds two lists of employee numbers: rows E1 and E2 give "E1','E2','", cut by
                // three characters to "E1','E2", and "E1,E2,", cut by one to "E1,E2". The quoted
                // form goes into sEmployeeList and sEmp2, the plain form into sEmpAll_SP; with no
                // rows, these fields keep their earlier values.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    empno += dt.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                    empno2 += dt.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                }

                if (empno != string.Empty)
                    empno = empno.Substring(0, empno.Length - 3);

                if (empno2 != string.Empty)
                    empno2 = empno2.Substring(0, empno2.Length - 1);

                item.sEmployeeList = empno;
                item.sEmp2 = empno;
                item.sEmpAll_SP = empno2;
            }

            // Pay codes are gathered only when processed data is not used (not "1"); otherwise
            // these fields stay as they are.
            if (item.IsUseProcessedData != "1")
            {
                if (PayrollSession.CasualLabourSystem == "1")
                {
                    // Only with the casual labour system on; the adapter's "T" counts as true.
                    item.CASUAL_EE_BORN_BY_ER = (mAdapter.IsCasualEeBornByEr(ref DbConn, true) == "T" ? true : false);
                }

                item.FORMAT = sFormat;
                // The gross pay codes are read before GetAllAllownace and the other codes after
                // it; a failed GetAllAllownace prompts and returns without the remaining codes,
                // leaving bResult false.
                item.sPayCodeGrossWage = GetGrossPayCode();
                item.sBatchIndicator = ddlBatchIndi.SelectedValue;
                item.IsESubmission = true;
                bResult = mAdapter.GetAllAllownace(ref DbConn, true, item);
                if (!bResult)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    return;
                }

                item.sPayCodeBonus = GetBonusPayCode();
                item.sPayCodeDirectorFees = GetDirectorPayCode();
                item.sPayCodeGrossCommision = GetCommissionPayCode();
                item.sPayCodePension = GetPensionPayCode();
                item.sPayCodeTransPort = GetTransportPayCode();
                item.sPayCOdeEntertainment = GetEntertainmentPayCode();
                item.sPayCodeOther = GetOtherAllowPayCode();
                item.sPayCodeGratuity = GetGratuityPayCode();
                item.sPayCodeCompensation = GetCompensationPayCode();
                item.sPayCodeNoticePay = GetNoticePayPayCode();
                item.sPayCodeExGratia = GetExGratiaPayCode();
                item.sPayCodeOtherLumpSum = GetOtherLumpSumPayCode();
                item.sPayCodeOtherFundContribution = GetOtherFundContribution();
                item.sLifeInsuranceDeduction = GetLifeInsurancePremiumDeduction();
                item.sPayCodeBenefitInKind = GetBenefitInKind();
            }
        }

        /// <summary>
        /// Writes one IR8AR row per distinct employee in dt_IR8E_MAIN, using that employee's first
        /// income row and first deduction row plus any listed benefit-in-kind amounts. Returns true
        /// for an empty or missing main table; a failed lookup or insert rolls back, closes the
        /// connection and returns false.
        /// </summary>
        private bool InsertIr8ar(ref DbConnect dbConnect, DataSet ds)
        {
            List<String> listEmpNo;
            bool bSuccess = true;
            var mIrasApiAdapter = new IrasApiAdapter();
            DataTable dtEx = new DataTable();

            // Only BFIELD values matching these names, compared in upper case, are copied, and
            // each becomes an IR8AR column key exactly as listed.
            var ColNameList = new List<string>{ "COST_OF_HOME", "INTEREST_PAYMENT", "FREE_HOLIDAY", 
                "EDUCATIOANL_EXPENSE", "NON_MONETORY_AWARD", "CLUD_FEE", "ASSET_GAIN", "VEHICLE_COST", 
                "CAR_BENEFIT", "LIFE_INSURANCE" };

            DataTable dtMain = ds.Tables["dt_IR8E_MAIN"];
            DataTable dtIncome = ds.Tables["dt_IR8E_INCOME"];
            DataTable dtDeduct = ds.Tables["dt_Deduct"];

            
            if (dtMain == null || dtMain.Rows.Count == 0)
            {
                return bSuccess;
            }

            // Distinct trimmed employee numbers, so an employee appearing in several main rows is
            // inserted once.
            listEmpNo = dtMain.AsEnumerable().Select(r => r["EMP_NO"].ToString().Trim()).Distinct().ToList();

            Dictionary<string, object> mIR81Dict = null;

            for (int i = 0; i < listEmpNo.Count; i++)
            {
                mIR81Dict = new Dictionary<string, object>();
                DataRow mIRow = dtIncome.AsEnumerable().FirstOrDefault(r => r["EMP_NO"].ToString().Trim() == listEmpNo[i]); 
                DataRow mDRow = dtDeduct.AsEnumerable().FirstOrDefault(r => r["EMP_NO"].ToString().Trim() == listEmpNo[i]); 

                // An employee with no income row gets no IR8AR row.
                if (mIRow == null)
                {
                    continue;
                }

                mIR81Dict.Add("EMPCODE", mIRow["EMP_NO"].ToString().Trim());
                mIR81Dict.Add("USERID", item.sUserID);
                mIR81Dict.Add("BATCH_IND", item.sBatchIndicator);
                // TYPE is stored as the char 'C'.
                mIR81Dict.Add("TYPE", 'C');
                mIR81Dict.Add("GROSSWAGE", mIRow["GROSSWAGE"].ToString().Trim());
                mIR81Dict.Add("BONUS", mIRow["BONUS"].ToString().Trim());
                mIR81Dict.Add("ENTERAMT", mIRow["ENTERAMT"].ToString().Trim());
                mIR81Dict.Add("TRANSAMT", mIRow["TRANSAMT"].ToString().Trim());
                mIR81Dict.Add("OTHERAMT", mIRow["OTHERAMT"].ToString().Trim());
                mIR81Dict.Add("NSPAMT", mIRow["NSP"].ToString().Trim());
                mIR81Dict.Add("COMMISSIONAMT", mIRow["COMMISSIONAMT"].ToString().Trim());
                mIR81Dict.Add("LIPD", mIRow["LIPD"].ToString().Trim());
                mIR81Dict.Add("DIRECTORFEE", mIRow["DIRECTORFEE"].ToString().Trim());
                mIR81Dict.Add("VARIANCE", mIRow["EREXCESSVOL"].ToString().Trim());
                mIR81Dict.Add("CPFEE", mIRow["EECONTRIBUTE"].ToString().Trim());
                mIR81Dict.Add("GRATUITY1", mIRow["GRATUITY_AMT"].ToString().Trim());
                mIR81Dict.Add("GRATUITY2", mIRow["NOTICEPAY_AMT"].ToString().Trim());
                mIR81Dict.Add("GRATUITY3", mIRow["COMPENSATION_AMT"].ToString().Trim());
                mIR81Dict.Add("GRATUITY4", mIRow["EX_GRATIA_AMT"].ToString().Trim());
                mIR81Dict.Add("GRATUITY5", mIRow["OTHERS_AMT"].ToString().Trim());


                FormsAdapter ffmFot = new FormsAdapter();

                // Benefit-in-kind rows are fetched for the login year and item.sCompanyCode, which
                // in the multi-company path is the last company of the loop.
                if (!ffmFot.GetPayrollBenefitInKind(ref DbConn, mIRow["EMP_NO"].ToString().Trim(), WebUtil.LoginSession.Year, item.sCompanyCode, ref dtEx))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    bSuccess = false;
                    return bSuccess;
                }
                else
                {
                    if (dtEx != null && dtEx.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtEx.Rows)
                        {
                            // Amounts are formatted with group separators and two decimals under
                            // the current culture, so 1234.5 gives "1,234.50" in an English
                            // culture, and a blank value gives "0.00"; a second row with the same
                            // BFIELD makes Dictionary.Add throw.
                            String Amt = dr["BENEFIT_IN_KIND"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["BENEFIT_IN_KIND"].ToString().Trim())) : "0.00";

                            if (ColNameList.Contains(dr["BFIELD"].ToString().Trim().ToUpper()))
                            {
                                mIR81Dict.Add(dr["BFIELD"].ToString().Trim().ToUpper(), Amt);
                            }
                        }
                    }
                }


                // FUND1 and FUND2 are added only when a deduction row exists; otherwise those
                // columns are not supplied.
                if (mDRow != null)
                {
                    mIR81Dict.Add("MOSQ", mDRow["FUND1"].ToString().Trim());
                    mIR81Dict.Add("OTHER_FUND", mDRow["FUND2"].ToString().Trim());
                }

                // Each employee is inserted as soon as its dictionary is complete, so a failure
                // part way rolls back through DbConn.
                if (!mIrasApiAdapter.InsertTable(ref DbConn, true, "IR8AR", mIR81Dict, ""))
                {
                    DbConn.TransRollback();
                    CloseDB();
                    bSuccess = false;
                    return bSuccess;
                }
            }

            return bSuccess;
        }



        /// <summary>
        /// Looks for hire dates after the IRAS year and for payroll records after an employee's
        /// last payment. Found rows are listed in InvalidEmployee.txt, sent as a download, and
        /// false is returned; if either query fails, the connection's error is shown and false is
        /// returned.
        /// </summary>
        public bool CheckInvalidEmpNo()
        {
            bool bSuccess = true;
            CommonAdapter mAdapter = new CommonAdapter();
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();

            bool bResult = mAdapter.IsFutureHiredDateHavePayrollThisYear(ref DbConn, true, item, ref dt, true);
            bool bResult2 = mAdapter.IsPreviousYearLastPaymentHavePayrollThisYear(ref DbConn, true, item, ref dt2, true);

            // Both queries must succeed before either list is reported.
            if (bResult && bResult2)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    #region Write to text file

                    sb.Append("Following employee(s) has invalid hired date (hired date greater than current IRAS year).\r\nPlease check & input the previous hired date and/ or resignation date at IRAS -> Update Employee -> Update commencement/cessation date page.");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    sb.Append("     Employee No        \t\tName                                                  Hired Date");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        sb.Append("     " + dt.Rows[i]["EMP_NO"].ToString().Trim() + "                              " + dt.Rows[i]["EMP_NAME"].ToString().Trim() + "                              " + Convert.ToDateTime(dt.Rows[i]["HIRED_DATE"]).ToShortDateString());
                        sb.Append("\r\n");
                    }
                    bSuccess = false;

                    #endregion
                }

                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    sb.AppendLine("Following employee(s) has invalid payroll transaction record (payroll transaction date greater than last payment date).\r\nPlease check again.");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    sb.Append("     Employee No        \t\tName                                         Last Payment Date");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");

                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        sb.Append("     " + dt2.Rows[i]["EMP_NO"].ToString().Trim() + "                              " + dt2.Rows[i]["EMP_NAME"].ToString().Trim() + "                              " + Convert.ToDateTime(dt2.Rows[i]["LAST_PAYMENT_DATE"]).ToShortDateString());
                        sb.Append("\r\n");
                    }
                    bSuccess = false;
                }

                // One file holds both sections when both lists have rows.
                if (!bSuccess)
                    GenerateTextFile(sb.ToString(), "InvalidEmployee.txt");

                return bSuccess;
            }
            else
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                return false;
            }
        }

        /// <summary>
        /// Fills the employee-detail template with every table of the data set and three header
        /// values, returning the workbook, or null when the data set is null or an error occurs;
        /// errors are shown to the user rather than thrown.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReportDetailAll(DataSet ds)
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string _tempaltePathDtl = "../IrasTemplate/ApiEmployeeDetailByAllType.xls";

                if (!string.IsNullOrEmpty(_tempaltePathDtl))
                {
                    xls.Open(this.MapPath(_tempaltePathDtl));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            fr.SetValue("dt_Date", DateTime.Now.ToShortDateString());
                            fr.SetValue("UserID", item.sUserID);
                            // An empty query code is shown as "ALL".
                            fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL"));
                        }
                        else
                        {
                            return null;
                        }

                        fr.Run(xls);

                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is recognised from the message text; the collector is forced and
                // the user is asked to shorten the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Renders the first sheet as an A4 PDF and sends it as an attachment; Response.End ends
        /// the request, so nothing after a call to this method runs.
        /// </summary>
        private void ExportToPDF(FlexCel.Core.ExcelFile xls, string PdfFileName)
        {
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                    {
                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                        xls.ActiveSheet = 1;
                        pdf.Workbook = xls;
                        pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                        // Rows are auto-fitted first; PrintToFit with 0 vertical pages fits the
                        // width and lets the height run over as many pages as needed.
                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        pdf.Workbook.PrintToFit = true;
                        pdf.Workbook.PrintNumberOfVerticalPages = 0;
                        pdf.BeginExport(ms);
                        pdf.ExportSheet();
                        pdf.EndExport();

                        ms.Position = 0;

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + PdfFileName + ".pdf");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(ms.ToArray());
                        // The IsHasCheckingReport cookie is emptied and fileDownloadToken carries
                        // TokenValue back to the browser.
                        Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                    }

                }
            }
        }

        #endregion


        #region Generate Report

        /// <summary>
        /// Fetches the submitted IRAS messages for the chosen batch through the service client and
        /// downloads them as one text file, separated by a line of # characters; nothing happens
        /// when no rows come back.
        /// </summary>
        protected void btnSubmittedIrasReport_Click(object sender, EventArgs e)
        {
            var mIrasApiServiceClient = new IrasApiBALClient();
            var param = new BO.IrasApi();
            var token = GetAccessToken();
            param.USERID = PayrollSession.sUserId;
            param.COMPANY_CODE = item.sCompanyCode;
            param.YEAR = WebUtil.LoginSession.Year;
            param.USER_IC = txtUserIC.Text;
            param.SUB_STATUS = "SubmittedIrasMessage";
            param.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            DataSet ds = mIrasApiServiceClient.GetEmployeeDetailPivot(param, token);


            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                var dt = ds.Tables[0];

                string txt = string.Empty;
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    if (i > 0)
                    {
                        txt += "\r\n\r\n################################################################################################\r\n\r\n";
                    }

                    txt += dt.Rows[i]["IRAS_MESSAGE"].ToString().Trim();
                }
                GenerateTextFile(txt, "IRAS_API_SubmittedMessage.txt");
            }
        }

        /// <summary>
        /// Fetches submitted ("Y") employee details for the chosen batch and sends them as the
        /// SubmittedEmployeeListingAPI PDF. hidSubmitType is "Y" during the call; when a PDF is
        /// sent, Response.End means the reset after it does not run.
        /// </summary>
        protected void btnSubmittedReportSummary_Click(object sender, EventArgs e)
        {
            var mIrasApiServiceClient = new IrasApiBALClient();
            var param = new BO.IrasApi();
            var token = GetAccessToken();
            param.USERID = PayrollSession.sUserId;
            param.COMPANY_CODE = item.sCompanyCode;
            param.YEAR = WebUtil.LoginSession.Year;
            param.USER_IC = txtUserIC.Text;
            hidSubmitType.Value = "Y";

            param.SUB_STATUS = "Y";
            param.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            DataSet ds = mIrasApiServiceClient.GetEmployeeDetailPivot(param, token);

            var report = CreateReportDetailAll(ds);
            var reportname = "SubmittedEmployeeListingAPI";
            if (report != null) ExportToPDF(report, reportname); else MsgBoxPayroll(Page, MessageIcon.Error, "Data not found.");
            hidSubmitType.Value = string.Empty;
        }
        #endregion

        #region Dropdown List

        /* Begin Generate Data */
        protected void ddlBatchIndi_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same visibility rule as on first load: revision only for "A" and "R".
            ddlRevision.Visible = ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "R";
            lblRevision.Visible = ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "R";

            if (ddlBatchIndi.SelectedValue == "O")
            {
                chkIsNegative.Enabled = false;
            }
            else
            {
                chkIsNegative.Enabled = true;
            }

            // LoadAPI reloads the grid for the new indicator, then the production date rule from
            // Page_Load is applied again.
            LoadAPI();

            if (hidIsProduction.Value == "P")
            {
                if (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.iIrasYear.ToString() + "-01-05"))
                {
                    btnSubmit.Enabled = false;                 
                }
            }
        }

        protected void ddlRevision_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads the grid for the new revision, then reapplies the production date rule.
            LoadAPI();

            if (hidIsProduction.Value == "P")
            {
                if (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.iIrasYear.ToString() + "-01-05"))
                {
                    btnSubmit.Enabled = false;
                }
            }
        }

        /* End Generate Data */


        /* Begin Report */
        protected void ddlSubmittedBatch_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same negative-conversion rule as GenerateIr8ar, keyed on the submitted-batch list.
            if (ddlSubmittedBatch.SelectedValue == "O")
            {
                chkIsNegative.Checked = false;
                chkIsNegative.Enabled = false;
            }
            else
            {
                chkIsNegative.Enabled = true;
            }

            LoadAPI();
        }

        /* End Report */
        #endregion

        protected void btnCorPass_Click(object sender, EventArgs e)
        {
            // Clears any earlier login state before ApexApi starts a new one; the button stays
            // disabled until a later GetApiData finds a token.
            System.Web.HttpContext.Current.Session["attempt_fail_Count"] = null;
            System.Web.HttpContext.Current.Session["start_counting_timer"] = null;
            Session["guid_corpPass_apex_token"] = null;
            ApexApi();
            btnCorPass.Enabled = false;
            hidApiRefresh.Value = "1";
        }

        /// <summary>
        /// Page method that checks whether the CorpPass login has produced a token. It returns a
        /// countdown number while waiting, "0" when the wait is over without a token, "Error - "
        /// plus the interface's text when the exchange fails, and "success" once the token is
        /// stored in place of the GUID and the 20-minute timer has started.
        /// </summary>
        [WebMethod]
        public static string RefreshApiTokenChecker(Dictionary<string, object> param)
        {
            string accesstoken = string.Empty;
            try
            {
                // A missing flag means the popup counts as open (1); APEXWindowClosed sets it to
                // 0.
                if (System.Web.HttpContext.Current.Session["corpPass_window_closed"] == null)
                    System.Web.HttpContext.Current.Session["corpPass_window_closed"] = 1;

                
                // Countdown: the first call sets 90 and each later call subtracts one, so
                // successive calls see 90, 89, 88 and so on; ResetCorpasCall, btnCorPass_Click and
                // the success path set it back to null.
                if (System.Web.HttpContext.Current.Session["attempt_fail_Count"] != null)
                {
                    System.Web.HttpContext.Current.Session["attempt_fail_Count"] = (int)System.Web.HttpContext.Current.Session["attempt_fail_Count"] - 1;
                }
                else
                {
                    System.Web.HttpContext.Current.Session["attempt_fail_Count"] = 90;
                }

                int tempCountDown = (int)System.Web.HttpContext.Current.Session["attempt_fail_Count"];

                string tempMsg = string.Empty;

                // Without a pending GUID, a closed popup ends the wait with "0" and clears both
                // counters; otherwise the current countdown is returned.
                if (System.Web.HttpContext.Current.Session["guid_corpPass_apex_token"] != null)
                {
                    tempMsg = System.Web.HttpContext.Current.Session["guid_corpPass_apex_token"].ToString();
                }
                else
                {
                    if ((int)System.Web.HttpContext.Current.Session["corpPass_window_closed"] == 0)
                    {
                        System.Web.HttpContext.Current.Session["attempt_fail_Count"] = null;
                        System.Web.HttpContext.Current.Session["corpPass_window_closed"] = null;
                        return "0";
                    }
                    return tempCountDown.ToString();
                }

                ApiDllParam();
                // A failed exchange clears the countdown and returns the interface's message.
                if (!_apexApiInterface.GetCorPassToken(ref accesstoken, "APEX_CORPPASS_TOKEN_URL", tempMsg))
                {
                    System.Web.HttpContext.Current.Session["attempt_fail_Count"] = null;
                    return "Error - " + accesstoken;
                }
                

                // Empty token: stop with "0" once the countdown reaches 0 or the popup has closed,
                // otherwise keep waiting.
                if (accesstoken == null || accesstoken == "")
                {
                    if ((int)System.Web.HttpContext.Current.Session["attempt_fail_Count"] == 0 || 
                        (int)System.Web.HttpContext.Current.Session["corpPass_window_closed"] == 0)
                    {
                        System.Web.HttpContext.Current.Session["attempt_fail_Count"] = null;
                        System.Web.HttpContext.Current.Session["corpPass_window_closed"] = null;
                        return "0";
                    }

                    return tempCountDown.ToString();
                }
                
                // The access token replaces the GUID, so later TryParse checks treat the session
                // value as a ready token; start_counting_timer opens the 20-minute window checked
                // by Validate and Submit.
                System.Web.HttpContext.Current.Session["guid_corpPass_apex_token"] = accesstoken;
                System.Web.HttpContext.Current.Session["attempt_fail_Count"] = null;
                System.Web.HttpContext.Current.Session["start_counting_timer"] = DateTime.Now;
                return "success";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Sends text as a downloadable file: the message is written to memory with StreamWriter's
        /// default UTF-8 encoding, the response is cleared and replaced with the file, and cookies
        /// are added. SuppressContent and CompleteRequest keep the page markup from following the
        /// file, but unlike Response.End they do not stop the calling method, so callers keep
        /// running after this returns.
        /// </summary>
        protected void GenerateTextFile(string message, string fileName)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter writer = new StreamWriter(ms);
            byte[] b = null;

            writer.Write(message);
            writer.Flush();
            writer.Close();
            b = ms.ToArray();
            ms.Flush();
            ms.Close();
            Response.Buffer = true;
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            Response.AddHeader("Content-Length", b.Length.ToString());
            Response.BinaryWrite(b);
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

            // Session["IsHasCheckingReport"] is copied into the field before being cleared, so the
            // caller can still use IsHasCheckingReport in its next message; the cookie carries the
            // same value, or an empty one.
            if (Session["IsHasCheckingReport"] != null) IsHasCheckingReport = Session["IsHasCheckingReport"].ToString();
            if (IsHasCheckingReport != string.Empty)
                Response.AppendCookie(new HttpCookie("IsHasCheckingReport", IsHasCheckingReport));
            else
                Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));

            Session["IsHasCheckingReport"] = null;



            Response.Flush();
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// ViewDetail stores the record id in Session and opens the summary page in a dialog; the
        /// download commands look the record up in the grid table cached by GetData and send
        /// DOCUMENTDATA or IRAS_MESSAGE as data_&lt;id&gt;.json.
        /// </summary>
        protected void GvMain_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DownloadJson" || e.CommandName == "DownloadJsonMessage" || e.CommandName == "ViewDetail")
            {
                var recordId = e.CommandArgument.ToString();

                if (e.CommandName == "ViewDetail")
                {
                    Session["dt_summary_recordId"] = recordId;
                    string uri = "IRAS_IR8ASummary2026.aspx?";
                    ShowDialogPopup(Page, uri, true);
                }
                else
                {
                    DataTable dtAll = Session["gvMain"] as DataTable;
                    if (dtAll != null)
                    {
                        // The id is placed in quotes inside a DataTable.Select filter; when no row
                        // matches, nothing is sent.
                        DataRow[] foundRows = dtAll.Select("RECORDID = '" + recordId + "'");
                        if (foundRows.Length > 0)
                        {
                            DataRow dr = foundRows[0];
                            string content = string.Empty;
                            // A DBNull column converts to an empty string, giving an empty file.
                            if (e.CommandName == "DownloadJson" && dr["DOCUMENTDATA"] != null)
                            {
                                content = dr["DOCUMENTDATA"].ToString();
                            }
                            else if (e.CommandName == "DownloadJsonMessage" && dr["IRAS_MESSAGE"] != null)
                            {
                                content = dr["IRAS_MESSAGE"].ToString();
                            }

                            string fileName = "data_" + recordId + ".json";
                            Response.Clear();
                            Response.ContentType = "application/json";
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                            Response.Write(content);
                            Response.Flush();
                            Response.SuppressContent = true;
                            HttpContext.Current.ApplicationInstance.CompleteRequest();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs per row during GetData's DataBind, after status codes were turned into Pass or Fail
        /// text; a blank status hides the message download link.
        /// </summary>
        protected void GvMain_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView dr = (DataRowView)e.Row.DataItem;

                string iras_status = dr["IRAS_STATUSCODE"]?.ToString();

                LinkButton viewbutton = (LinkButton)e.Row.FindControl("btnDownloadMessage");

                if (string.IsNullOrWhiteSpace(iras_status))
                {
                    viewbutton.Visible = false;
                }
            }
        }

        /// <summary>
        /// Returns "L" when the login year is below the cut-off year in the code and "C" otherwise;
        /// a non-numeric year makes Convert.ToInt32 throw.
        /// </summary>
        private string GetIr8aType()
        {
            if (Convert.ToInt32(WebUtil.LoginSession.Year) < 2025)
            {
                return "L";
            }

            return "C";
        }

        /// <summary>
        /// Posts the request as JSON to a gateway endpoint with two tenant headers taken from the
        /// access token: the SQL Server name with any Azure SQL host suffix removed, so "tenant1"
        /// plus that suffix becomes "tenant1", and the company key. Exceptions are rethrown with
        /// the same message and the original as inner exception.
        /// </summary>
        protected WebApiResponse<TResponse> CallIrasAPI<TObject, TResponse>(TObject request)
            where TObject : class
            where TResponse : class
        {
            try
            {
                var tokenInfo = GetAccessToken();

                Dictionary<string, object> param = new Dictionary<string, object>();

                var db = tokenInfo.SqlServer;
                if (tokenInfo.SqlServer.EndsWith(".database.windows.net"))
                {
                    db = tokenInfo.SqlServer.Replace(".database.windows.net", "");
                }

                param["X-Tenant-ID"] = db;
                param["X-Tenant-Database-ID"] = tokenInfo.CompanyKey;
                // The period, cycle and open DbConn of this page are handed to the adapter, so
                // callers open the connection first.
                var client = new WebAPIAdapter("LORREREX", DbConn, tokenInfo, item.sPeriod, item.sCycle, WebApiType.gateway);
                var response = client.SendRequest<TObject, TResponse>("LorrerexIrasApi", WebApiRequestMethod.POST, request, WebApiContentType.json, param);

                return response;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Parses a stored IRAS message into IrasApiResponseModel with Newtonsoft.Json, registering
        /// NullToDefaultConverter for int, DateTime and decimal; malformed JSON throws, and the
        /// callers skip a null result.
        /// </summary>
        private IrasApiResponseModel ConvertToIrasApiResponseModel(string irasMessage)
        {

            JsonSerializerSettings s = new JsonSerializerSettings();
            s.Converters.Add(new NullToDefaultConverter<int>());
            s.Converters.Add(new NullToDefaultConverter<DateTime>());
            s.Converters.Add(new NullToDefaultConverter<decimal>());
            IrasApiResponseModel model = JsonConvert.DeserializeObject<IrasApiResponseModel>(irasMessage, s);
            return model;
        }

        #region get Data
        /// <summary>
        /// Each pay-code getter below follows this shape: ask CommonAdapter for the codes using
        /// item and DbConn, and on failure prompt, close the connection and return the string as
        /// the adapter left it.
        /// </summary>
        protected string GetGrossPayCode()
        {
            var mAdapter = new CommonAdapter();
            string grossPayCode = string.Empty;
            if (!mAdapter.GetGrossSalaryPayCode(ref DbConn, true, item, ref grossPayCode))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return grossPayCode;
            }

            return grossPayCode;
        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeBonus.
        /// </summary>
        protected string GetBonusPayCode()
        {
            var adapter = new CommonAdapter();
            string lstDirshfFee = string.Empty;
            if (!adapter.GetBonusPayCode(ref DbConn, true, item, ref lstDirshfFee))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return lstDirshfFee;
            }

            return lstDirshfFee;
        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeDirectorFees.
        /// </summary>
        protected string GetDirectorPayCode()
        {
            var mAdapter = new CommonAdapter();
            string directorFee = string.Empty;
            if (!mAdapter.GetDirectorPayCode(ref DbConn, true, item, ref directorFee))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return directorFee;
            }

            return directorFee;
        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeGrossCommision.
        /// </summary>
        protected string GetCommissionPayCode()
        {
            var mAdapter = new CommonAdapter();
            string Commission = string.Empty;
            if (!mAdapter.GetCommisionPayCode(ref DbConn, true, item, ref Commission))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return Commission;
            }

            return Commission;
        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodePension.
        /// </summary>
        protected string GetPensionPayCode()
        {
            var mAdapter = new CommonAdapter();
            string pensionPayCode = string.Empty;
            if (!mAdapter.GetPensionPayCode(ref DbConn, true, item, ref pensionPayCode))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return pensionPayCode;
            }

            return pensionPayCode;
        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeTransPort.
        /// </summary>
        protected string GetTransportPayCode()
        {
            var mAdapter = new CommonAdapter();
            string transportPayCode = string.Empty;
            if (!mAdapter.GetTransportPayCode(ref DbConn, true, item, ref transportPayCode))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return transportPayCode;
            }

            return transportPayCode;
        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCOdeEntertainment.
        /// </summary>
        protected string GetEntertainmentPayCode()
        {
            var mAdapter = new CommonAdapter();
            string entertainmentPayCode = string.Empty;
            if (!mAdapter.GetEntertainmentPayCode(ref DbConn, true, item, ref entertainmentPayCode))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return entertainmentPayCode;
            }

            return entertainmentPayCode;
        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeOther.
        /// </summary>
        protected string GetOtherAllowPayCode()
        {
            var mAdapter = new CommonAdapter();
            string OtherAllow = string.Empty;
            if (!mAdapter.GetOtherAllowPayCode(ref DbConn, true, item, ref OtherAllow))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return OtherAllow;
            }

            return OtherAllow;
        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeGratuity.
        /// </summary>
        protected string GetGratuityPayCode()
        {
            var mAdapter = new CommonAdapter();
            string Gratuity = string.Empty;
            if (!mAdapter.GetGratuityPayCode(ref DbConn, true, item, ref Gratuity))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return Gratuity;
            }

            return Gratuity;

        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeCompensation.
        /// </summary>
        protected string GetCompensationPayCode()
        {
            var mAdapter = new CommonAdapter();
            string Compensation = string.Empty;
            if (!mAdapter.GetCompensionPayCode(ref DbConn, true, item, ref Compensation))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return Compensation;
            }

            return Compensation;

        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeNoticePay.
        /// </summary>
        protected string GetNoticePayPayCode()
        {
            var mAdapter = new CommonAdapter();
            string NoticePay = string.Empty;
            if (!mAdapter.GetNoticePayPayCode(ref DbConn, true, item, ref NoticePay))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return NoticePay;
            }

            return NoticePay;

        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeExGratia.
        /// </summary>
        protected string GetExGratiaPayCode()
        {
            var mAdapter = new CommonAdapter();
            string ExGratia = string.Empty;
            if (!mAdapter.GetExGratiaPayCode(ref DbConn, true, item, ref ExGratia))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return ExGratia;
            }

            return ExGratia;

        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeOtherLumpSum.
        /// </summary>
        protected string GetOtherLumpSumPayCode()
        {
            var mAdapter = new CommonAdapter();
            string OtherLumpSum = string.Empty;
            if (!mAdapter.GetOtherLumpSumPayCode(ref DbConn, true, item, ref OtherLumpSum))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return OtherLumpSum;
            }

            return OtherLumpSum;

        }

        /// <summary>
        /// Same shape, with a second reference argument whose value is stored in item.sBfield only
        /// when the lookup succeeds.
        /// </summary>
        protected string GetBenefitInKind()
        {
            var mAdapter = new CommonAdapter();
            string BenefitInKind = string.Empty;
            string bfield = string.Empty;
            if (!mAdapter.GetBenefitInKind(ref DbConn, true, item, ref BenefitInKind, ref bfield))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return BenefitInKind;
            }
            else
            {
                item.sBfield = bfield;
            }

            return BenefitInKind;

        }

        /// <summary>
        /// Same shape; the result becomes item.sPayCodeOtherFundContribution.
        /// </summary>
        protected string GetOtherFundContribution()
        {
            var mAdapter = new CommonAdapter();
            string OtherMosque = string.Empty;
            if (!mAdapter.GetOtherFundContribution(ref DbConn, true, item, ref OtherMosque))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return OtherMosque;
            }

            return OtherMosque;

        }

        /// <summary>
        /// Same shape, but the error goes through MsgBoxPayroll instead of MsgBox.ErrPrompt; the
        /// result becomes item.sLifeInsuranceDeduction.
        /// </summary>
        protected string GetLifeInsurancePremiumDeduction()
        {
            var mAdapter = new CommonAdapter();
            string LifeInsurance = string.Empty;
            if (!mAdapter.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, item, ref LifeInsurance))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return LifeInsurance;
            }

            return LifeInsurance;
        }



        #endregion

    }
}
