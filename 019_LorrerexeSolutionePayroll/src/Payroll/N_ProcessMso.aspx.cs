/*
 * Computes, edits, reports and exports per-employee MediSave balances for the logged-in payroll
 * period. Page_Init and the PreLoad handler pair a cookie token with a ViewState token, check the
 * pair on each postback and replace it on every request. Page_Load reads the cust_mso setting into
 * mso_cust, which several handlers consult, then fills the account lists and calls LoadMediSave,
 * which binds the grid and restores the saved entry values. Generate, Update and Clear send
 * GetFormData's values and the grid rows to the pay engine service, then call LoadMediSave again
 * to rebind. The report and file buttons build their output from the grid or from an adapter and
 * end the response with a download.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ProcessMso : Core.EPayrollBasePage
    {
        private readonly string[] sIgnoreURL = { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };
        /// <summary>
        /// Filled by Page_Load on every request, before any button handler runs, so handlers always
        /// see the current setting rather than a value carried from an earlier request.
        /// </summary>
        public string mso_cust = string.Empty;
        #region Event
        /// <summary>
        /// Used both as the cookie name and as the ViewState key, so the two copies of the token
        /// can be compared by the same name.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private string _antiXsrfTokenValue;

        /// <summary>
        /// The cookie token is read here, before ViewState is loaded, so that the PreLoad handler
        /// can compare it once ViewState holds the token posted back from the previous response.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            //Anti XSRF attack
            var requestCookie = Request.Cookies[AntiXsrfTokenKey];
            Guid requestCookieGuidValue;
            // A missing cookie, or a cookie whose value does not parse as a Guid, is handled like
            // a first visit, and a fresh token is issued.
            if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
            {
                //Client token
                this._antiXsrfTokenValue = requestCookie.Value;
            }
            else
            {
                //Fist Request of User
                this._antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                var responseCookie = new System.Web.HttpCookie(AntiXsrfTokenKey)
                {
                    HttpOnly = true,
                    Value = this._antiXsrfTokenValue
                };
                // The Secure flag is set only when forms authentication demands SSL and this
                // request actually arrived over a secure connection; otherwise the cookie can
                // travel over plain HTTP.
                if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    responseCookie.Secure = true;
                }
                //Response or Write the cookie to client
                Response.Cookies.Set(responseCookie);
            }
            // PreLoad fires after ViewState has been restored on a postback, which the comparison
            // in master_Page_PreLoad needs.
            Page.PreLoad += new EventHandler(master_Page_PreLoad);
        }
        /// <summary>
        /// On a postback, the token that came back in ViewState must equal the cookie token
        /// captured in Page_Init, or the request is rejected with an exception before any click
        /// handler runs.
        /// </summary>
        void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //First Load
                //Set Anti XSRF token
                ViewState[AntiXsrfTokenKey] = this._antiXsrfTokenValue;
            }
            else
            {
                //Subsequent Load
                if ((string)this.ViewState[AntiXsrfTokenKey] != this._antiXsrfTokenValue)
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
            // After the check, a new token is generated and written to both ViewState and the
            // cookie, so each response carries a fresh matching pair and the next postback must
            // present that new pair.
            this._antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            this.ViewState[AntiXsrfTokenKey] = this._antiXsrfTokenValue;
            var responseCookie = new System.Web.HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = this._antiXsrfTokenValue
            };
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                responseCookie.Secure = true;
            }
            //Response or Write the cookie to client
            Response.Cookies.Set(responseCookie);
        }
        /// <summary>
        /// Because mso_cust is read before the IsPostBack check, postbacks also get the setting
        /// even though the controls below are set up only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            var setting = new Core.BaseAdapter();
            // The cust_mso setting chooses the customer-specific behaviour. The value "RENLANEX"
            // turns on the period list, summary report, max amount, capped report columns and the
            // CPFAMT file mode.
            mso_cust = setting.LoadSetupParam("cust_mso", "ePayroll");
            if (!IsPostBack)
            {
                btnSummaryReport.Visible = false;
                lblMedisaveMaxAmount.Visible = false;
                txtMaxAmount.Visible = false;
                // An empty query code is shown to the user as "ALL".
                if (EPayrollSession.QueryCode == string.Empty) lblQuerySelection.Text = "ALL"; else lblQuerySelection.Text = EPayrollSession.QueryCode;
                // Account lists must be bound before LoadMediSave, and both run only on the first
                // load; after that the controls keep their state through ViewState.
                BindDropdownlistAcc();
                LoadMediSave();
                if(mso_cust == "RENLANEX")
                {
                    BindPeriod();
                    btnSummaryReport.Visible = true;
                    // Hides the fifth grid column (index 4) for this customer setting.
                    gvEmployee.Columns[4].Visible = false;
                    lblMedisaveMaxAmount.Visible = true;
                    txtMaxAmount.Visible = true;
                }
            }
            JqueryConfirmDialog(85);
            JqueryAlertBox(MessageIcon.Warning);
        }
        /// <summary>
        /// Loads the "MSOACCNO" values for the session's country and binds the same list to both
        /// the CPF and MSO account dropdowns.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            Lorrerex.eSolution.ePayroll.BO.Query query = new Lorrerex.eSolution.ePayroll.BO.Query();
            query = new Lorrerex.eSolution.ePayroll.BO.Query();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient statcode = new Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient();
            List<Lorrerex.eSolution.ePayroll.BO.Category> lst = new List<Lorrerex.eSolution.ePayroll.BO.Category>();
            Lorrerex.eSolution.ePayroll.BO.Country countryObj = new Lorrerex.eSolution.ePayroll.BO.Country();
            countryObj.Code = EPayrollSession.Country;
            countryObj.Type = "MSOACCNO";
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = GetAccessToken();
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                countryObj.CompanySelect = EPayrollSession.sCompanyCode;
            }
            ddlCpfAccount.Items.Clear();
            // The returned list is also used for the counts below, so the list must not be null.
            lst = statcode.LoadAllTransValueByCountry(countryObj, query, accesstoken);
            if (lst.Count > 0)
            {
                ddlCpfAccount.DataSource = lst;
                ddlCpfAccount.DataBind();
                ddlMsoAccount.DataSource = lst;
                ddlMsoAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
                ddlMsoAccount.DataSource = null;
                ddlMsoAccount.DataBind();
            }
            // A "-PLEASE SELECT-" entry with an empty value is added when there are zero or
            // several accounts. With exactly one account, no placeholder is added, so that account
            // is preselected. With zero accounts, the placeholder still gives both dropdowns one
            // item for the file buttons' SelectedItem to read.
            if (lst.Count > 1 || lst.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-PLEASE SELECT-", ""));
                ddlMsoAccount.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-PLEASE SELECT-", ""));
            }
        }
        /// <summary>
        /// Writes one audit row against the MEDISAVE table for the current period and cycle.
        /// </summary>
        private void AuditAll(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string NewValue, string FieldName, string Operation)
        {
            Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient audit = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
            Lorrerex.eSolution.ePayroll.BO.Audit auditinfo = new Lorrerex.eSolution.ePayroll.BO.Audit();
            auditinfo.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            auditinfo.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
            // Field names longer than 50 characters are cut to their first 50.
            auditinfo.FieldName = FieldName.Length > 50 ? FieldName.Substring(0, 50) : FieldName;
            auditinfo.NewValue = NewValue;
            auditinfo.TableName = "MEDISAVE";
            auditinfo.Operation = Operation;
            auditinfo.User.UserID = EPayrollSession.sUserId;
            auditinfo.TranStamp = DateTime.Now;
            // Marks the audit entry when an ad-hoc query is active in the session.
            auditinfo.Otherdesciption = (EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "");
            // An empty NewValue means nothing is written at all.
            if (NewValue != string.Empty) audit.InsertAuditMain(auditinfo, accesstoken);
        }
        /// <summary>
        /// Returns all problems as one string, one "- ..." line each, and returns an empty string
        /// when the input passes. Only blankness is checked; numbers and dates that do not parse
        /// are caught later, when GetFormData converts them.
        /// </summary>
        private string DoValidateInput()
        {
            string sWarning = string.Empty;
            if (this.txtEntitlement.Text.Trim() == string.Empty) sWarning = "- Entitlement amount cannot be blank.\r\n";
            if (this.txtAllowanceCode1.Text.Trim() == string.Empty) sWarning += "- Allowance code 1 cannot be blank.\r\n";
            else if (this.txtAllowanceCode2.Text.Trim() == string.Empty && this.txtAllowanceCode3.Text.Trim() != string.Empty) sWarning += "- Allowance code 2 cannot be blank.\r\n";
            if (this.txtFromDate.Text.Trim() == string.Empty) sWarning += "- From Date cannot be blank.\r\n";
            if (this.txtToDate.Text.Trim() == string.Empty) sWarning += "- To Date cannot be blank.\r\n";
            return sWarning;
        }
        /// <summary>
        /// Builds yyyyMM period strings covering the previous year and the login year, in order.
        /// For example, with login Year Y, the list is (Y-1)01 through (Y-1)12 and then Y01 through
        /// Y12, which is 24 entries.
        /// </summary>
        private void BindPeriod()
        {
            List<string> dropdownList = new List<string>();

            int iyear = Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) - 1;
            for (int i = 1; i <= 12; i++)
            {
                string period = string.Format("{0}{1}", iyear, i.ToString("D2"));

                dropdownList.Add(period);
                if (i == 12)
                {
                    // Resetting i to 0 restarts the month loop for the next year. On the second
                    // pass iyear equals the login year, so the loop ends after month 12.
                    if (iyear < Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year))
                    {
                        i = 0;
                        iyear++;
                    }
                }
            }
            ddlFromPeriod.DataSource = dropdownList;
            ddlFromPeriod.DataBind();
        }
        #endregion
        #region Button Click
        /// <summary>
        /// Validation runs first, so GetFormData's conversions only see non-blank text; unparseable
        /// numbers or dates still throw and are shown by the catch block.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            try
            {
                string sValidation = DoValidateInput();
                if (sValidation.Trim() != string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, sValidation);
                    return;
                }
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = GetAccessTokenDB();
                // Passes the customer setting to the pay engine along with the database token.
                accessTokenDB.CustomKey = mso_cust;
                Lorrerex.eSolution.ePayroll.BO.MediSaveForm form = new Lorrerex.eSolution.ePayroll.BO.MediSaveForm();
                Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient payengine = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
                //get all query to last payment date instead of last recon date
                string xquery = GetAllQueryToLastPaymentDate(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
                // GetFormData fills the form's Period, so only the query needs setting afterwards.
                form = this.GetFormData(form);
                form.Query.XQuery = xquery;
                payengine.ProcessMsoMedisave(form, accessTokenDB);
                // Rebinding reloads the grid and the saved entry values that the service stored
                // during processing.
                LoadMediSave();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                // The error path closes the page's database connection after showing the message.
                CloseDB();
            }
        }
        /// <summary>
        /// Copies the entry fields onto the object it is given and returns that same object. An
        /// empty max amount or entitlement becomes zero. The From and To dates must hold text that
        /// Convert.ToDateTime can parse, or a FormatException is thrown.
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.BO.MediSaveForm GetFormData(Lorrerex.eSolution.ePayroll.BO.MediSaveForm mediFormObj)
        {
            mediFormObj.MaxAmount = this.txtMaxAmount.Text.Trim() != string.Empty ? Convert.ToDecimal(this.txtMaxAmount.Text) : decimal.Zero;
            mediFormObj.Code1 = txtAllowanceCode1.Text.Trim();
            mediFormObj.Code2 = txtAllowanceCode2.Text.Trim();
            mediFormObj.Code3 = txtAllowanceCode3.Text.Trim();
            mediFormObj.FromDate = Convert.ToDateTime(txtFromDate.Text);
            mediFormObj.ToDate = Convert.ToDateTime(txtToDate.Text);
            mediFormObj.Classification = this.ddlClassification.SelectedValue;
            mediFormObj.FilterBy = ddlFilterBy.SelectedValue;
            mediFormObj.RoundMethod = ddlRoundMethod.SelectedValue;
            mediFormObj.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            mediFormObj.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
            mediFormObj.Entitlement = (this.txtEntitlement.Text.Trim() == string.Empty ? decimal.Zero : Convert.ToDecimal(this.txtEntitlement.Text));
            return mediFormObj;
        }
        /// <summary>
        /// Asks the pay engine for the period's MediSave rows and binds table 0 to the grid, or an
        /// empty grid when no rows come back. It then reads the "medisave" table of saved settings
        /// back into the entry controls.
        /// </summary>
        protected void LoadMediSave()
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.BO.MediSaveForm form = new Lorrerex.eSolution.ePayroll.BO.MediSaveForm();
            Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient payengine = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
            //get all query to last payment date instead of last recon date
            string xquery = GetAllQueryToLastPaymentDate(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            form.Query.XQuery = xquery;
            form.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            form.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
            System.Data.DataSet ds = payengine.LoadMedisave(form, accessTokenDB);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                gvEmployee.DataSource = ds.Tables[0];
                gvEmployee.DataBind();
            }
            else
            {
                gvEmployee.DataSource = null;
                gvEmployee.DataBind();
            }
            // Each "medisave" row is a Control code with its ControlValue: E is the entitlement,
            // A1 to A3 the allowance codes, FD and TD the dates, C, F and R the three dropdowns,
            // and M the max amount.
            DataTable dt = ds.Tables["medisave"];
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int iCount = 0; iCount < dt.Rows.Count; iCount++)
                {
                    if (dt.Rows[iCount]["Control"].ToString().Trim() == "E") txtEntitlement.Text = dt.Rows[iCount]["ControlValue"].ToString().Trim();
                    if (dt.Rows[iCount]["Control"].ToString().Trim() == "A1") txtAllowanceCode1.Text = dt.Rows[iCount]["ControlValue"].ToString().Trim();
                    if (dt.Rows[iCount]["Control"].ToString().Trim() == "A2") txtAllowanceCode2.Text = dt.Rows[iCount]["ControlValue"].ToString().Trim();
                    if (dt.Rows[iCount]["Control"].ToString().Trim() == "A3") txtAllowanceCode3.Text = dt.Rows[iCount]["ControlValue"].ToString().Trim();
                    if (dt.Rows[iCount]["Control"].ToString().Trim() == "FD") txtFromDate.Text = dt.Rows[iCount]["ControlValue"].ToString().Trim();
                    if (dt.Rows[iCount]["Control"].ToString().Trim() == "TD") txtToDate.Text = dt.Rows[iCount]["ControlValue"].ToString().Trim();
                    if (dt.Rows[iCount]["Control"].ToString().Trim() == "C") ddlClassification.SelectedValue = dt.Rows[iCount]["ControlValue"].ToString().Trim();
                    if (dt.Rows[iCount]["Control"].ToString().Trim() == "F") ddlFilterBy.SelectedValue = dt.Rows[iCount]["ControlValue"].ToString().Trim();
                    if (dt.Rows[iCount]["Control"].ToString().Trim() == "R") ddlRoundMethod.SelectedValue = dt.Rows[iCount]["ControlValue"].ToString().Trim();

                    // The M value is restored only for the RENLANEX setting, the only case where
                    // the max amount box is shown.
                    if(mso_cust == "RENLANEX")
                    {
                        if (dt.Rows[iCount]["Control"].ToString().Trim() == "M") txtMaxAmount.Text = dt.Rows[iCount]["ControlValue"].ToString().Trim();
                    }
                }
            }
            // The count is taken from the bound grid rows, so it reflects only the rows the grid
            // is currently rendering.
            lblRecordCount.Text = ("Total Record Count: " + gvEmployee.Rows.Count.ToString());
            // Runs last so that the buttons match the grid that was just bound.
            ShowHideControl();
        }
        /// <summary>
        /// Builds the report workbook and streams it back as a PDF or an Excel file, depending on
        /// which radio button is checked.
        /// </summary>
        protected void btnReport_Click(object sender, EventArgs e)
        {
            ExcelFile xls = CreateErrReport();
            if (xls != null)
            {
                if (rdoPDF.Checked)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            var p = TPaperSize.A4;
                            pdf.PageSize = new TPaperDimensions(p);
                            pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                            // Only the first sheet is exported to the A4 PDF, with all fonts
                            // replaced by the exporter's mapping.
                            xls.ActiveSheet = 1;

                            pdf.Workbook = xls;
                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            ms.Position = 0;
                            Response.Clear();
                            // Echoes the hidden TokenValue field's value back as a
                            // fileDownloadToken cookie alongside the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=MediSave.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End stops the request here, so the Excel branch below is
                            // not reached even when both radio buttons are checked.
                            Response.End();
                        }
                    }
                }
                if (rdoExcel.Checked)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Row heights across the workbook are fitted to their contents, with an
                        // adjustment factor of 1, before saving.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(ms);
                        ms.Position = 0;
                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=MediSave.xls");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }
        /// <summary>
        /// Sends each grid row's ID from the grid's DataKeys, together with the amount typed in its
        /// MediSave box (empty counts as 0), to DeleteMediSaveByID, then rebinds. DataKeys is
        /// indexed by the same row index as gvEmployee.Rows.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient payengine = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
            List<Lorrerex.eSolution.ePayroll.BO.MediSave> lstMedi = new List<Lorrerex.eSolution.ePayroll.BO.MediSave>();
            for (int iCount = 0; iCount < this.gvEmployee.Rows.Count; iCount++)
            {
                Lorrerex.eSolution.ePayroll.BO.MediSave mediSave = new Lorrerex.eSolution.ePayroll.BO.MediSave();

                string consume = ((System.Web.UI.WebControls.TextBox)this.gvEmployee.Rows[iCount].FindControl("txtMedisave")).Text;

                int iMediSaveID = Convert.ToInt32(gvEmployee.DataKeys[iCount].Values["ID"]);
                
                mediSave.MediSaveAmt = consume == string.Empty ? decimal.Zero : Convert.ToDecimal(consume);
                mediSave.ID = iMediSaveID;
                lstMedi.Add(mediSave);
            }
            Lorrerex.eSolution.ePayroll.BO.MediSaveForm form = new Lorrerex.eSolution.ePayroll.BO.MediSaveForm();
            // GetFormData here requires both date boxes to hold parseable dates, because
            // Convert.ToDateTime throws on text it cannot read.
            form = this.GetFormData(form);
            payengine.DeleteMediSaveByID(lstMedi, form, accessTokenDB);
            LoadMediSave();
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
        }
        /// <summary>
        /// Recomputes every row's MediSave amount from the entitlement and the row's BF and
        /// consumed values, then saves all rows in one service call.
        /// </summary>
        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                string sValidation = DoValidateInput();
                if (sValidation.Trim() != string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, sValidation);
                    return;
                }
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = GetAccessTokenDB();
                Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient payengine = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
                List<Lorrerex.eSolution.ePayroll.BO.MediSave> lstMedi = new List<Lorrerex.eSolution.ePayroll.BO.MediSave>();
                for (int iCount = 0; iCount < this.gvEmployee.Rows.Count; iCount++)
                {
                    Lorrerex.eSolution.ePayroll.BO.MediSave mediSave = new Lorrerex.eSolution.ePayroll.BO.MediSave();

                    // The entitlement is parsed again for each row. Validation has already ensured
                    // that it is not blank, but it must also be a valid number.
                    decimal entitlement = Convert.ToDecimal(this.txtEntitlement.Text);
                    string bf = ((System.Web.UI.WebControls.TextBox)this.gvEmployee.Rows[iCount].FindControl("txtBF")).Text;
                    string consume = ((System.Web.UI.WebControls.TextBox)this.gvEmployee.Rows[iCount].FindControl("txtConsumee")).Text;
                    string medi = ((System.Web.UI.WebControls.TextBox)this.gvEmployee.Rows[iCount].FindControl("txtMedisave")).Text;

                    int iMediSaveID = Convert.ToInt32(gvEmployee.DataKeys[iCount].Values["ID"]);

                    mediSave.BF = bf == string.Empty ? decimal.Zero : Convert.ToDecimal(bf);
                    mediSave.Consume = consume == string.Empty ? decimal.Zero : Convert.ToDecimal(consume);
                    mediSave.MediSaveAmt = medi == string.Empty ? decimal.Zero : Convert.ToDecimal(medi);
                    // The row amount is the entitlement plus the negated BF minus the amount
                    // consumed. For example, entitlement 500, BF -100 and consumed 250 give 500 +
                    // 100 - 250 = 350.
                    mediSave.MediSaveAmt = entitlement + (mediSave.BF * -1) - mediSave.Consume;
                    // A negative result is floored at zero: entitlement 500, BF 0 and consumed 700
                    // give -200, which is stored as 0.
                    if (mediSave.MediSaveAmt < decimal.Zero) mediSave.MediSaveAmt = decimal.Zero;
                    mediSave.ID = iMediSaveID;
                    lstMedi.Add(mediSave);
                }
                Lorrerex.eSolution.ePayroll.BO.MediSaveForm form = new Lorrerex.eSolution.ePayroll.BO.MediSaveForm();
                form = this.GetFormData(form);
                payengine.UpdateMediSaveByID(lstMedi, form, accessTokenDB);
                LoadMediSave();
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                CloseDB();
            }
        }

        /// <summary>
        /// Enables Update, Clear, Report and PAL MSO only while the grid has rows, and disables
        /// them otherwise.
        /// </summary>
        protected void ShowHideControl()
        {
            if (gvEmployee.Rows.Count > 0)
            {
                btnUpdate.Enabled = true;
                btnClear.Enabled = true;
                btnReport.Enabled = true;
                btnPALMSO.Enabled = true;
            }
            else
            {
                btnUpdate.Enabled = false;
                btnClear.Enabled = false;
                btnReport.Enabled = false;
                btnPALMSO.Enabled = false;
            }
        }
        #endregion

        #region Report
        /// <summary>
        /// Builds a DataTable from the values currently shown in the grid rows, fills the MediSave
        /// template with it through FlexCelReport, and returns the filled workbook.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateErrReport()
        {
            // The variable named year actually holds the login Period, and month holds the Cycle;
            // they are joined as "Period/Cycle" for the report header.
            string year = Lorrerex.WebUtil.LoginSession.Period;
            string month = Lorrerex.WebUtil.LoginSession.Cycle;
            DataTable dtReport = new DataTable();
            dtReport.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
            dtReport.Columns.Add(new DataColumn("EMP_NAME", typeof(string)));
            dtReport.Columns.Add(new DataColumn("BF", typeof(decimal)));
            dtReport.Columns.Add(new DataColumn("CONSUME", typeof(decimal)));
            dtReport.Columns.Add(new DataColumn("BALANCE", typeof(decimal)));
            // The RENLANEX setting adds three extra columns that its own template expects.
            if(mso_cust == "RENLANEX")
            {
                dtReport.Columns.Add(new DataColumn("Entitlement", typeof(decimal)));
                dtReport.Columns.Add(new DataColumn("CpfBalance", typeof(decimal)));
                dtReport.Columns.Add(new DataColumn("CpfBalanceRound", typeof(decimal)));
            }

            for (int iCount = 0; iCount < gvEmployee.Rows.Count; iCount++)
            {
                string sBF = ((System.Web.UI.WebControls.TextBox)gvEmployee.Rows[iCount].FindControl("txtBF")).Text;
                string sConsume = ((System.Web.UI.WebControls.TextBox)gvEmployee.Rows[iCount].FindControl("txtConsumee")).Text;
                string sMediSave = ((System.Web.UI.WebControls.TextBox)gvEmployee.Rows[iCount].FindControl("txtMedisave")).Text;
                string sName = ((System.Web.UI.WebControls.Label)this.gvEmployee.Rows[iCount].FindControl("lblDesc")).Text.Trim();
                string sCode = ((System.Web.UI.WebControls.Label)this.gvEmployee.Rows[iCount].FindControl("lblCode")).Text.Trim();

                DataRow dTR = dtReport.NewRow();
                dTR["EMP_NO"] = sCode.Trim();
                dTR["EMP_NAME"] = sName;
                // Empty grid boxes count as zero. Any other text that is not a number throws here.
                dTR["BF"] = sBF == string.Empty ? decimal.Zero : Convert.ToDecimal(sBF);
                dTR["CONSUME"] = sConsume == string.Empty ? decimal.Zero : Convert.ToDecimal(sConsume);
                dTR["BALANCE"] = sMediSave == string.Empty ? decimal.Zero : Convert.ToDecimal(sMediSave);

                if (mso_cust == "RENLANEX")
                {
                    decimal entitlement = this.txtEntitlement.Text.Trim() == string.Empty ? decimal.Zero : Convert.ToDecimal(this.txtEntitlement.Text);
                    decimal consume = Convert.ToDecimal(dTR["CONSUME"]);
                    decimal maxamt = (this.txtMaxAmount.Text.Trim() == string.Empty ? decimal.Zero : Convert.ToDecimal(this.txtMaxAmount.Text));

                    dTR["Entitlement"] = entitlement;
                    // For the RENLANEX setting, BALANCE is replaced by the entitlement minus the
                    // amount consumed. BF is ignored, and the result is not floored at zero.
                    dTR["BALANCE"] = entitlement - consume;

                    decimal balance = Convert.ToDecimal(dTR["BALANCE"]);

                    // The balance is capped at the max amount and then rounded up. For example,
                    // entitlement 500, consumed 120.4 and max 400 give a balance of 379.6, a
                    // CpfBalance of 379.6 and a CpfBalanceRound of 380. A blank max amount counts
                    // as 0, so the balance is capped at 0.
                    dTR["CpfBalance"] = balance > maxamt ? maxamt : balance;
                    dTR["CpfBalanceRound"] = Math.Ceiling(Convert.ToDecimal(dTR["CpfBalance"]));
                }

                dtReport.Rows.Add(dTR);
            }
            ExcelFile xls = new XlsFile(true);
            string reportPath = "../Upload/Template/MediSave.xls";
            if (mso_cust == "RENLANEX") reportPath = "../Upload/Template/MediSaveRENLANEX.xls";
            // The template refers to the data by this table name, so the name must match the
            // ranges in the template.
            dtReport.TableName = "MediSave";
            DataSet ds = new DataSet();
            ds.Tables.Add(dtReport);
            ds.AcceptChanges();
            if (!String.IsNullOrEmpty(reportPath))
            {
                xls.Open(Server.MapPath(reportPath));
                using (FlexCelReport flexReport = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        flexReport.AddTable((System.Data.DataSet)ds);
                        flexReport.SetValue("CompanyName", GetCompanyName());
                        flexReport.SetValue("UserID", EPayrollSession.sUserId);

                        String period;
                        period = year + "/" + month;
                        flexReport.SetValue("Period", period);
                        // The date stamp uses the server's current culture for the short date and
                        // a 12-hour clock with AM or PM.
                        flexReport.SetValue("Date", DateTime.Now.ToShortDateString() + "  :  " + DateTime.Now.ToString("hh:mm tt"));

                        flexReport.Run(xls);
                        return xls;
                    }
                    return null;
                }
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }
        /// <summary>
        /// Opens the page's database connection, loads the company profile into the "CompanyTable"
        /// table and returns the COMPANY field of its first row, trimmed. It returns an empty
        /// string when the table cannot be opened.
        /// </summary>
        private string GetCompanyName()
        {
            OpenDB();
            string sComp = string.Empty;
            Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter cp = new Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter();
            bool bSuccess = cp.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bSuccess)
            {
                return "";
            }
            else
            {
                System.Data.DataTable dtCompnay = DbConn.dbDataSet.Tables["CompanyTable"];
                System.Data.DataRow dr = dtCompnay.Rows[0];
                sComp = dr["COMPANY"].ToString().Trim();
                CloseDB();
                return sComp;
            }
        }
        #endregion

        #region Generate Cpf File
        /// <summary>
        /// Builds a .DTL file for the selected CPF account and returns it as a plain-text download.
        /// Account text such as "ABC [X1]" becomes "ABC [X1" after the bracket is removed.
        /// Splitting on '[' then gives the file name "ABC" and the suffix "_X1", and the suffix is
        /// added only when ShowCPFEntity is set.
        /// </summary>
        protected void btnGenerateCpfPal_Click(object sender, EventArgs e)
        {
            string suffix = ddlCpfAccount.SelectedItem.Text.Contains("[") ? "_" + ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : string.Empty;
            string filename = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedItem.Text;
            if (EPayrollSession.ShowCPFEntity) filename += suffix;
            string xquery = GetAllQueryToLastPaymentDate(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            // With a bracket, the account is the text before '[', without a trim, so "ABC [X1]"
            // yields "ABC " with its trailing space. Without a bracket, the trimmed item value is
            // used instead.
            string account = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0] : ddlCpfAccount.SelectedValue.Trim();
            filename += ".DTL";
            string custom = "MEDISAVE";
            // Chooses the adapter's output mode: "MEDISAVE" by default, or "CPFAMT" for the
            // RENLANEX setting.
            if (mso_cust == "RENLANEX") custom = "CPFAMT";
            Lorrerex.eSolution.ePayroll.Adapter.CPFReturnReportAdapter adapte = new Lorrerex.eSolution.ePayroll.Adapter.CPFReturnReportAdapter();
            OpenDB();
            string result = adapte.ProcessMsoMediSave(ref DbConn, xquery, Lorrerex.WebUtil.LoginSession.Period, account, decimal.Zero, decimal.Zero, decimal.Zero, decimal.One, txtAdiceCode.Text, false, custom);
            CloseDB();
            // An empty result sends no file, and the page simply renders again.
            if (result != string.Empty)
            {
                Response.ContentType = "text/plain";
                Response.Charset = "UTF-8";
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.AddHeader("content-disposition", "attachment;filename=" + filename);
                Response.Write(result);
                Response.End();
            }
        }

        /// <summary>
        /// Builds the PAT variant of the file for the selected MSO account. It passes the cycle,
        /// period, advice code, Community Chest amount and date identifier to the adapter.
        /// </summary>
        protected void btnGenerateCpfPat_Click(object sender, EventArgs e)
        {
            string suffix = ddlMsoAccount.SelectedItem.Text.Contains("[") ? "_" + ddlMsoAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : string.Empty;
            string xquery = GetAllQueryToLastPaymentDate(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            string account = ddlMsoAccount.SelectedItem.Text.Contains("[") ? ddlMsoAccount.SelectedItem.Text.Replace("]", "").Split('[')[0] : ddlMsoAccount.SelectedValue.Trim();

            string filename = string.Empty;
            
            // The file name is stamped with day, month, year and 12-hour time without AM or PM, so
            // a morning and an evening export at the same clock time get the same name.
            if (EPayrollSession.ShowCPFEntity) filename = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + suffix + ".txt";
            else filename = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";
            // The name is URL-encoded before it goes into the content-disposition header.
            filename = Server.UrlEncode(filename);
            Lorrerex.eSolution.ePayroll.Adapter.CPFReturnReportAdapter adapte = new Lorrerex.eSolution.ePayroll.Adapter.CPFReturnReportAdapter();
            OpenDB();
            string result = adapte.ProcessMsoPATMediSave(ref DbConn, xquery, Lorrerex.WebUtil.LoginSession.Cycle, Lorrerex.WebUtil.LoginSession.Period, account, decimal.Zero, decimal.Zero, 
                decimal.Zero, decimal.One, txtAdviceCode.Text, txtComchest.Text, ddlDateIdentifier.SelectedValue, false);
            CloseDB();
            if (result != string.Empty)
            {
                Response.ContentType = "text/plain";
                Response.Charset = "UTF-8";
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.AddHeader("content-disposition", "attachment;filename=" + filename);
                Response.Write(result);
                Response.End();
            }
        }
        #endregion

        #region RENLANEX Code
        /// <summary>
        /// Produces the RENLANEX twelve-period summary workbook. The service returns per-employee
        /// figures for up to 12 periods starting at the selected From period. Each matching row's
        /// MEDISAVE value is then overwritten from the grid, and the template is filled with those
        /// rows plus twelve period headers.
        /// </summary>
        protected void btnSummaryReport_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.BO.MediSaveForm form = new Lorrerex.eSolution.ePayroll.BO.MediSaveForm();
            Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient payengine = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
            //get all query to last payment date instead of last recon date
            string xquery = GetAllQueryToLastPaymentDate(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            form = this.GetFormData(form);
            form.Query.XQuery = xquery;
            form.Query.Period = Lorrerex.WebUtil.LoginSession.Period;
            List<string> lstPeriod = new List<string>();
            // Up to 12 consecutive periods are taken from the selected index, stopping at the end
            // of the list. With 24 periods and index 20 selected, only 4 periods are sent.
            for (int i = 0; i < 12; i++)
            {
                if (ddlFromPeriod.SelectedIndex + i < ddlFromPeriod.Items.Count)
                    lstPeriod.Add(ddlFromPeriod.Items[ddlFromPeriod.SelectedIndex + i].Value);
            }

            form.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            form.ListPeriod = lstPeriod;

            System.Data.DataSet ds = payengine.GetMsoSummaryReport(form, accessTokenDB);
            for (int iCount = 0; iCount < gvEmployee.Rows.Count; iCount++)
            {
                string empNo = ((System.Web.UI.WebControls.Label)this.gvEmployee.Rows[iCount].FindControl("lblCode")).Text.Trim();
                string consume = ((System.Web.UI.WebControls.TextBox)gvEmployee.Rows[iCount].FindControl("txtConsumee")).Text;
                // Single quotes in the employee number are doubled so that the DataTable filter
                // expression stays well-formed. Employees with no row in the service result are
                // skipped.
                DataRow[] dr = ds.Tables[0].Select("EMP_NO='" + empNo.Replace("'", "''") + "'");
                if(dr != null && dr.Length > 0)
                {
                    decimal entitlement = this.txtEntitlement.Text.Trim() == string.Empty ? decimal.Zero : Convert.ToDecimal(this.txtEntitlement.Text);
                    decimal consumeAmt = consume == string.Empty ? decimal.Zero : Convert.ToDecimal(consume);
                    decimal maxAmt = this.txtMaxAmount.Text.Trim() == string.Empty ? decimal.Zero : Convert.ToDecimal(this.txtMaxAmount.Text);
                    // The balance is the entitlement minus the amount consumed, capped at the max
                    // amount, with no floor at zero. For example, 500 - 120 = 380 is capped to 300
                    // when the max is 300.
                    decimal balance = entitlement - consumeAmt;
                    balance = balance > maxAmt ? maxAmt : balance;
                    dr[0]["MEDISAVE"] = balance;
                }
            }
            ds.Tables[0].AcceptChanges();
            ExcelFile xls = new XlsFile(true);
            string reportPath = "../Upload/Template/MsoSummaryReport.xls";
            int iFirstPeriod = ddlFromPeriod.SelectedIndex;
            if (!String.IsNullOrEmpty(reportPath))
            {
                xls.Open(Server.MapPath(reportPath));
                using (FlexCelReport flexReport = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        flexReport.AddTable((System.Data.DataSet)ds);
                        flexReport.SetValue("CompanyName", GetCompanyName());
                        flexReport.SetValue("UserID", EPayrollSession.sUserId);

                        flexReport.SetValue("Date", DateTime.Now.ToShortDateString() + "  :  " + DateTime.Now.ToString("hh:mm tt"));

                        // Sets the header values H1 to H12 from the same starting index used
                        // above. Headers past the end of the period list are empty strings, so
                        // they line up with the periods actually sent.
                        for (int i = 1; i <= 12; i++)
                        {
                            string header = iFirstPeriod < ddlFromPeriod.Items.Count ? ConvertPeriodToReadableFormat(ddlFromPeriod.Items[iFirstPeriod].Value) : string.Empty;
                            flexReport.SetValue("H" + i.ToString(), header);
                            iFirstPeriod++;
                        }

                        flexReport.Run(xls);
                    }
                }
            }
            if(xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                    Response.AddHeader("Content-Disposition", "attachment; filename=MsoSummaryReport.xls");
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
        /// Expects a yyyyMM string and returns the abbreviated month name and year joined by a
        /// hyphen; for example, "YYYY03" gives "Mar-YYYY" under an English culture. Strings shorter
        /// than six characters, non-numeric parts or a month outside 1 to 12 throw.
        /// </summary>
        private string ConvertPeriodToReadableFormat(string period)
        {
            int year = int.Parse(period.Substring(0, 4));
            int month = int.Parse(period.Substring(4, 2));
            string MMM = new DateTime(year, month, 1).ToString("MMM");
            string readable = string.Format("{0}-{1}", MMM, year);

            return readable;
        }
        #endregion
    }

}
