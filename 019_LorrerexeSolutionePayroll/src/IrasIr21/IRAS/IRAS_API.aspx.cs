/*
 * Prepares, validates and submits employee income-tax documents through a remote IRAS API service
 * client, or, in its other mode, lists batches that were already submitted. Page_Load reads the
 * mode from the query string and resolves company, year and user from session tokens. On first
 * load only, it also fills the company list, looks up a submitter identity and calls GetApiData.
 * GetApiData reads header rows from the service and sets per-document counts, status labels and
 * view links, then enables buttons from those counts, the first row's status and the configured
 * endpoint. btnSubmit_Click sends the batch, gathers the returned code and message pairs into
 * session text and writes them to a text file. State is shared through Session entries and the
 * item object, which Page_Load fills before any click handler runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data;
using System.Drawing;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.IRAS;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// Result of the supplementary-period check in Page_Load; a false value only raises a
        /// warning, and the page goes on loading.
        /// </summary>
        private bool bResult;
        /// <summary>
        /// Both tokens are read from Session again on every request, after the first-load block,
        /// and supply year, period, user and company settings for item.
        /// </summary>
        private LoginToken loginToken;
        private EPayrollToken ePayrollToken;
        private int iZeroCount = 0;

        private decimal sum1 = 0;
        private decimal sum2 = 0;
        private decimal sum3 = 0;
        private decimal sum4 = 0;
        private decimal total1 = 0;
        private decimal total2 = 0;
        private decimal total3 = 0;
        private decimal total4 = 0;
        private decimal item18 = 0;
        private decimal item19 = 0;
        private decimal item20 = 0;
        private decimal item21 = 0;
        private decimal item33 = 0;
        private decimal item34 = 0;
        private decimal item35 = 0;
        private decimal item36 = 0;
        private decimal item37 = 0;
        private decimal item38 = 0;
        private decimal item50 = 0;
        private decimal item51 = 0;
        private decimal item52 = 0;
        private decimal item53 = 0;
        private decimal item54 = 0;
        private decimal item55 = 0;
        private decimal ERISitem19 = 0;
        private decimal ERISitem20 = 0;
        private decimal ERISitem21 = 0;
        private decimal ERISitem22 = 0;
        private decimal ERISitem23 = 0;
        private decimal ERISitem24 = 0;

        private decimal MOA351 = 0;
        private decimal MOA352 = 0;
        private decimal MOA353 = 0;
        private decimal MOA354 = 0;
        private decimal MOA304 = 0;
        private decimal MOA305 = 0;
        private decimal MOA317 = 0;
        private decimal MOA318 = 0;
        private decimal MOA337 = 0;
        private decimal MOA338 = 0;
        private decimal MOA339 = 0;
        private decimal MOA601 = 0;
        private decimal MOA319 = 0;
        private decimal MOA355 = 0;
        private decimal MOA356 = 0;
        private decimal MOA346 = 0;
        private decimal MOA347 = 0;
        private decimal MOA348 = 0;
        private decimal MOA357 = 0;
        private decimal MOA358 = 0;
        private decimal MOA602 = 0;
        private decimal MOA603 = 0;
        private decimal MOA604 = 0;
        private decimal MOA730 = 0;
        private decimal MOA731 = 0;
        private decimal MOA732 = 0;
        private decimal MOA710 = 0;
        private decimal MOA711 = 0;
        private decimal MOA712 = 0;
        private decimal MOA713 = 0;
        private decimal MOA714 = 0;
        private decimal MOA715 = 0;
        private decimal MOA716 = 0;
        private decimal MOA717 = 0;
        private decimal MOA718 = 0;
        private decimal MOA719 = 0;
        private decimal MOA720 = 0;
        private decimal MOA721 = 0;
        private decimal MOA722 = 0;
        private decimal MOA723 = 0;
        private decimal MOA724 = 0;
        private decimal MOA725 = 0;
        private decimal MOA726 = 0;
        private decimal MOA727 = 0;
        private decimal MOA728 = 0;
        private decimal MOA729 = 0;

        protected HtmlForm form1;
        protected ScriptManager scriptmanger1;
        protected UpdatePanel updatepanel1;
        protected HtmlInputHidden TokenValue;
        protected Label lblHeader;
        protected Label lblApiUrl;
        protected DropDownList ddlCompanyCodeByRcbNo;
        protected Label lblIdOfPerson;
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
        protected TextBox txtAppendix8B;
        protected Label lblTotalA8B;
        protected Label lbl4;
        protected LinkButton liViewA8B;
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
        protected DropDownList ddlNameofCpf;
        protected LinkButton btnDetailMessage;
        protected HtmlTable tableGenerate;
        protected Button btnGenerate;
        protected Button btnValidate;
        protected Button btnSubmit;
        protected Label lblTotalCount;
        protected Button btnLoadCallBack;
        protected HiddenField hidSubmitType;

        /// <summary>
        /// Remembered company for the multi-company list; a missing or blank entry yields
        /// string.Empty, so callers only need to compare against string.Empty.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                    return Session["IRAS.SelectedCompanyCode"].ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Runs on every request. It sets the layout from the param value: "V" shows the generate,
        /// validate and submit controls, and anything else shows the submitted-batch controls. Only
        /// on first load does it fill the company list and call GetApiData. On every request it
        /// then rebuilds item's year, period and company fields from the session tokens, runs the
        /// supplementary check and applies access limits.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sFormat = "EINCOMETAXAPI";
            Session["success_year_off_assessment"] = null;

            // Without a param value, item.sPARAM keeps whatever it already holds, and any value
            // other than "V" selects the submitted-records layout.
            if (Request.QueryString["param"] != null)
                item.sPARAM = Request.QueryString["param"];

            string sUserIc = string.Empty;

            if (item.sPARAM == "V")
            {
                lblHeader.Text = "IRAS API - Generate,Validate & Submit";
                fieldGenerate.Visible = true;
                tableBatch.Visible = true;
                tableGenerate.Visible = true;
                lblTotalCount.Visible = true;
                tableSubmittedBatch.Visible = false;
            }
            else 
            {
                lblHeader.Text = "IRAS API - Submitted Records";
                fieldGenerate.Visible = false;
                tableBatch.Visible = false;
                tableGenerate.Visible = false;
                lblTotalCount.Visible = false;
                tableSubmittedBatch.Visible = true;
            }

            // Identity saved by the last submission that reached the end of btnSubmit_Click; on
            // first load it is only the starting value for the lookup below.
            if (Session["iras_api_submission_ic"] != null)
                sUserIc = Session["iras_api_submission_ic"].ToString().Trim();

            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            if (!IsPostBack)
            {
                CommonAdapter adpCommon = new CommonAdapter();
                
                item.sCompanyCode = EPayrollSession.sCompanyCode;
                item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;

                OpenDB();

                chkExclude21.Checked = true;

                // In the multi-company version with code "ALL", the list is filled with every
                // company sharing the registration number; otherwise it holds just the current
                // company code.
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    DataTable dt = new DataTable();
                    // On failure the database error is shown and the connection closed before
                    // returning, so GetApiData and the identity box are skipped for this load.
                    if (!adpCommon.LoadCompanyByUEN(ref DbConn, false, ref dt, EPayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (dt.Rows.Count > 0)
                    {
                        // Adds a computed column joining the second column with the first in
                        // brackets, e.g. "Alpha" and "A01" give "Alpha [A01]". It also sorts the
                        // default view on the second column, which is the view a bound DataTable
                        // supplies.
                        dt.Columns.Add("DESC_CODE").Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                        dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    }

                    ddlCompanyCodeByRcbNo.DataSource = dt;
                    ddlCompanyCodeByRcbNo.DataBind();

                    // A remembered company that is still in the list is reselected, and a stale
                    // one falls back to the first entry; in both branches item.sCompanyCode
                    // follows the list's selected value.
                    if (SESSION_SelectedCompanyCode != string.Empty)
                    {
                        if (ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null)
                            ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;
                        else
                            ddlCompanyCodeByRcbNo.SelectedIndex = 0;

                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                    else 
                    {
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                }
                else
                {
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }

                // sUserIc is passed by reference, so the lookup can replace the value taken from
                // session before it is shown in txtUserIC.
                if (!adpCommon.GetNricFromCompaniesForAPIsubmission(ref DbConn, false, item, ref sUserIc))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // The connection is closed before GetApiData, which works through the service
                // client rather than DbConn.
                CloseDB();

                GetApiData();

                // Trimmed, upper-cased code with a trailing underscore, e.g. " a01 " becomes
                // "A01_".
                sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";
                itemIR8.YEAR = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year;
                itemIR8.LOGIN_COMPANYCODE = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim(); 
                itemIR8.LOGIN_COUNTRY = ((EPayrollToken)Session["EPayrollToken"]).Country.ToString().Trim();

                txtUserIC.Text = sUserIc;

                // The identity box is needed only for submitting, so it is hidden in the
                // submitted-records layout.
                if (item.sPARAM != "V")
                {
                    lblIdOfPerson.Visible = false;
                    txtUserIC.Visible = false;
                }
            }

            loginToken = (Session["LoginToken"]) as LoginToken;
            ePayrollToken = (Session["EPayrollToken"]) as EPayrollToken;

            // The negative-amendment option appears only when the setting is "1"; otherwise it is
            // also unchecked, so a hidden box cannot keep a checked state.
            if (EPayrollSession.Iras_negative_amend == "1")
                chkIsNegative.Visible = true;
            else
            { 
                chkIsNegative.Visible = false;
                chkIsNegative.Checked = false;
            }

            item.sProfileCode = EPayrollSession.sCompanyProfileCode;

            // With income year Y, the assessment year is Y+1, the period range is "Y01" to "Y12"
            // and the previous-year range is "(Y-1)01" to "(Y-1)12". For example, Y = 2000 gives
            // 2001, "200001" to "200012" and "199901" to "199912".
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = System.Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Both strings are parsed with the current culture, so "31/12/" is read as the
                // last day of the year only under a day-first date format.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";

                item.sFromLastPeriod = (System.Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (System.Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId; 

                // When the token has no user id, the employee number stands in as the user id.
                if (string.IsNullOrEmpty(item.sUserID))
                    item.sUserID = item.sEmpNo;

                // In the multi-company version, the company comes from the list on every request,
                // so a postback uses whatever is currently selected.
                if (item.IsMcoVersion)
                {
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;
                }
                else
                    item.sCompanyCode = ePayrollToken.SCompanyCode;

                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" sets a country code; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                    default:
                        break;
                }
            }

            // This check runs after the first-load block, so GetApiData has already been called by
            // the time the user is prompted and redirected; the return skips the supplementary
            // check and the access limits below.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }

            item.sUquery = adtEG.EmsGlobalQuery();

            OpenDB();

            CommonAdapter adpCommom = new CommonAdapter();
            string sSupplementaryPer = string.Empty;

            // The supplementary check opens and closes its own connection; its failure is shown as
            // a warning and does not stop the page.
            bResult = adpCommom.CheckSupplementary(ref DbConn, true, item.sYear, ref sSupplementaryPer);

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg);
            }

            CloseDB();

            adpCommom = null;

            // The first load clears ZerorizeList and the session totals, so counts from an earlier
            // visit are not carried into this one.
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

            // This runs after GetApiData, so for a wage-hidden user it overrides any button state
            // GetApiData set.
            if (ePayrollToken.SIsWageHIde == "Y")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "You do not have access to view due to Hide Wage Query.");
                btnGenerate.Enabled = false;
                btnValidate.Enabled = false;
                btnSubmit.Enabled = false;
            }

            JqueryConfirmDialog(MessageIcon.Warning, 250);
        }

        /// <summary>
        /// Fetches the header for the selected company, year, user and batch, then sets totals,
        /// status labels, view links, button states and the endpoint label. It expects up to three
        /// tables: per-document rows, an employee count, and configuration rows. When fewer tables
        /// come back, the later steps fall back to their defaults.
        /// </summary>
        protected void GetApiData()
        {
            IrasApiService.IrasApiBALClient client = new IrasApiService.IrasApiBALClient();

            IrasApi itemIrasAPI = new IrasApi();
            // The access token is passed along with the request on the service call below.
            AccessToken accessToken = GetAccessToken();

            itemIrasAPI.USERID = EPayrollSession.sUserId;
            itemIrasAPI.COMPANY_CODE = item.sCompanyCode;
            itemIrasAPI.YEAR = LoginSession.Year;
            itemIrasAPI.SUB_STATUS = item.sPARAM;

            // The submitted-records layout reads its batch from ddlSubmittedBatch and asks for
            // status "S"; any other param, including "V", is sent as the status unchanged with the
            // batch from ddlBatchIndi.
            if (item.sPARAM == "Y")
                itemIrasAPI.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            else
                itemIrasAPI.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

            if (item.sPARAM == "Y")
                itemIrasAPI.SUB_STATUS = "S";

            DataSet data = client.LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(itemIrasAPI, accessToken);

            // Buttons start disabled and the session message entries start empty, so nothing from
            // an earlier load is kept when the service returns no data.
            lblTotalCount.Text = "";
            btnValidate.Enabled = false;
            btnSubmit.Enabled = false;

            Session["iras_message_session"] = null;
            Session["iras_statuscode_session"] = null;

            // Decides whether Submit is enabled at the end of this method.
            bool validateEmpty = false;

            if (data != null && data.Tables.Count > 0)
            {
                DataTable table = data.Tables[0];

                // Counts, status labels and links are reset before the rows are read, so document
                // types with no row show zero, "-" and no link.
                lblTotalA8A.Text = "0";
                lblTotalA8B.Text = "0";
                lblTotalIR8S.Text = "0";
                lblTotalIR8A.Text = "0";
                liViewA8A.Visible = false;
                liViewA8B.Visible = false;
                liViewIR8A.Visible = false;
                liViewIR8S.Visible = false;
                liViewIR8ASummary.Visible = false;
                lbl1.Text = "-";
                lbl2.Text = "-";
                lbl3.Text = "-";
                lbl4.Text = "-";

                if (table != null && table.Rows.Count > 0)
                {
                    int iA8A = 0;
                    int iA8B = 0;
                    int iIR8S = 0;
                    int iIR8A = 0;
                    string status = string.Empty;

                    // Each row adds its TOTAL to its document's count, so two IR8A rows with 3 and
                    // 5 show 8. The status label shows the last matching row's status: "V" Pass,
                    // "Y" Submitted, "F" Fail. A nonzero count ticks that document's checkbox and
                    // shows its view link. The labels map as lbl1 IR8A, lbl2 IR8S, lbl3 A8A and
                    // lbl4 A8B, and other DOCUMENTID values are skipped.
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        if (table.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8A")
                        {
                            iA8A = iA8A + Convert.ToInt32(table.Rows[i]["TOTAL"]);
                            lblTotalA8A.Text = iA8A.ToString();

                            status = table.Rows[i]["SUB_STATUS"].ToString();
                            if (status == "V")
                            {
                                lbl3.Text = "Pass";
                                validateEmpty = true;
                            }
                            if (status == "Y")
                            {
                                validateEmpty = false;
                                lbl3.Text = "Submitted";
                            }
                            if (status == "F")
                            {
                                lbl3.Text = "Fail";
                            }
                            if (lblTotalA8A.Text != "0")
                            {
                                chkA8A.Checked = true;
                                liViewA8A.Visible = true;
                            }
                        }
                        if (table.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8A")
                        {
                            iIR8A = iIR8A + Convert.ToInt32(table.Rows[i]["TOTAL"]);
                            lblTotalIR8A.Text = iIR8A.ToString();

                            status = table.Rows[i]["SUB_STATUS"].ToString();
                            if (status == "V")
                            {
                                lbl1.Text = "Pass";
                                validateEmpty = true;
                            }
                            if (status == "Y")
                            {
                                validateEmpty = false;
                                lbl1.Text = "Submitted";
                            }
                            if (status == "F")
                            {
                                lbl1.Text = "Fail";
                            }
                            if (lblTotalIR8A.Text != "0")
                            {
                                chkIR8A.Checked = true;
                                liViewIR8A.Visible = true;
                                liViewIR8ASummary.Visible = true;
                            }
                        }
                        if (table.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8S")
                        {
                            iIR8S = iIR8S + Convert.ToInt32(table.Rows[i]["TOTAL"]);
                            lblTotalIR8S.Text = iIR8S.ToString();

                            status = table.Rows[i]["SUB_STATUS"].ToString();
                            if (status == "V")
                            {
                                lbl2.Text = "Pass";
                                validateEmpty = true;
                            }
                            if (status == "Y")
                            {
                                validateEmpty = false;
                                lbl2.Text = "Submitted";
                            }
                            if (status == "F")
                            {
                                lbl2.Text = "Fail";
                            }
                            if (lblTotalIR8S.Text != "0")
                            {
                                chkIR8S.Checked = true;
                                liViewIR8S.Visible = true;
                            }
                        }
                        if (table.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8B")
                        {
                            iA8B = iA8B + Convert.ToInt32(table.Rows[i]["TOTAL"]);
                            lblTotalA8B.Text = iA8B.ToString();

                            status = table.Rows[i]["SUB_STATUS"].ToString();
                            if (status == "V")
                            {
                                lbl4.Text = "Pass";
                                validateEmpty = true;
                            }
                            if (status == "Y")
                            {
                                validateEmpty = false;
                                lbl4.Text = "Submitted";
                            }
                            if (status == "F")
                            {
                                lbl4.Text = "Fail";
                            }
                            if (lblTotalA8B.Text != "0")
                            {
                                chkA8B.Checked = true;
                                liViewA8B.Visible = true;
                            }
                        }
                    }

                    // After the loop, only the first row decides: validateEmpty ends true only if
                    // its IRAS_STATUSCODE is "200" and its SUB_STATUS is neither "Y" nor "F". This
                    // replaces whatever the loop set.
                    if (table.Rows[0]["IRAS_STATUSCODE"].ToString().Trim() == "200")
                    {
                        validateEmpty = true;
                    } 
                    else 
                    {
                        validateEmpty = false;
                    }

                    if (table.Rows[0]["SUB_STATUS"].ToString().Trim() == "Y")
                    {
                        validateEmpty = false; 
                    }

                    if (table.Rows[0]["SUB_STATUS"].ToString().Trim() == "F")
                    {
                        validateEmpty = false;
                    }

                    // The first row's message and code are kept in session; a non-empty message
                    // makes btnDetailMessage visible below.
                    Session["iras_message_session"] = table.Rows[0]["IRAS_MESSAGE"].ToString();
                    Session["iras_statuscode_session"] = table.Rows[0]["IRAS_STATUSCODE"].ToString();

                    // Passing false leaves both report links as they are, so they stay usable when
                    // rows exist.
                    DisableLinkButton(btnSubmittedIrasReport, false, item.sPARAM);
                    DisableLinkButton(btnSubmittedReportSummary, false, item.sPARAM);
                }
                else
                {
                    // With a table but no rows, every document checkbox is ticked and the counts
                    // show zero, while the submitted-report links are grayed out and disabled.
                    lblTotalA8A.Text = "0";
                    lblTotalA8B.Text = "0";
                    lblTotalIR8S.Text = "0";
                    lblTotalIR8A.Text = "0";
                    lbl1.Text = "-";
                    lbl2.Text = "-";
                    lbl3.Text = "-";
                    lbl4.Text = "-";
                    chkA8A.Checked = true;
                    chkA8B.Checked = true;
                    chkIR8S.Checked = true;
                    chkIR8A.Checked = true;

                    liViewA8A.Visible = false;
                    liViewA8B.Visible = false;
                    liViewIR8A.Visible = false;
                    liViewIR8S.Visible = false;
                    liViewIR8ASummary.Visible = false;

                    DisableLinkButton(btnSubmittedIrasReport, true, item.sPARAM);
                    DisableLinkButton(btnSubmittedReportSummary, true, item.sPARAM);
                }
            }

            if (Session["iras_message_session"] != null && Session["iras_message_session"].ToString() != string.Empty)
                btnDetailMessage.Visible = true;
            else
                btnDetailMessage.Visible = false;

            // The second table, when present, supplies the employee count shown under the buttons.
            if (data != null && data.Tables.Count > 1)
            {
                DataTable table1 = data.Tables[1];

                if (table1 != null && table1.Rows.Count > 0)
                {
                    lblTotalCount.Text = "Total Employee(s) count: " + table1.Rows[0]["TOTAL_COUNT"].ToString();
                }
            }

            // Blank labels become "0", so the Convert.ToInt32 sum below always has numbers to work
            // on, including when no table set them.
            if (lblTotalA8A.Text.Trim() == string.Empty)
                lblTotalA8A.Text = "0";
            if (lblTotalIR8A.Text.Trim() == string.Empty)
                lblTotalIR8A.Text = "0";
            if (lblTotalIR8S.Text.Trim() == string.Empty)
                lblTotalIR8S.Text = "0";
            if (lblTotalA8B.Text.Trim() == string.Empty)
                lblTotalA8B.Text = "0";

            // Validate is enabled whenever any document has records, e.g. counts 0, 0, 8 and 0 sum
            // to 8.
            if ((Convert.ToInt32(lblTotalA8A.Text) + Convert.ToInt32(lblTotalA8B.Text) + Convert.ToInt32(lblTotalIR8A.Text) + Convert.ToInt32(lblTotalIR8S.Text)) > 0)
                btnValidate.Enabled = true;
            else
                btnValidate.Enabled = false;
            
            if (validateEmpty)
                btnSubmit.Enabled = true;
            else
                btnSubmit.Enabled = false;

            // Configuration rows are scanned for CODE "API_URL". Either of the two recognised
            // endpoint values, compared after trimming and upper-casing, labels the mode and
            // returns at once, leaving the buttons as set above. A blank or any other value shows
            // a red label and disables the three action buttons. With no API_URL row at all, the
            // label and buttons are left untouched.
            if (data != null && data.Tables.Count > 2)
            {
                DataTable table2 = data.Tables[2];

                if (table2 != null && table2.Rows.Count > 0)
                {
                    for (int i = 0; i < table2.Rows.Count; i++)
                    {
                        if (table2.Rows[i]["CODE"].ToString().Trim() == "API_URL")
                        {
                            if (table2.Rows[i]["PARAMETER"].ToString().Trim().ToUpper() == "HTTPS://APISANDBOX.IRAS.GOV.SG/IRAS/SB/AISUBMISSION/SUBMIT")
                            {
                                lblApiUrl.Text = " ( API-Sandbox Testing )";
                                lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");
                                return;
                            }
                            else if (table2.Rows[i]["PARAMETER"].ToString().Trim().ToUpper() == "HTTPS://APISERVICES.IRAS.GOV.SG/IRAS/PROD/AISUBMISSION/SUBMIT")
                            {
                                lblApiUrl.Text = " ( API-Production )";
                                lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");
                                return;
                            }
                            else if (table2.Rows[i]["PARAMETER"].ToString().Trim() == string.Empty)
                            {
                                lblApiUrl.Text = " ( API-URL not found )";
                                lblApiUrl.ForeColor = System.Drawing.Color.Red;
                                DisabledButton();
                            }
                            else
                            {
                                lblApiUrl.Text = " ( API-URL Invalid )";
                                lblApiUrl.ForeColor = System.Drawing.Color.Red;
                                DisabledButton();
                            }
                        }
                    }
                }
                else
                {
                    lblApiUrl.Text = " ( API-URL not found )";
                    lblApiUrl.ForeColor = System.Drawing.Color.Red;
                    DisabledButton();
                }
            }
            else
            {
                lblApiUrl.Text = " ( API-URL not found )";
                lblApiUrl.ForeColor = System.Drawing.Color.Red;
                DisabledButton();
            }
        }

        /// <summary>
        /// With IsDisabled true, it grays the link, gives it a default cursor, removes any href
        /// attribute, sets Enabled to false and clears its client script. With IsDisabled false,
        /// the button is left as it is.
        /// </summary>
        public void DisableLinkButton(LinkButton linkButton, Boolean IsDisabled,string sParam)
        {
            if (IsDisabled)
            {
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.Color] = "gray";
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.Cursor] = "default";
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.TextDecoration] = "underline";
                linkButton.Attributes.Remove("href");

                if (linkButton.Enabled)
                    linkButton.Enabled = false;

                if (linkButton.OnClientClick != null)
                    linkButton.OnClientClick = null;
            }
        }

        /// <summary>
        /// Turns off all three action buttons; GetApiData calls this when the endpoint is missing
        /// or not recognised.
        /// </summary>
        protected void DisabledButton()
        {
            btnGenerate.Enabled = false;
            btnValidate.Enabled = false;
            btnSubmit.Enabled = false;
        }

        /// <summary>
        /// Sends the selected batch to the service with status "Y" and today's date. The returned
        /// list of code and message pairs is turned into session text and a message file named
        /// after the last code.
        /// </summary>
        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            IrasApiService.IrasApiBALClient client = new IrasApiService.IrasApiBALClient();

            IrasApi itemIrasAPI = new IrasApi();
            AccessToken accessToken = GetAccessToken();

            itemIrasAPI.USERID = EPayrollSession.sUserId;
            itemIrasAPI.COMPANY_CODE = item.sCompanyCode;
            itemIrasAPI.YEAR = LoginSession.Year;
            itemIrasAPI.USER_IC = txtUserIC.Text;
            itemIrasAPI.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
            // The hidden submit type is set before the service call, so it reads "Y" even when
            // sending fails.
            hidSubmitType.Value = "Y";

            try
            {
                List<string> IrasApiResult = new List<string>();
                itemIrasAPI.SUB_STATUS = "Y";
                // Keeps only the date part of the current time by formatting it as a short date
                // and parsing it back in the same culture.
                itemIrasAPI.SUB_DATE = Convert.ToDateTime(System.DateTime.Now.ToShortDateString());

                List<List<string>> result = client.SendToIras(itemIrasAPI, accessToken);
                string finalMessage = String.Empty;

                // Every pair's code is appended to the session message on its own line. A pair
                // with code "000000" restarts the message with "Invalid User IC."; any other pair
                // appends its message text to the running message.
                if (result.Count() > 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        IrasApiResult = result[i];

                        if (IrasApiResult[0].ToString().Trim() == "000000")
                        {
                            finalMessage = "Invalid User IC.";
                            Session["iras_message_session"] = Session["iras_message_session"] + IrasApiResult[0].ToString() + "\r\n";
                            // When the pair's message is empty, the current text is appended to
                            // itself, e.g. "Invalid User IC." becomes "Invalid User IC.Invalid
                            // User IC.".
                            finalMessage += (IrasApiResult[1].ToString() != string.Empty) ? IrasApiResult[1].ToString() : finalMessage;

                            // Only when the "000000" pair is the last one does the method show the
                            // error, focus the identity box and return. That return skips saving
                            // the identity, writing the file and setting the submit flag.
                            if (i == (result.Count() - 1))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, finalMessage);
                                txtUserIC.Focus();
                                return;
                            }
                        }
                        else
                        {
                            Session["iras_message_session"] = Session["iras_message_session"] + IrasApiResult[0].ToString() + "\r\n";
                            // Messages are joined with no separator, and an empty message doubles
                            // the text built so far.
                            finalMessage += (IrasApiResult[1].ToString() != string.Empty) ? IrasApiResult[1].ToString() : finalMessage;
                        }
                    }
                }

                // The identity is saved so that the next first load can start from it.
                Session["iras_api_submission_ic"] = txtUserIC.Text;

                // The file name uses the last pair's code, e.g.
                // "IrasApiMessage_StatusCode(200).txt". If the service returned no pairs,
                // IrasApiResult is still empty, so indexing it throws and the catch below reports
                // that.
                GenerateTextFile(finalMessage, "IrasApiMessage_StatusCode(" + IrasApiResult[0].ToString() + ").txt");
            }
            catch (Exception ex)
            {
                // Any exception, including one from the service call, is shown as an error
                // message, and execution continues to the flag below.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }

            // Set after both a normal run and a caught exception, but not after the
            // invalid-identity return above.
            Session["submit_api"] = "Y";
        }
    }
}
