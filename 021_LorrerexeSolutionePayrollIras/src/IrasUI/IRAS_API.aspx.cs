/*
 * Sets up a web form for IRAS API filing of yearly employee income forms, showing either a
 * generate, validate and submit layout or a submitted-records view depending on the "param" query
 * value. Page_Load shapes the controls on first load. When multi-company mode is on and the
 * session company is "ALL", it fills the company drop-down from the registration number. On every
 * request it copies the login and payroll session tokens into the shared item object. Database
 * calls sit between OpenDB and CloseDB. If the company load or the ID lookup fails, an error is
 * shown and the load ends.
 */
using System;
using System.Web.UI;
using System.Security.Cryptography;
using System.Web;
using System.Xml.XPath;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ObjectLayer;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Session tokens re-read in Page_Load. loginToken gives the year and period values, and
        /// ePayrollToken gives the company, country, user and query settings.
        /// </summary>
        LoginToken loginToken;
        PayrollToken ePayrollToken;

        protected HtmlForm form1;
        protected ScriptManager scriptmanger1;
        protected UpdatePanel updatepanel1;
        protected HtmlInputHidden hidApiRefresh;
        protected HtmlInputHidden BlockSubmit;
        protected HtmlInputHidden TokenValue;
        protected HtmlInputHidden hidIsProduction;
        protected HtmlInputHidden hidByPass;
        protected HtmlInputHidden hidProxyUrl;
        protected Label lblHeader;
        protected Label lblApiUrl;
        protected DropDownList ddlCompanyCodeByRcbNo;
        protected Label lblIdOfPerson;
        protected CheckBox chkByTaxAgent;
        protected TextBox txtUserIC;
        protected CheckBox chkIR8A;
        protected TextBox txtIR8A;
        protected Label lblTotalIR8A;
        protected Label lbl1;
        protected LinkButton liViewIR8ASummary;
        protected LinkButton liViewIR8A;
        protected CheckBox chkIR8S;
        protected TextBox txtIR8S;
        protected Label lblTotalIR8S;
        protected Label lbl2;
        protected LinkButton liViewIR8S;
        protected CheckBox chkA8A;
        protected TextBox txtAppendix8A;
        protected Label lblTotalA8A;
        protected Label lbl3;
        protected LinkButton liViewA8A;
        protected CheckBox chkA8B;
        protected Label lblTotalA8B;
        protected Label lbl4;
        protected LinkButton liViewA8B;
        protected CheckBox chkSupp;
        protected TextBox txtSupp;
        protected Label lblTotalSupp;
        protected Label lbl5;
        protected LinkButton liViewSupp;
        protected HtmlGenericControl tableSubmittedBatch;
        protected DropDownList ddlSubmittedBatch;
        protected LinkButton btnSubmittedReportSummary;
        protected LinkButton btnSubmittedIrasReport;
        protected HtmlGenericControl fieldGenerate;
        protected CheckBox chkGeneratePayZero;
        protected CheckBox chkExclude21;
        protected HtmlTable tableBatch;
        protected CheckBox chkIsNegative;
        protected DropDownList ddlNameofCpf;
        protected LinkButton btnDetailMessage;
        protected HtmlGenericControl fieldProxy;
        protected HtmlTable table1;
        protected TextBox txtProxyDomain;
        protected TextBox txtProxyUser;
        protected TextBox txtProxyPassword;
        protected HtmlTable tableGenerate;
        protected Button btnGenerate;
        protected Label lblStep2;
        protected Button btnValidate;
        protected HtmlTableCell tdCorpPass;
        protected Button btnCorPass;
        protected Label lblStep4;
        protected Button btnSubmit;
        protected Label lblCorpPassExpired;
        protected Label lblCountExpired;
        protected Label lblTotalCount;
        protected Button btnLoadCallBack;
        protected HiddenField hidSubmitType;

        /// <summary>
        /// Returns the stored company code, or string.Empty when the session entry is missing or
        /// empty, so callers compare only with string.Empty.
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
        /// <summary>
        /// The steps guarded by !IsPostBack set up controls and session values once. The copying of
        /// tokens into item runs on every postback too, so item is filled again each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sFormat = "EINCOMETAXAPI";
            // Cleared on every request, including postbacks.
            Session["success_year_off_assessment"] = null;

            // When the query has no "param" entry, RequestQueryString supplies the value. "V" and
            // "C" select the generate, validate and submit layout; any other value selects the
            // submitted-records view.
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

            string sCan_IC = string.Empty;

            if (!IsPostBack)
            {
                if (ApiType == "V" || ApiType == "C")
                {
                    lblHeader.Text = "IRAS API - Generate,Validate & Submit";

                    fieldGenerate.Visible = true;
                    tableBatch.Visible = true;
                    tableGenerate.Visible = true;

                    lblTotalCount.Visible = true;

                    tableSubmittedBatch.Visible = false;

                    // "C" hides the person ID box and enables the CorpPass button. "V" shows the
                    // ID box and disables that button.
                    if (ApiType == "C")
                    {
                        txtUserIC.Visible = false;
                        lblIdOfPerson.Visible = false;

                        btnCorPass.Enabled = true;
                    }
                    else
                    {
                        txtUserIC.Visible = true;
                        lblIdOfPerson.Visible = true;

                        btnCorPass.Enabled = false;
                    }

                    // The proxy fields show only when the hidden proxy flag holds "T".
                    if (hidProxyUrl.Value != "T")
                        fieldProxy.Visible = false;
                    else
                        fieldProxy.Visible = true;

                }
                else
                {
                    lblHeader.Text = "IRAS API - Submitted Records";

                    fieldGenerate.Visible = false;
                    tableBatch.Visible = false;
                    tableGenerate.Visible = false;
                    lblTotalCount.Visible = false;
                    tableSubmittedBatch.Visible = true;
                    fieldProxy.Visible = false;

                    // In the submitted-records view the form-type check boxes are disabled, so the
                    // selection can't be changed.
                    chkA8A.Enabled = false;
                    chkA8B.Enabled = false;
                    chkIR8S.Enabled = false;
                    chkIR8A.Enabled = false;
                    chkSupp.Enabled = false;
                }
            }

            // sCan_IC starts from the ID kept in session. It is passed by ref to the lookup below,
            // which may replace it before it fills txtUserIC.
            if (Session["iras_api_submission_ic"] != null)
                sCan_IC = Session["iras_api_submission_ic"].ToString().Trim();

            // Only "1" turns on multi-company mode; any other value gives false.
            item.IsMcoVersion = (PayrollSession.IsMcoVersion == "1" ? true : false);


            if (!IsPostBack)
            {
                lblCountExpired.Text = "";
                CommonAdapter adt = new CommonAdapter();
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                item.sCompanyCode = PayrollSession.sCompanyCode;
                Session["CheckList"] = null;

                OpenDB();
                chkExclude21.Checked = true;
                // In multi-company mode with company "ALL", the list holds every company under the
                // registration number. Otherwise it holds just the session company.
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    DataTable dtCompany = new DataTable();
                    if (!adt.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, PayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    if (dtCompany.Rows.Count > 0)
                    {
                        // Adds a computed column that joins the second column with the first in
                        // brackets, e.g. "X" and "A01" give "X [A01]". Binding a DataTable uses
                        // its DefaultView, so the sort orders the list by the second column.
                        // Columns are taken by position, so the adapter's column order matters.
                        DataColumn dcDescCode = dtCompany.Columns.Add("DESC_CODE");
                        dcDescCode.Expression = dtCompany.Columns[1].ColumnName + "+' ['+" + dtCompany.Columns[0].ColumnName + "+']'";
                        dtCompany.DefaultView.Sort = dtCompany.Columns[1].ColumnName + " ASC";
                    }

                    ddlCompanyCodeByRcbNo.DataSource = dtCompany;
                    ddlCompanyCodeByRcbNo.DataBind();

                    // A company picked earlier in the session is reselected if it is still listed;
                    // otherwise the first entry is selected. Either way item.sCompanyCode follows
                    // the drop-down.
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
                }
                else
                {
                    // Single-company mode adds one item whose text and value are both the session
                    // code, so later reads of SelectedValue return that code.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }

                // The lookup uses item and may overwrite sCan_IC. On failure it shows the database
                // error, closes the connection and ends the load.
                if (!adt.GetNricFromCompaniesForAPIsubmission(ref DbConn, false, item, ref sCan_IC))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Closed before GetApiData, which runs outside this OpenDB/CloseDB pair.
                CloseDB();

                GetApiData();

                // Builds an upper-case prefix from the company code, e.g. " a01 " becomes "A01_".
                sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";
                itemIR8.YEAR = ((LoginToken)Session["LoginToken"]).Year;
                itemIR8.LOGIN_COMPANYCODE = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                itemIR8.LOGIN_COUNTRY = ((PayrollToken)Session["PayrollToken"]).Country.ToString().Trim();

                txtUserIC.Text = sCan_IC;

                // A "Y" parameter hides the person ID fields after they were set above.
                if (item.sPARAM == "Y")
                {
                    lblIdOfPerson.Visible = false;
                    txtUserIC.Visible = false;
                }
            }

            // The as-casts give null for a missing or mismatched session entry. The null checks
            // below guard the copying into item.
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            if (!IsPostBack)
            {
                // The negative-amendment check box shows only when the payroll setting is "1".
                // When hidden, it is also unchecked so it can't carry a stale tick.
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

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // A login year of 2023 gives iIrasYear 2024, periods 202301 to 202312 and
                // previous-year periods 202201 to 202212. The "31/12/" string is parsed with the
                // current culture, which must read the day first.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // When the payroll token has no user ID, the login employee number is used
                // instead.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }


                // In multi-company mode the company is read from the drop-down on every request,
                // so a postback picks up the current choice. Otherwise the payroll token's company
                // is used.
                if (item.IsMcoVersion)
                {
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                }
                else
                    item.sCompanyCode = ePayrollToken.SCompanyCode;

                item.sCountryName = ePayrollToken.Country;

                // Only "SINGAPORE" sets a currency code; other countries leave sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {

                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;

                }
            }

            // "ALL" at this point means no single company was resolved. The user is sent to the
            // company access page and the rest of the load is skipped.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                Lorrerex.WebUtil.MsgBox.PromptAndRedirectToParent(Page, "Please select the company", @"../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }
            else
            {

                item.sUquery = adtEG.EmsGlobalQuery();

                if (!IsPostBack)
                {
                    // On first load the per-form totals held in session are cleared, along with
                    // ZerorizeList.
                    ZerorizeList = string.Empty;
                    Session["total_ir8a"] = null;
                    Session["total_a8a"] = null;
                    Session["total_8s"] = null;
                    Session["total_8asupp"] = null;
                    Session["total_8b"] = null;
                    Session["total_a8a_p"] = null;
                }
            }


            if (!IsPostBack)
            {
                OpenDB();
                CommonAdapter adt = new CommonAdapter();

                // Multi-company mode checks for supplementary data by registration number and
                // year; otherwise by year only. A failure is shown only as information, and the
                // load goes on with whatever IsSupp holds.
                if (item.IsMcoVersion)
                {
                    bResult = adt.CheckSupplementaryByRCB(ref DbConn, true, item.sRCBNo, item.sYear, ref IsSupp);
                }
                else
                {
                    bResult = adt.CheckSupplementary(ref DbConn, true, item.sYear, ref IsSupp);
                }

                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, DbConn.ErrMsg);
                }

                CloseDB();
                adt = null;

                Session["is_supp"] = IsSupp;

                // Only "T", after trimming, ticks and enables the supplementary check box; any
                // other value clears and disables it. The raw value is also saved in session as
                // is_supp.
                if (IsSupp.Trim() != "T")
                {
                    chkSupp.Checked = false;
                    chkSupp.Enabled = false;
                }
                else
                {
                    chkSupp.Checked = true;
                    chkSupp.Enabled = true;
                }
            }


            // When wages are hidden for this user, a warning is shown and the generate, validate
            // and submit buttons are disabled on every request, including postbacks.
            if (ePayrollToken.SIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You do not have access to view due to Hide Wage Query.");
                btnGenerate.Enabled = false;
                btnValidate.Enabled = false;
                btnSubmit.Enabled = false;
            }

            // Registers the client-side confirm and alert dialogs on each request.
            JqueryConfirmDialog(MessageIcon.Info, 300);
            JqueryAlertBox(MessageIcon.Info, "AlertUserToNotAllowed");
            JqueryAlertBox(MessageIcon.Warning, "AlertCorpassInfo");

            // In production ("P"), submission stays disabled on first load while today is on or
            // before 5 January of iIrasYear. Formatting today and parsing it back drops the time,
            // so all of 5 January counts. With iIrasYear Y, the button is off through 5 January of
            // Y and enabled from the 6th.
            if (hidIsProduction.Value == "P" && !IsPostBack)
            {
                if (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.iIrasYear.ToString() + "-01-05"))
                {
                    btnSubmit.Enabled = false;
                }
            }
        }

    }
}
