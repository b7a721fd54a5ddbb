/*
 * Drives an ASP.NET page that loads IRAS submission batch headers through the IrasApiBALClient
 * service, shows record counts and statuses per form type, and lets the user validate and then
 * submit them, optionally after a CorpPass login. GetApiData reads the header, employee-count and
 * API-setting tables and sets labels and button states. btnValidate_Click and btnSubmit_Click fill
 * an IrasApi object and pass it to SendToIras, which collects the reply text; with the MCO "ALL"
 * choice this happens once per company. Session keys carry the CorpPass guid, the login timer and
 * the last IRAS message and status code between postbacks. CorpPass opens the login window and
 * stores the guid that GetApiData and btnSubmit_Click later trade for a token, and ResetCorpasCall
 * clears that state and starts a new login.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.AspNet;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data.SqlClient;
using System.Drawing;
using Aspose.Cells;
using corppass_dist;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region "Function"

        /// <summary>
        /// Rebuilds the whole batch panel from the service on each call, then decides which of
        /// Validate, CorpPass and Submit may be enabled. The order of steps matters: the counts
        /// feed TotalDocCount, the status rows set flagpass, the API-URL table can switch
        /// everything off through DisabledButton, and the dirty check runs last so nothing before
        /// it can re-enable the three action buttons.
        /// </summary>
        protected void GetApiData()
        {
            // When not viewing an already submitted batch (sPARAM other than "Y"), all four form
            // checkboxes are ticked. The supplementary checkbox follows the session flag: only "T"
            // after trimming ticks and enables it, and any other value leaves it unticked and
            // disabled.
            if (item.sPARAM != "Y")
            {
                chkA8A.Checked = true;
                chkA8B.Checked = true;
                chkIR8S.Checked = true;
                chkIR8A.Checked = true;
                if (Session["is_supp"] != null)
                    IsSupp = Session["is_supp"].ToString();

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

            // A fresh service client and business object are built, with the access token from the
            // base page; boObj is reused across the company loop below, and only COMPANY_CODE
            // changes between calls.
            Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient objClient = new Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient();
            Lorrerex.eSolution.ePayroll.BO.IrasApi boObj = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = base.GetAccessToken();

            boObj.USERID = Adapters.PayrollSession.sUserId;
            boObj.COMPANY_CODE = item.sCompanyCode;
            boObj.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            // The batch queried depends on the mode. The submitted view reads ddlSubmittedBatch
            // and is queried with status "S". Otherwise the pending batch from ddlBatchIndi is
            // used, with sPARAM as the status.
            boObj.SUB_STATUS = item.sPARAM;
            if (item.sPARAM == "Y")
                boObj.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;
            else
                boObj.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

            if (item.sPARAM == "Y")
                boObj.SUB_STATUS = "S";

            DataSet ds = new DataSet();
            // For the MCO version with "ALL" chosen, the service is called once per real company
            // code in ddlCompanyCodeByRcbNo, skipping the "ALL" entry. DataSet.Merge combines
            // same-named tables, so all companies' header rows end up in table 0. Otherwise a
            // single call replaces the empty DataSet.
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                for (int i = 0; i < this.ddlCompanyCodeByRcbNo.Items.Count; i++)
                {
                    if (this.ddlCompanyCodeByRcbNo.Items[i].Value == "ALL")
                    {
                        continue;
                    }

                    boObj.COMPANY_CODE = this.ddlCompanyCodeByRcbNo.Items[i].Value;
                    DataSet dsobj = objClient.LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(boObj, accesstoken);
                    ds.Merge(dsobj);
                }
            }
            else
            {
                ds = objClient.LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(boObj, accesstoken);
            }

            // Clears the total text, disables Validate and Submit and empties the message keys
            // before reading, so an empty or failed load keeps none of the previous postback's
            // state.
            lblTotalCount.Text = "";

            btnValidate.Enabled = false;
            btnSubmit.Enabled = false;

            Session["iras_message_session"] = null;
            Session["iras_statuscode_session"] = null;

            // flagpass decides whether Submit and CorpPass may be enabled; flagDirty turns true if
            // any row has IS_DIRTY "1".
            bool flagpass = false;
            bool flagDirty = false;

            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];

                // Table 0 holds rows per document type and status. Labels start at "0" and "-" and
                // the View links start hidden, so a type with no rows shows as empty.
                lblTotalA8A.Text = "0"; lblTotalA8B.Text = "0"; lblTotalIR8S.Text = "0"; lblTotalIR8A.Text = "0";
                lblTotalSupp.Text = "0";
                liViewSupp.Visible = false;
                liViewA8A.Visible = false;
                liViewA8B.Visible = false;
                liViewIR8A.Visible = false;
                liViewIR8S.Visible = false;
                liViewIR8ASummary.Visible = false;
                lbl1.Text = "-"; lbl2.Text = "-"; lbl3.Text = "-"; lbl4.Text = "-"; lbl5.Text = "-";

                if (dt != null && dt.Rows.Count > 0)
                {
                    // Each DOCUMENTID branch adds the row's TOTAL to that type's running count.
                    // For example, two IR8A rows with totals 3 and 4 show 7.
                    int iCount_A8A = 0;
                    int iCount_A8B = 0;
                    int iCount_IR8S = 0;
                    int iCount_IR8A = 0;
                    int iCount_SUPP = 0;

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string sub_status = string.Empty;
                        // SUB_STATUS sets the type's status label: "V" gives Pass, "Y" gives
                        // Submitted and "F" gives Fail. The labels map lbl1 to IR8A, lbl2 to IR8S,
                        // lbl3 to A8A, lbl4 to A8B and lbl5 to SUPP. A later row of the same type
                        // overwrites the earlier label.
                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8A")
                        {
                            iCount_A8A += Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalA8A.Text = iCount_A8A.ToString();
                            sub_status = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sub_status == "V")
                            {
                                lbl3.Text = "Pass"; flagpass = true;
                            }
                            if (sub_status == "Y") //Submit
                            {
                                flagpass = false;
                                lbl3.Text = "Submitted";
                            }
                            if (sub_status == "F")
                            {
                                lbl3.Text = "Fail";
                            }
                            // The View link appears only once the running count is non-zero, so a
                            // type whose rows total 0 keeps its link hidden.
                            if (lblTotalA8A.Text != "0")
                            {
                                liViewA8A.Visible = true;
                            }

                        }
                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8A")
                        {
                            iCount_IR8A += Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalIR8A.Text = iCount_IR8A.ToString();
                            sub_status = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sub_status == "V")
                            {
                                lbl1.Text = "Pass"; flagpass = true;
                            }
                            if (sub_status == "Y") //Submit
                            {
                                flagpass = false;
                                lbl1.Text = "Submitted";
                            }
                            if (sub_status == "F")
                            {
                                lbl1.Text = "Fail";
                            }
                            if (lblTotalIR8A.Text != "0")
                            {
                                liViewIR8A.Visible = true;
                                // IR8A also reveals its summary link beside the detail link.
                                liViewIR8ASummary.Visible = true;
                            }
                        }
                        if (dt.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8S")
                        {
                            iCount_IR8S += Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalIR8S.Text = iCount_IR8S.ToString();
                            sub_status = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sub_status == "V")
                            {
                                lbl2.Text = "Pass"; flagpass = true;
                            }
                            if (sub_status == "Y") //Submit
                            {
                                flagpass = false;
                                lbl2.Text = "Submitted";
                            }
                            if (sub_status == "F")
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
                            iCount_A8B += Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalA8B.Text = iCount_A8B.ToString();
                            sub_status = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sub_status == "V")
                            {
                                lbl4.Text = "Pass"; flagpass = true;
                            }
                            if (sub_status == "Y") //Submit
                            {
                                flagpass = false;
                                lbl4.Text = "Submitted";
                            }
                            if (sub_status == "F")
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
                            iCount_SUPP += Convert.ToInt32(dt.Rows[i]["TOTAL"]);
                            lblTotalSupp.Text = iCount_SUPP.ToString();
                            sub_status = dt.Rows[i]["SUB_STATUS"].ToString();
                            if (sub_status == "V")
                            {
                                lbl5.Text = "Pass"; flagpass = true;
                            }
                            if (sub_status == "Y") //Submit
                            {
                                flagpass = false;
                                lbl5.Text = "Submitted";
                            }
                            if (sub_status == "F")
                            {
                                lbl5.Text = "Fail";
                            }
                            if (lblTotalSupp.Text != "0")
                            {
                                liViewSupp.Visible = true;
                            }
                        }
                        // A single dirty row is enough to block Validate, CorpPass and Submit at
                        // the end of the method.
                        if (dt.Rows[i]["IS_DIRTY"].ToString().Trim() == "1")
                            flagDirty = true;
                    }
                    // After the loop, flagpass is set again from the first row alone, so the
                    // values set inside the loop do not reach the result. Status code "200" makes
                    // it true, and a first-row SUB_STATUS of "Y" or "F" then forces it false.
                    // Example: code "200" with status "V" gives true, while the same code with
                    // status "Y" gives false.
                    if (dt.Rows[0]["IRAS_STATUSCODE"].ToString().Trim() == "200")
                        flagpass = true;
                    else
                        flagpass = false;

                    if (dt.Rows[0]["SUB_STATUS"].ToString().Trim() == "Y") //Submit
                    {
                        flagpass = false;
                    }

                    if (dt.Rows[0]["SUB_STATUS"].ToString().Trim() == "F") //Fail
                    {
                        flagpass = false;
                    }

                    // Keeps the first row's IRAS message and status code in session; SendToIras
                    // later appends its reply lines to the message key.
                    Session["iras_message_session"] = dt.Rows[0]["IRAS_MESSAGE"].ToString();
                    Session["iras_statuscode_session"] = dt.Rows[0]["IRAS_STATUSCODE"].ToString();

                    // With rows present, DisableLinkButton gets false, which leaves both
                    // submitted-report links as they are.
                    DisableLinkButton(btnSubmittedIrasReport, false, item.sPARAM);                    
                    DisableLinkButton(btnSubmittedReportSummary, false, item.sPARAM);                    
                }
                else
                {
                    // An empty header table gives the same empty state, and both submitted-report
                    // links are greyed out.
                    lblTotalA8A.Text = "0"; lblTotalA8B.Text = "0"; lblTotalIR8S.Text = "0"; lblTotalIR8A.Text = "0";
                    lblTotalSupp.Text = "0";
                    lbl1.Text = "-"; lbl2.Text = "-"; lbl3.Text = "-"; lbl4.Text = "-"; lbl5.Text = "-";
                    liViewSupp.Visible = false;
                    liViewA8A.Visible = false;
                    liViewA8B.Visible = false;
                    liViewIR8A.Visible = false;
                    liViewIR8S.Visible = false;
                    liViewIR8ASummary.Visible = false;

                    DisableLinkButton(btnSubmittedIrasReport, true, item.sPARAM);                    
                    DisableLinkButton(btnSubmittedReportSummary, true, item.sPARAM);                    
                }
            }

            // Table 1, when present, carries the employee total; lblTotalCount stays blank if it
            // is missing or empty.
            if (ds != null && ds.Tables.Count > 1)
            {
                DataTable dtcount = ds.Tables[1];

                if (dtcount != null && dtcount.Rows.Count > 0)
                {
                    lblTotalCount.Text = "Total Employee(s) count: " + dtcount.Rows[0]["TOTAL_COUNT"].ToString();
                }
            }

            // Forces blank labels to "0" so the Convert.ToInt32 sum below never parses an empty
            // string, for example when no table 0 came back.
            if (lblTotalA8A.Text.Trim() == string.Empty) lblTotalA8A.Text = "0";
            if (lblTotalIR8A.Text.Trim() == string.Empty) lblTotalIR8A.Text = "0";
            if (lblTotalIR8S.Text.Trim() == string.Empty) lblTotalIR8S.Text = "0";
            if (lblTotalA8B.Text.Trim() == string.Empty) lblTotalA8B.Text = "0";
            if (lblTotalSupp.Text.Trim() == string.Empty) lblTotalSupp.Text = "0";

            // Sums all five types, so 2 A8A plus 10 IR8A and nothing else gives 12. Any positive
            // total enables Validate and the proxy fields.
            int TotalDocCount = Convert.ToInt32(lblTotalA8A.Text)
                                + Convert.ToInt32(lblTotalA8B.Text)
                                + Convert.ToInt32(lblTotalIR8A.Text)
                                + Convert.ToInt32(lblTotalIR8S.Text)
                                + Convert.ToInt32(lblTotalSupp.Text);

            

            // In CorpPass mode ("C") with a login guid in session, the Corppass helper is asked
            // for a token. A non-empty token enables Validate, disables the CorpPass button and
            // shows a green ready note. Submit is enabled only when flagpass is also true.
            if (ApiType == "C")
            {
                if (Session["guid_corpPass_token"] != null)
                {
                    // Sets TLS 1.2 process-wide on ServicePointManager before the Corppass call,
                    // so it also applies to later outbound connections in the application.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12; //TLS 1.2 for IRAS CorpPass API

                    string sGuid = Session["guid_corpPass_token"].ToString();
                    Corppass obj = new Corppass();
                    obj.IsTaxAgentSubmit = chkByTaxAgent.Checked;
                    string token = obj.GetToken(sGuid);
                    if (token != null && token.ToString() != string.Empty)
                    {
                        btnValidate.Enabled = true;
                        btnCorPass.Enabled = false;
                        lblCorpPassExpired.Text = "CorpPass token is ready. Please proceed to Submit.";
                        lblCorpPassExpired.ForeColor = System.Drawing.Color.Green;
                    }
                    
                    if (flagpass && token != null && token.ToString() != string.Empty)
                    {
                        btnSubmit.Enabled = true;
                    }
                    else
                    {
                        btnSubmit.Enabled = false;
                    }
                }


                // The CorpPass button and corpassFlag are then set from flagpass alone, which
                // overrides the disabling done in the token branch above.
                if (flagpass)
                {
                    btnCorPass.Enabled = true;
                    corpassFlag = true;
                }
                else
                {
                    btnCorPass.Enabled = false;
                    corpassFlag = false;
                }

                if (TotalDocCount > 0)
                {
                    btnValidate.Enabled = true;
                    this.fieldProxy.Disabled = false;
                }
                else
                {
                    btnValidate.Enabled = false;
                    this.fieldProxy.Disabled = true;
                }
            }
            else
            {
                //Y2018 DIRECT SUBMISSION API
                tdCorpPass.Visible = false;
                // Any other ApiType hides the CorpPass cell and renumbers the steps so Submit
                // becomes step 3. Submit is then enabled straight from flagpass, with no token
                // needed.
                btnCorPass.Enabled = false;
                corpassFlag = false;
                lblStep2.Text = "Step 2 - Validate";
                lblStep4.Text = "Step 3 - Submit";
                if (TotalDocCount > 0)
                {
                    btnValidate.Enabled = true;
                    this.fieldProxy.Disabled = false;
                }
                else
                {
                    btnValidate.Enabled = false;
                    this.fieldProxy.Disabled = true;
                }
                if (flagpass)
                    btnSubmit.Enabled = true;
                else
                    btnSubmit.Enabled = false;
            }

            // flagUrl stays true while no matching URL row has been found. It is cleared by an
            // API_URL row for type "V" or an API_URL_CORPPASS row for type "C". Type "Y" starts it
            // false and so needs no URL row.
            bool flagUrl = true;
            if (ApiType == "Y")
                flagUrl = false;

            // Clears the hidden fields first so production or proxy markers from the previous
            // render do not carry over.
            hidIsProduction.Value = "";
            hidProxyUrl.Value = "";

            // Table 2 holds CODE/PARAMETER settings, and DataTable.Select is used to find each
            // proxy code, taking only its first match. A non-empty PROXY_URL only sets hidProxyUrl
            // to "T", which later shows the proxy fields. Domain and user prefill their boxes, and
            // an empty value leaves the box untouched.
            if (ds != null && ds.Tables.Count > 2)
            {
                DataTable dtapi = ds.Tables[2];

                if (dtapi != null && dtapi.Rows.Count > 0)
                {

                    DataRow[] foundRows;
                    foundRows = dtapi.Select("CODE='PROXY_URL'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        if (foundRows[0]["PARAMETER"].ToString().Trim() != string.Empty)
                        {
                            hidProxyUrl.Value = "T";
                        }
                    }

                    foundRows = dtapi.Select("CODE='PROXY_DOMAIN'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        if (foundRows[0]["PARAMETER"].ToString().Trim() != string.Empty)
                        {
                            this.txtProxyDomain.Text = foundRows[0]["PARAMETER"].ToString().Trim();
                        }
                    }

                    foundRows = dtapi.Select("CODE='PROXY_USER'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        if (foundRows[0]["PARAMETER"].ToString().Trim() != string.Empty)
                        {
                            this.txtProxyUser.Text = foundRows[0]["PARAMETER"].ToString().Trim();
                        }
                    }

                    // For the matching code, PARAMETER is passed through IrasApiAddress.AsIras,
                    // trimmed, upper-cased and compared with IRAS's sandbox and production submit
                    // addresses. A match labels the environment and breaks out of the loop. An
                    // empty or unrecognised value shows a red message and disables every action,
                    // and the loop goes on.
                    for (int i = 0; i < dtapi.Rows.Count; i++)
                    {
                        if (ApiType == "V")
                        {
                            if (dtapi.Rows[i]["CODE"].ToString().Trim() == "API_URL")
                            {
                                flagUrl = false;
                                if (IrasApiAddress.AsIras(dtapi.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://APISANDBOX.IRAS.GOV.SG/IRAS/SB/AISUBMISSION/SUBMIT")
                                {
                                    lblApiUrl.Text = " ( API-Sandbox Testing )";
                                    lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");
                                    break;
                                }
                                else if (IrasApiAddress.AsIras(dtapi.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://APISERVICES.IRAS.GOV.SG/IRAS/PROD/AISUBMISSION/SUBMIT")
                                {
                                    lblApiUrl.Text = " ( API-Production )";
                                    lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");
                                    // Production sets hidIsProduction to "P"; for the SUPPORT and
                                    // DEVADMIN user ids it also sets BlockSubmit to "T".
                                    hidIsProduction.Value = "P";

                                    if (Adapters.PayrollSession.sUserId.ToUpper().Trim() == "SUPPORT" || Adapters.PayrollSession.sUserId.ToUpper().Trim() == "DEVADMIN")
                                    {
                                        BlockSubmit.Value = "T";
                                    }

                                    break;
                                }
                                else if (dtapi.Rows[i]["PARAMETER"].ToString().Trim() == string.Empty)
                                {
                                    lblApiUrl.Text = " ( API-URL not found )";
                                    lblApiUrl.ForeColor = Color.Red;
                                    DisabledButton();
                                }
                                else
                                {
                                    lblApiUrl.Text = " ( API-URL Invalid )";
                                    lblApiUrl.ForeColor = Color.Red;
                                    DisabledButton();
                                }
                            }
                        }
                        if (ApiType == "C")
                        {
                            if (dtapi.Rows[i]["CODE"].ToString().Trim() == "API_URL_CORPPASS")
                            {
                                flagUrl = false;
                                // Mirrors the "V" branch, but for the CorpPass setting and the
                                // employment income records endpoints.
                                if (IrasApiAddress.AsIras(dtapi.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://APISANDBOX.IRAS.GOV.SG/IRAS/SB/EMPINCOMERECORDS/SUBMIT")
                                {
                                    lblApiUrl.Text = " ( API-Sandbox Testing - CorpPass )";
                                    lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");
                                    break;
                                }
                                else if (IrasApiAddress.AsIras(dtapi.Rows[i]["PARAMETER"].ToString()).Trim().ToUpper() == "HTTPS://APISERVICES.IRAS.GOV.SG/IRAS/PROD/EMPINCOMERECORDS/SUBMIT")
                                {
                                    lblApiUrl.Text = " ( API-Production - CorpPass )";
                                    lblApiUrl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#006699");
                                    hidIsProduction.Value = "P";

                                    if (Adapters.PayrollSession.sUserId.ToUpper().Trim() == "SUPPORT" || Adapters.PayrollSession.sUserId.ToUpper().Trim() == "DEVADMIN")
                                    {
                                        BlockSubmit.Value = "T";
                                    }
                                    break;

                                }
                                else if (dtapi.Rows[i]["PARAMETER"].ToString().Trim() == string.Empty)
                                {
                                    lblApiUrl.Text = " ( API-URL not found )";
                                    lblApiUrl.ForeColor = Color.Red;
                                    DisabledButton();
                                }
                                else
                                {
                                    lblApiUrl.Text = " ( API-URL Invalid )";
                                    lblApiUrl.ForeColor = Color.Red;
                                    DisabledButton();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With no settings table, every action is disabled.
                lblApiUrl.Text = " ( API-URL setting not found )";
                lblApiUrl.ForeColor = Color.Red;
                DisabledButton();
            }

            // If flagUrl is still true here, the required URL row was absent. The same red message
            // then replaces any label set above, and all actions are disabled.
            if (flagUrl)
            {
                lblApiUrl.Text = " ( API-URL setting not found )";
                lblApiUrl.ForeColor = Color.Red;
                DisabledButton();
            }

            // The proxy fields are visible only when the PROXY_URL setting was non-empty.
            if (hidProxyUrl.Value != "T")
                fieldProxy.Visible = false;
            else
                fieldProxy.Visible = true;

            //if dirty
            if (flagDirty)
            {
                // Runs last, so a dirty batch blocks Validate, CorpPass and Submit whatever the
                // earlier steps decided; Generate is not touched here.
                btnValidate.Enabled = false;
                btnCorPass.Enabled = false;
                btnSubmit.Enabled = false;
            }

        }

        /// <summary>
        /// When IsDisabled is true, greys the link, removes its href, disables it and drops its
        /// client click script. With false it changes nothing, so it never re-enables a link.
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
        /// Switches off every action including Generate and clears corpassFlag; it is called
        /// whenever the API URL setting is missing or not recognised.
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
        /// Starts a CorpPass login: a new guid is passed to Corppass.login, and the returned URL
        /// opens in a popup through a startup script. The guid is then stored in session so
        /// GetApiData and btnSubmit_Click can later exchange it for a token. If anything throws
        /// before the store, the error is shown and any earlier guid stays in place.
        /// </summary>
        protected void CorpPass()
        {
            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12; //TLS 1.2 for IRAS CorpPass API

                string sGuid = Guid.NewGuid().ToString();
                Corppass obj = new Corppass();
                obj.IsTaxAgentSubmit = chkByTaxAgent.Checked;
                string URL = obj.login(sGuid);
                string window_open = "window.open('" + URL + "', '_blank', 'menubar=no, scrollbars=yes, resizable=no,width=800, height=680,top=200,left=200');";
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "show_corpPass_Login", window_open, true);
                Session["guid_corpPass_token"] = sGuid;
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
        }


        /// <summary>
        /// Clears the attempt count, the login timer and the guid from session, marks CorpPass
        /// available with Submit disabled, opens a new login popup and sets hidApiRefresh to "1".
        /// btnSubmit_Click calls it when the guid or token is missing or the login is over 20
        /// minutes old.
        /// </summary>
        protected void ResetCorpasCall()
        {
            HttpContext.Current.Session["attempt_fail_Count"] = null;
            HttpContext.Current.Session["start_counting_timer"] = null;
            Session["guid_corpPass_token"] = null;

            btnCorPass.Enabled = true;
            corpassFlag = true;
            btnSubmit.Enabled = false;

            CorpPass();
            hidApiRefresh.Value = "1";
        }
        #endregion

        #region "Button"

        /// <summary>
        /// Submits the chosen batch. In CorpPass mode it first needs a stored guid, a non-empty
        /// token from it and a login under 20 minutes old, and otherwise starts a new login and
        /// returns. It then sends once per company or once for the single company, writes the reply
        /// text file and streams an Excel report.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            string token = "";
            string guid = "";
            if (ApiType == "C")
            {
                if (Session["guid_corpPass_token"] != null)
                {
                    guid = Session["guid_corpPass_token"].ToString();

                    Corppass obj = new Corppass();
                    obj.IsTaxAgentSubmit = chkByTaxAgent.Checked;
                    token = obj.GetToken(guid);
                    if (token == null || token == "")
                    {
                        ResetCorpasCall();
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "CorpPass token not found, Please login to CorpPass again.");
                        return;
                    }
                }
                else
                {
                    ResetCorpasCall();
                    return;
                }

                // The age check runs only when the timer key exists. Example: a timer set at 10:00
                // and a click at 10:25 give 25 minutes, which is over 20, so a new login starts
                // and nothing is sent.
                if (HttpContext.Current.Session["start_counting_timer"] != null)
                {
                    DateTime start_time = (DateTime)HttpContext.Current.Session["start_counting_timer"];

                    TimeSpan difference = DateTime.Now - start_time;
                    var minutes = difference.TotalMinutes;
                    if (minutes > 20)
                    {
                        ResetCorpasCall();
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "CorpPass token is expired, Please login to CorpPass again.");
                        return;
                    }
                }
            }


            Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient objClient = new Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient();
            Lorrerex.eSolution.ePayroll.BO.IrasApi boObj = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = base.GetAccessToken();

            boObj.USERID = Adapters.PayrollSession.sUserId;
            boObj.COMPANY_CODE = item.sCompanyCode;
            boObj.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            boObj.USER_IC = txtUserIC.Text;
            boObj.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

            hidSubmitType.Value = "Y";

            boObj.ProxyDomain = txtProxyDomain.Text.Trim();
            boObj.ProxyPassword = txtProxyPassword.Text.Trim();
            boObj.ProxyUser = txtProxyUser.Text;
            try
            {
                string company_reg_no = string.Empty;
                string sSummaryText = string.Empty;
                List<string> paramList = new List<string>();

                // Status "Y" marks a real submission, and the CorpPass token is attached only for
                // type "C". ByPass is set only when hidByPass is "T" or "F", so any other value
                // leaves the object's own value.
                boObj.SUB_STATUS = "Y";
                // Today's date with the time cut off, by a round trip through the short date
                // string; SendToIras sets the same value again.
                boObj.SUB_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                boObj.ApiType = ApiType;
                if (ApiType == "C")
                    boObj.CorpassAccessToken = token;

                if (hidByPass.Value == "F")
                    boObj.ByPass = "false";
                if (hidByPass.Value == "T")
                    boObj.ByPass = "true";

                // MCO "ALL" sends each real company in turn through the same boObj and names the
                // file after the registration number; a single company names it after the session
                // company code. Each company block gets a header, and the plain form without the
                // separator line is used only for the company at list index 0.
                if (item.IsMcoVersion && ddlCompanyCodeByRcbNo.SelectedValue == "ALL")
                {
                    company_reg_no = Adapters.PayrollSession.CompanyRegistrationNumber;
                    for (int i = 0; i < this.ddlCompanyCodeByRcbNo.Items.Count; i++)
                    {
                        if (this.ddlCompanyCodeByRcbNo.Items[i].Value == "ALL")
                        {
                            continue;
                        }

                        boObj.COMPANY_CODE = this.ddlCompanyCodeByRcbNo.Items[i].Value;
                        if (i == 0)
                            sSummaryText = "Company Code: " + boObj.COMPANY_CODE + "\r\n" + "---------------------" + "\r\n";
                        else
                            sSummaryText = sSummaryText + "\r\n" + "====================" + "\r\n" + "Company Code: " + boObj.COMPANY_CODE + "\r\n" + "---------------------" + "\r\n";

                        sSummaryText = sSummaryText + SendToIras(boObj, accesstoken);
                    }
                }
                else
                {

                    company_reg_no = Adapters.PayrollSession.sCompanyCode;
                    boObj.COMPANY_CODE = item.sCompanyCode;

                    sSummaryText = sSummaryText + SendToIras(boObj, accesstoken);
                }

                // Stores the IC used for this run in session. The text file is written with
                // whatever SendToIras returned, including the NRIC error text.
                Session["iras_api_submission_ic"] = txtUserIC.Text;
                GenerateTextFile(sSummaryText, "IrasApiMessage(" + company_reg_no + ").txt");
            }
            catch (Exception ex)
            {
                // Any failure is shown here, but execution continues to the report step below.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }

            // Set to "Y" whether or not the sending above succeeded.
            Session["submit_api"] = "Y";

            // When CreateReport returns a workbook, its rows are autofitted and it is saved to
            // memory and sent as an attachment. Response.End ends the request, so no page markup
            // follows the file bytes.
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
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
        /// Validates without submitting, using the same company loop and text file as
        /// btnSubmit_Click. It sends SUB_STATUS "V" and an MCO flag from the session, and in
        /// CorpPass mode the fixed token "validateonly", so no CorpPass login is needed.
        /// </summary>
        protected void btnValidate_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.IrasApi boObj = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = base.GetAccessToken();

            boObj.USERID = Adapters.PayrollSession.sUserId;
            boObj.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            boObj.USER_IC = txtUserIC.Text;

            boObj.ISMCO = (Adapters.PayrollSession.IsMcoVersion == "1" ? true : false);

            hidSubmitType.Value = "V";

            boObj.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
            boObj.SUB_STATUS = "V";

            boObj.ProxyDomain = txtProxyDomain.Text.Trim();
            boObj.ProxyPassword = txtProxyPassword.Text.Trim();
            boObj.ProxyUser = txtProxyUser.Text;

            // ByPass defaults to "true" here, and only a hidByPass of "F" turns it off.
            boObj.ByPass = "true";
            if (hidByPass.Value == "F")
                boObj.ByPass = "false";
            if (hidByPass.Value == "T")
                boObj.ByPass = "true";

            if (ApiType == "C")
                boObj.CorpassAccessToken = "validateonly";

            try
            {
                string company_reg_no = string.Empty;
                string sSummaryText = string.Empty;

                if (item.IsMcoVersion && ddlCompanyCodeByRcbNo.SelectedValue == "ALL")
                {
                    company_reg_no = Adapters.PayrollSession.CompanyRegistrationNumber;
                    for (int i = 0; i < this.ddlCompanyCodeByRcbNo.Items.Count; i++)
                    {
                        if (this.ddlCompanyCodeByRcbNo.Items[i].Value == "ALL")
                        {
                            continue;
                        }

                        boObj.COMPANY_CODE = this.ddlCompanyCodeByRcbNo.Items[i].Value;
                        if (i == 0)
                            sSummaryText = "Company Code: " + boObj.COMPANY_CODE + "\r\n" + "---------------------" + "\r\n";
                        else
                            sSummaryText = sSummaryText + "\r\n" + "====================" + "\r\n" + "Company Code: " + boObj.COMPANY_CODE + "\r\n" + "---------------------" + "\r\n";

                        sSummaryText = sSummaryText + SendToIras(boObj, accesstoken);
                    }
                }
                else
                {

                    company_reg_no = Adapters.PayrollSession.sCompanyCode;
                    boObj.COMPANY_CODE = item.sCompanyCode;

                    sSummaryText = sSummaryText + SendToIras(boObj, accesstoken);
                }

                Session["iras_api_submission_ic"] = txtUserIC.Text;
                GenerateTextFile(sSummaryText, "IrasApiMessage(" + company_reg_no + ").txt");
            }
            catch (Exception ex)
            {
                // On failure, CorpPass and Submit are disabled so this render cannot go straight
                // from a failed validation to submission.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
                btnCorPass.Enabled = false;
                btnSubmit.Enabled = false;
            }

        }
        /// <summary>
        /// Sends one company's data to the service and turns its list-of-lists reply into summary
        /// text. Each inner list's first item is added as a line to the session message key, and
        /// its second item, when non-empty, is appended to the returned text. A first item of
        /// "000000" marks an invalid or blank submitter NRIC/FIN and replaces the text with an
        /// error. When that entry is the last one, the error is shown, focus moves to the IC box
        /// and the error is returned.
        /// </summary>
        private string SendToIras(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {            
            Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient objClient = new Lorrerex.eSolution.ePayroll.Iras.IrasApiService.IrasApiBALClient();
            List<string> paramList = new List<string>();

            obj.SUB_DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            obj.ApiType = ApiType;

            List<List<string>> excelList = objClient.SendToIras(obj, accesstoken);

            string sSummaryText = string.Empty;

            // An empty reply list returns an empty string and adds nothing to the session message.
            if (excelList.Count() > 0)
            {
                for (int i = 0; i < excelList.Count; i++)
                {
                    paramList = excelList[i];
                    if (paramList[0].ToString().Trim() == "000000")
                    {
                        sSummaryText = "Invalid or blank NRIC/FIN of Submitting Personnel.<br>Please check again.";

                        if (i == excelList.Count() - 1)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, sSummaryText);
                            txtUserIC.Focus();
                            return sSummaryText;
                        }
                    }
                    else
                    {                        
                        // The ?. stops a missing key from throwing; the null joins as empty text,
                        // so the first line starts a fresh message.
                        Session["iras_message_session"] = Session["iras_message_session"]?.ToString() + paramList[0].ToString() + "\r\n";
                        sSummaryText = sSummaryText + (paramList[1].ToString() != string.Empty ? paramList[1].ToString() : string.Empty);
                    }
                }
            }
            return sSummaryText;
        }


        #endregion
    }
}
