/*
 * Runs the IRAS API screen of the payroll page. It loads submission header data from the
 * IrasApiBALClient service, then fills per-document totals and Pass/Submitted/Fail labels. From
 * that data, the API type and the configured API URL, it enables or disables the Generate,
 * Validate, CorpPass and Submit buttons. btnGenerate_Click rebuilds the batch and calls
 * GetApiData. btnValidate_Click and btnSubmit_Click send the batch through SendToIras with
 * SUB_STATUS "V" or "Y" and save the returned messages as a text file. For ApiType "C", CorpPass
 * opens a login window and stores a GUID in session, which GetApiData and btnSubmit_Click later
 * exchange for a token.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.IO;
using System.Data.SqlClient;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Text;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using System.Net;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
       

        /// <summary>
        /// Rebuilds the screen state from one service call, in a fixed order. First the document
        /// totals and status labels, then the employee count, then the ApiType button rules, then
        /// the URL settings, which can disable every action. The dirty check comes last, so each
        /// later step can override the enabling done by an earlier one.
        /// </summary>
        protected void GetApiData()
        {

            // Outside the submitted view all four appendix checkboxes start ticked. The
            // supplementary checkbox is ticked and usable only when session is_supp is "T". IsSupp
            // keeps its previous value when that session key is missing.
            if (item.sPARAM != "Y") /* Check if non-supplementary */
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

            // A new service client, request object and access token are built on every call. The
            // request carries user, company and login year, so the header query is scoped to them.
            Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient _IrasApi = new Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient();
            Lorrerex.eSolution.ePayroll.BO.IrasApi _oIrasApi = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
            Lorrerex.eSolution.ePayroll.BO.AccessToken _oToken = this.GetAccessToken();

            _oIrasApi.USERID = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.sUserId;
            _oIrasApi.COMPANY_CODE = this.item.sCompanyCode;
            _oIrasApi.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            // btnSubmit_Click sets hidSubmitType to "Y", so after a submit the header is reloaded
            // with SUB_STATUS "S". The submitted view (sPARAM "Y") also forces "S" and reads its
            // batch from ddlSubmittedBatch instead of ddlBatchIndi.
            if (hidSubmitType.Value == "Y") _oIrasApi.SUB_STATUS = "S";
            this.item.IsMcoVersion = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.IsMcoVersion == "1" ? true : false;

            if (this.item.sPARAM == "Y") _oIrasApi.DOCUMENT_IND = this.ddlSubmittedBatch.SelectedValue;
            else _oIrasApi.DOCUMENT_IND = this.ddlBatchIndi.SelectedValue;

            if (this.item.sPARAM == "Y") _oIrasApi.SUB_STATUS = "S"; //submitted


            // The returned DataSet is read by position: table 0 holds per-document header rows,
            // table 1 the employee total, table 2 code/parameter settings. Each table is used only
            // when the set has enough tables.
            DataSet ds_iras_header_list = _IrasApi.LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(_oIrasApi, _oToken);

            // Validate and Submit start disabled and the cached IRAS message and status code are
            // cleared. Only the branches below turn the buttons back on, so a null or empty result
            // leaves them off.
            this.lblTotalCount.Text = "";
            btnValidate.Enabled = false;
            btnSubmit.Enabled = false;

            Session["iras_message_session"] = null;
            Session["iras_statuscode_session"] = null;


            // valid_submit decides whether Submit and CorpPass may be enabled. Once any row is
            // flagged dirty, dirty_status disables Validate, CorpPass and Submit at the very end
            // of the method.
            bool valid_submit = false;
            bool dirty_status = false;

            if (ds_iras_header_list != null && ds_iras_header_list.Tables.Count > 0)
            {
                DataTable dt = ds_iras_header_list.Tables[0];

                // Totals, status labels and view links are reset before the rows are read, so
                // values from an earlier postback do not survive when a document type no longer
                // appears.
                this.lblTotalA8A.Text = "0";
                this.lblTotalA8B.Text = "0";
                this.lblTotalIR8S.Text = "0";
                this.lblTotalIR8A.Text = "0";
                this.lblTotalSupp.Text = "0";
                liViewSupp.Visible = false;
                liViewA8A.Visible = false;
                liViewA8B.Visible = false;
                liViewIR8A.Visible = false;
                liViewIR8S.Visible = false;
                liViewIR8ASummary.Visible = false;

                this.lbl1.Text = "-";
                this.lbl2.Text = "-";
                this.lbl3.Text = "-";
                this.lbl4.Text = "-";
                this.lbl5.Text = "-";


                if (dt != null && dt.Rows.Count > 0)
                {

                    // IRAS STATISTICS REPORT

                    int ics_a8a = 0;
                    int ics_a8b = 0;
                    int ics_ir8s = 0;
                    int ics_ir8a = 0;
                    int ics_supp = 0;
                    
                    // Each row adds its TOTAL to the running count for its DOCUMENTID, so rows
                    // sharing an ID are summed: two A8A rows with TOTAL 3 and 4 show 7. Its
                    // SUB_STATUS sets that type's label, and a later row of the same type
                    // overwrites the label. A DBNull or non-numeric TOTAL makes Convert.ToInt32
                    // throw.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string _sub_status = string.Empty;
                        
                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8A") // A8 COUNT
                        {
                            ics_a8a = ics_a8a + (Convert.ToInt32(dt.Rows[i]["TOTAL"]));
                            this.lblTotalA8A.Text = ics_a8a.ToString();

                            _sub_status = dt.Rows[i]["SUB_STATUS"].ToString() ;

                            // lbl3 is the A8A status label. The other types use lbl1 (IR8A), lbl2
                            // (IR8S), lbl4 (A8B) and lbl5 (SUPP). V shows Pass, Y shows Submitted,
                            // F shows Fail, and any other status leaves the label unchanged.
                            if (_sub_status == "V") { lbl3.Text = "Pass"; valid_submit = true; }
                            if (_sub_status == "Y") { valid_submit = false; lbl3.Text = "Submitted"; }
                            if (_sub_status == "F") { lbl3.Text = "Fail"; } 
                            if (this.lblTotalA8A.Text != "0") { liViewA8A.Visible = true; }
                        }

                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8A") // IR8A COUNT
                        {
                            ics_ir8a = ics_ir8a + (Convert.ToInt32(dt.Rows[i]["TOTAL"]));
                            this.lblTotalIR8A.Text = ics_ir8a.ToString();

                            _sub_status = dt.Rows[i]["SUB_STATUS"].ToString() ;

                            if (_sub_status == "V") { lbl1.Text = "Pass"; valid_submit = true; }
                            if (_sub_status == "Y") { valid_submit = false; lbl1.Text = "Submitted"; }
                            if (_sub_status == "F") { lbl1.Text = "Fail"; }
                            // A non-zero IR8A count also shows the IR8A summary link, which no
                            // other document type does.
                            if (this.lblTotalIR8A.Text != "0")
                            {
                                liViewIR8A.Visible = true;
                                liViewIR8ASummary.Visible = true;
                            }
                        }

                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8S") // IR8S COUNT
                        {
                            ics_ir8s = ics_ir8s + (Convert.ToInt32(dt.Rows[i]["TOTAL"]));
                            this.lblTotalIR8S.Text = ics_ir8s.ToString();

                            _sub_status = dt.Rows[i]["SUB_STATUS"].ToString() ;

                            if (_sub_status == "V") { lbl2.Text = "Pass"; valid_submit = true; }
                            if (_sub_status == "Y") { valid_submit = false; lbl2.Text = "Submitted"; }
                            if (_sub_status == "F") { lbl2.Text = "Fail"; }
                            if (this.lblTotalIR8S.Text != "0") { liViewIR8S.Visible = true; }
                        }

                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8B") // A8B COUNT
                        {
                            ics_a8b = ics_a8b + (Convert.ToInt32(dt.Rows[i]["TOTAL"]));
                            this.lblTotalA8B.Text = ics_a8b.ToString();

                            _sub_status = dt.Rows[i]["SUB_STATUS"].ToString() ;

                            if (_sub_status == "V") { lbl4.Text = "Pass"; valid_submit = true; }
                            if (_sub_status == "Y") { valid_submit = false; lbl4.Text = "Submitted"; }
                            if (_sub_status == "F") { lbl4.Text = "Fail"; }
                            if (this.lblTotalA8B.Text != "0") { liViewA8B.Visible = true; }
                        }

                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "SUPP") // SUPP COUNT
                        {
                            ics_supp = ics_supp + (Convert.ToInt32(dt.Rows[i]["TOTAL"]));
                            this.lblTotalSupp.Text = ics_supp.ToString();

                            _sub_status = dt.Rows[i]["SUB_STATUS"].ToString() ;

                            if (_sub_status == "V") { lbl5.Text = "Pass"; valid_submit = true; }
                            if (_sub_status == "Y") { valid_submit = false; lbl5.Text = "Submitted"; }
                            if (_sub_status == "F") { lbl5.Text = "Fail"; }
                            if (this.lblTotalSupp.Text != "0") { liViewSupp.Visible = true; }
                        }

                        //disable submit if data dirty

                        if (dt.Rows[i]["IS_DIRTY"].ToString().Trim() == "1") dirty_status = true;

                    }

                    // The valid_submit values set inside the loop are replaced here, so only the
                    // first row decides. It allows submit only when its IRAS_STATUSCODE is "200"
                    // and its SUB_STATUS is neither "Y" nor "F".
                    if (dt.Rows[0]["IRAS_STATUSCODE"].ToString().Trim() == "200") valid_submit = true;
                    else valid_submit = false;

                    if (dt.Rows[0]["SUB_STATUS"].ToString().Trim() == "Y")
                    {
                        valid_submit = false;
                    }

                    if (dt.Rows[0]["SUB_STATUS"].ToString().Trim() == "F")
                    {
                        valid_submit = false;
                    }

                    // The first row's message and status code are cached in session, where
                    // btnDetailMessage_Click reads them to write the message file.
                    Session["iras_message_session"] = dt.Rows[0]["IRAS_MESSAGE"].ToString();
                    Session["iras_statuscode_session"] = dt.Rows[0]["IRAS_STATUSCODE"].ToString();

                    // With rows present, IsDisabled false is passed, which leaves both
                    // submitted-report links untouched.
                    DisableLinkButton(this.btnSubmittedIrasReport, false, item.sPARAM);
                    DisableLinkButton(this.btnSubmittedReportSummary, false, item.sPARAM);
                }

                else
                {
                    this.lblTotalA8A.Text = "0";
                    this.lblTotalA8B.Text = "0";
                    this.lblTotalIR8S.Text = "0";
                    this.lblTotalIR8A.Text = "0";
                    this.lblTotalSupp.Text = "0";

                    this.lbl1.Text = "-";
                    this.lbl2.Text = "-";
                    this.lbl3.Text = "-";
                    this.lbl4.Text = "-";
                    this.lbl5.Text = "-";

                    liViewSupp.Visible = false;
                    liViewA8A.Visible = false;
                    liViewA8B.Visible = false;
                    liViewIR8A.Visible = false;
                    liViewIR8S.Visible = false;
                    liViewIR8ASummary.Visible = false;

                    // DisableLinkButton changes the links only when IsDisabled is true, so only an
                    // empty header table greys them out.
                    DisableLinkButton(this.btnSubmittedIrasReport, true, item.sPARAM);
                    DisableLinkButton(this.btnSubmittedReportSummary, true, item.sPARAM);
                }

            }

            // Table 1's first row supplies the employee count. Without that row the label stays
            // empty from the reset above.
            if (ds_iras_header_list != null && ds_iras_header_list.Tables.Count > 1)
            {

                DataTable dt = ds_iras_header_list.Tables[1];

                if (dt != null && dt.Rows.Count > 0)
                {
                    lblTotalCount.Text = "Total Employee(s) count: " + dt.Rows[0]["TOTAL_COUNT"].ToString();
                }
            }

            // Blank labels are replaced by "0" before the sum, because Convert.ToInt32 on an empty
            // string throws. When table 0 is absent the labels keep whatever values they held
            // before this call.
            if (this.lblTotalA8A.Text.Trim() == string.Empty) this.lblTotalA8A.Text = "0";
            if (this.lblTotalIR8A.Text.Trim() == string.Empty) this.lblTotalIR8A.Text = "0";
            if (this.lblTotalIR8S.Text.Trim() == string.Empty) this.lblTotalIR8S.Text = "0";
            if (this.lblTotalA8B.Text.Trim() == string.Empty) this.lblTotalA8B.Text = "0";
            if (this.lblTotalSupp.Text.Trim() == string.Empty) this.lblTotalSupp.Text = "0";

            // itemCount is the sum of all five totals: 7 A8A plus 20 IR8A gives 27. Any count
            // above zero enables Validate and the proxy fields below.
            int itemCount = Convert.ToInt32(this.lblTotalA8A.Text) + Convert.ToInt32(this.lblTotalA8B.Text) + Convert.ToInt32(this.lblTotalIR8A.Text) + Convert.ToInt32(this.lblTotalIR8S.Text) + Convert.ToInt32(this.lblTotalSupp.Text);

            
            // For ApiType "C", a ready CorpPass token enables Validate, while Submit needs both
            // valid_submit and a token. Every other type skips CorpPass and ties Submit only to
            // valid_submit.
            if(ApiType == "C")
            {
                                        
                if (Session["guid_corpPass_token"] != null)
                {
                    // ServicePointManager settings are process-wide, so forcing TLS 1.2 here
                    // affects every later outgoing connection in the application domain.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                    // The GUID stored in session by CorpPass is exchanged for a token. A null or
                    // empty token leaves the buttons as they were set above.
                    string guid_corpPass_token = Session["guid_corpPass_token"].ToString();
                    corppass_dist.Corppass corppass = new corppass_dist.Corppass();
                    corppass.IsTaxAgentSubmit = this.chkByTaxAgent.Checked;
                    string token = corppass.GetToken(guid_corpPass_token);

                    if (token != null && token.ToString() != string.Empty)
                    {
                        btnValidate.Enabled = true;
                        btnCorPass.Enabled = false;
                        lblCorpPassExpired.Text = "CorpPass token is ready. Please proceed to Submit.";
                        lblCorpPassExpired.ForeColor = System.Drawing.Color.Green; // Set text color to green

                    }

                    if (valid_submit && token != null && token.ToString() != string.Empty)
                    {
                        btnSubmit.Enabled = true;
                    }
                    else
                    {
                        btnSubmit.Enabled = false;
                    }

                }

                // This runs after the token check. When valid_submit is true it re-enables the
                // CorpPass button that a ready token disabled just above.
                if (valid_submit)
                {
                    this.btnCorPass.Enabled = true;
                    this.corpassFlag = true;
                }
                else
                {
                    this.btnCorPass.Enabled = false;
                    this.corpassFlag = false;
                }

                // This is the last rule in the branch, so with itemCount 0 Validate ends up
                // disabled even when a token enabled it.
                if (itemCount > 0)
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
            else
            {
                // Without CorpPass, its step is hidden and the step labels are renumbered so
                // Validate and Submit read as steps 2 and 3.
                this.tdCorpPass.Visible = false;
                this.btnCorPass.Enabled = false;
                this.corpassFlag = false;

                this.lblStep2.Text = "Step 2 - Validate";
                this.lblStep4.Text = "Step 3 - Submit";

                if (itemCount > 0)
                {
                    btnValidate.Enabled = true;
                    fieldProxy.Disabled = false;
                }
                else
                {
                    btnValidate.Enabled = false;
                    fieldProxy.Disabled = true;
                }

                if (valid_submit)
                    this.btnSubmit.Enabled = true;
                else
                    this.btnSubmit.Enabled = false;
            }


            // apiUrlFound stays true only while no matching URL row has been seen. It is cleared
            // up front for ApiType "Y", or when an API_URL or API_URL_CORPPASS row is met. If it
            // is still true after the scan, every action button is disabled.
            bool apiUrlFound = true;
            if (ApiType == "Y")
                apiUrlFound = false;

            // The production and proxy hidden fields are cleared on every load, so they reflect
            // only the current settings table.
            hidIsProduction.Value = "";
            hidProxyUrl.Value = "";

            if (ds_iras_header_list != null && ds_iras_header_list.Tables.Count > 2)
            {
                DataTable dt = ds_iras_header_list.Tables[2];

                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row of each setting code is used. A non-empty PROXY_URL only
                    // sets hidProxyUrl to "T", which later shows the proxy fieldset. PROXY_DOMAIN
                    // and PROXY_USER prefill their textboxes, and a blank parameter leaves the
                    // textbox as it was.
                    DataRow[] settings = dt.Select("CODE='PROXY_URL'");
                    if (settings != null && settings.Length > 0)
                    { if (settings[0]["PARAMETER"].ToString().Trim() != string.Empty) { this.hidProxyUrl.Value = "T"; } }
                    settings = dt.Select("CODE='PROXY_DOMAIN'");
                    if (settings != null && settings.Length > 0)
                    { if (settings[0]["PARAMETER"].ToString().Trim() != string.Empty) { this.txtProxyDomain.Text = (settings[0]["PARAMETER"].ToString().Trim()); } }
                    settings = dt.Select("CODE='PROXY_USER'");
                    if (settings != null && settings.Length > 0)
                    { if (settings[0]["PARAMETER"].ToString().Trim() != string.Empty) { this.txtProxyUser.Text = (settings[0]["PARAMETER"].ToString().Trim()); } }
                    
                    // Only ApiType "V" reads API_URL and only "C" reads API_URL_CORPPASS. The
                    // parameter goes through IrasApiAddress.AsIras, is trimmed and upper-cased,
                    // then compared with the sandbox and production submission addresses. A match
                    // labels the mode and stops the loop. A blank or unknown value shows a red
                    // error, disables the buttons and keeps scanning; the blank test uses the raw
                    // parameter.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (ApiType == "V")
                            if (dt.Rows[i]["CODE"].ToString().Trim() == "API_URL")
                            {
                                apiUrlFound = false;

                                if (IrasApiAddress.AsIras(dt.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://APISANDBOX.IRAS.GOV.SG/IRAS/SB/AISUBMISSION/SUBMIT")
                                {
                                    this.lblApiUrl.Text = " ( API-Sandbox Testing )";
                                    this.lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699"); // normal

                                    break;
                                }
                                else if (IrasApiAddress.AsIras(dt.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://APISERVICES.IRAS.GOV.SG/IRAS/PROD/AISUBMISSION/SUBMIT")
                                {
                                    this.lblApiUrl.Text = " ( API-Production )";
                                    this.lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699"); // normal
                                    // hidIsProduction "P" marks the production endpoint.
                                    // BlockSubmit "T" is set in production only, and only for two
                                    // fixed user IDs.
                                    hidIsProduction.Value = "P";

                                    if (PayrollSession.sUserId.ToUpper().Trim() == "SUPPORT" || PayrollSession.sUserId.ToUpper().Trim() == "TSDEV")
                                    {
                                        BlockSubmit.Value = "T";
                                    }
                                    break;
                                }
                                else if (dt.Rows[i]["PARAMETER"].ToString().Trim() == string.Empty)
                                {
                                    this.lblApiUrl.Text = " ( API-URL not found )";
                                    this.lblApiUrl.ForeColor = System.Drawing.Color.Red;

                                    DisabledButton();
                                }
                                else                                
                                {
                                    this.lblApiUrl.Text = " ( API-URL Invalid )";
                                    this.lblApiUrl.ForeColor = System.Drawing.Color.Red;

                                    DisabledButton();
                                }
                            }

                        if (ApiType == "C") // Corpass API URL
                            if (dt.Rows[i]["CODE"].ToString().Trim() == "API_URL_CORPPASS")
                            {
                                apiUrlFound = false;

                                if (IrasApiAddress.AsIras(dt.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://APISANDBOX.IRAS.GOV.SG/IRAS/SB/EMPINCOMERECORDS/SUBMIT")
                                {
                                    this.lblApiUrl.Text = " ( API-Sandbox Testing - CorpPass )";
                                    this.lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699"); // normal

                                    break;
                                }
                                else if (IrasApiAddress.AsIras(dt.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://APISERVICES.IRAS.GOV.SG/IRAS/PROD/EMPINCOMERECORDS/SUBMIT")
                                {
                                    this.lblApiUrl.Text = " ( API-Production - CorpPass )";
                                    this.lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699"); // normal
                                    // Same production marking as the non-CorpPass branch,
                                    // including BlockSubmit for the same two user IDs.
                                    hidIsProduction.Value = "P";

                                    if (PayrollSession.sUserId.ToUpper().Trim() == "SUPPORT" || PayrollSession.sUserId.ToUpper().Trim() == "TSDEV")
                                    {
                                        BlockSubmit.Value = "T";
                                    }
                                    break;
                                }
                                else if (dt.Rows[i]["PARAMETER"].ToString().Trim() == string.Empty)
                                {
                                    this.lblApiUrl.Text = " ( API-URL not found )";
                                    this.lblApiUrl.ForeColor = System.Drawing.Color.Red;

                                    DisabledButton();
                                }
                                else
                                {
                                    this.lblApiUrl.Text = " ( API-URL Invalid )";
                                    this.lblApiUrl.ForeColor = System.Drawing.Color.Red;

                                    DisabledButton();
                                }
                            }
                    }
                }

            }

            else
            {
                // When there is no settings table the URL is reported as missing and all actions
                // are disabled.
                this.lblApiUrl.Text = " ( API-URL setting not found )";
                this.lblApiUrl.ForeColor = System.Drawing.Color.Red;

                DisabledButton();
            }

            // This is still true when ApiType is "V" or "C" but the settings hold no URL row for
            // it, or when ApiType is any other value except "Y".
            if(apiUrlFound)
            {
                this.lblApiUrl.Text = " ( API-URL setting not found )";
                this.lblApiUrl.ForeColor = System.Drawing.Color.Red;

                DisabledButton();
            }

            // The proxy fieldset is shown only when the PROXY_URL setting has a value.
            if (this.hidProxyUrl.Value != "T") this.fieldProxy.Visible = false; else this.fieldProxy.Visible = true;

            // This runs last, so dirty data overrides every earlier enabling rule, including a
            // ready CorpPass token.
            if (dirty_status)
            {
                btnValidate.Enabled = false;
                btnCorPass.Enabled = false;
                btnSubmit.Enabled = false;
            }
           
        }
        
        /// <summary>
        /// Greys out a link button on the server. When IsDisabled is true it sets a gray colour and
        /// default cursor, removes the href attribute, disables the control and clears
        /// OnClientClick. When IsDisabled is false it changes nothing, so it never re-enables a
        /// link.
        /// </summary>
        public void DisableLinkButton(LinkButton linkButton, bool IsDisabled, string sParam)
        {
            if (IsDisabled)
            {
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.Color] = "gray";
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.Cursor] = "default";
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.TextDecoration] = "underline";
                linkButton.Attributes.Remove("href");

                // Disable the button functionality as well
                if (linkButton.Enabled)
                {
                    linkButton.Enabled = false;
                }

                // Disable the click event if there's an OnClientClick
                if (linkButton.OnClientClick != null)
                {
                    linkButton.OnClientClick = null;
                }
            }
        }
        
        /// <summary>
        /// Turns off all four action buttons and clears corpassFlag. In GetApiData it runs after
        /// the ApiType button rules, so nothing later in that method turns them back on.
        /// </summary>
        protected void DisabledButton()
        {
            this.btnGenerate.Enabled = false;
            this.btnValidate.Enabled = false;
            this.btnSubmit.Enabled = false;
            this.btnCorPass.Enabled = false;

            this.corpassFlag = false;
        }

        /// <summary>
        /// Starts a CorpPass login. A fresh GUID is passed to the CorpPass client's login, and the
        /// returned URL opens in a popup through a startup script. The GUID is then saved as
        /// guid_corpPass_token for GetApiData and btnSubmit_Click to exchange for a token. If login
        /// throws, the GUID is not stored, any previous one remains, and the exception message is
        /// shown.
        /// </summary>
        protected void CorpPass()
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                var guid = Guid.NewGuid();
                corppass_dist.Corppass corppass = new corppass_dist.Corppass();
                corppass.IsTaxAgentSubmit = this.chkByTaxAgent.Checked;
                string url = corppass.login(guid.ToString());

                string URL = "window.open('" + url + "', '_blank', 'menubar=no, scrollbars=yes, resizable=no,width=800, height=680,top=200,left=200');";
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "show_corpPass_Login", URL, true);

                Session["guid_corpPass_token"] = guid.ToString();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, ex.Message);
            }
        }

        /// <summary>
        /// Clears the failed-attempt count, the timer start and the stored GUID, re-enables
        /// CorpPass and disables Submit. It then calls CorpPass, which stores a new GUID and opens
        /// the login popup, and finally sets hidApiRefresh to "1".
        /// </summary>
        protected void ResetCorpasCall()
        {
            HttpContext.Current.Session["attempt_fail_Count"] = null;
            HttpContext.Current.Session["start_counting_timer"] = null;

            Session["guid_corpPass_token"] = null;
            this.btnCorPass.Enabled = true;
            this.corpassFlag = true;
            this.btnSubmit.Enabled = false;
            CorpPass();
            this.hidApiRefresh.Value = "1";
        }

        /// <summary>
        /// Sends the batch for final submission. For CorpPass, the stored GUID must yield a
        /// non-empty token, and a stored timer start must be at most 20 minutes old; otherwise a
        /// new login starts and nothing is sent. The method then calls SendToIras with SUB_STATUS
        /// "Y", collects the returned messages into session and a text file, and streams the Excel
        /// report from CreateReport as a download.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            string _token = "";
            string _corppass_token = "";

            if (ApiType == "C")
            {
                if (Session["guid_corpPass_token"] != null)
                {
                    _corppass_token = Session["guid_corpPass_token"].ToString();

                corppass_dist.Corppass corppass = new corppass_dist.Corppass();
                corppass.IsTaxAgentSubmit = this.chkByTaxAgent.Checked;
                _token = corppass.GetToken(_corppass_token);

                // A missing token restarts login through ResetCorpasCall, which also drops the old
                // GUID, and then asks the user to log in again.
                if(_token == null || _token == "")
                {
                    ResetCorpasCall();
                    MsgBoxPayroll(Page, MessageIcon.Info, "CorpPass token not found, Please login to CorpPass again.");
                    return;
                }
                    
                }
                else
                {
                    // With no GUID in session a new login starts without any message, and the
                    // method returns before sending.
                    ResetCorpasCall();
                    return;
                }

                if (HttpContext.Current.Session["start_counting_timer"] != null)
                {
                    DateTime lastcheck_timer = (DateTime)HttpContext.Current.Session["start_counting_timer"];

                    // A timer stored 21 minutes ago gives TotalMinutes 21, which is above 20 and
                    // forces a new login. Exactly 20 minutes still passes.
                    TimeSpan diff = (DateTime.Now - lastcheck_timer);
                    if (diff.TotalMinutes > 20)
                    {
                        ResetCorpasCall();
                        MsgBoxPayroll(Page, MessageIcon.Error, "CorpPass token is expired, Please login to CorpPass again.");
                        return;
                    }
                }
            }
                    
            Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient _IrasApi = new Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient();
            Lorrerex.eSolution.ePayroll.BO.IrasApi _oIrasApi = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
            Lorrerex.eSolution.ePayroll.BO.AccessToken _oToken = this.GetAccessToken();

            _oIrasApi.USERID = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.sUserId;
            _oIrasApi.COMPANY_CODE = this.item.sCompanyCode;
            _oIrasApi.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            _oIrasApi.USER_IC = this.txtUserIC.Text;
            _oIrasApi.DOCUMENT_IND = this.ddlBatchIndi.SelectedValue;
            // hidSubmitType "Y" makes the next GetApiData query reload with SUB_STATUS "S".
            hidSubmitType.Value = "Y";

            _oIrasApi.ProxyDomain = this.txtProxyDomain.Text.Trim();
            _oIrasApi.ProxyPassword = this.txtProxyPassword.Text.Trim();
            _oIrasApi.ProxyUser = this.txtProxyUser.Text;

            try
            {
                List<string> l_result = new List<string>();
                _oIrasApi.SUB_STATUS = "Y"; //submit
                // SUB_DATE keeps only the date: the short date string is parsed back in the server
                // culture, giving midnight today.
                _oIrasApi.SUB_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                _oIrasApi.ApiType = ApiType;
                if (ApiType == "C")
                    _oIrasApi.CorpassAccessToken = _token;

                // ByPass is left unset unless hidByPass is "F" or "T". Validation, by contrast,
                // defaults it to "true".
                if (hidByPass.Value == "F") _oIrasApi.ByPass = "false";
                if (hidByPass.Value == "T") _oIrasApi.ByPass = "true";

                // Each inner list from SendToIras is read as a status code at index 0 and a
                // message at index 1. Code "000000" is treated as an invalid user IC.
                List<List<string>> l_list_result = _IrasApi.SendToIras(_oIrasApi, _oToken);

                string IRAS_MESSAGE = string.Empty;

                if (l_list_result.Count() > 0)
                {
                    for (int i = 0; i < l_list_result.Count; i++)
                    {
                        l_result = l_list_result[i];
                        // show warning to fill User nric
                        if (l_result[0].ToString().Trim() == "000000") 
                        {
                            // For code "000000" the message restarts as "Invalid User IC." plus
                            // the service text, dropping earlier entries. Only when this is the
                            // last entry does the method stop: Submit stays enabled for a retry,
                            // CorpPass is disabled, and the file and report are skipped.
                            IRAS_MESSAGE = "Invalid User IC.";
                            // Every status code is appended with CRLF to the session message that
                            // btnDetailMessage_Click writes out; a null session value simply
                            // starts the string.
                            Session["iras_message_session"] += (l_result[0].ToString() + "\r\n");
                            IRAS_MESSAGE += l_result[1].ToString() != string.Empty ? l_result[1].ToString() : IRAS_MESSAGE;

                            if (i == l_list_result.Count() - 1)
                            {
                                MsgBoxPayroll(Page, MessageIcon.Info, IRAS_MESSAGE);
                                txtUserIC.Focus();

                                this.btnCorPass.Enabled = false;
                                this.corpassFlag = false;
                                this.btnSubmit.Enabled = true;
                                return;
                            }
                        }
                        else
                        {
                            Session["iras_message_session"] += (l_result[0].ToString() + "\r\n");
                            // Appends the service message. When that message is empty, the text
                            // accumulated so far is appended to itself, so "ab" becomes "abab".
                            IRAS_MESSAGE += l_result[1].ToString() != string.Empty ? l_result[1].ToString() : IRAS_MESSAGE;
                        }
                    }

                }
                // The IC used is kept in session, and the file name embeds the last entry's status
                // code. With an empty result list, l_result is still the empty list created above,
                // so indexing it throws into the catch.
                Session["iras_api_submission_ic"] = this.txtUserIC.Text;
                GenerateTextFile(IRAS_MESSAGE, "IrasApiMessage_StatusCode(" + l_result[0].ToString() + ").txt");
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, ex.Message);
            }

            // These steps follow the try/catch, so they run after a completed send and after a
            // caught exception alike. Only the early returns above skip them.
            Session["submit_api"] = "Y";

            ExcelFile fcr = CreateReport();

            if (fcr != null)
            {
                // The workbook is autofitted, saved to memory and written as the attachment
                // IrasApiReport_Submitted.xls. Response.End stops the rest of the page from
                // rendering after the file.
                using (MemoryStream ms = new MemoryStream())
                {
                    fcr.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    fcr.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=IrasApiReport_Submitted.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    Response.Flush();
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Runs a validation pass with the same request as submit, but with SUB_STATUS "V", ISMCO
        /// taken from session and ByPass defaulting to "true". For CorpPass the access token is the
        /// fixed "validateonly" value, so no login is needed. Messages go to session and a text
        /// file as in submit, no report is produced, and an exception disables CorpPass and Submit.
        /// </summary>
        protected void btnValidate_Click(object sender, EventArgs e)
        {

            Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient _IrasApi = new Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient();
            Lorrerex.eSolution.ePayroll.BO.IrasApi _oIrasApi = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
            Lorrerex.eSolution.ePayroll.BO.AccessToken _oToken = this.GetAccessToken();

            _oIrasApi.USERID = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.sUserId;
            _oIrasApi.COMPANY_CODE = this.item.sCompanyCode;
            _oIrasApi.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            _oIrasApi.USER_IC = this.txtUserIC.Text;
            _oIrasApi.ISMCO = PayrollSession.IsMcoVersion == "1" ? true : false;
            // hidSubmitType "V" means the next GetApiData leaves SUB_STATUS unset, since only "Y"
            // sets it there.
            hidSubmitType.Value = "V";
            _oIrasApi.DOCUMENT_IND = this.ddlBatchIndi.SelectedValue;

            _oIrasApi.ProxyDomain = this.txtProxyDomain.Text.Trim();
            _oIrasApi.ProxyPassword = this.txtProxyPassword.Text.Trim();
            _oIrasApi.ProxyUser = this.txtProxyUser.Text;

            try
            {
                List<string> l_result = new List<string>();
                _oIrasApi.SUB_STATUS = "V"; //validate
                _oIrasApi.SUB_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                _oIrasApi.ApiType = ApiType;
                _oIrasApi.ByPass = "true";

                if (hidByPass.Value == "F") _oIrasApi.ByPass = "false";
                if (hidByPass.Value == "T") _oIrasApi.ByPass = "true";

                if (ApiType == "C")
                    _oIrasApi.CorpassAccessToken = "validateonly";

                List<List<string>> l_list_result = _IrasApi.SendToIras(_oIrasApi, _oToken);

                string IRAS_MESSAGE = string.Empty;

                if (l_list_result.Count() > 0)
                {
                    for (int i = 0; i < l_list_result.Count; i++)
                    {
                        l_result = l_list_result[i];
                        // show warning to fill User nric
                        if (l_result[0].ToString().Trim() == "000000") 
                        {
                            // Unlike submit, "000000" entries are not added to the session
                            // message. On the last entry the method returns before any file is
                            // written.
                            IRAS_MESSAGE = "Invalid or blank NRIC/FIN of Submitting Personnel.<br>Please check again.";

                            if (i == l_list_result.Count() - 1)
                            {
                                MsgBoxPayroll(Page, MessageIcon.Info, IRAS_MESSAGE);
                                txtUserIC.Focus();
                                return;
                            }
                        }
                        else
                        {
                            Session["iras_message_session"] += (l_result[0].ToString() + "\r\n");
                            IRAS_MESSAGE += l_result[1].ToString() != string.Empty ? l_result[1].ToString() : IRAS_MESSAGE;
                        }
                    }
                }
                Session["iras_api_submission_ic"] = this.txtUserIC.Text;
                GenerateTextFile(IRAS_MESSAGE, "IrasApiMessage_StatusCode(" + l_result[0].ToString() + ").txt");
            }
            catch (Exception _ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, _ex.Message);

                this.btnCorPass.Enabled = false;
                this.btnSubmit.Enabled = false;
            }
                    
        }
        
        /// <summary>
        /// Regenerates the batch within one open database connection. GetBatchEmployeeForAPI builds
        /// the data, all appendix checkboxes are cleared, and GetApiData reloads the screen before
        /// the connection closes. GetApiData ticks the checkboxes again outside the submitted view.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            GetBatchEmployeeForAPI();

            chkA8A.Checked = false;
            chkA8B.Checked = false;
            chkIR8A.Checked = false;
            chkIR8S.Checked = false;
            chkSupp.Checked = false;

            GetApiData();

            base.CloseDB();

            // CheckList keeps its previous value when the session key is absent.
            if (Session["CheckList"] != null)
                CheckList = Session["CheckList"].ToString();

            // A non-empty check list is cleared from session, written to IrasCheckingList.txt, and
            // reported in a warning that includes IsHasCheckingReport.
            if (CheckList != string.Empty)
            {
                Session["CheckList"] = null;
                GenerateTextFile(CheckList.ToString(), "IrasCheckingList.txt");
                MsgBoxPayroll(Page, MessageIcon.Warning, "Completed!<br><br>Some of employee(s) missing Appendix " + IsHasCheckingReport + " record.<br>Please see IrasCheckingList.txt for detail.", 520, false);
            }
        }

        /// <summary>
        /// Writes the cached IRAS message out again as a text file. Nothing happens when no message
        /// is cached or it is only whitespace.
        /// </summary>
        protected void btnDetailMessage_Click(object sender, EventArgs e)
        {
            if (Session["iras_message_session"] != null && Session["iras_message_session"].ToString().Trim() != string.Empty)
            {
                string IRAS_MESSAGE = Session["iras_message_session"].ToString();
                // When "iras_statuscode_session" is absent, the status code in the file name is
                // left empty.
                string statusCode = (Session["iras_statuscode_session"]?.ToString() ?? string.Empty).Trim();
                GenerateTextFile(IRAS_MESSAGE, "IrasApiMessage_StatusCode(" + statusCode + ").txt");
            }
        }
    }
}
