/*
 * Code-behind for a web page that shows a company's yearly employment-income submission status,
 * lets the user sign in through CorpPass and then validate and submit the records. GetApiData
 * reads a DataSet with up to three tables: per-document rows, an employee total and settings. From
 * these, the session GUID and ApiType it decides the labels and which buttons are enabled. ApexApi
 * and CorpPass open a login popup and store a fresh GUID in Session["guid_corpPass_apex_token"].
 * APEXWindowClosed and btnSubmit_Click later exchange that GUID for a token. The per-thread static
 * _apexApiInterface must be rebuilt by ApiDllParam before each use.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Web.Services;
using System.Net;
using System.Linq;
using System.Collections.Generic;
using IEpayroll;
namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        /// <summary>
        /// Set to "1" after a login popup is opened by ApexApi or ResetCorpasCall.
        /// </summary>
        protected HtmlInputHidden hidApiRefresh;
        /// <summary>
        /// Set to "T" only when the production endpoint is detected and the user is one of two
        /// fixed user IDs.
        /// </summary>
        protected HtmlInputHidden BlockSubmit;
        /// <summary>
        /// "P" when the configured submission URL matches the production endpoint, otherwise
        /// cleared to "" on each GetApiData.
        /// </summary>
        protected HtmlInputHidden hidIsProduction;
        /// <summary>
        /// "F" or "T" here becomes irasapi.ByPass "false"/"true" on submit; any other value leaves
        /// ByPass unset.
        /// </summary>
        protected HtmlInputHidden hidByPass;
        /// <summary>
        /// "T" when the PROXY_URL setting is non-empty; GetApiData shows fieldProxy only in that
        /// case.
        /// </summary>
        protected HtmlInputHidden hidProxyUrl;
        protected Label lblApiUrl;
        protected CheckBox chkByTaxAgent;
        protected TextBox txtUserIC;
        protected CheckBox chkIR8A;
        /// <summary>
        /// The status labels map by position: lbl1 is IR8A, lbl2 IR8S, lbl3 A8A, lbl4 A8B and lbl5
        /// SUPP. Each shows "-", "Pass", "Submitted" or "Fail".
        /// </summary>
        protected Label lblTotalIR8A, lbl1;
        protected LinkButton liViewIR8ASummary;
        protected LinkButton liViewIR8A;
        protected CheckBox chkIR8S;
        protected Label lblTotalIR8S, lbl2;
        protected LinkButton liViewIR8S;
        protected CheckBox chkA8A;
        protected Label lblTotalA8A, lbl3;
        protected LinkButton liViewA8A;
        protected CheckBox chkA8B;
        protected Label lblTotalA8B, lbl4;
        protected LinkButton liViewA8B;
        protected CheckBox chkSupp;
        protected Label lblTotalSupp, lbl5;
        protected LinkButton liViewSupp;
        protected DropDownList ddlSubmittedBatch;
        protected LinkButton btnSubmittedReportSummary;
        protected LinkButton btnSubmittedIrasReport;
        protected DropDownList ddlBatchIndi;
        protected HtmlGenericControl fieldProxy;
        protected TextBox txtProxyDomain;
        protected TextBox txtProxyUser;
        protected TextBox txtProxyPassword;
        protected Button btnGenerate;
        protected HtmlTableCell tdCorpPass;
        protected Button btnCorPass;
        protected Label lblStep2;
        protected Button btnValidate;
        protected Label lblStep4;
        protected Button btnSubmit;
        protected Label lblCorpPassExpired;
        protected Label lblTotalCount;
        /// <summary>
        /// btnSubmit_Click sets this to "Y", so later GetApiData calls ask only for SUB_STATUS "S"
        /// headers.
        /// </summary>
        protected HiddenField hidSubmitType;
        private int Count;
        private bool corpassFlag;

        /// <summary>
        /// ThreadStatic gives every thread its own copy, starting as null on a new thread. Any
        /// method that uses it calls ApiDllParam first on the same thread.
        /// </summary>
        [ThreadStatic]
        private static IEpayroll.ApexApiInterface _apexApiInterface;

        /// <summary>
        /// Loads the header rows for the current user, company, year and batch, fills counts and
        /// status labels, and then enables Validate and Submit. Enabling depends on status code,
        /// item count, ApiType, token presence, URL settings and the dirty flag, applied in that
        /// order so later checks override earlier ones.
        /// </summary>
        protected void GetApiData()
        {
            // Outside sPARAM "Y" mode the four document checkboxes are forced on. Supplementary is
            // checked and enabled only when IsSupp, taken from Session["is_supp"] when present,
            // trims to "T".
            if (item.sPARAM != "Y")
            {
                chkA8A.Checked = true;
                chkA8B.Checked = true;
                chkIR8S.Checked = true;
                chkIR8A.Checked = true;
                if (Session["is_supp"] != null) IsSupp = Session["is_supp"].ToString();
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
            IrasApiBALClient myC = new IrasApiBALClient();
            Lorrerex.eSolution.ePayroll.BO.IrasApi irasapi = new Lorrerex.eSolution.ePayroll.BO.IrasApi();

            var token = GetAccessToken();
            irasapi.USERID = PayrollSession.sUserId;
            irasapi.COMPANY_CODE = item.sCompanyCode;

            irasapi.YEAR = LoginSession.Year;

            // After a submit (hidSubmitType "Y") the query is narrowed to status "S"; sPARAM "Y"
            // mode does the same below.
            if (hidSubmitType.Value == "Y") irasapi.SUB_STATUS = "S";

            // sPARAM "Y" mode reads the batch from the submitted-batch list, otherwise from the
            // batch indicator list.
            if (item.sPARAM == "Y") irasapi.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            else irasapi.DOCUMENT_IND = ddlBatchIndi.SelectedValue;


            if (item.sPARAM == "Y") irasapi.SUB_STATUS = "S";

            var ds = myC.LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(irasapi, token);

            lblTotalCount.Text = "";

            // Both buttons start disabled and the stored IRAS message and status code are cleared.
            // Only the checks below can re-enable the buttons or refill the message, so a failed
            // load leaves them off.
            btnValidate.Enabled = false;
            btnSubmit.Enabled = false;
            Session["iras_message_session"] = null;
            Session["iras_statuscode_session"] = null;

            bool submitFlag = false;
            bool IsDirty = false;
            // Table 0 holds one row per document type with DOCUMENTID, TOTAL, SUB_STATUS,
            // IS_DIRTY, IRAS_STATUSCODE and IRAS_MESSAGE.
            if (ds != null && ds.Tables.Count > 0)
            {
                var dt = ds.Tables[0];

                lblTotalA8A.Text = "0";
                lblTotalA8B.Text = "0";
                lblTotalIR8S.Text = "0";
                lblTotalIR8A.Text = "0";
                lblTotalSupp.Text = "0";

                liViewSupp.Visible = false;
                liViewA8A.Visible = false;
                liViewA8B.Visible = false;
                liViewIR8A.Visible = false;
                liViewIR8S.Visible = false;
                liViewIR8ASummary.Visible = false;

                lbl1.Text = "-";
                lbl2.Text = "-";
                lbl3.Text = "-";
                lbl4.Text = "-";
                lbl5.Text = "-";


                if (dt != null && dt.Rows.Count > 0)
                {
                    Int32 lTotalCountA8A = 0;
                    Int32 lTotalCountA8B = 0;
                    Int32 lTotalCountIR8A = 0;
                    Int32 lTotalCountIR8S = 0;
                    Int32 lTotalCountSupp = 0;

                    // TOTAL is summed per DOCUMENTID, so two IR8A rows with totals 3 and 4 show 7.
                    // Each status label keeps the value from the last matching row with V, Y or F.
                    // The submitFlag set inside this loop is replaced after it.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string sSubStatus = string.Empty;
                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8A")
                        {
                            lTotalCountA8A = lTotalCountA8A + Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalA8A.Text = lTotalCountA8A.ToString();

                            sSubStatus = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sSubStatus == "V")
                            {
                                lbl3.Text = "Pass";
                                submitFlag = true;
                            }

                            if (sSubStatus == "Y")
                            {
                                submitFlag = false;
                                lbl3.Text = "Submitted";
                            }

                            if (sSubStatus == "F")
                            {
                                lbl3.Text = "Fail";
                            }


                            // The view link appears only for a non-zero total; the IR8A branch
                            // also shows the IR8A summary link.
                            if (lblTotalA8A.Text != "0")
                            {
                                liViewA8A.Visible = true;
                            }

                        }
                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8A")
                        {
                            lTotalCountIR8A = lTotalCountIR8A + Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalIR8A.Text = lTotalCountIR8A.ToString();

                            sSubStatus = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sSubStatus == "V")
                            {
                                lbl1.Text = "Pass";
                                submitFlag = true;
                            }
                            if (sSubStatus == "Y")
                            {
                                submitFlag = false;
                                lbl1.Text = "Submitted";
                            }
                            if (sSubStatus == "F")
                            {
                                lbl1.Text = "Fail";
                            }

                            if (lblTotalIR8A.Text != "0")
                            {
                                liViewIR8A.Visible = true;
                                liViewIR8ASummary.Visible = true;
                            }

                        }

                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8S")
                        {
                            lTotalCountIR8S = lTotalCountIR8S + Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalIR8S.Text = lTotalCountIR8S.ToString();

                            sSubStatus = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sSubStatus == "V")
                            {
                                lbl2.Text = "Pass";
                                submitFlag = true;
                            }
                            if (sSubStatus == "Y")
                            {
                                submitFlag = false;
                                lbl2.Text = "Submitted";
                            }
                            if (sSubStatus == "F")
                            {
                                lbl2.Text = "Fail";
                            }

                            if (lblTotalIR8S.Text != "0")
                            {
                                liViewIR8S.Visible = true;
                            }

                        }

                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8B")
                        {
                            lTotalCountA8B = lTotalCountA8B + Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalA8B.Text = lTotalCountA8B.ToString();

                            sSubStatus = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sSubStatus == "V")
                            {
                                lbl4.Text = "Pass";
                                submitFlag = true;
                            }
                            if (sSubStatus == "Y")
                            {
                                submitFlag = false;
                                lbl4.Text = "Submitted";
                            }
                            if (sSubStatus == "F")
                            {
                                lbl4.Text = "Fail";
                            }

                            if (lblTotalA8B.Text != "0")
                            {
                                liViewA8B.Visible = true;
                            }

                        }
                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "SUPP")
                        {
                            lTotalCountSupp = lTotalCountSupp + Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalSupp.Text = lTotalCountSupp.ToString();

                            sSubStatus = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sSubStatus == "V")
                            {
                                lbl5.Text = "Pass";
                                submitFlag = true;
                            }
                            if (sSubStatus == "Y")
                            {
                                submitFlag = false;
                                lbl5.Text = "Submitted";
                            }
                            if (sSubStatus == "F")
                            {
                                lbl5.Text = "Fail";
                            }

                            if (lblTotalSupp.Text != "0")
                            {
                                liViewSupp.Visible = true;
                            }
                        }

                        // A single row with IS_DIRTY "1" is enough to disable Validate, CorpPass
                        // and Submit at the end of the method.
                        if (dt.Rows[i]["IS_DIRTY"].ToString().Trim() == "1") IsDirty = true; 
                    }

                    // Submit eligibility is decided by the first row only. It needs
                    // IRAS_STATUSCODE "200" and a SUB_STATUS other than "Y" or "F". For example,
                    // code "200" with status "V" allows submit, and code "200" with status "Y"
                    // blocks it.
                    if (dt.Rows[0]["IRAS_STATUSCODE"].ToString().Trim() == "200") submitFlag = true;
                    else submitFlag = false;

                    if (dt.Rows[0]["SUB_STATUS"].ToString().Trim() == "Y")
                    {
                        submitFlag = false;
                    }

                    if (dt.Rows[0]["SUB_STATUS"].ToString().Trim() == "F")
                    {
                        submitFlag = false;
                    }

                    // The first row's message and code are kept in session for use outside this
                    // method.
                    Session["iras_message_session"] = dt.Rows[0]["IRAS_MESSAGE"].ToString();
                    Session["iras_statuscode_session"] = dt.Rows[0]["IRAS_STATUSCODE"].ToString();

                    // With IsDisabled false, DisableLinkButton changes nothing, so the
                    // submitted-report links keep their current state.
                    DisableLinkButton(btnSubmittedIrasReport, false, item.sPARAM);
                    DisableLinkButton(btnSubmittedReportSummary, false, item.sPARAM);

                }
                else
                {
                    lblTotalA8A.Text = "0";
                    lblTotalA8B.Text = "0";
                    lblTotalIR8S.Text = "0";
                    lblTotalIR8A.Text = "0";
                    lblTotalSupp.Text = "0";
                    lbl1.Text = "-";
                    lbl2.Text = "-";
                    lbl3.Text = "-";
                    lbl4.Text = "-";
                    lbl5.Text = "-";

                    liViewSupp.Visible = false;
                    liViewA8A.Visible = false;
                    liViewA8B.Visible = false;
                    liViewIR8A.Visible = false;
                    liViewIR8S.Visible = false;
                    liViewIR8ASummary.Visible = false;

                    // With no header rows, both submitted-report links are greyed out and made
                    // unclickable.
                    DisableLinkButton(btnSubmittedIrasReport, true, item.sPARAM);
                    DisableLinkButton(btnSubmittedReportSummary, true, item.sPARAM);
                }
            }

            // Table 1, when present, gives the employee total from its first row's TOTAL_COUNT.
            if (ds != null && ds.Tables.Count > 1)
            {
                DataTable dt2 = ds.Tables[1];
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    lblTotalCount.Text = "Total Employee(s) count: " + dt2.Rows[0]["TOTAL_COUNT"].ToString();
                }
            }


            // Blank totals (for example when Table 0 is absent) become "0" so the Convert.ToInt32
            // sum below does not throw on an empty string.
            if (lblTotalA8A.Text.Trim() == string.Empty) lblTotalA8A.Text = "0";
            if (lblTotalIR8A.Text.Trim() == string.Empty) lblTotalIR8A.Text = "0";
            if (lblTotalIR8S.Text.Trim() == string.Empty) lblTotalIR8S.Text = "0";
            if (lblTotalA8B.Text.Trim() == string.Empty) lblTotalA8B.Text = "0";
            if (lblTotalSupp.Text.Trim() == string.Empty) lblTotalSupp.Text = "0";


            // Totals of A8A 5, A8B 0, IR8A 7, IR8S 2 and SUPP 0 give lItemCount 14; any value
            // above 0 allows Validate.
            int lItemCount = Convert.ToInt32(lblTotalA8A.Text) + Convert.ToInt32(lblTotalA8B.Text) + Convert.ToInt32(lblTotalIR8A.Text) + Convert.ToInt32(lblTotalIR8S.Text) + Convert.ToInt32(lblTotalSupp.Text);

            // The "C" path needs a session GUID from a CorpPass login. Without one nothing below
            // is re-enabled, so Validate and Submit stay disabled.
            if (ApiType == "C")
            {
                // Get SG-Apex Token Basis on 'CorpassToken'
                if (Session["guid_corpPass_apex_token"] != null)
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    string sGuid = Session["guid_corpPass_apex_token"].ToString();
                    string sToken = "";


                    if (!String.IsNullOrEmpty(sGuid))
                    {
                        // A value that parses as a GUID has not yet been exchanged and is swapped
                        // for a token through the interface. Any other non-empty value is used
                        // directly as the token.
                        if (Guid.TryParse(sGuid, out _))
                        {
                            // Rebuilds the per-thread interface from this session's DbToken before
                            // calling it.
                            ApiDllParam();

                            if (!_apexApiInterface.GetCorPassToken(ref sToken, "APEX_CORPPASS_TOKEN_URL", sGuid))
                            {
                                // Returning here skips the URL, proxy and dirty checks below, so
                                // all buttons stay as reset above.
                                MsgBoxPayroll(Page, MessageIcon.Error, "GetApiData Error - " + sGuid);
                                return;
                            }

                            if (String.IsNullOrEmpty(sToken))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, "Corpass Get Token Return Empty Token - " + sGuid);
                                return;
                            }
                        }
                        else
                        {
                            sToken = sGuid;
                        }
                    }


                    // A token alone enables Validate, but the item-count check further down can
                    // turn it off again.
                    if (sToken != null && sToken.ToString() != string.Empty)
                    {
                        btnValidate.Enabled = true;
                        btnCorPass.Enabled = true;
                        lblCorpPassExpired.Text = "CorpPass token is ready. Please proceed to Validate and Submit.";
                        lblCorpPassExpired.ForeColor = System.Drawing.Color.Green;
                    }

                    // Submit needs both the status-code result from Table 0 and a token.
                    if (submitFlag && sToken != null && sToken.ToString() != string.Empty)
                    {
                        btnSubmit.Enabled = true;
                        corpassFlag = true;
                    }
                    else
                    {
                        btnSubmit.Enabled = false;
                        corpassFlag = false;
                    }

                    if (lItemCount > 0 && sToken != null && sToken.ToString() != string.Empty)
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
            else
            {
                // For non-"C" types the CorpPass step is hidden and the remaining steps are
                // renumbered 2 and 3.
                tdCorpPass.Visible = false;
                btnCorPass.Enabled = false;
                corpassFlag = false;
                lblStep2.Text = "Step 2 - Validate";
                lblStep4.Text = "Step 3 - Submit";

                if (lItemCount > 0)
                {
                    btnValidate.Enabled = true;
                    fieldProxy.Disabled = false;
                }
                else
                {
                    btnValidate.Enabled = false;
                    fieldProxy.Disabled = true;

                }
                if (submitFlag)
                    btnSubmit.Enabled = true;
                else
                    btnSubmit.Enabled = false;
            }




            // isApiUrlEmpty is cleared for ApiType "Y" without any check. For "C" it is cleared
            // only when an APEX_CORPPASS_IRAS_URL row exists, so any other ApiType ends with
            // "API-URL setting not found" and all buttons disabled.
            bool isApiUrlEmpty = true;
            if (ApiType == "Y") isApiUrlEmpty = false;

            hidIsProduction.Value = "";
            hidProxyUrl.Value = "";
            if (ds != null && ds.Tables.Count > 2)
            {
                DataTable dtSetting = ds.Tables[2];
                if (dtSetting != null && dtSetting.Rows.Count > 0)
                {
                    // DataTable.Select uses a filter expression; only the first matching row is
                    // read for each proxy setting.
                    DataRow[] drs = dtSetting.Select("CODE='PROXY_URL'");
                    if (drs != null && drs.Length != 0)
                    {
                        if (drs[0]["PARAMETER"].ToString().Trim() != string.Empty)
                        {
                            hidProxyUrl.Value = "T";
                        }
                    }

                    drs = dtSetting.Select("CODE='PROXY_DOMAIN'");
                    if (drs != null && drs.Length != 0)
                    {
                        if (drs[0]["PARAMETER"].ToString().Trim() != string.Empty)
                        {
                            txtProxyDomain.Text = drs[0]["PARAMETER"].ToString().Trim();
                        }
                    }

                    drs = dtSetting.Select("CODE='PROXY_USER'");
                    if (drs != null && drs.Length != 0)
                    {
                        if (drs[0]["PARAMETER"].ToString().Trim() != string.Empty)
                        {
                            txtProxyUser.Text = drs[0]["PARAMETER"].ToString().Trim();
                        }
                    }

                    
                    // Only the "C" type inspects rows here. The stored value goes through
                    // IrasApiAddress.AsIras and is compared in upper case against the known
                    // sandbox and production submission endpoints. A match on either stops the
                    // scan.
                    for (int i = 0; i < dtSetting.Rows.Count; i++)
                    {
                        if (ApiType == "C")
                        {
                            if (dtSetting.Rows[i]["CODE"].ToString().Trim() == "APEX_CORPPASS_IRAS_URL")
                            {
                                isApiUrlEmpty = false;
                                if (IrasApiAddress.AsIras(dtSetting.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://SANDBOX.API.GOV.SG/IRAS/EMPLOYMENT-INCOME-RECORDS/V1/SUBMIT")
                                {
                                    lblApiUrl.Text = " (Apex-API-Sandbox Testing - CorpPass )";
                                    lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");
                                    break;
                                }
                                else if (IrasApiAddress.AsIras(dtSetting.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://PUBLIC.API.GOV.SG/IRAS/EMPLOYMENT-INCOME-RECORDS/V1/SUBMIT")
                                {
                                    lblApiUrl.Text = " (Apex-API-Production - CorpPass )";
                                    lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");
                                    hidIsProduction.Value = "P";

                                    // On production, these two user IDs get BlockSubmit "T".
                                    if (PayrollSession.sUserId.ToUpper().Trim() == "SUPPORT" || PayrollSession.sUserId.ToUpper().Trim() == "DEVADMIN")
                                    {
                                        BlockSubmit.Value = "T";
                                    }
                                    break;
                                }
                                else if (dtSetting.Rows[i]["PARAMETER"].ToString().Trim() == string.Empty)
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
            }
            else
            {
                lblApiUrl.Text = " ( API-URL setting not found )";
                lblApiUrl.ForeColor = System.Drawing.Color.Red;
                DisabledButton();
            }

            // This runs after the settings scan, so a "C" setup with no APEX_CORPPASS_IRAS_URL row
            // is disabled even if the proxy settings loaded.
            if (isApiUrlEmpty)
            {
                lblApiUrl.Text = " ( API-URL setting not found )";
                lblApiUrl.ForeColor = System.Drawing.Color.Red;
                DisabledButton();
            }

            // The proxy fields are shown only when PROXY_URL had a non-empty value.
            if (hidProxyUrl.Value != "T") fieldProxy.Visible = false;
            else fieldProxy.Visible = true;

            // Placed last so dirty data overrides every enabling decision above.
            if (IsDirty)
            {
                btnValidate.Enabled = false;
                btnCorPass.Enabled = false;
                btnSubmit.Enabled = false;
            }

        }

        /// <summary>
        /// Acts only when IsDisabled is true. It greys the link, removes its href and client click
        /// handler, and sets Enabled false so neither the browser nor a postback can trigger it.
        /// </summary>
        public void DisableLinkButton(LinkButton linkButton, bool IsDisabled, string sParam)
        {
            if (IsDisabled)
            {
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.Color] = "gray";
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.Cursor] = "default";
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.TextDecoration] = "underline";
                linkButton.Attributes.Remove("href");
                if (linkButton.Enabled)
                {
                    linkButton.Enabled = false;
                }

                if (linkButton.OnClientClick != null)
                {
                    linkButton.OnClientClick = null;
                }
            }
        }

        /// <summary>
        /// Turns off generate, validate, submit and CorpPass together and clears corpassFlag.
        /// </summary>
        protected void DisabledButton()
        {
            btnGenerate.Enabled = false;
            btnValidate.Enabled = false;
            btnSubmit.Enabled = false;
            btnCorPass.Enabled = false;
            corpassFlag = false;

        }

        /// <summary>
        /// Starts a CorpPass login through the interface. The configured URL template is filled
        /// with {0} as a new GUID and {1} as "i". For tax-agent submission "&amp;agent={2}" is
        /// appended and {2} becomes "true". A browser popup opens, and the GUID is kept in session
        /// for the later token exchange.
        /// </summary>
        protected void ApexApi()
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                string guid = Guid.NewGuid().ToString();
                string apiUrl = "";

                ApiDllParam();

                // On failure GetCorPassUrl leaves its message in apiUrl, which is then shown as
                // the error text.
                if (_apexApiInterface.GetCorPassUrl(ref apiUrl, "APEX_CORPPASS_URL"))
                {
                    string loginUrl = string.Format(apiUrl, guid, "i");
                    if (chkByTaxAgent.Checked)
                    {
                        apiUrl = apiUrl + "&agent={2}";
                        loginUrl = string.Format(apiUrl, guid, "i", "true");
                    }

                    // The script polls the popup every 500 ms. When the popup closes it posts an
                    // empty JSON body to the APEXWindowClosed page method, ignoring both success
                    // and error.
                    string script = @"
                        var externalWindow = window.open('" + loginUrl + @"', '_blank', 
                            'menubar=no, scrollbars=yes, resizable=no, width=800, height=680, top=200, left=200');
        
                        var checkWindowClosed = setInterval(function() {
                            if (externalWindow.closed) {
                                clearInterval(checkWindowClosed);

                                $.ajax({
                                    type: ""POST"",
                                    url: ""IRAS_API_APEX.aspx/APEXWindowClosed"",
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
                    ScriptManager.RegisterStartupScript(Page, typeof(Page), "show_corpPass_Login", script, true);
                    hidApiRefresh.Value = "1";
                    // The GUID is stored in the same request that registers the script, so it is
                    // in session before the popup can close and trigger APEXWindowClosed.
                    Session["guid_corpPass_apex_token"] = guid;
                }
                else
                    MsgBoxPayroll(Page, MessageIcon.Error, apiUrl);

                
            }
            catch (Exception ex)
            {
                // Logs and then rethrows, so callers such as ResetCorpasCall see the failure.
                Log("ApexApi", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Page method called by the popup script once the login window closes. It marks the window
        /// as closed and tries the GUID-to-token exchange at once. When the exchange fails or
        /// returns an empty token, the session GUID is cleared, so GetApiData and btnSubmit_Click
        /// find no login and fall back to their no-token paths.
        /// </summary>
        [WebMethod]
        public static void APEXWindowClosed()
        {
            HttpContext.Current.Session["corpPass_window_closed"] = 0;

            if (HttpContext.Current.Session["guid_corpPass_apex_token"] != null)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                string sGuid = HttpContext.Current.Session["guid_corpPass_apex_token"].ToString();
                string sToken = "";
                if (!String.IsNullOrEmpty(sGuid))
                {
                    // A non-GUID session value is left untouched here.
                    if (Guid.TryParse(sGuid, out _))
                    {
                        ApiDllParam();

                        if (!_apexApiInterface.GetCorPassToken(ref sToken, "APEX_CORPPASS_TOKEN_URL", sGuid))
                        {
                            
                            HttpContext.Current.Session["guid_corpPass_apex_token"] = null;
                            return;
                        }

                        if (String.IsNullOrEmpty(sToken))
                        {
                            HttpContext.Current.Session["guid_corpPass_apex_token"] = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the per-thread static interface from the current session's DbToken on every call,
        /// so it must run right before each use on the same thread; the static field is not shared between threads.
        /// </summary>
        private static void ApiDllParam()
        {
            DbToken dbtoken = (DbToken)HttpContext.Current.Session["DbToken"];

            // Each call creates a new instance from the session's DbToken, and sRepoType is always
            // "MSSQL".
            _apexApiInterface = new ApexApiInterface
            {
                sServer = dbtoken.Server,
                sName = dbtoken.Database,
                sUser = dbtoken.User,
                sPassword = dbtoken.Id,
                sRepoType = "MSSQL"
            };

        }

        /// <summary>
        /// Starts a login through the corppass_dist library instead of the interface. It passes the
        /// tax-agent choice, opens the returned URL and stores the GUID. It registers no
        /// close-polling script, and errors are shown to the user rather than rethrown.
        /// </summary>
        protected void CorpPass()
        {
            try{
                // Forced TLS 1.2 for External System - CorpPass API
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                string guid = Guid.NewGuid().ToString();
                corppass_dist.Corppass _corpass = new corppass_dist.Corppass();
                _corpass.IsTaxAgentSubmit = chkByTaxAgent.Checked;
                string url = _corpass.login(guid);

                string script = "window.open('" + url + "', '_blank', 'menubar=no, scrollbars=yes, resizable=no," +
                   "width=800, height=680,top=200,left=200');";
                // Uses the same script key as ApexApi. ScriptManager registers a given type and
                // key once per request, so only one of the two popups would open if both ran in
                // one request.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "show_corpPass_Login", script, true);

                Session["guid_corpPass_apex_token"] = guid;
            }
            catch(Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
        }

        /// <summary>
        /// Clears the failure counter, timer and stored GUID before ApexApi runs, because ApexApi
        /// stores the new GUID and clearing afterwards would erase it. Submit stays disabled until
        /// a new token is found.
        /// </summary>
        protected void ResetCorpasCall()
        {
            HttpContext.Current.Session["attempt_fail_Count"] = null;
            HttpContext.Current.Session["start_counting_timer"] = null;
            Session["guid_corpPass_apex_token"] = null;
            btnCorPass.Enabled = true;
            corpassFlag = true;
            btnSubmit.Enabled = false;

            ApexApi();

            hidApiRefresh.Value = "1";
        }

        /// <summary>
        /// For ApiType "C", resolves a token the same way GetApiData does. Any failure, a missing
        /// GUID or an expired timer restarts the login through ResetCorpasCall and stops. Otherwise
        /// it builds the submission, sends it, records the result messages and streams an Excel
        /// report as a download.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {

            string sSGToken = "";
            string sApexToken = "";
            if (ApiType == "C")
            {
                if (Session["guid_corpPass_apex_token"] != null)
                {
                    sApexToken = Session["guid_corpPass_apex_token"].ToString();
                    if (!String.IsNullOrEmpty(sApexToken))
                    {
                        if (Guid.TryParse(sApexToken, out _))
                        {
                            ApiDllParam();

                            if (!_apexApiInterface.GetCorPassToken(ref sSGToken, "APEX_CORPPASS_TOKEN_URL", sApexToken))
                            {
                                ResetCorpasCall();
                                MsgBoxPayroll(Page, MessageIcon.Error, "GetApiData Error - " + sApexToken);
                                return;
                            }

                            if (String.IsNullOrEmpty(sSGToken))
                            {
                                ResetCorpasCall();
                                MsgBoxPayroll(Page, MessageIcon.Error, "Corpass Get Token Return Empty Token - " + sApexToken);
                                return;
                            }
                        }
                        else
                        {
                            sSGToken = sApexToken;
                        }
                    }


                    if (sSGToken == null || sSGToken == "")
                    {
                        ResetCorpasCall();
                        MsgBoxPayroll(Page, MessageIcon.Error, "CorpPass token not found, Please login to CorpPass again.");
                        return;
                    }
                }
                else
                {
                    // With no GUID in session the login is restarted without a message.
                    ResetCorpasCall();
                    return;
                }

                // The timer is checked only when present. For example, a timer at 10:00 and a
                // click at 10:21 gives 21 minutes, which is over 20, so the login restarts.
                if (HttpContext.Current.Session["start_counting_timer"] != null)
                {
                    DateTime dt = (DateTime)HttpContext.Current.Session["start_counting_timer"];
                    if ((DateTime.Now - dt).TotalMinutes > 20)
                    {
                        ResetCorpasCall();
                        MsgBoxPayroll(Page, MessageIcon.Info, "CorpPass token is expired, Please login to CorpPass again.");
                        return;
                    }
                }
            }

            IrasApiBALClient myC = new IrasApiBALClient();
            Lorrerex.eSolution.ePayroll.BO.IrasApi irasapi = new Lorrerex.eSolution.ePayroll.BO.IrasApi();

            var token = GetAccessToken();
            irasapi.USERID = PayrollSession.sUserId;
            irasapi.COMPANY_CODE = item.sCompanyCode;

            irasapi.YEAR = LoginSession.Year;
            irasapi.USER_IC = txtUserIC.Text;
            irasapi.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

            // Switches the next GetApiData to status "S" headers.
            hidSubmitType.Value = "Y";

            irasapi.ProxyDomain = txtProxyDomain.Text.Trim();
            irasapi.ProxyPassword = txtProxyPassword.Text.Trim();
            irasapi.ProxyUser = txtProxyUser.Text;

            try
            {
                List<string> items = new List<string>();

                irasapi.SUB_STATUS = "Y";
                // Drops the time of day by formatting the current date as a short date and parsing
                // it back with the current culture.
                irasapi.SUB_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                irasapi.ApiType = ApiType;
                if(ApiType == "C")
                    irasapi.CorpassAccessToken = sSGToken;

                if (hidByPass.Value == "F") irasapi.ByPass = "false";
                if (hidByPass.Value == "T") irasapi.ByPass = "true";

                // Each result entry is a string list where index 0 is a status code and index 1 is
                // its message.
                var strResult = myC.SendToIrasApex(irasapi,token);
                String header_message = string.Empty;
                if (strResult.Count() > 0)
                {
                    for (int i = 0; i < strResult.Count; i++)
                    {
                        items = strResult[i];
                        // Code "000000" resets header_message to "Invalid User IC." and then
                        // appends index 1. When index 1 is empty, the text doubles to "Invalid
                        // User IC.Invalid User IC.". The error is shown and the method returns
                        // only when this entry is the last one.
                        if (items[0].ToString().Trim() == "000000")
                        {
                            header_message = "Invalid User IC.";
                            Session["iras_message_session"] = Session["iras_message_session"] + items[0].ToString() + "\r\n";
                            header_message += (items[1].ToString() != string.Empty ? items[1].ToString() : header_message);
                            if (i == strResult.Count() - 1)
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, header_message);
                                txtUserIC.Focus();
                                btnCorPass.Enabled = false;
                                corpassFlag = false;
                                btnSubmit.Enabled = true;
                                return;
                            }
                        }
                        else
                        {
                            // Each code is appended to the session message on its own line, and
                            // non-empty messages are concatenated into header_message.
                            Session["iras_message_session"] = Session["iras_message_session"] + items[0].ToString() + "\r\n";
                            header_message += (items[1].ToString() != string.Empty ? items[1].ToString() : header_message);
                        }
                    }
                }
                Session["iras_api_submission_ic"] = txtUserIC.Text;
                
                // The file name carries the last entry's code, for example
                // "IrasApiMessage_StatusCode(200).txt".
                GenerateTextFile(header_message, "IrasApiMessage_StatusCode(" + items[0].ToString() + ").txt");
            }
            catch (Exception ex)
            {
                // Errors are shown but do not stop the method, so the flag and report below still
                // run.
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
            Session["submit_api"] = "Y";

            // CreateReport runs after Session["submit_api"] is set to "Y". A null result skips the
            // download.
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {
                // Save the report
                using (var ms = new MemoryStream())
                {
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
                    ms.Position = 0;

                    // Make it download
                    Response.Clear();
                    // The workbook is saved to memory and sent as an attachment with an exact
                    // Content-Length. Response.End ends the request, so no page markup follows the
                    // file.
                    Response.AddHeader("Content-Disposition", "attachment; filename=IrasApiReport_Submitted.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    Response.Flush();
                    Response.End();
                }
            }
        }
    }
}
