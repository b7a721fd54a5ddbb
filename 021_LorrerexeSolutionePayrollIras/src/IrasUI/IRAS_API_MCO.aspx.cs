/*
 * Runs the first stage of a payroll tax-submission page. It reads the page mode from the query
 * string, sets which panels and controls show on the first load, and requires a company
 * registration number, stopping the load behind a setup dialog when one is needed. It then loads
 * the company dropdown and the person ID from the database and fills the shared `item` object with
 * year, period, user and company values on every request. Database work happens only on the first
 * load, between OpenDB and CloseDB, and per-run totals are cleared from Session at that point.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        /// <summary>
        /// Set from Session on every request, after the first-load block; the year and user fields
        /// below read from these tokens.
        /// </summary>
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;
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
        protected Label lblCompany;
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
        protected Label lblTotalA8A;
        protected Label lbl3;
        protected LinkButton liViewA8A;
        protected CheckBox chkA8B;
        protected TextBox txtAppendix8B;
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
        /// Returns the company code stored by an earlier visit, or an empty string when the Session
        /// entry is missing or empty, so callers only need to compare with string.Empty.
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

        #region Page_Load Event

        /// <summary>
        /// Steps run in a fixed order: mode and layout, the registration-number gate, first-load
        /// database loading, then `item` fields that are rebuilt on each request, and finally
        /// button locks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sFormat = "EINCOMETAXAPI";
            Session["success_year_off_assessment"] = null;

            // A "param" value in the query string takes priority; otherwise RequestQueryString()
            // supplies the mode. Both item.sPARAM and ApiType get the same value.
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"];
                this.ApiType = Request.QueryString["param"];
            }
            else
            {
                item.sPARAM = this.RequestQueryString();
                this.ApiType = item.sPARAM;
            }
            String enableFlag = String.Empty;
            // The MCO flag is true only when the session value is exactly "1".
            item.IsMcoVersion = (PayrollSession.IsMcoVersion == "1") ? true : false;
            if (!Page.IsPostBack)
            {
                item.sCompanyCode = PayrollSession.sCompanyCode;
                // The modes "V" and "C" both show the generate, validate and submit layout. Any
                // other value, including null, falls to the submitted-records view.
                if (this.ApiType == "V" || this.ApiType=="C")
                {
                    lblHeader.Text = "IRAS API - Generate,Validate & Submit";
                    fieldGenerate.Visible = true;
                    tableBatch.Visible = true;
                    tableGenerate.Visible = true;
                    lblTotalCount.Visible = true;
                    tableSubmittedBatch.Visible = false;

                    // Mode "C" hides the person ID entry and enables btnCorPass. Mode "V" shows
                    // the ID entry and disables that button.
                    if (this.ApiType == "C")
                    {
                        //corpass
                        txtUserIC.Visible = false;
                        lblIdOfPerson.Visible = false;
                        btnCorPass.Enabled = true;
                    }
                    else
                    {
                        //api
                        txtUserIC.Visible = true;
                        lblIdOfPerson.Visible = true;
                        btnCorPass.Enabled = false;
                    }
                    // The proxy fieldset is shown only when hidProxyUrl holds "T". On the first
                    // load that value comes from the page markup.
                    if (hidProxyUrl.Value.ToString() != "T")
                        fieldProxy.Visible = false;
                    else
                        fieldProxy.Visible = true;
                    
                }
                else
                {
                    // The submitted-records view hides the generate and batch areas and locks four
                    // form checkboxes. chkSupp is left alone here because its state is set later
                    // from the supplementary check.
                    lblHeader.Text = "IRAS API - Submitted Records";
                    fieldGenerate.Visible = false;
                    tableBatch.Visible = false;
                    tableGenerate.Visible = false;
                    lblTotalCount.Visible = false;
                    tableSubmittedBatch.Visible = true;
                    fieldProxy.Visible = false;

                    // Disable Checkbox
                    chkA8A.Enabled = false;
                    chkA8B.Enabled = false;
                    chkIR8S.Enabled = false;
                    chkIR8A.Enabled = false;

                }
            }

            //IRAS203
            if (Session["iras_api_submission_ic"] != null) enableFlag = Session["iras_api_submission_ic"].ToString().Trim();

            // This gate runs on postbacks too. In MCO mode from year 2017 on, a missing
            // registration number opens the setup dialog and ends Page_Load before any database
            // work. A registration number that is present still registers the dialog, with
            // "openerUen" passed as the first argument instead of an empty string.
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (System.Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

                    if (PayrollSession.CompanyRegistrationNumber == String.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.explode, JQueryUIEffectHide.puff, "IRAS_UENSetup.aspx");//H06
                        return;
                    }
                    JQueryDialogAppendIFrame("openerUen", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.explode, JQueryUIEffectHide.puff, "IRAS_UENSetup.aspx"); //H06
                }
            }
            else
            {
                // In non-MCO mode, company "ALL" cannot continue. The setup dialog opens and the
                // load stops, so no connection is left open.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.explode, JQueryUIEffectHide.puff, "IRAS_UENSetup.aspx"); //H06
                    return;
                }
            }

            if (!Page.IsPostBack)
            {
                #region Reset Expired Count
                lblCountExpired.Text = "";
                #endregion

                #region RCB
                // The same adapter is used again below for the person ID lookup.
                CommonAdapter ct = new CommonAdapter();
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                #endregion
                //Reset Session value
                Session["CheckList"] = null;

                OpenDB();

                //IRAS215
                chkExclude21.Checked = true;

                if (item.IsMcoVersion && (item.sCompanyCode == "ALL"))
                {
                    DataTable ds = new DataTable();

                    // On failure the database error is shown and the connection is closed before
                    // returning, so nothing after this point runs.
                    if (ct.LoadCompanyByUEN(ref DbConn, false, ref ds, PayrollSession.CompanyRegistrationNumber))
                    {
                        if (ds.Rows.Count > 0)
                        {
                            // Adds a computed label that joins column 1 and column 0. For example,
                            // name "Alpha" and code "A01" become "Alpha [A01]". Binding a
                            // DataTable goes through its DefaultView, so the name sort also sets
                            // the list order.
                            DataColumn myDataColumn = ds.Columns.Add("DESC_CODE");
                            myDataColumn.Expression = ds.Columns[1].ColumnName + "+' ['+" + ds.Columns[0].ColumnName + "+']'";
                            ds.DefaultView.Sort = ds.Columns[1].ColumnName + " ASC";
                        }
                        ddlCompanyCodeByRcbNo.DataSource = ds;
                        ddlCompanyCodeByRcbNo.DataBind();

                        // "ALL" is inserted after binding, so it stays first whatever the sort.
                        ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem("ALL", "ALL"));

                        // Restores the company chosen on an earlier visit if it is still listed,
                        // and otherwise falls back to "ALL". Either way, item.sCompanyCode follows
                        // the dropdown.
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
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    // Outside MCO "ALL" mode, the dropdown holds only the current company, so its
                    // selected value equals item.sCompanyCode.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }
                // enableFlag goes in as the Session value and may be replaced by the lookup.
                // GetApiData runs only on success, while the connection is still open.
                if (ct.GetNricFromCompaniesForAPIsubmission(ref DbConn, false, item, ref enableFlag))
                {
                    GetApiData();
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                CloseDB();

                // Gives the uppercased, trimmed company code with a trailing underscore. For
                // example, " abc " becomes "ABC_" and "ALL" becomes "ALL_".
                this.sCompnayCode=item.sCompanyCode.ToUpper().Trim()+"_";
                this.itemIR8.YEAR = ((LoginToken)this.Session["LoginToken"]).Year;
                this.itemIR8.LOGIN_COMPANYCODE = ((PayrollToken)this.Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                this.itemIR8.LOGIN_COUNTRY = ((PayrollToken)this.Session["PayrollToken"]).Country.ToString().Trim();
                // Shows whatever person ID the lookup returned or kept.
                txtUserIC.Text = enableFlag;

                // Mode "Y" is not "V" or "C", so it already has the submitted-records layout. It
                // also hides the person ID controls.
                if (item.sPARAM == "Y")
                {
                    // e-filing - not to display
                    lblIdOfPerson.Visible = false;
                    txtUserIC.Visible = false;
                }
            }
            // The `as` casts give null when a token is missing; the blocks at the next two checks
            // skip their work in that case.
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            if (!Page.IsPostBack)
            {
                // The negative-amendment checkbox appears only when the flag is "1". Otherwise it
                // is also unchecked, so a hidden box cannot stay selected.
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

            if (((LoginToken)Session["LoginToken"]) != null)
            {
                // Everything here comes from the login year. For year "2023": iIrasYear is 2024,
                // dates run from "01/01/2023" to "31/12/2023" in day/month/year text, periods run
                // from "202301" to "202312", and last year's periods run from "202201" to
                // "202212".
                item.sYear = loginToken.Year;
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

            if (((PayrollToken)Session["PayrollToken"]) != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the employee number set just above when the token has no user ID.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                // In MCO mode the company is read from the dropdown on every request, so after a
                // postback the user's choice drives `item`. Non-MCO mode always uses the token's
                // company.
                if (item.IsMcoVersion)
                {
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

                }
                else
                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" maps to a currency code ("SGD"). Any other country leaves
                // sCountryCode unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE" :
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            if (!Page.IsPostBack)
            {
                OpenDB();
                CommonAdapter ct = new CommonAdapter();

                // MCO mode checks supplementary status by registration number and year; other
                // modes check by year only. Both write the result into IsSupp.
                if (item.IsMcoVersion)
                {
                    bResult = ct.CheckSupplementaryByRCB(ref DbConn, true, item.sRCBNo, item.sYear, ref IsSupp);
                }
                else
                {
                    bResult = ct.CheckSupplementary(ref DbConn, true, item.sYear, ref IsSupp);
                }

                // A failed check only warns; the page keeps loading with whatever IsSupp holds.
                if (!bResult)
                {
                    // An error occurred
                    MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                }
                CloseDB();
                ct = null;

                this.Session["is_supp"] = this.IsSupp;
                // The supplementary checkbox is checked and enabled only when IsSupp, trimmed, is
                // "T". Any other value clears and locks it.
                if (this.IsSupp.Trim() != "T")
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
            // Rebuilt on every request, unlike the first-load-only values above.
            item.sUquery = adtEG.EmsGlobalQuery();

            if (!Page.IsPostBack)
            {
                // Clears per-form totals and the zero list so a fresh visit starts without
                // leftovers from an earlier run.
                ZerorizeList = string.Empty;
                Session["total_ir8a"] = null;
                Session["total_a8a"] = null;
                Session["total_8s"] = null;
                Session["total_8asupp"] = null;
                Session["total_8b"] = null;
                Session["total_a8a_p"] = null;
            }

            // Checked on every request. When the wage-hide flag is "Y", generate, validate and
            // submit stay disabled even after postbacks.
            if (this.ePayrollToken.SIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "You do not have access to view due to Hide Wage Query.");
                this.btnGenerate.Enabled = false;
                this.btnValidate.Enabled = false;
                this.btnSubmit.Enabled = false;
            }
            
            // register JQuery
            JqueryConfirmDialog(MessageIcon.Warning, 300);
            // Registers the client alert boxes named here on each request, so page script can open
            // them after any postback.
            JqueryAlertBox(MessageIcon.Warning, "AlertUserToNotAllowed");
            JqueryAlertBox(MessageIcon.Info, "AlertCorpassInfo");

            // Applies only in production ("P") on the first load. Today's date, cut to midnight
            // through a string round-trip, is compared with January 5 of iIrasYear. For login year
            // 2023, submit stays disabled through 2024-01-05 and is enabled from 2024-01-06.
            if (hidIsProduction.Value == "P" && !Page.IsPostBack)
            {
                // IRAS300 - Disable the submit button up to 5 January of the following year in production
                if (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.iIrasYear.ToString() + "-01-05"))
                {
                    btnSubmit.Enabled = false;
                }
            }
        }

        #endregion
    }
}
