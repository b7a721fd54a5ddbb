/*
 * Runs an ASP.NET page that loads, edits, inserts and deletes one IRDX8A row for each employee,
 * keyed by the session's company, batch and revision and by the year from the login token's
 * period. Page_Load builds the shared CommonClass parameter bag from session tokens on every
 * request. On the first load it caches the employee list in ViewState. Each handler opens DbConn,
 * calls FormsAdapter, rebinds the form through TabPanel6_DataBind and closes DbConn.
 * btnSave.CommandArgument switches saving between update ("Edit") and insert ("Save"). Batch "A"
 * saves also create or refresh an IR8A_ADJ row, and batch "R" inserts call GenerateRevisedRecord
 * after the commit.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Iras;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_Misc : IrasBasePage
    {
        #region Variables
        /// <summary>
        /// Each handler replaces this adapter with a new one before using it, so the field only
        /// holds the adapter of the current request.
        /// </summary>
        private FormsAdapter formsAdapter = null;
        /// <summary>
        /// Read from session at the start of every Page_Load; null when the session has no
        /// LoginToken.
        /// </summary>
        LoginToken loginToken;
        /// <summary>
        /// Read from session on every Page_Load; only used when the PayrollToken session entry is
        /// present.
        /// </summary>
        PayrollToken ePayrollToken;

        /// <summary>
        /// Parameter bag rebuilt on every request in Page_Load and handed to adapters
        /// (GetAllEmployee, GetBonusDeclaredDate, GetAppendixParameter) and, through basePageItem,
        /// to GenerateRevisedRecord.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Holds DataTable.Select results shared by Paginate and MoveButtonDisable within one
        /// request; MoveButtonDisable overwrites it when the cached employee table has rows.
        /// </summary>
        DataRow[] dr = null;
        /// <summary>
        /// Re-derived from the login token's period in each handler that needs it; Year is its
        /// first four characters, e.g. period "202312" gives Year "2023".
        /// </summary>
        string sPeriod = string.Empty;
        string Year = string.Empty;
        int iCalendarYear = 0;

        /// <summary>
        /// Instance fields start at 0 on every request, because the page object is recreated on
        /// each postback; MoveButtonDisable sets them from the current row's ROWNO.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;

        /// <summary>
        /// Returns the session employee number, or empty when it is missing or blank; Page_Load
        /// skips the initial record load when this is empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null &&
                    Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                return string.Empty;
            }
        }
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    if (Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty)
                        return Session["IRAS.EDIT_EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Batch indicator from session, empty when absent; the values "A" and "R" trigger extra
        /// work in btnSave_Click and CheckValidateSubmitted.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty)
                        return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Convert.ToInt16 throws on non-numeric text and on values outside the Int16 range; an
        /// absent or empty entry yields 0, and "2" yields 2.
        /// </summary>
        private int SESSION_REVISION
        {
            get
            {
                if (Session["IRAS.REVISION"] != null)
                {
                    if (Session["IRAS.REVISION"].ToString() != string.Empty)
                        return Convert.ToInt16(Session["IRAS.REVISION"]);
                }
                return 0;
            }
        }
        /// <summary>
        /// Copied into item.sCompanyCode and into lblSelectedCompany on every load; save and delete
        /// read the company code back from that label.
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
        /// Returns "" when the entry is absent; PreRender locks the form only for the exact value
        /// "0".
        /// </summary>
        private string SESSION_IsEnabledToEdit
        {
            get
            {
                if (Session["IRAS.IsEnableToEdit"] != null)
                    return Session["IRAS.IsEnableToEdit"].ToString();
                return "";
            }
        }

        #endregion

        #region Control Registry Section
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.ValidationSummary vsDetail;
        /// <summary>
        /// Holds the ID of the loaded IRDX8A row; it is the WHERE key when an Edit-mode save
        /// updates the row.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hfID;

        protected System.Web.UI.HtmlControls.HtmlTable Table1;
        protected System.Web.UI.WebControls.Button btnFirst;
        protected System.Web.UI.WebControls.Button btnPrevious;
        protected System.Web.UI.WebControls.Button btnNext;
        protected System.Web.UI.WebControls.Button btnLast;

        protected System.Web.UI.WebControls.Button btnNew;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.Button btnCancel;

        protected System.Web.UI.WebControls.Label lblRecordType;
        /// <summary>
        /// Its text is the company code passed to insert, update, delete and the audit
        /// descriptions.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblSelectedCompany;
        protected System.Web.UI.WebControls.Label Label2;
        #endregion

        #region Misc Control Registry Section
        /// <summary>
        /// Item values are trimmed EMP_NO strings, and every lookup, save and delete uses the
        /// selected value.
        /// </summary>
        protected CustomDropDown.ePayrollDropDown ddlEmployee;
        protected System.Web.UI.WebControls.Label lblTotalCount;
        protected System.Web.UI.WebControls.Panel pnlMain;

        protected System.Web.UI.WebControls.TextBox txtSupEmpCPF;
        protected System.Web.UI.WebControls.TextBox txtAdjEmpCPF;
        protected System.Web.UI.WebControls.TextBox txtSupVoEECPF;
        protected System.Web.UI.WebControls.TextBox txtSupVolERCPF;
        protected System.Web.UI.WebControls.DropDownList ddlExemptRemissionIndicator;
        protected System.Web.UI.WebControls.DropDownList ddlOverseaPosting;
        protected System.Web.UI.WebControls.TextBox txtExemptInfom;
        protected System.Web.UI.WebControls.DropDownList ddlCessationProvision;

        /// <summary>
        /// Its click handler reloads the record for the current drop-down selection on a postback.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnHidden;
        #endregion

        #region Event Section
        /// <summary>
        /// Sets up tokens, session employee keys and the item bag on every request, then does the
        /// database-bound setup only on the first GET.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // FindControl returns null if the master page has no "tab6" control, and the
            // Attributes call would then throw.
            HtmlAnchor nav_tab = (HtmlAnchor)this.Master.FindControl("tab6");
            nav_tab.Attributes.Add("class", "nav-link active");
            // This key is cleared on every load of this page, postbacks included.
            this.Session["success_year_off_assessment"] = null;

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            EMSGlobal emsGlobalAdapter = new EMSGlobal();

            item.sCompanyCode = SESSION_SelectedCompanyCode;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            // The employee is chosen in a fixed order: the Edit_EmpNo query string first, then
            // session add_new_emp_no, then session IRAS.EDIT_EMP_NO. The choice is written to
            // IRAS.EMP_NO so the EMP_NO property sees it later in this request.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                this.Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                this.Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else
            {
                if (Session["add_new_emp_no"] != null)
                {
                    this.Session["IRAS.EMP_NO"] = (string)Session["add_new_emp_no"];
                    item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                    // IsAddNew is set only on the add_new_emp_no path.
                    item.IsAddNew = true;
                }
                else if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    item.UDEditEmpNo = (string)Session["IRAS.EDIT_EMP_NO"];
                    this.Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                    this.Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
            }

            #region LoginToken Assignment
            // Builds the year window from the token year. E.g. "2023" gives iIrasYear 2024,
            // periods "202301" to "202312", and last-year periods "202201" to "202212".
            // Convert.ToDateTime uses the current culture, so the day-first "31/12/2023" parses
            // only under a culture that reads the day before the month.
            if (Session["LoginToken"] != null)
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
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                item.UDRecordType = "A8A";
            }
            #endregion

            #region ePayrollToken Assignment
            // When the payroll token has no user id, the login employee number becomes the user id
            // used in audit rows.
            if (Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" sets a country code here; other countries leave sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            item.sUquery = emsGlobalAdapter.EmsGlobalQuery();
            #endregion

            // Batch and revision are copied from session on every request, so a session change
            // takes effect on the next postback.
            item.sBatchIndicator = SESSION_BATCH;
            item.iRevision = SESSION_REVISION;

            this.lblSelectedCompany.Text = item.sCompanyCode;
            item.IsMcoVersion = true;
            // GetRecordType builds the label text from the batch and revision.
            this.lblRecordType.Text = GetRecordType(SESSION_BATCH, SESSION_REVISION);

            // Work done only on the first request; postbacks rely on the drop-down items and the
            // ViewState "TempEmployee" table kept from here.
            if (!IsPostBack)
            {
                Year = Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);
                // "Edit" is the default save mode. btnNew_Click switches it to "Save", and it
                // persists across postbacks through the button's ViewState.
                this.btnSave.CommandArgument = "Edit";
                // The connection stays open for everything up to CloseDB below; the early-return
                // path also closes it.
                OpenDB();

                if (EMP_NO != string.Empty)
                {
                    formsAdapter = new FormsAdapter();
                    // Fills the "Temp" table in DbConn's dataset with the employee row; on failure
                    // the page shows the adapter's error and stops.
                    if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // Employee_GetAll must run first: it caches the table in ViewState, so
                    // ddlEmployee_DataBind reads the cache instead of querying a second time.
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    // The drop-down selection is set only when the employee lookup returned a row.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        this.ddlEmployee.SelectedValue = EMP_NO;
                    }
                    // Binding must come before MoveButtonDisable and ControlDisabled, because both
                    // read the selection and indicator values it sets.
                    TabPanel6_DataBind();
                    MoveButtonDisable();
                    ControlDisabled();
                }

                // Shows the number of employees in the drop-down list.
                if (ddlEmployee != null)
                    this.lblTotalCount.Text = this.ddlEmployee.Items.Count.ToString();
                // May override the btnNew state that TabPanel6_DataBind just set, but only for
                // batches "A" and "R".
                CheckValidateSubmitted();
                CloseDB();
            }
            // Runs on every request, postbacks included.
            JqueryConfirmDialog(85);
        }
        /// <summary>
        /// Runs after the event handlers, so it has the final say over the editing state. A session
        /// flag of "0" locks every edit button and the panel. Otherwise the panel is editable only
        /// while New is disabled, i.e. when a record is loaded or a new one is being entered. E.g.
        /// no record means New is enabled, so the panel is locked until New is clicked.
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
            {
                pnlMain.Enabled = !btnNew.Enabled;
            }
        }

        /// <summary>
        /// Reloads the selected employee's record. Unlike ddlEmployee_SelectedIndexChanged, it does
        /// not refresh the navigation buttons or the New-button check.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }

            // The session employee key changes only when the lookup finds the employee; otherwise
            // it keeps the previous value.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                this.Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel6_DataBind();
            CloseDB();
        }
        /// <summary>
        /// Handles a new drop-down selection: updates session, rebinds the record, recomputes the
        /// navigation buttons and the New-button rule, then closes DbConn.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                this.Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel6_DataBind();
            MoveButtonDisable();
            CheckValidateSubmitted();
            CloseDB();
        }

        /// <summary>
        /// For batches "A" and "R" only, ValidateEmployeeSubmitted decides whether New is allowed.
        /// It reads Year, which must already be set in this request by Page_Load's first-load
        /// branch or by TabPanel6_DataBind; both callers set it first.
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
        /// Switches saving to insert mode and blanks the amount fields. Disabling New lets
        /// PreRender open the panel for entry.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            this.btnSave.CommandArgument = "Save";
            this.btnSave.Enabled = true;
            this.btnNew.Enabled = false;
            this.btnDelete.Enabled = false;
            TabPanel6_Clear();
        }
        /// <summary>
        /// Validates the indicator rules, then either updates (Edit) or inserts (Save) the IRDX8A
        /// row, writes audit entries, syncs IR8A_ADJ for batch "A" and generates revised records
        /// for batch "R" inserts. Every exception is caught at the bottom, logged and shown as a
        /// message.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                bool bAdjGenerated = false;
                bool bRevision2Generated = false;
                // Before-image stored in session by TabPanel6_DataBind; it is null when no record
                // has been loaded in this session.
                DataRow oldRow = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;
                if (ddlExemptRemissionIndicator.SelectedValue != string.Empty
                    && ddlExemptRemissionIndicator.SelectedValue != "6"
                    && ddlExemptRemissionIndicator.SelectedValue != "7")
                {
                    if (txtExemptInfom.Text == string.Empty || Convert.ToDouble(txtExemptInfom.Text) == 0)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Exempt Income/Income subject to Tax Remission cannot be blank or zero if exempt/remission income indicator is not equal to NA");
                        // Re-applies the indicator-driven enable rules before returning, so the
                        // form matches the current selection after the warning.
                        ControlDisabled();
                        return;
                    }
                }
                ///Validation
                ///If exempt income/remission indicator = 6 or 7, Overseas Posting cannot be blank
                if ((ddlExemptRemissionIndicator.SelectedValue == "6" || ddlExemptRemissionIndicator.SelectedValue == "7")
                    && ddlOverseaPosting.SelectedValue == "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Overseas posting cannot be blank.");
                    ControlDisabled();
                    return;
                }
                ///If exempt/remission income indicator is anyting but 6 & 7, Overseas Posting cannot have anything but NA & 
                ///Remission / Overseas Posting / Exempt Indicator must be Income from Oversea Employment.
                if (ddlOverseaPosting.SelectedValue != ""
                    && ddlExemptRemissionIndicator.SelectedValue != "6"
                    && ddlExemptRemissionIndicator.SelectedValue != "7")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Remission / Overseas Posting / Exempt Indicator must be Income from Oversea Employment.");
                    ControlDisabled();
                    return;
                }
                // Year is recomputed from the token period here rather than taken from item.sYear.
                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // Column values for both update and insert; the four CPF amounts and exempt income
                // go through the base page's ConvertToDecimal.
                Dictionary<string, object> objParams = new Dictionary<string, object>();
                objParams.Add("SUPP_EE", ConvertToDecimal(txtSupEmpCPF.Text));
                objParams.Add("SUPP_ER", ConvertToDecimal(txtAdjEmpCPF.Text));
                objParams.Add("VOL_EE", ConvertToDecimal(txtSupVoEECPF.Text));
                objParams.Add("VOL_ER", ConvertToDecimal(txtSupVolERCPF.Text));
                objParams.Add("EXEMPT_IND", ddlExemptRemissionIndicator.SelectedValue);
                objParams.Add("EXEMPT_INCOME", ConvertToDecimal(txtExemptInfom.Text));
                objParams.Add("CESSATION_PROVISIONS", ddlCessationProvision.SelectedValue);
                objParams.Add("OVERSEAPOSTING", ddlOverseaPosting.SelectedValue);
                objParams.Add("BATCH_IND", SESSION_BATCH);
                objParams.Add("REVISION", SESSION_REVISION);
                // The company code comes from the label set in Page_Load from the session value.
                string companyCode = lblSelectedCompany.Text;
                objParams.Add("COMPANYCODE", companyCode);

                OpenDB();

                formsAdapter = new FormsAdapter();
                // Audit context for every audit row written by this save: user, period, cycle and
                // the selected employee.
                AuditAdapter audit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

                // Edit mode updates the row whose ID is in hfID; an empty hfID makes
                // Convert.ToInt32 throw, and the outer catch handles it.
                if (btnSave.CommandArgument == "Edit")
                {
                    Dictionary<string, object> whereParams = new Dictionary<string, object>();
                    whereParams.Add("ID", Convert.ToInt32(hfID.Value));

                    if (!formsAdapter.IRDX8A_Update(ref DbConn, objParams, whereParams, false, companyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    Audit objAudit = new Audit();
                    objAudit.Description = companyCode.Trim() + " - YEAR : " + item.sYear;
                    objAudit.Operation = "UPDATE";
                    objAudit.Otherdesciption = "Update Misc Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";
                    objAudit.TableName = "IRDX8A";
                    // The session before-image is passed with the new values so the audit entry
                    // can record both.
                    InsertAuditTrail(objParams, objAudit, audit, oldRow);

                    // Batch "A" only: if an IR8A_ADJ row exists for this employee, year, type "C",
                    // batch "A" and revision, its VALUEINKIND is refreshed. Edit mode never
                    // creates that row.
                    if (SESSION_BATCH == "A")
                    {
                        bool blnHasRecord = false;
                        EMSGlobal objEmsGlobal = new EMSGlobal();
                        // Sets blnHasRecord. The code below then reads the matched row from the
                        // "sTempCheckThreeCol" table in the shared dataset.
                        objEmsGlobal.CheckHasRecord(ref DbConn, true, ref blnHasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION",
                            ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());
                        if(blnHasRecord)
                        {
                            string ls_Sql = "";
                            IRAS_REPORT iras_adapter = new IRAS_REPORT();
                            // Uses the session EMP_NO, which Page_Load and the selection handlers
                            // keep in step with the drop-down.
                            item.AppendixEmployee = EMP_NO;
                            item.sBatchIndicator = "A";
                            if (!iras_adapter.GetAppendixParameter(ref DbConn, true, item, ref ls_Sql))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, ls_Sql);
                                return;
                            }

                            DataTable dt;
                            decimal value;
                            value = 0;
                            dt = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                            // VALUEINKIND falls back to 0 when dt_APPENDIX8A is missing or empty;
                            // otherwise it takes column AG of the first row, e.g. AG 1500.00 gives
                            // 1500.00.
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                value = Convert.ToDecimal(dt.Rows[0]["AG"]);
                            }

                            //GetValue
                            DataTable tempDt = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                            string ID = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();

                            //Section Check Has record Ir8A_Adj
                            Dictionary<string, object> keyPairAdj = new Dictionary<string, object>();
                            keyPairAdj.Add("VALUEINKIND", value);

                            Dictionary<string, object> keyWhereSectionAdjustment = new Dictionary<string, object>();
                            keyWhereSectionAdjustment.Add("ID", ID);

                            // Updates only VALUEINKIND of the row with that ID; on failure the
                            // page shows the error, rolls back, closes DbConn and returns.
                            if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", keyPairAdj, keyWhereSectionAdjustment, companyCode,
                                item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            Audit auditAdj = new Audit();
                            auditAdj.Description = companyCode.Trim() + " - YEAR : " + item.sYear;
                            auditAdj.Operation = "UPDATE";
                            auditAdj.Otherdesciption = "Misc Tab - Update Value In Kind";
                            auditAdj.TableName = "IR8A_ADJ";
                            // The matched IR8A_ADJ row serves as the audit before-image.
                            InsertAuditTrail(keyPairAdj, auditAdj, audit, tempDt.Rows[0]);
                        }
                    }
                }
                else if (btnSave.CommandArgument == "Save")
                {
                    // Opens the transaction for the insert and the IR8A_ADJ work below; it is
                    // committed at TransCommit further down.
                    DbConn.TransBegin();
                    // Fixed defaults for a new row: ID_TYPE "F", REC_ID "1", the remark and
                    // description columns "NA" and share count "0".
                    objParams.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    objParams.Add("YEAR", Year);
                    objParams.Add("ID_TYPE", "F");
                    objParams.Add("REC_ID", "1");
                    objParams.Add("QHQ_STATUS", "");
                    objParams.Add("GRATUITY_REMARK", "NA");
                    objParams.Add("DETAIL_SHARE", "NA");
                    objParams.Add("BENEFIT_REMARK", "NA");
                    objParams.Add("LUMPSUM_DESC1", "NA");
                    objParams.Add("LUMPSUM_DESC2", "NA");
                    objParams.Add("TAX_REMARK", "NA");
                    objParams.Add("NO_OF_EMP_SHARE", "0");

                    DataTable dt = new DataTable();
                    // Copies the bonus declared date when the lookup returns a non-empty value and
                    // stores DBNull otherwise; if the call itself fails, the column is left out of
                    // the insert.
                    if (formsAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref dt))
                    {
                        if ((dt != null) && (dt.Rows.Count > 0) && (dt.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty))
                            objParams.Add("1998_BONUS_DECLARED", Convert.ToDateTime(dt.Rows[0]["1998_BONUS_DECLARED"]));
                        else
                            objParams.Add("1998_BONUS_DECLARED", DBNull.Value);
                    }

                    if (!formsAdapter.IRDX8A_Insert(ref DbConn, objParams, null, true, companyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // These keys are passed to GetAuditParameter as exclusions when it builds the
                    // audit values for the insert.
                    string[] excludeIndex = { "SUPP_EE", "SUPP_ER", "VOL_EE", "VOL_ER", "EXEMPT_IND", "EXEMPT_INCOME", "CESSATION_PROVISIONS", "OVERSEAPOSTING" };
                    Dictionary<string, object> newValue = GetAuditParameter(objParams, excludeIndex);
                    Audit objAudit = new Audit();
                    objAudit.Description = companyCode.Trim() + " - YEAR : " + item.sYear;
                    objAudit.Operation = "INSERT";
                    objAudit.Otherdesciption = "Insert Misc Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";
                    objAudit.TableName = "IRDX8A";
                    InsertAuditTrail(newValue, objAudit, audit);

                    // Batch "A" only: computes VALUEINKIND from the appendix first, then inserts
                    // an IR8A_ADJ row if none exists or updates the existing one.
                    if (SESSION_BATCH == "A")
                    {
                        bool blnAdjHasRecord = false;
                        string ls_Sql = "";
                        EMSGlobal objEmsGlobal = new EMSGlobal();
                        IRAS_REPORT iras_adapter = new IRAS_REPORT();
                        item.AppendixEmployee = ddlEmployee.SelectedValue.Trim();
                        item.sBatchIndicator = "A";
                        if (!iras_adapter.GetAppendixParameter(ref DbConn, true, item, ref ls_Sql))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, ls_Sql);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        decimal value;
                        value = 0;
                        dt = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            value = Convert.ToDecimal(dt.Rows[0]["AG"]);
                        }

                        // The existence check runs after GetAppendixParameter, so value is already
                        // known for either branch.
                        objEmsGlobal.CheckHasRecord(ref DbConn, true, ref blnAdjHasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION",
                            ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());
                        if (!blnAdjHasRecord)
                        {
                            Dictionary<string, object> objAdjParams = new Dictionary<string, object>();
                            objAdjParams.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                            objAdjParams.Add("IRYEAR", Year);
                            objAdjParams.Add("TYPE", "C");
                            objAdjParams.Add("BATCH_IND", "A");
                            objAdjParams.Add("REVISION", SESSION_REVISION);
                            objAdjParams.Add("VALUEINKIND", value);
                            objAdjParams.Add("COMPANYCODE", lblSelectedCompany.Text);
                            if (!formsAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", objAdjParams, companyCode,
                                item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            // Set only when a new IR8A_ADJ row was inserted; it switches the final
                            // message to the amendment notice.
                            bAdjGenerated = true;
                            string[] excludeAdjIndex = { "TYPE", "BATCH_IND", "VALUEINKIND" };
                            Dictionary<string, object> newAdj = GetAuditParameter(objAdjParams, excludeAdjIndex);
                            Audit auditAdj = new Audit();
                            auditAdj.Description = companyCode.Trim() + " - YEAR : " + item.sYear;
                            auditAdj.Operation = "INSERT";
                            auditAdj.Otherdesciption = "Misc Tab - Generate Adjustment Amendment Record";
                            auditAdj.TableName = "IR8A_ADJ";
                            InsertAuditTrail(newAdj, auditAdj, audit);
                        }
                        else
                        {
                            //Section Check Has record Ir8A_Adj
                            //GetValue
                            DataTable tempDt = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                            // Same lookup as the Edit path: the matched row's ID is the WHERE key
                            // for the update.
                            string ID = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();

                            Dictionary<string, object> keyPairAdj = new Dictionary<string, object>();
                            keyPairAdj.Add("VALUEINKIND", value);

                            Dictionary<string, object> keyWhereSectionAdjustment = new Dictionary<string, object>();
                            keyWhereSectionAdjustment.Add("ID", ID);

                            if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", keyPairAdj, keyWhereSectionAdjustment, companyCode,
                                item.sYear, ddlEmployee.SelectedValue, "", 0))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            Audit auditAdj = new Audit();
                            auditAdj.Description = companyCode.Trim() + " - YEAR : " + item.sYear;
                            auditAdj.Operation = "UPDATE";
                            auditAdj.Otherdesciption = "Misc Tab - Update Value In Kind";
                            auditAdj.TableName = "IR8A_ADJ";
                            InsertAuditTrail(keyPairAdj, auditAdj, audit, tempDt.Rows[0]);
                        }
                    }

                    // Commits before revision generation, so GenerateRevisedRecord runs outside
                    // this transaction.
                    DbConn.TransCommit();

                    // Only for batch "R" with no connection error. A non-empty result is appended
                    // to the message, e.g. "X" gives "Save Successfully.Generated X".
                    // bRevision2Generated stops the generic message below from repeating it.
                    if (SESSION_BATCH == "R" && string.IsNullOrEmpty(DbConn.ErrMsg))
                    {
                        try
                        {
                            basePageItem = item;
                            string generatedMessage = GenerateRevisedRecord(ddlEmployee.SelectedValue, companyCode, SESSION_REVISION, SESSION_BATCH, item.sYear);
                            if (!string.IsNullOrEmpty(generatedMessage))
                            {
                                generatedMessage = "Generated " + generatedMessage;
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "Save Successfully." + generatedMessage);
                            }
                            else
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
                            }
                            bRevision2Generated = true;
                        }
                        catch (Exception ex)
                        {
                            // A failure here shows the error and returns after the commit, so the
                            // inserted IRDX8A row remains.
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                            CloseDB();
                            return;
                        }
                    }
                    // Rebinding after the insert loads the new row's ID into hfID and the new
                    // before-image into session; the three session keys keep this employee
                    // selected on later loads.
                    TabPanel6_DataBind();
                    this.Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                    this.Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                    this.Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
                }

                // Message choice: an inserted IR8A_ADJ row gives the amendment notice; a batch "R"
                // insert has already shown its own message; every other save shows the generic
                // save message.
                if (bAdjGenerated)
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Save Successfully.<br>System will auto generate IR8A Amendment.");
                else if (!bRevision2Generated)
                    MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);

                CloseDB();
                // Any successful save returns to Edit mode, so the next save updates instead of
                // inserting.
                this.btnSave.CommandArgument = "Edit";
                this.btnNew.Enabled = false;
                this.btnDelete.Enabled = true;
                this.btnSave.Enabled = true;

                ControlDisabled();
            }
            catch (Exception ex)
            {
                // Catches every exception thrown by the save, including conversion errors, logs
                // it, shows it and closes DbConn.
                Log("IRAS_Misc : Save button click error details -" + ex.Message, null);
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                CloseDB();
            }
        }
        /// <summary>
        /// Deletes by employee, year, batch, revision and company code rather than by hfID. Then it
        /// shows the delete message, rebinds, writes an audit entry with an empty new value and
        /// closes DbConn.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string companyCode = lblSelectedCompany.Text;
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> objParams = new Dictionary<string, object>();
            objParams.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            objParams.Add("YEAR", Year);
            objParams.Add("BATCH_IND", SESSION_BATCH);
            objParams.Add("REVISION", SESSION_REVISION);
            objParams.Add("COMPANYCODE", companyCode);

            OpenDB();

            formsAdapter = new FormsAdapter();
            AuditAdapter audit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            if (!formsAdapter.IRDX8A_Delete(ref DbConn, objParams, false))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }

            MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
            // With no row left, rebinding clears the fields and enables New.
            TabPanel6_DataBind();
            Audit objAudit = new Audit();
            objAudit.NewValue = "";
            objAudit.Description = companyCode.Trim() + " - YEAR : " + Year;
            objAudit.Operation = "DELETE";
            objAudit.Otherdesciption = "Delete Misc Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";
            objAudit.TableName = "IRDX8A";
            InsertAuditTrail(objAudit, audit);
            CloseDB();
        }
        /// <summary>
        /// Discards unsaved edits by reloading the stored row, or clearing the form when none
        /// exists, and keeps the session employee key on the current selection.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel6_DataBind();
            CloseDB();
            this.Session["IRAS.EMP_NO"] = this.ddlEmployee.SelectedValue;
        }
        protected void btnImport_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region DataBind Section
        /// <summary>
        /// Fills the employee drop-down from the ViewState cache, or queries when the cache is
        /// empty. Display text follows EmployeeDisplaySequence: "1" gives "NAME [NO]", "2" gives
        /// the name only, and anything else gives "NO [NAME]". E.g. name "Abc" and number "E01"
        /// with the default setting shows "E01 [ABC]", upper-cased unless IsNotAutoUpperCase is
        /// "1".
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtTable = new DataTable();
            this.ddlEmployee.Items.Clear();

            if (this.ViewState["TempEmployee"] == null)
            {
                FormsAdapter objForms = new FormsAdapter();
                if (!objForms.GetAllEmployee(ref DbConn, false, item, ref dtTable))
                {
                    // A failed query leaves the list empty (it was cleared above) and shows
                    // DbConn's error.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dtTable = (DataTable)this.ViewState["TempEmployee"];
            }

            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                string strDisplayText = string.Empty;
                foreach (DataRow row in dtTable.Rows)
                {
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        strDisplayText = row["EMP_NAME"].ToString().Trim() + " [" + row["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        strDisplayText = row["EMP_NAME"].ToString().Trim();
                    else
                        strDisplayText = row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]";

                    string strValueText = row["EMP_NO"].ToString().Trim();
                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        strDisplayText = strDisplayText.ToUpper();
                    }
                    this.ddlEmployee.Items.Add(new ListItem(strDisplayText, strValueText));
                }
            }
        }
        /// <summary>
        /// Queries all employees and caches them in ViewState. Paging and MoveButtonDisable later
        /// select from this table by EMP_NO and ROWNO.
        /// </summary>
        private void Employee_GetAll()
        {
            FormsAdapter objForms = new FormsAdapter();
            DataTable dtTable = new DataTable();
            if (!objForms.GetAllEmployee(ref DbConn, false, item, ref dtTable))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            DataColumn[] PK = new DataColumn[1];
            PK[0] = dtTable.Columns["EMP_NO"];
            // Setting EMP_NO as primary key throws if the result holds duplicate employee numbers.
            dtTable.PrimaryKey = PK;
            this.ViewState["TempEmployee"] = dtTable;
        }
        /// <summary>
        /// Needs an open DbConn. Loads the selected employee's IRDX8A row for this year, batch,
        /// company and revision into "Temp", shows it, and sets New/Save/Delete. A loaded row makes
        /// Save and Delete available; no row clears the form and offers New.
        /// </summary>
        private void TabPanel6_DataBind()
        {
            try
            {
                formsAdapter = new FormsAdapter();
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                if (!formsAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), (Year), "", "", "1", SESSION_BATCH, item.sCompanyCode, SESSION_REVISION))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    // Kept in session as the before-image for the next update's audit entry.
                    this.Session["old_object"] = dr;
                    hfID.Value = dr["ID"].ToString();
                    // Amounts are shown with the "n2" format under the current culture, e.g.
                    // 1234.5 becomes "1,234.50" under a culture that groups by comma; empty values
                    // show "0.00".
                    txtSupEmpCPF.Text = dr["SUPP_EE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["SUPP_EE"].ToString().Trim())) : "0.00";
                    txtAdjEmpCPF.Text = dr["SUPP_ER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["SUPP_ER"].ToString().Trim())) : "0.00";
                    txtSupVoEECPF.Text = dr["VOL_EE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["VOL_EE"].ToString().Trim())) : "0.00";
                    txtSupVolERCPF.Text = dr["VOL_ER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["VOL_ER"].ToString().Trim())) : "0.00";
                    // An indicator value missing from the list falls back to "0" instead of
                    // throwing.
                    if (ddlExemptRemissionIndicator.Items.FindByValue(dr["EXEMPT_IND"].ToString().Trim()) != null)
                    {
                        ddlExemptRemissionIndicator.SelectedValue = dr["EXEMPT_IND"].ToString().Trim();
                    }
                    else
                    {
                        ddlExemptRemissionIndicator.SelectedValue = "0";
                    }
                    // An empty overseas posting selects the "" item; any other value is assigned
                    // directly, so it must exist in the list.
                    if (dr["OVERSEAPOSTING"].ToString() == string.Empty)
                        ddlOverseaPosting.SelectedValue = "";
                    else
                        ddlOverseaPosting.SelectedValue = dr["OVERSEAPOSTING"].ToString().Trim();
                    txtExemptInfom.Text = dr["EXEMPT_INCOME"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EXEMPT_INCOME"].ToString().Trim())) : "0.00";
                    // An unknown cessation value falls back to the "" item.
                    if (ddlCessationProvision.Items.FindByValue(dr["CESSATION_PROVISIONS"].ToString().Trim()) != null)
                    {
                        ddlCessationProvision.SelectedValue = dr["CESSATION_PROVISIONS"].ToString().Trim();
                    }
                    else
                    {
                        ddlCessationProvision.SelectedValue = "";
                    }
                    this.btnNew.Enabled = false;
                    this.btnSave.Enabled = true;
                    this.btnDelete.Enabled = true;
                }
                else
                {
                    TabPanel6_Clear();
                    this.btnNew.Enabled = true;
                    this.btnSave.Enabled = false;
                    this.btnDelete.Enabled = false;
                }
            }
            catch (Exception Ex)
            {
                // Any failure reaches the caller as a new Exception with the same message;
                // btnSave_Click's catch handles it there, while other callers let it propagate.
                throw new Exception(Ex.Message);
            }
        }
        /// <summary>
        /// Resets the amounts to "0.00" and the indicator and cessation lists to their "" items;
        /// overseas posting is left as it is.
        /// </summary>
        private void TabPanel6_Clear()
        {
            this.txtSupEmpCPF.Text = "0.00";
            this.txtAdjEmpCPF.Text = "0.00";
            this.txtSupVoEECPF.Text = "0.00";
            this.txtSupVolERCPF.Text = "0.00";
            this.ddlExemptRemissionIndicator.SelectedValue = "";
            this.txtExemptInfom.Text = "0.00";
            this.ddlCessationProvision.SelectedValue = "";
        }

        /// <summary>
        /// Applies the indicator rules. Both controls start enabled. Indicators "1", "3", "4" and
        /// "5" blank and lock overseas posting. An empty indicator also zeroes and locks exempt
        /// income. Any other value leaves both editable. E.g. "3" locks posting but keeps income
        /// editable.
        /// </summary>
        private void ControlDisabled ()
        {
            this.ddlOverseaPosting.Enabled = true;
            this.txtExemptInfom.Enabled = true;

            string strIndicator = ddlExemptRemissionIndicator.SelectedValue;
            if  ( strIndicator == "1" || 
                  strIndicator == "3" || 
                  strIndicator == "4" || 
                  strIndicator == "5"  )
            {
                this.ddlOverseaPosting.SelectedValue = "";
                this.ddlOverseaPosting.Enabled = false;
            }

            if ( strIndicator == "" )
            {
                this.ddlOverseaPosting.SelectedValue =  "";
                this.ddlOverseaPosting.Enabled = false;
                this.txtExemptInfom.Text = "0.00";  
                this.txtExemptInfom.Enabled = false;
            }

        }
        /// <summary>
        /// Moves the selection by the command argument "first", "prev", "next" or "last" using
        /// ROWNO in the cached table, then reloads the employee and rebinds. E.g. "prev" from ROWNO
        /// 5 selects ROWNO 4, and "last" with 10 rows selects ROWNO 9.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();

            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    // "first" assumes ROWNO starts at 0.
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex still holds its initial 0 here, since MoveButtonDisable has not
                    // run in this request, so "next" proceeds whenever the table has at least two
                    // rows; MoveButtonDisable disables Next on the last row.
                    if (intCurIndex < (intTotalcount - 1))
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // An empty selection results when no branch ran.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    this.Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                TabPanel6_DataBind();
                CheckValidateSubmitted();
                MoveButtonDisable();
                CloseDB();
            }
        }
        /// <summary>
        /// Finds the current row by EMP_NO and compares its ROWNO with the last index (row count
        /// minus 1). Index 0 disables First/Previous and switches them to the "Bw" CSS classes; the
        /// last index does the same for Next/Last. E.g. 5 rows at ROWNO 4 leaves only First and
        /// Previous enabled. One row, or an empty selection, disables all four.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

            if (this.ddlEmployee.SelectedValue.Trim() != string.Empty)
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
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";
                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";
            }

            if (intCurIndex == intTotalcount)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";
                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }
        }
        #endregion
    }
}
