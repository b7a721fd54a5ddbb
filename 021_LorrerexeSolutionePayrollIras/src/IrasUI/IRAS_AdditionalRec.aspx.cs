/*
 * Edits one additional-income record per employee in table IRDX8A for the batch and revision held
 * in session, with an optional IR8A_ADJ adjustment row for batch "A". Page_Load builds the shared
 * CommonClass item from the query string, session and login/payroll tokens. On first load it
 * caches the employee list in ViewState and binds the selected employee's record into the form.
 * Picking an employee, through the dropdown, the hidden button or the paging buttons, reloads that
 * record through TabPanel1_DataBind, then MoveButtonDisable and CheckValidateSubmitted reset the
 * navigation and New buttons. btnNew puts btnSave into insert mode. btnSave updates or inserts,
 * writes audit entries and, for batch "R", calls GenerateRevisedRecord. Every adapter call runs
 * between OpenDB and CloseDB on the shared DbConn.
 */
using System;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_IRASAdditionalRec : IrasBasePage
    {
        /// <summary>
        /// Parameter object handed to the adapters (GetAllEmployee, GetBonusDeclaredDate,
        /// GetAppendixParameter) and to basePageItem. A new page instance is created for every
        /// request, so Page_Load refills it each time, postbacks included.
        /// </summary>
        CommonClass item = new CommonClass();
        FormsAdapter formsAdapter;
        LoginToken loginToken;
        PayrollToken ePayrollToken;
        /// <summary>
        /// Result of the last DataTable.Select on the cached employee table, shared by Paginate and
        /// MoveButtonDisable. MoveButtonDisable reads dr[0], so the selected employee must be found
        /// in that table.
        /// </summary>
        DataRow[] dr = null;
        string sPeriod = String.Empty;
        string Year = String.Empty;
        int iCalendarYear = 0;
        /// <summary>
        /// Neither index survives a request. Paginate sets intTotalcount to the row count, while
        /// MoveButtonDisable sets it to the last index. With 5 employees that is 5 in Paginate and
        /// 4 in MoveButtonDisable.
        /// </summary>
        int intCurIndex = 0;
        int intTotalcount = 0;

        public string A8AType = String.Empty;

        private String EMP_NO
        {
            // Employee number last selected on this page, or empty when unset. Page_Load,
            // AddEMP_NOIntoSession, Paginate, btnCancel and btnSave write it.
            get { return Session["IRAS.EMP_NO"] != null ? (Session["IRAS.EMP_NO"].ToString() != String.Empty ? Session["IRAS.EMP_NO"].ToString() : String.Empty) : String.Empty; }
        }

        private String EDIT_EMP_NO
        {
            // Employee number that came in through the Edit_EmpNo query value or was carried over
            // by btnSave; empty when unset.
            get { return Session["IRAS.EDIT_EMP_NO"] != null ? (Session["IRAS.EDIT_EMP_NO"].ToString() != String.Empty ? Session["IRAS.EDIT_EMP_NO"].ToString() : String.Empty) : String.Empty; }
        }

        private String link
        {
            // URL-decoded "link" query value. "main" means the page was opened from the main
            // screen, which makes Page_Load copy the batch, revision and company code from the
            // query string into session.
            get { return Request.QueryString["link"] != null ? Server.UrlDecode(Request.QueryString["link"]) : String.Empty; }
        }

        private String SESSION_BATCH
        {
            // Batch indicator kept in session. Save, variance and revised-record logic branch on
            // "A" and "R".
            get { return Session["IRAS.BATCH"] != null ? (Session["IRAS.BATCH"].ToString() != String.Empty ? Session["IRAS.BATCH"].ToString() : String.Empty) : String.Empty; }
        }

        private String batch
        {
            get { return Request.QueryString["batch"] != null ? Server.UrlDecode(Request.QueryString["batch"]) : String.Empty; }
        }

        private String revision
        {
            get { return Request.QueryString["revision"] != null ? Server.UrlDecode(Request.QueryString["revision"]) : String.Empty; }
        }

        private Int32 SESSION_REVISION
        {
            // Session revision as a number, 0 when missing or empty. A non-numeric value, or one
            // outside the Int16 range, makes Convert.ToInt16 throw.
            get { return Session["IRAS.REVISION"] != null ? (Session["IRAS.REVISION"].ToString() != String.Empty ? Convert.ToInt16(Session["IRAS.REVISION"]) : 0) : 0; }
        }

        private String SelectedCompanyCode
        {
            // URL-decoded "ComCode" query value, empty when absent. btnSave_Click and
            // btnDelete_Click declare a local of the same name that holds the label text instead.
            get { return Request.QueryString["ComCode"] != null ? Server.UrlDecode(Request.QueryString["ComCode"]) : String.Empty; }
        }

        private String SESSION_SelectedCompanyCode
        {
            get { return Session["IRAS.SelectedCompanyCode"] != null ? (Session["IRAS.SelectedCompanyCode"].ToString() != String.Empty ? Session["IRAS.SelectedCompanyCode"].ToString() : String.Empty) : String.Empty; }
        }

        private String SESSION_IsEnabledToEdit
        {
            // Reading this has a side effect: a present "IsEnable" query value is stored in
            // session, so later requests without it keep the same setting. Page_PreRender treats
            // "0" as read-only.
            get
            {
                if (Request.QueryString["IsEnable"] != null)
                {
                    Session["IRAS.IsEnableToEdit"] = Server.UrlDecode(Request.QueryString["IsEnable"]);
                    return Server.UrlDecode(Request.QueryString["IsEnable"]);
                }
                else
                    return Session["IRAS.IsEnableToEdit"] != null ? Session["IRAS.IsEnableToEdit"].ToString() : String.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request, postbacks included.
            Session["success_year_off_assessment"] = null;
            // The master page must contain an anchor with id "tab1"; if FindControl returns null,
            // the next line throws.
            System.Web.UI.HtmlControls.HtmlAnchor tab1 = (System.Web.UI.HtmlControls.HtmlAnchor)this.Master.FindControl("tab1");
            tab1.Attributes.Add("class", "pressed");

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal item1 = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

            // The session company is used only when session has one and the query string has none;
            // otherwise the query value wins, even when it is empty. Session "C01" with no ComCode
            // gives "C01"; ComCode "C02" gives "C02".
            item.sCompanyCode = SESSION_SelectedCompanyCode != String.Empty && SelectedCompanyCode == String.Empty ? SESSION_SelectedCompanyCode : SelectedCompanyCode;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

            // Coming from the main screen overwrites the session batch, revision and company with
            // the query values, including empty ones, before anything reads them below.
            if (link == "main")
            {
                Session["IRAS.BATCH"] = batch;
                Session["IRAS.REVISION"] = revision;
                Session["IRAS.SelectedCompanyCode"] = SelectedCompanyCode;
            }

            // The batch comes from the raw query value here, while the revision comes from
            // session.
            lblRecordType.Text = GetRecordType(batch, SESSION_REVISION);

            // The employee to edit is chosen in this order: the Edit_EmpNo query value, then
            // session add_new_emp_no (which also flags item.IsAddNew), then IRAS.EDIT_EMP_NO. If
            // none is set, item.UDEditEmpNo stays unset.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else
            {
                if (Session["add_new_emp_no"] != null)
                {
                    Session["IRAS.EMP_NO"] = (String)Session["add_new_emp_no"];
                    item.UDEditEmpNo = (String)Session["add_new_emp_no"];
                    item.IsAddNew = true;
                }
                else if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    item.UDEditEmpNo = (String)Session["IRAS.EDIT_EMP_NO"];
                    Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                    Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
            }

            // Derives every year range from the login year Y. Period codes become Y followed by
            // "01" and "12", the previous year's are Y-1 followed by "01" and "12", and iIrasYear
            // is Y+1. The "dd/MM/" strings are parsed with the thread's current culture. Without a
            // login token these fields keep their defaults.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "12";
                item.UDRecordType = "A8A";
                item.IsExcludeIr21Emp = false;
            }

            // sUserID falls back to item.sEmpNo, so the login-token block above must run first.
            // Only the country "SINGAPORE" sets sCountryCode ("SGD"); any other country leaves it
            // unset.
            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                if (String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        {
                            item.sCountryCode = "SGD";
                        }
                        break;
                }
            }

            item.sUquery = item1.EmsGlobalQuery();
            lblSelectedCompany.Text = item.sCompanyCode;
            item.IsMcoVersion = true;

            try
            {
                // A missing login token throws NullReferenceException here, and the catch below
                // turns it into a plain Exception carrying the same message.
                Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);

                // Defaults are set before any record is bound, and TabPanel1_DataBind overwrites
                // them when a record exists. txtSPR starts as today's date in dd/MM/yyyy.
                if (!Page.IsPostBack)
                {
                    btnSave.CommandArgument = "Edit";
                    txtDIRECTOR_FEE.Text = "0";
                    txtAmountAccuredFrom.Text = "0";
                    txtSPR.Text = DateTime.Now.ToString("dd/MM/yyyy");

                    // Opens the connection that every adapter call in this block uses. It is
                    // closed at the end of the block, or just before each early return.
                    OpenDB();

                    // The employee list is cached in ViewState before the dropdown is bound, so
                    // ddlEmployee_DataBind reuses that table instead of querying again.
                    if (link == "main")
                    {
                        item.sBatchIndicator = SESSION_BATCH;
                        item.iRevision = SESSION_REVISION;
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        TabPanel1_DataBind();

                        // If the session employee is in the list it becomes the selection;
                        // otherwise the dropdown's current value is stored as EMP_NO.
                        if (ddlEmployee.Items.Count > 0)
                        {
                            if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                                ddlEmployee.SelectedValue = EMP_NO;
                            else
                                AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                        }

                        MoveButtonDisable();

                        formsAdapter = new FormsAdapter();
                        // Fills the "Temp" table for the selected employee. On failure the error
                        // is shown and Page_Load stops, which also skips JqueryConfirmDialog.
                        if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                    else if (link != "main" && EMP_NO != String.Empty)
                    {
                        item.sBatchIndicator = SESSION_BATCH;
                        item.iRevision = SESSION_REVISION;
                        formsAdapter = new FormsAdapter();
                        if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                            CloseDB();
                            return;
                        }
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                        {
                            ddlEmployee.SelectedValue = EMP_NO;
                        }
                        TabPanel1_DataBind();
                        MoveButtonDisable();
                    }

                    // Runs after both branches, and also when neither branch ran.
                    CheckValidateSubmitted();

                    // Shows how many employees the dropdown holds.
                    if (ddlEmployee != null)
                        lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                    CloseDB();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // Runs on every request, postbacks included.
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Acts only for batches "A" and "R". btnNew is enabled exactly when
        /// ValidateEmployeeSubmitted returns true for the selected employee, year, batch and
        /// revision. Other batches keep whatever state TabPanel1_DataBind set.
        /// </summary>
        private void CheckValidateSubmitted()
        {
            if (SESSION_BATCH == "A" || SESSION_BATCH == "R")
            {
                if (!ValidateEmployeeSubmitted(ddlEmployee.SelectedValue.Trim(), Year, SESSION_BATCH, SESSION_REVISION))
                {
                    btnNew.Enabled = false;
                }
                else
                {
                    btnNew.Enabled = true;
                }
            }
        }

        /// <summary>
        /// PreRender runs after the event handlers, so it decides the final enabled state. "0"
        /// locks Save, New, Cancel and the whole panel. Otherwise the panel is editable only while
        /// New is disabled. For example, when no record exists New stays enabled, so the panel
        /// stays locked until New is clicked.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (SESSION_IsEnabledToEdit != null && SESSION_IsEnabledToEdit.ToString() == "0")
            {
                btnSave.Enabled = false;
                btnNew.Enabled = false;
                btnCancel.Enabled = false;
                pnlMain.Enabled = false;
            }
            else
                pnlMain.Enabled = !btnNew.Enabled;
        }

        /// <summary>
        /// Reloads the employee, stores its number in session and rebinds the form. Unlike the
        /// dropdown handler it leaves the navigation buttons and New unchanged, and it throws on
        /// lookup failure instead of showing a message.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                CloseDB();
                throw new Exception(formsAdapter.ErrMsg);
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
            }
            TabPanel1_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Same reload as btnHidden_Click, plus a refresh of the navigation buttons.
        /// CheckValidateSubmitted runs after TabPanel1_DataBind, so for batches "A" and "R" it
        /// overrides the btnNew state the bind set.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                CloseDB();
                throw new Exception(formsAdapter.ErrMsg);
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
            }
            TabPanel1_DataBind();
            MoveButtonDisable();
            CheckValidateSubmitted();
            CloseDB();
        }

        /// <summary>
        /// Switching CommandArgument to "Save" makes the next btnSave_Click insert instead of
        /// update. The bonus date is shown only when it is non-empty with a year after 1900. If
        /// GetBonusDeclaredDate fails, txtBonusDeclaredDate keeps its old text, because
        /// TabPanel1_Clear does not reset it.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel1_Clear();

            OpenDB();

            DataTable dt = new DataTable();
            formsAdapter = new FormsAdapter();

            if (formsAdapter.GetBonusDeclaredDate(ref DbConn, false, item, ref dt))
            {
                if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty && Convert.ToDateTime(dt.Rows[0]["1998_BONUS_DECLARED"]).Year > 1900)
                    txtBonusDeclaredDate.Text = Convert.ToDateTime(dt.Rows[0]["1998_BONUS_DECLARED"]).ToShortDateString();
                else
                    txtBonusDeclaredDate.Text = "";
            }

            CloseDB();
        }

        /// <summary>
        /// Validates the income-tax amount, builds a column-to-value map, then updates (Edit) or
        /// inserts in a transaction (Save). Both modes write audit entries and, for batch "A",
        /// maintain the IR8A_ADJ row; after an insert, batch "R" runs GenerateRevisedRecord. Any
        /// exception is logged and shown, and the connection is closed.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                bool hasAmendment = false;
                bool isRevised = false;
                // The row TabPanel1_DataBind stored in session, used as the before-image for the
                // update audit. It is null when no record was loaded.
                DataRow oldObject = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;

                if (ddlEmployeeIncomeTaxBorne.SelectedValue == "P")
                {
                    if (txtAmtBorne.Text == string.Empty || Convert.ToDouble(txtAmtBorne.Text) == 0)
                    {
                        lblTaxPartially.Attributes.Add("style", "display:block");
                        txtAmtBorne.Attributes.Add("style", "display:block");
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Amount of employment income for which tax borne by employer canot be blank or zero.");
                        return;
                    }
                }

                if (ddlEmployeeIncomeTaxBorne.SelectedValue == "H")
                {
                    if (txtAmtBorne.Text == string.Empty || Convert.ToDouble(txtAmtBorne.Text) == 0)
                    {
                        lblTaxPartially.Attributes.Add("style", "display:block");
                        txtAmtBorne.Attributes.Add("style", "display:block");
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Fixed Amount of income tax liability for which tax borne by employee canot be blank or zero.");
                        return;
                    }
                }

                // The year is the first four characters of the login period; a period shorter than
                // four characters throws.
                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // Keys are column names passed to the adapters. Dictionary.Add throws on a
                // duplicate key, so each key must be added once. The three borne-type conditions
                // below are mutually exclusive, so INC_BORNE_EE and INC_BORNE_ER are each added
                // exactly once.
                Dictionary<String, object> source = new Dictionary<String, object>();
                // Uses the company shown on the page rather than the query value.
                String SelectedCompanyCode = lblSelectedCompany.Text;
                source.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                source.Add("YEAR", Year);
                if (txtDIRECTOR_FEE.Text != string.Empty)
                {
                    source.Add("DIRECTOR_FEE", ConvertToDecimal(txtDIRECTOR_FEE.Text));
                }
                else
                {
                    source.Add("DIRECTOR_FEE", 0);
                }

                // "P" puts the amount in the employer column and 0 in the employee column; "H"
                // does the reverse. Any other type stores 0 in both and resets the box to "0.00".
                if (ddlEmployeeIncomeTaxBorne.SelectedValue == "P")
                {
                    source.Add("INC_BORNE_ER", ConvertToDecimal(txtAmtBorne.Text));
                    source.Add("INC_BORNE_EE", 0);
                }

                if (ddlEmployeeIncomeTaxBorne.SelectedValue == "H")
                {
                    source.Add("INC_BORNE_EE", ConvertToDecimal(txtAmtBorne.Text));
                    source.Add("INC_BORNE_ER", 0);
                }

                if (ddlEmployeeIncomeTaxBorne.SelectedValue != "H" && ddlEmployeeIncomeTaxBorne.SelectedValue != "P")
                {
                    source.Add("INC_BORNE_EE", 0);
                    this.txtAmtBorne.Text = "0.00";
                    source.Add("INC_BORNE_ER", 0);
                    this.txtAmtBorne.Text = "0.00";
                }

                source.Add("RETRENCH_APPROVED", ddlApprovalObtainedFromIRAS.SelectedValue);
                source.Add("IS_MANDATORY", ddlIsMandatory.SelectedValue);
                source.Add("IS_CHARGED", ddlIsCharged.SelectedValue);
                source.Add("INCOME_TAX", ddlEmployeeIncomeTaxBorne.SelectedValue);
                source.Add("ID_NOS", ddlGainsFromExercise.SelectedValue);
                source.Add("FUND_DESC", txtRetirement.Text);
                // Empty text stores 0 for these amounts instead of failing conversion.
                source.Add("ACCRUED_2", !String.IsNullOrEmpty(txtAmountAccuredFrom.Text) ? ConvertToDecimal(txtAmountAccuredFrom.Text) : 0);
                source.Add("REMARK", txtPension.Text);
                // Checkbox flags are stored as "Y"/"N" for S45 and "T"/"F" for ID_TYPE and
                // RECORD_INDICATOR. TabPanel1_DataBind reads the same letters back.
                source.Add("S45", chkAppicable.Checked ? "Y" : "N");
                source.Add("FUND_PAID_EMPLOYER", !String.IsNullOrEmpty(txtContribution.Text) ? ConvertToDecimal(txtContribution.Text) : 0);
                source.Add("BATCH_IND", SESSION_BATCH);
                source.Add("REVISION", SESSION_REVISION);
                source.Add("COMPANYCODE", SelectedCompanyCode);
                source.Add("PR_CONT_STATUS", ddlApproval.SelectedValue);
                // An empty date is stored as DBNull. Otherwise DateTime.Parse uses the current
                // culture, while the default text set on load is in dd/MM/yyyy.
                if (String.IsNullOrEmpty(txtSPR.Text))
                {
                    source.Add("RENOUNCEMENT_SPR", DBNull.Value);
                }
                else
                {
                    source.Add("RENOUNCEMENT_SPR", DateTime.Parse(txtSPR.Text));
                }
                source.Add("ID_TYPE", chkVoluntaryContribution.Checked ? "T" : "F");

                source.Add("RECORD_INDICATOR", chkEmployerVariance.Checked ? "T" : "F");
                source.Add("OTHER_CONTRIBUTE", ddlVoluntaryCPF.SelectedValue);

                if (txtBonusDeclaredDate.Text != string.Empty)
                    source.Add("1998_BONUS_DECLARED", Convert.ToDateTime(txtBonusDeclaredDate.Text));
                else
                    source.Add("1998_BONUS_DECLARED", DBNull.Value);

                // When checked, the adjustment amount is stored (0 if empty) and its controls are
                // shown. When unchecked, 0 is stored, the box text becomes "0.00" and the controls
                // are hidden. The employer variance block below follows the same pattern for
                // OTHER_CPFER.
                if (chkVoluntaryContribution.Checked)
                {
                    source.Add("OTHER_CPFEE", !String.IsNullOrEmpty(txtIRASAdjEmpContri.Text) ? ConvertToDecimal(txtIRASAdjEmpContri.Text) : 0);
                    lblAdjEmployee.Attributes.Add("style", "display:block");
                    txtIRASAdjEmpContri.Attributes.Add("style", "display:block");
                }
                else
                {
                    source.Add("OTHER_CPFEE", 0);

                    this.txtIRASAdjEmpContri.Text = "0.00";

                    lblAdjEmployee.Attributes.Add("style", "display:none");
                    txtIRASAdjEmpContri.Attributes.Add("style", "display:none");
                }

                if (chkEmployerVariance.Checked)
                {
                    source.Add("OTHER_CPFER", !String.IsNullOrEmpty(txtIRASAdjEmperContri.Text) ? ConvertToDecimal(txtIRASAdjEmperContri.Text) : 0);
                    lblVarianeAmt.Attributes.Add("style", "display:block");
                    txtIRASAdjEmperContri.Attributes.Add("style", "display:block");
                }
                else
                {
                    source.Add("OTHER_CPFER", 0);

                    // Setting "0.00" here means the variance checks further down convert it to 0
                    // and add no VARIANCE.
                    this.txtIRASAdjEmperContri.Text = "0.00";

                    lblVarianeAmt.Attributes.Add("style", "display:none");
                    txtIRASAdjEmperContri.Attributes.Add("style", "display:none");
                }

                OpenDB();

                formsAdapter = new FormsAdapter();

                // One audit adapter, built for this user, period, cycle and employee, serves every
                // audit write in this click.
                AuditAdapter auditAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

                // Edit mode updates the row whose ID is in hfID and that also matches employee,
                // year, batch and revision. An empty hfID makes Convert.ToInt32 throw, and the
                // outer catch handles it.
                if (btnSave.CommandArgument == "Edit")
                {
                    System.Collections.Generic.Dictionary<String, object> dicWhere = new System.Collections.Generic.Dictionary<string, object>();
                    dicWhere.Add("ID", Convert.ToInt32(hfID.Value));
                    dicWhere.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    dicWhere.Add("YEAR", Year);
                    dicWhere.Add("BATCH_IND", SESSION_BATCH);
                    dicWhere.Add("REVISION", SESSION_REVISION);

                    if (!formsAdapter.IRDX8A_Update(ref DbConn, source, dicWhere, false, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    Lorrerex.eSolution.ePayroll.BO.Audit obj = new Lorrerex.eSolution.ePayroll.BO.Audit();
                    obj.Description = SelectedCompanyCode.Trim() + " - YEAR : " + item.sYear;
                    obj.Operation = "UPDATE";
                    obj.Otherdesciption = "Update Additional Record - " + SESSION_BATCH + " (" + SESSION_REVISION + ")";
                    obj.TableName = "IRDX8A";

                    // Passes the new values together with the row loaded before editing.
                    InsertAuditTrail(source, obj, auditAdapter, oldObject);

                    #region Update Varience

                    // For batch "A", Edit mode only updates an existing IR8A_ADJ row with TYPE "C"
                    // for this employee, year and revision; it never creates one. CheckHasRecord
                    // leaves the found row's ID in table "sTempCheckThreeCol".
                    if (SESSION_BATCH == "A")
                    {
                        bool hasRecord = false;
                        Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal commonTaskAdapter = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                        commonTaskAdapter.CheckHasRecord(ref DbConn, true, ref hasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION", ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());

                        if (hasRecord) // has rec
                        {
                            string errMsg = "";
                            Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT RPT = new Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT();

                            item.AppendixEmployee = EMP_NO;
                            item.sBatchIndicator = "A";
                            item.iRevision = SESSION_REVISION;

                            // GetAppendixParameter fills table "dt_APPENDIX8A". The value in kind
                            // comes from column AG of its first row, or stays 0 when there are no
                            // rows.
                            if (!RPT.GetAppendixParameter(ref DbConn, true, item, ref errMsg))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, errMsg);
                                return;
                            }

                            Decimal valueInKind = 0;
                            DataTable dt_G8A = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];

                            if (dt_G8A != null && dt_G8A.Rows.Count > 0)
                            {
                                valueInKind = Convert.ToDecimal(dt_G8A.Rows[0]["AG"]);
                            }

                            DataTable dt = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];

                            string recId = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();

                            Dictionary<String, object> hdrVariance = new Dictionary<string, object>();
                            // VARIANCE is written only when the employer adjustment is negative;
                            // otherwise that column is left as it is. "-150.00" writes -150
                            // together with VALUEINKIND, while "200" updates only VALUEINKIND.
                            if (Convert.ToDecimal(this.txtIRASAdjEmperContri.Text) < 0)
                            {
                                hdrVariance.Add("VARIANCE", Convert.ToDecimal(this.txtIRASAdjEmperContri.Text));
                            }
                            hdrVariance.Add("VALUEINKIND", valueInKind);

                            Dictionary<String, object> wherePair = new Dictionary<string, object>();
                            wherePair.Add("ID", recId);

                            if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", hdrVariance, wherePair, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            Lorrerex.eSolution.ePayroll.BO.Audit logAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                            logAudit.Description = SelectedCompanyCode.Trim() + " - YEAR : " + item.sYear;
                            logAudit.Operation = "UPDATE";
                            logAudit.Otherdesciption = "Additional Record - Update Value In Kind";
                            logAudit.TableName = "IR8A_ADJ";

                            // The before-image passed here is the appendix row, not the IR8A_ADJ
                            // row being updated.
                            InsertAuditTrail(hdrVariance, logAudit, auditAdapter, dt_G8A != null && dt_G8A.Rows.Count > 0 ? dt_G8A.Rows[0] : null);
                        }
                    }

                    #endregion
                }
                else if (btnSave.CommandArgument == "Save")
                {
                    // The transaction spans the IRDX8A insert and any IR8A_ADJ write below; it is
                    // committed once all of them succeed. Each failure rolls back and closes the
                    // connection.
                    DbConn.TransBegin();

                    // These columns are filled only on insert: fixed record id "1", "NA" text
                    // placeholders and a "0" share count.
                    source.Add("REC_ID", "1");
                    source.Add("QHQ_STATUS", "");
                    source.Add("GRATUITY_REMARK", "NA");
                    source.Add("DETAIL_SHARE", "NA");
                    source.Add("BENEFIT_REMARK", "NA");
                    source.Add("LUMPSUM_DESC1", "NA");
                    source.Add("LUMPSUM_DESC2", "NA");
                    source.Add("TAX_REMARK", "NA");
                    source.Add("NO_OF_EMP_SHARE", "0");

                    if (!formsAdapter.IRDX8A_Insert(ref DbConn, source, null, true, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    // Columns to copy into the audit entry for the insert. dicFieldEditType
                    // attaches the codes "N" or "F" to four of them for GetAuditParameter.
                    string[] arrAuditField = { "DIRECTOR_FEE", "INC_BORNE_ER", "INC_BORNE_EE", "RETRENCH_APPROVED", "RETRENCH_APPR_DATE", "IS_MANDATORY", "IS_CHARGED", "INCOME_TAX", "ID_NOS", "FUND_DESC", "ACCRUED_2", "ACCRUED_1",
                        "REMARK", "S45", "FUND_PAID_EMPLOYER", "PR_CONT_STATUS", "RENOUNCEMENT_SPR", "ID_TYPE", "RECORD_INDICATOR", "OTHER_CONTRIBUTE", "1998_BONUS_DECLARED", "OTHER_CPFEE", "OTHER_CPFER", "VARIANCE_ER" };

                    Dictionary<string, string> dicFieldEditType = new Dictionary<string, string>
                    {
                        {"INCOME_TAX","N"},
                        {"S45","N" },
                        {"ID_TYPE","F" },
                        {"RECORD_INDICATOR","F" }
                    };

                    Dictionary<String, object> auditField = GetAuditParameter(source, arrAuditField, dicFieldEditType);
                    Lorrerex.eSolution.ePayroll.BO.Audit obj = new Lorrerex.eSolution.ePayroll.BO.Audit();
                    obj.Description = SelectedCompanyCode.Trim() + " - YEAR : " + item.sYear;
                    obj.Operation = "INSERT";
                    obj.Otherdesciption = "Insert Additional Record - " + SESSION_BATCH + " (" + SESSION_REVISION + ")";
                    obj.TableName = "IRDX8A";

                    InsertAuditTrail(auditField, obj, auditAdapter);

                    #region Update Varience

                    // For batch "A", an insert creates the IR8A_ADJ row when none exists, or
                    // otherwise updates its value in kind (and its variance when the amount is
                    // negative).
                    if (SESSION_BATCH == "A")
                    {
                        bool hasRecord = false;
                        string errMsg = "";

                        Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal commonTaskAdapter = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                        Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT RPT = new Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT();

                        item.AppendixEmployee = EMP_NO;
                        item.sBatchIndicator = "A";

                        if (!RPT.GetAppendixParameter(ref DbConn, true, item, ref errMsg))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, errMsg);
                            return;
                        }

                        Decimal valueInKind = 0;
                        DataTable dt_G8A = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];

                        if (dt_G8A != null && dt_G8A.Rows.Count > 0)
                        {
                            valueInKind = Convert.ToDecimal(dt_G8A.Rows[0]["AG"]);
                        }

                        commonTaskAdapter.CheckHasRecord(ref DbConn, true, ref hasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION", ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());

                        Dictionary<String, object> hdrVariance = new Dictionary<string, object>();
                        if (Convert.ToDecimal(this.txtIRASAdjEmperContri.Text) < 0)
                        {
                            hdrVariance.Add("VARIANCE", Convert.ToDecimal(this.txtIRASAdjEmperContri.Text));
                        }

                        // No adjustment row yet: a new one is inserted with its full key and the
                        // company. hasAmendment then selects the amendment message at the end. The
                        // audit entry records only TYPE, BATCH_IND and VALUEINKIND.
                        if (!hasRecord)
                        {
                            hdrVariance.Add("EMPCODE", EMP_NO);
                            hdrVariance.Add("IRYEAR", Year);
                            hdrVariance.Add("TYPE", "C");
                            hdrVariance.Add("BATCH_IND", "A");
                            hdrVariance.Add("REVISION", SESSION_REVISION);
                            hdrVariance.Add("VALUEINKIND", valueInKind);
                            hdrVariance.Add("COMPANYCODE", SelectedCompanyCode);

                            if (!formsAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", hdrVariance, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            hasAmendment = true;

                            string[] arrAuditField_logAudit = { "TYPE", "BATCH_IND","VALUEINKIND" };
                            Dictionary<String, object> auditField_logAudit = GetAuditParameter(hdrVariance, arrAuditField_logAudit);

                            Lorrerex.eSolution.ePayroll.BO.Audit logAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                            logAudit.Description = SelectedCompanyCode.Trim() + " - YEAR : " + item.sYear;
                            logAudit.Operation = "INSERT";
                            logAudit.Otherdesciption = "Additional Record - Generate Adjustment Amendment Record";
                            logAudit.TableName = "IR8A_ADJ";

                            InsertAuditTrail(auditField_logAudit, logAudit, auditAdapter);
                        }
                        else
                        {
                            // An adjustment row exists: it is updated by the ID that
                            // CheckHasRecord left in "sTempCheckThreeCol".
                            DataTable dt = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];

                            string recId = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();

                            hdrVariance.Add("VALUEINKIND", valueInKind);

                            Dictionary<String, object> wherePair = new Dictionary<string, object>();
                            wherePair.Add("ID", recId);

                            if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", hdrVariance, wherePair, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            Lorrerex.eSolution.ePayroll.BO.Audit logAudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                            logAudit.Description = SelectedCompanyCode.Trim() + " - YEAR : " + item.sYear;
                            logAudit.Operation = "UPDATE";
                            logAudit.Otherdesciption = "Additional Record - Update Value In Kind";
                            logAudit.TableName = "IR8A_ADJ";

                            InsertAuditTrail(hdrVariance, logAudit, auditAdapter, dt_G8A != null && dt_G8A.Rows.Count > 0 ? dt_G8A.Rows[0] : null);
                        }
                    }

                    #endregion
                    // In Save mode nothing is committed until this point, so an earlier rollback
                    // also discards the IRDX8A insert.
                    DbConn.TransCommit();
                    // GenerateRevisedRecord reads basePageItem, so item is assigned first. This
                    // branch shows its own message and sets isRevised to suppress the generic one.
                    // If it throws, the insert is already committed; the error is shown and the
                    // method returns.
                    if (SESSION_BATCH == "R" && string.IsNullOrEmpty(DbConn.ErrMsg))
                    {


                        try
                        {
                            basePageItem = item;//IrasBasePage.GenerateRevisedRecord
                            var RawMsg = GenerateRevisedRecord(ddlEmployee.SelectedValue, SelectedCompanyCode, SESSION_REVISION, SESSION_BATCH, item.sYear);
                            if (!string.IsNullOrEmpty(RawMsg))
                            {
                                RawMsg = "Generated " + RawMsg;
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "Save Successfully." + RawMsg);
                            }
                            else
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
                            }
                            isRevised = true;
                        }
                        catch (Exception ex)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                            CloseDB();
                            return;
                        }
                    }

                    // All three keys point to the saved employee. On the next Page_Load without
                    // Edit_EmpNo, add_new_emp_no takes precedence and sets item.IsAddNew.
                    Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                    Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                    Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
                }
                // Message choice: a newly created adjustment row gives the amendment notice; a
                // batch "R" insert has already shown its own message; every other successful path
                // shows the generic save message.
                if (hasAmendment)
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Save Successfully.<br>System will auto generate IR8A Amendment.");
                else if (!isRevised)
                    MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);

                // Rebinding reloads the saved row, which refreshes hfID and old_object so the next
                // save edits that row.
                TabPanel1_DataBind();
                CloseDB();

                // Keeps the amount controls visible only for borne types "P" and "H".
                if (ddlEmployeeIncomeTaxBorne.SelectedValue == "P" || ddlEmployeeIncomeTaxBorne.SelectedValue == "H")
                {
                    lblTaxPartially.Attributes.Add("style", "display:block");
                    txtAmtBorne.Attributes.Add("style", "display:block");
                }
                else
                {
                    lblTaxPartially.Attributes.Add("style", "display:none");
                    txtAmtBorne.Attributes.Add("style", "display:none");
                }

                // Returns the form to edit mode, so the next Save updates the record just written.
                btnSave.CommandArgument = "Edit";
                btnNew.Enabled = false;
                btnDelete.Enabled = true;
            }
            catch (Exception ex)
            {
                // Logs and shows the message, then closes the connection; no rollback is issued
                // here.
                Log("IRAS_AdditionalRec : Save button click error details -" + ex.Message);
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                CloseDB();
            }
        }

        /// <summary>
        /// Deletes by employee, year, batch and revision, without the hidden ID that updates use,
        /// and leaves any IR8A_ADJ row as it is. The form is rebound before the audit entry is
        /// written, and the entry's new value is empty.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string SelectedCompanyCode = lblSelectedCompany.Text;
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();
            Dictionary<string, object> whereParam = new Dictionary<string, object>();
            whereParam.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            whereParam.Add("YEAR", Year);
            whereParam.Add("BATCH_IND", SESSION_BATCH);
            whereParam.Add("REVISION", SESSION_REVISION);

            OpenDB();
            formsAdapter = new FormsAdapter();

            AuditAdapter auditAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            if (!formsAdapter.IRDX8A_Delete(ref DbConn, whereParam, false))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }

            MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
            TabPanel1_DataBind();

            Lorrerex.eSolution.ePayroll.BO.Audit obj = new Lorrerex.eSolution.ePayroll.BO.Audit();
            
            obj.NewValue = "";
            obj.Description = SelectedCompanyCode.Trim() + "- YEAR : " + Year;
            obj.Operation = "DELETE";
            obj.Otherdesciption = "Delete Additional Record - " + SESSION_BATCH + " (" + SESSION_REVISION + ")";
            obj.TableName = "IRDX8A";

            InsertAuditTrail(obj, auditAdapter);

            CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored record. btnSave.CommandArgument keeps its
        /// current value.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel1_DataBind();
            CloseDB();

            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reuses the ViewState employee table when present, otherwise queries.
        /// EmployeeDisplaySequence "1" gives "name [no]", "2" gives the name only, and any other
        /// value gives "no [name]". Text is upper-cased unless IsNotAutoUpperCase is "1"; for
        /// example name "abc", number "E01" and sequence "1" give "ABC [E01]". The item value is
        /// always the trimmed number.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();
            ddlEmployee.Items.Clear();
            if (this.ViewState["TempEmployee"] == null)
            {
                FormsAdapter formsAdapter = new FormsAdapter();
                if (!formsAdapter.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dt = (DataTable)this.ViewState["TempEmployee"];
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                String Text = String.Empty;

                foreach (DataRow dr in dt.Rows)
                {
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        Text = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        Text = dr["EMP_NAME"].ToString().Trim();
                    else
                        Text = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";

                    String Value = dr["EMP_NO"].ToString().Trim();
                    if (PayrollSession.IsNotAutoUpperCase!="1")
                    {
                        Text = Text.ToUpper();
                    }
                    ddlEmployee.Items.Add(new ListItem(Text, Value));
                }
            }
        }

        /// <summary>
        /// Caches the employee list in ViewState so it round-trips with the page. EMP_NO becomes
        /// the primary key, and DataTable throws when that column holds duplicates. Paginate and
        /// MoveButtonDisable expect a ROWNO column numbered from 0 up to count minus one.
        /// </summary>
        private void Employee_GetAll()
        {
            FormsAdapter formsAdapter = new FormsAdapter();
            DataTable dt = new DataTable();
            if (!formsAdapter.GetAllEmployee(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            DataColumn[] pk = new DataColumn[1];
            pk[0] = dt.Columns["EMP_NO"];
            dt.PrimaryKey = pk;

            this.ViewState["TempEmployee"] = dt;
        }

        /// <summary>
        /// Loads the IRDX8A row for the selected employee, login year, batch, company and revision
        /// into "Temp" and binds only the first row. A found row sets hfID and old_object and puts
        /// the buttons in edit state. No row clears the form and enables only New. On lookup
        /// failure it closes the connection and returns.
        /// </summary>
        private void TabPanel1_DataBind()
        {
            try
            {
                formsAdapter = new FormsAdapter();
                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();
                if (!formsAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "1", SESSION_BATCH, item.sCompanyCode, SESSION_REVISION))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    // The DataRow stays in session so btnSave_Click can use it as the audit
                    // before-image.
                    Session["old_object"] = dr;
                    hfID.Value = dr["ID"].ToString();

                    // Amounts are shown with two decimals and group separators ("n2"); empty
                    // database values give an empty box.
                    txtDIRECTOR_FEE.Text = dr["DIRECTOR_FEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["DIRECTOR_FEE"].ToString().Trim())) : "";
                    txtRetirement.Text = dr["FUND_DESC"].ToString().Trim();
                    txtContribution.Text = dr["FUND_PAID_EMPLOYER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["FUND_PAID_EMPLOYER"].ToString().Trim())) : "";
                    txtAmountAccuredFrom.Text = dr["ACCRUED_2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["ACCRUED_2"].ToString().Trim())) : "";
                    txtPension.Text = dr["REMARK"].ToString().Trim();
                    chkAppicable.Checked = dr["S45"].ToString().Trim() == "Y" ? true : false;
                    ddlApproval.SelectedValue = dr["PR_CONT_STATUS"].ToString().Trim();
                    txtSPR.Text = dr["RENOUNCEMENT_SPR"].ToString() != string.Empty ? Lorrerex.eSolution.ePayroll.Adapters.UtilConfig.DateTime_ddmmyyyy(dr["RENOUNCEMENT_SPR"].ToString()) : "";
                    chkVoluntaryContribution.Checked = dr["ID_TYPE"].ToString().Trim() == "T" ? true : false;
                    chkEmployerVariance.Checked = dr["RECORD_INDICATOR"].ToString().Trim() == "T" ? true : false;


                    ddlVoluntaryCPF.SelectedValue = dr["OTHER_CONTRIBUTE"].ToString().Trim();

                    ddlIsMandatory.SelectedValue = dr["IS_MANDATORY"].ToString();
                    ddlIsCharged.SelectedValue = dr["IS_CHARGED"].ToString();

                    // When the flag is off, the stored amount is copied unformatted and its
                    // controls are hidden. The employer block below does the same.
                    if (chkVoluntaryContribution.Checked)
                    {
                        lblAdjEmployee.Visible = true;
                        txtIRASAdjEmpContri.Visible = true;

                        txtIRASAdjEmpContri.Text = dr["OTHER_CPFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["OTHER_CPFEE"].ToString().Trim())) : "";
                    }
                    else
                    {
                        txtIRASAdjEmpContri.Text = dr["OTHER_CPFEE"].ToString();
                        lblAdjEmployee.Attributes.Add("style", "display:none");
                        txtIRASAdjEmpContri.Attributes.Add("style", "display:none");
                    }

                    if (chkEmployerVariance.Checked)
                    {
                        lblVarianeAmt.Visible = true;
                        txtIRASAdjEmperContri.Visible = true;

                        txtIRASAdjEmperContri.Text = dr["OTHER_CPFER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["OTHER_CPFER"].ToString().Trim())) : "";
                    }
                    else
                    {
                        lblVarianeAmt.Attributes.Add("style", "display:none");
                        txtIRASAdjEmperContri.Text = dr["OTHER_CPFER"].ToString();
                        txtIRASAdjEmperContri.Attributes.Add("style", "display:none");
                    }

                    // A stored code that is not in the list falls back to "". The amount box is
                    // then filled from INC_BORNE_ER for "P" and INC_BORNE_EE for "H", mirroring
                    // how btnSave_Click splits the amount.
                    if (ddlEmployeeIncomeTaxBorne.Items.FindByValue(dr["INCOME_TAX"].ToString().Trim()) != null)
                    {
                        ddlEmployeeIncomeTaxBorne.SelectedValue = dr["INCOME_TAX"].ToString().Trim();
                    }
                    else
                    {
                        ddlEmployeeIncomeTaxBorne.SelectedValue = "";
                    }

                    if (ddlEmployeeIncomeTaxBorne.SelectedValue == "P")
                    {
                        txtAmtBorne.Text = dr["INC_BORNE_ER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["INC_BORNE_ER"].ToString().Trim())) : "0.00";
                    }

                    if (ddlEmployeeIncomeTaxBorne.SelectedValue == "H")
                    {
                        txtAmtBorne.Text = dr["INC_BORNE_EE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["INC_BORNE_EE"].ToString().Trim())) : "0.00";
                    }

                    if (ddlEmployeeIncomeTaxBorne.SelectedValue != "P" && ddlEmployeeIncomeTaxBorne.SelectedValue != "H")
                    {
                        lblTaxPartially.Attributes.Add("style", "display:none");
                        txtAmtBorne.Attributes.Add("style", "display:none");
                    }
                    else
                    {
                        lblTaxPartially.Attributes.Add("style", "display:block");
                        txtAmtBorne.Attributes.Add("style", "display:block");
                    }

                    // A stored value that is not in the list falls back to "", as for the
                    // income-tax list above.
                    if (ddlApprovalObtainedFromIRAS.Items.FindByValue(dr["RETRENCH_APPROVED"].ToString().Trim()) != null)
                    {
                        ddlApprovalObtainedFromIRAS.SelectedValue = dr["RETRENCH_APPROVED"].ToString().Trim();
                    }
                    else
                    {
                        ddlApprovalObtainedFromIRAS.SelectedValue = "";
                    }

                    if (ddlGainsFromExercise.Items.FindByValue(dr["ID_NOS"].ToString().Trim()) != null)
                    {
                        ddlGainsFromExercise.SelectedValue = dr["ID_NOS"].ToString().Trim();
                    }
                    else
                    {
                        ddlGainsFromExercise.SelectedValue = "";
                    }

                    // Same rule as btnNew_Click: only a year after 1900 is shown.
                    if (dr["1998_BONUS_DECLARED"].ToString() != string.Empty && Convert.ToDateTime(dr["1998_BONUS_DECLARED"]).Year > 1900)
                        txtBonusDeclaredDate.Text = Convert.ToDateTime(dr["1998_BONUS_DECLARED"]).ToShortDateString();
                    else
                        txtBonusDeclaredDate.Text = string.Empty;

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                }
                else
                {
                    TabPanel1_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the message only.
                throw new Exception(ex.Message); ;
            }
        }

        /// <summary>
        /// Resets the inputs to new-record defaults and hides the conditional amount controls.
        /// txtBonusDeclaredDate, ddlIsMandatory, ddlIsCharged and hfID are left unchanged.
        /// </summary>
        private void TabPanel1_Clear()
        {
            txtDIRECTOR_FEE.Text = "0";
            txtRetirement.Text = string.Empty;
            txtAmountAccuredFrom.Text = "0";
            txtContribution.Text = "0.00";
            txtPension.Text = string.Empty;
            chkAppicable.Checked = false;
            ddlApproval.SelectedValue = "";
            txtSPR.Text = "";
            chkVoluntaryContribution.Checked = false;

            chkEmployerVariance.Checked = false;
            ddlVoluntaryCPF.SelectedValue = String.Empty;
            lblAdjEmployee.Attributes.Add("style", "display:none");
            txtIRASAdjEmpContri.Attributes.Add("style", "display:none");
            lblVarianeAmt.Attributes.Add("style", "display:none");
            txtIRASAdjEmperContri.Attributes.Add("style", "display:none");

            chkEmployerVariance.Checked = false;
            txtIRASAdjEmpContri.Text = "";
            txtIRASAdjEmperContri.Text = "";
            chkVoluntaryContribution.Checked = false;

            ddlEmployeeIncomeTaxBorne.SelectedValue = "";
            ddlGainsFromExercise.SelectedValue = "";
            ddlApprovalObtainedFromIRAS.SelectedValue = "";
            txtAmtBorne.Text = "0.00";
            lblTaxPartially.Attributes.Add("style", "display:none");
            txtAmtBorne.Attributes.Add("style", "display:none");
        }

        private void AddEMP_NOIntoSession(String empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }

        #region "Paging Control"
        /// <summary>
        /// Moves through the cached list by ROWNO; the command argument is matched
        /// case-insensitively. With 5 rows and ROWNO 2 selected, "prev" goes to 1, "next" to 3,
        /// "first" to 0 and "last" to 4. intCurIndex is 0 in a fresh request, so "next" runs
        /// whenever there is more than one row.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }
            // Takes the first matching row. dr stays null for an unknown command, which gives an
            // empty selection.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                CloseDB();
                throw new Exception(formsAdapter.ErrMsg);
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Session follows the employee row that was actually fetched.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel1_DataBind();
            CheckValidateSubmitted();
            CloseDB();
            // Runs after CloseDB because it reads only ViewState.
            MoveButtonDisable();
        }
        #endregion

        /// <summary>
        /// The current index is the selected row's ROWNO, and the last index is the count minus
        /// one. First and Previous are disabled at 0; Last and Next are disabled at the last index,
        /// and disabled buttons get the "Bw" CSS classes. With 5 employees and ROWNO 4 selected,
        /// only First and Previous stay enabled. A single employee or an empty selection disables
        /// all four.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

            if (ddlEmployee.SelectedValue.Trim() != String.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            if (intCurIndex == 0)
            {
                btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw"; btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true; btnFirst.CssClass = "moveFirst"; btnPrevious.Enabled = true; btnPrevious.CssClass = "movePrevious";
            }
            if (intCurIndex == intTotalcount)
            {
                btnLast.Enabled = false; btnLast.CssClass = "moveLastBw"; btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true; btnLast.CssClass = "moveLast"; btnNext.Enabled = true; btnNext.CssClass = "moveNext";
            }
        }
    }
}
