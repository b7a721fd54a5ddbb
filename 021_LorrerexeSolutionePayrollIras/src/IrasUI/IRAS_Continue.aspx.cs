/*
 * Maintains one set of IRAS "Others" benefit amounts (education expenses, non-monetary awards,
 * club fees, asset gains, vehicle cost, car and other benefits, life insurance) for each employee
 * and each batch and revision, stored in IRDX8A. Every request rebuilds the shared CommonClass
 * item from session values and the login and payroll tokens. The first load then caches the
 * employee list in ViewState, binds the dropdown and fills the tab. Selection, paging, New, Save,
 * Delete and Cancel each open the connection, go through FormsAdapter, rebind the tab through
 * TabPanel4_DataBind and close the connection. For batch A, saving also keeps a type "C" IR8A_ADJ
 * row in step with the value in kind, and Page_PreRender sets the final lock state of the buttons
 * and panel.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using CustomDropDown;


namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_Continue : IrasBasePage
    {
        /// <summary>
        /// Each handler that needs the adapter creates a new one, so no adapter state carries over
        /// from one handler to the next.
        /// </summary>
        private FormsAdapter formsAdapter;
        /// <summary>
        /// Both tokens are read from session again in Page_Load on every request, before any event
        /// handler runs.
        /// </summary>
        private Lorrerex.WebUtil.LoginToken loginToken;
        private Lorrerex.eSolution.ePayroll.Adapters.PayrollToken ePayrollToken;
        /// <summary>
        /// Page_Load rebuilds this from session on every request. It is then passed to the
        /// employee, benefit and appendix lookups, and it supplies sUserID, sPeriod and sCycle to
        /// the audit adapters.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Shared between Paginate and MoveButtonDisable. It holds the rows of the cached employee
        /// table found by the last Select call.
        /// </summary>
        private DataRow[] dr = null;
        /// <summary>
        /// Set from the login token's period in the save, delete and bind paths. Its first four
        /// characters become Year.
        /// </summary>
        private string sPeriod = string.Empty;
        private string Year = string.Empty;
        private int iCalendarYear = 0;

        /// <summary>
        /// These are plain instance fields, so they start at 0 on every request. Only
        /// MoveButtonDisable sets them from the current selection.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;



        #region Properties
        /// <summary>
        /// Returns the employee stored in session by the selection, paging, cancel and save
        /// handlers. A missing or empty entry gives an empty string, which makes Page_Load skip
        /// loading any employee.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (this.Session["IRAS.EMP_NO"] != null && this.Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return this.Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }

        private string EDIT_EMP_NO
        {
            get
            {
                if (this.Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    if (this.Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty)
                        return this.Session["IRAS.EDIT_EMP_NO"].ToString();
                    else
                        return string.Empty;

                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// The batch indicator from session (the code tests "O", "A" and "R"). It keys every IRDX8A
        /// lookup, insert and delete, so a wrong value here reads or writes a different batch.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (this.Session["IRAS.BATCH"] != null)
                {
                    if (this.Session["IRAS.BATCH"].ToString() != string.Empty)
                        return this.Session["IRAS.BATCH"].ToString();
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converted through Int16, so "3" gives 3. Non-numeric text throws FormatException, and
        /// values beyond the Int16 range throw OverflowException. A missing or empty entry gives 0.
        /// </summary>
        private int SESSION_REVISION
        {
            get
            {
                if (this.Session["IRAS.REVISION"] != null)
                {
                    if (this.Session["IRAS.REVISION"].ToString() != string.Empty)
                        return Convert.ToInt16(this.Session["IRAS.REVISION"]);
                    else
                        return 0;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// The company code for lookups and writes. Page_Load copies it into item.sCompanyCode and
        /// shows it in lblSelectedCompany, and the save and delete handlers read it back from that
        /// label.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (this.Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (this.Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                        return this.Session["IRAS.SelectedCompanyCode"].ToString();
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only the value "0" matters, and Page_PreRender locks the whole page for it. A missing
        /// entry gives "", which leaves the page editable.
        /// </summary>
        private string SESSION_IsEnabledToEdit
        {
            get
            {
                if (this.Session["IRAS.IsEnableToEdit"] != null)
                    return this.Session["IRAS.IsEnableToEdit"].ToString();
                else
                    return "";
            }
        }

        /// <summary>
        /// The value "1" switches the page to IR21 appendix mode. In that mode the date range
        /// covers only the login month, the IR21 employee list is used and the IRAS close button is
        /// hidden.
        /// </summary>
        private string IsIr21Appendix
        {
            get
            {
                if (this.Session["IR21.APPENDIX"] != null)
                {
                    if (this.Session["IR21.APPENDIX"].ToString() != string.Empty)
                        return this.Session["IR21.APPENDIX"].ToString();
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Every request rebuilds the shared item and the page labels before any event handler
        /// runs. Only the first GET opens the database to load the employee, the dropdown and the
        /// tab. JqueryConfirmDialog is called on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the fourth master-page tab as active. A master page without a "tab4" control
            // would cause a NullReferenceException here.
            System.Web.UI.HtmlControls.HtmlAnchor lnkAssessmentSetup = (System.Web.UI.HtmlControls.HtmlAnchor)this.Master.FindControl("tab4");
            lnkAssessmentSetup.Attributes.Add("class", "nav-link active");

            // Clears this flag whenever the page loads, postbacks included.
            this.Session["success_year_off_assessment"] = null;
            this.Year = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            #region CommonClass
            this.loginToken = this.Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            this.ePayrollToken = this.Session["PayrollToken"] as Lorrerex.eSolution.ePayroll.Adapters.PayrollToken;

            EMSGlobal ems_Global = new EMSGlobal();

            #region Common Class
            item.sCompanyCode = this.SESSION_SelectedCompanyCode;
            item.sRCBNo = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.CompanyRegistrationNumber;

            // The employee to show is chosen in this order: a URL-decoded Edit_EmpNo query value,
            // then a pending add_new_emp_no from session (which also sets IsAddNew), then the last
            // edited employee. If none of these exists, IRAS.EMP_NO keeps its old value.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                this.Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                this.Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else
            {
                if (this.Session["add_new_emp_no"] != null)
                {
                    this.Session["IRAS.EMP_NO"] = (string)Session["add_new_emp_no"];
                    item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                    item.IsAddNew = true;
                }
                else if (this.Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    // Writing the same value back keeps IRAS.EMP_NO and IRAS.EDIT_EMP_NO equal for
                    // later postbacks.
                    item.UDEditEmpNo = (string)this.Session["IRAS.EDIT_EMP_NO"];
                    this.Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                    this.Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
            }

            if ((Lorrerex.WebUtil.LoginToken)this.Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // Goes through Int16, so Year "2023" gives an IRAS year of 2024.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // This expects the thread culture to read day/month/year, because "31/12/2023"
                // parses only that way. The range covers the full calendar year.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                // For year "2023", the current period range is "202301" to "202312". Int16 2023
                // minus 1 is the int 2022, and concatenating it with "01" and "12" gives the
                // previous-year range "202201" to "202212".
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = Convert.ToInt16(item.sYear) - 1 + "01";
                item.sToLastPeriod = Convert.ToInt16(item.sYear) - 1 + "12";
                item.UDRecordType = "A8A";
            }

            // Overrides the full-year range set above with the login month. The period strings
            // still span the whole year.
            if (IsIr21Appendix == "1")
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                // The last day of the month is found as the first day of the next month minus one
                // day. For month 2 of 2024, 1 March minus one day gives 29 February.
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(+1).AddDays(-1);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = Convert.ToInt16(item.sYear) - 1 + "01";
                item.sToLastPeriod = Convert.ToInt16(item.sYear) - 1 + "12";

            }

            // With a blank user ID, the login employee number is used instead, so the audit
            // records always carry some user.
            if ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)this.Session["PayrollToken"] != null)
            {

                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;

                // Only "SINGAPORE" sets a currency code. Any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }

            }

            item.sUquery = ems_Global.EmsGlobalQuery();
            #endregion

            // These are copied from session on every request, so the adapters always see the
            // current batch and revision.
            item.sBatchIndicator = SESSION_BATCH;
            item.iRevision = SESSION_REVISION;

            lblSelectedCompany.Text = item.sCompanyCode;

            item.IsMcoVersion = true;//Hardcode MCO as True, there is no more old version(no MCO) from now onwards.

            // Shows only the close button that matches the current mode, IR21 or IRAS.
            if (IsIr21Appendix == "1")
                closeFormIras.Visible = false;
            else
                closeFormIr21.Visible = false;

            // The record-type label is worked out by the base page from the batch and revision
            // values.
            lblRecordType.Text = GetRecordType(this.SESSION_BATCH, this.SESSION_REVISION);

            #endregion
            if (!IsPostBack)
            {
                this.Year = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

                // Computed from the login year on the first load only.
                this.iCalendarYear = CommonAdapter.CalendarDays(this.Year);

                // "Edit" means the next save updates the existing IRDX8A row. btnNew_Click
                // switches this to "Save" so the next save inserts a row instead.
                btnSave.CommandArgument = "Edit";

                // The connection stays open across the lookups below. Each early return closes it
                // first.
                OpenDB();

                if (this.EMP_NO != string.Empty)
                {
                    formsAdapter = new FormsAdapter();
                    // Loads the employee into the "Temp" table. Its row count decides below
                    // whether the dropdown can preselect this employee.
                    if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", this.EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // Order matters here. Employee_GetAll caches the IR21 or normal list in
                    // ViewState, and ddlEmployee_DataBind then reads that cache. If the order were
                    // reversed, ddlEmployee_DataBind would fetch the normal list even in IR21
                    // mode.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    // Preselects the employee only if the lookup found it. Otherwise the dropdown
                    // stays on its first item.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = this.EMP_NO;
                    }

                    // Binding uses ddlEmployee.SelectedValue, so this call has to come after the
                    // selection is set.
                    TabPanel4_DataBind();
                    
                    // Needs the ViewState list and the selected value set above, because it looks
                    // up the selected employee's ROWNO.
                    MoveButtonDisable();
                     
                }

                // Runs after the tab has been bound. For batches A and R it can disable the New
                // button that TabPanel4_DataBind just enabled.
                CheckValidateSubmitted();

                // Shows how many employees are in the dropdown list.
                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                CloseDB();
            }

            // Called on every request, postbacks included.
            JqueryConfirmDialog(85);
        }
        
        //if current status = A/R and all employees already do the submission, then disable New 
        private void CheckValidateSubmitted()
        {
            // Only batches A and R are checked; other batches keep the New state set by
            // TabPanel4_DataBind. Submission is checked with the base-page
            // ValidateEmployeeSubmitted for the selected employee, year, batch and revision, and a
            // false result disables New.
            if (SESSION_BATCH == "A" || SESSION_BATCH == "R")
            {
                if (ValidateEmployeeSubmitted(ddlEmployee.SelectedValue.Trim(), Year, SESSION_BATCH, SESSION_REVISION) == false)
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
        /// Runs after the event handlers, so the states set here are final. The entry panel is
        /// editable only when New is disabled, that is while a record exists or after New has been
        /// clicked. A value of "0" locks every action.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if(SESSION_IsEnabledToEdit != null)
            {
                if (SESSION_IsEnabledToEdit.ToString() == "0")
                {
                    btnSave.Enabled = false;
                    btnNew.Enabled = false;
                    btnCancel.Enabled = false;
                    pnlMain.Enabled = false;
                }
                else
                    pnlMain.Enabled = !btnNew.Enabled;
            }
            else
                pnlMain.Enabled = !btnNew.Enabled;

            // For batches O, A and R, an empty employee list disables every action so nothing can
            // be saved for a blank employee.
            if (SESSION_BATCH == "O" || SESSION_BATCH == "A" || SESSION_BATCH == "R")
                if (ddlEmployee.Items.Count == 0)
                {
                    btnSave.Enabled = false;
                    btnNew.Enabled = false;
                    btnCancel.Enabled = false;
                    pnlMain.Enabled = false;
                }
        }

        /// <summary>
        /// Reloads the tab for the current dropdown value and syncs IRAS.EMP_NO to it. Unlike the
        /// selection handler, it does not refresh the move buttons or the submission check.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }

            // The session holds EMP_NO exactly as the employee lookup returned it, and later loads
            // and the value-in-kind code read it from there.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel4_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Changing the employee resyncs the session, rebinds the tab, then resets the move buttons
        /// and New. The last two depend on the states that TabPanel4_DataBind sets.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {

            OpenDB();
            formsAdapter = new FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel4_DataBind();
            MoveButtonDisable();

            // Comes after binding so that, for batches A and R, New stays disabled for an employee
            // who has already submitted.
            CheckValidateSubmitted();

            CloseDB();
        }

        /// <summary>
        /// The next save inserts a row. The fields are reset to zero, and with New disabled
        /// Page_PreRender unlocks the entry panel.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";

            TabPanel4_Clear();

            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
        }

        /// <summary>
        /// Saves the eight Others amounts. In "Edit" mode the existing IRDX8A row, found by ID, is
        /// updated; in "Save" mode a row is inserted inside a transaction. Each write is audited,
        /// and for batch A the type "C" IR8A_ADJ value in kind is refreshed or created. Batch R
        /// also generates a revised record after commit. Any exception is logged and shown, and the
        /// connection is closed.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                bool isInserted = false;
                bool isInsertFailed = false;

                // The row that TabPanel4_DataBind cached when the tab was last bound. Update
                // audits use it as the before image.
                DataRow beforeEdit = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;

                sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                // The period is expected to start with the four-digit year, so "202312" gives Year
                // "2023". A period shorter than four characters throws
                // ArgumentOutOfRangeException, which the outer catch reports.
                Year = sPeriod.Substring(0, 4).Trim();

                #region Common Class
                // Column names map to values for IRDX8A. The keys must match the table's column
                // names exactly as written, because the same names are read back in
                // TabPanel4_DataBind.
                Dictionary<string, object> item_irdx8a = new Dictionary<string, object>();

                #region Others Tab
                item_irdx8a.Add("EDUCATIOANL_EXPENSE", ConvertToDecimal(txtEducationExpenses.Text.Trim()));
                item_irdx8a.Add("NON_MONETORY_AWARD", ConvertToDecimal(txtNonMoneratryAwds.Text.Trim()));
                item_irdx8a.Add("CLUD_FEE", ConvertToDecimal(txtEntranceTransfer.Text.Trim()));
                item_irdx8a.Add("ASSET_GAIN", ConvertToDecimal(txtGainsFromAssets.Text.Trim()));
                item_irdx8a.Add("VEHICLE_COST", ConvertToDecimal(txtFullCostofMotor.Text.Trim()));
                item_irdx8a.Add("CAR_BENEFIT1", ConvertToDecimal(txtCarBenefit.Text.Trim()));
                item_irdx8a.Add("OTHER_BENEFIT1", ConvertToDecimal(txtOtherBehefit.Text.Trim()));
                item_irdx8a.Add("LIFE_INSURANCE", ConvertToDecimal(txtLifeInsurance.Text.Trim()));
                #endregion
                // Batch, revision and company go in as values in both modes, so an update also
                // rewrites them.
                item_irdx8a.Add("BATCH_IND", this.SESSION_BATCH);
                item_irdx8a.Add("REVISION", this.SESSION_REVISION);
                #endregion
                string strCompanyCode = lblSelectedCompany.Text;

                item_irdx8a.Add("COMPANYCODE", strCompanyCode);
                OpenDB();
                formsAdapter = new FormsAdapter();
                // The audit adapter is tied to the current user, period, cycle and selected
                // employee. Each InsertAuditTrail call below writes through it.
                AuditAdapter audit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
                if (btnSave.CommandArgument == "Edit")
                {
                    Dictionary<string, object> item_key = new Dictionary<string, object>();
                    // Looks up the current row with the same arguments that TabPanel4_DataBind
                    // uses, so the update targets the row the user is viewing.
                    if (!formsAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "1", SESSION_BATCH, item.sCompanyCode, this.SESSION_REVISION))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    DataTable currentRecord = DbConn.dbDataSet.Tables["Temp"];
                    if (currentRecord == null || currentRecord.Rows.Count == 0)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Record not found.");
                        CloseDB();
                        return;
                    }
                    // The update is keyed only on this ID.
                    item_key.Add("ID", Convert.ToInt32(currentRecord.Rows[0]["ID"]));

                    // Passes false where the insert path passes true together with an open
                    // transaction, so this update is not wrapped in TransBegin/TransCommit.
                    if (!formsAdapter.IRDX8A_Update(ref DbConn, item_irdx8a, item_key, false, strCompanyCode, item.sYear, ddlEmployee.SelectedValue, this.SESSION_BATCH, this.SESSION_REVISION))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    #region IRDX8A Update Audit Trail
                    Audit auditObject = new Audit();
                    auditObject.Description = strCompanyCode.Trim() + " - YEAR : " + item.sYear;
                    auditObject.Operation = DbEnum.AuditOperationEnum.UPDATE.ToString();
                    auditObject.Otherdesciption = "Update Others Tab - " + SESSION_BATCH + " (" + SESSION_REVISION + ")";
                    auditObject.TableName = DbEnum.IRASAuditTableNameEnum.IRDX8A.ToString();
                    // Uses the cached row as the before image so the audit can compare the old
                    // values with the new ones.
                    InsertAuditTrail(item_irdx8a, auditObject, audit, beforeEdit);
                    #endregion

                    #region Update Value In Kind
                    // For batch A only, an existing type "C" IR8A_ADJ row has its value in kind
                    // recomputed after every edit. If no such row exists, the edit changes nothing
                    // there.
                    if (SESSION_BATCH == "A")
                    {
                        //Check if got 'C' Record
                        bool isExist = false;
                        EMSGlobal ems = new EMSGlobal();
                        // The match is on employee, year, type "C", batch "A" and the current
                        // revision. isExist reports whether a matching row was found.
                        ems.CheckHasRecord(ref DbConn, true, ref isExist, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION",
                                                                              ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());

                        if (isExist == true)
                        {
                            //Got 'C' Record Only Update And Create Audit Trail
                            string errMsg = "";
                            IRAS_REPORT iras = new IRAS_REPORT();
                            // The appendix lookup runs for the session employee, which the
                            // handlers set to the selected one, and is forced to batch "A".
                            item.AppendixEmployee = EMP_NO;
                            item.sBatchIndicator = "A";
                            if (!iras.GetAppendixParameter(ref DbConn, true, item, ref errMsg))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, errMsg);
                                return;
                            }
                            // The value in kind is taken from the "AG" column of the first
                            // appendix row. With no rows it stays 0.
                            decimal valueInKind = 0;
                            DataTable ips = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                            if (ips != null && ips.Rows.Count > 0)
                            {
                                valueInKind = Convert.ToDecimal(ips.Rows[0]["AG"]);
                            }

                            // The matched IR8A_ADJ row's ID is read from the sTempCheckThreeCol
                            // table after CheckHasRecord. Its first row is taken as the target.
                            DataTable dtIR8A_HT = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                            string strID_IR8A_HT = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();
                            Dictionary<string, object> item_fields = new Dictionary<string, object>();
                            item_fields.Add("VALUEINKIND", valueInKind);

                            Dictionary<string, object> item_keyFIeld = new Dictionary<string, object>();
                            item_keyFIeld.Add("ID", strID_IR8A_HT);


                            // Rewrites only VALUEINKIND on that row, keyed by its ID.
                            if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", item_fields, item_keyFIeld, strCompanyCode, item.sYear, ddlEmployee.SelectedValue, this.SESSION_BATCH, this.SESSION_REVISION))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }


                            Audit auditIR8A_ADJ = new Audit();
                            auditIR8A_ADJ.Description = strCompanyCode.Trim() + " - YEAR : " + item.sYear;
                            auditIR8A_ADJ.Operation = DbEnum.AuditOperationEnum.UPDATE.ToString();
                            auditIR8A_ADJ.Otherdesciption = "Others Tab - Update Value In Kind";
                            auditIR8A_ADJ.TableName = DbEnum.IRASAuditTableNameEnum.IR8A_ADJ.ToString();
                            InsertAuditTrail(item_fields, auditIR8A_ADJ, audit, ips.Rows[0]);
                        }
                    }
                    #endregion


                }
                else if (btnSave.CommandArgument == "Save")
                {
                    #region Save IRDX8A
                    // The insert, the IR8A_ADJ insert or update, and their audit rows share this
                    // transaction until TransCommit.
                    DbConn.TransBegin();
                    #region fix value insert for IRDX8A
                    // Default values for the new row. Only the eight amounts, batch, revision and
                    // company come from the page.
                    item_irdx8a.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    item_irdx8a.Add("YEAR", Year);
                    item_irdx8a.Add("ID_TYPE", "F");
                    item_irdx8a.Add("REC_ID", "1");
                    item_irdx8a.Add("QHQ_STATUS", "");
                    item_irdx8a.Add("GRATUITY_REMARK", "NA");
                    item_irdx8a.Add("DETAIL_SHARE", "NA");
                    item_irdx8a.Add("BENEFIT_REMARK", "NA");
                    item_irdx8a.Add("LUMPSUM_DESC1", "NA");
                    item_irdx8a.Add("LUMPSUM_DESC2", "NA");
                    item_irdx8a.Add("TAX_REMARK", "NA");
                    item_irdx8a.Add("NO_OF_EMP_SHARE", "0");
                    item_irdx8a.Add("INCOME_TAX", "N");
                    // If the lookup returns a date, it is stored. If the lookup succeeds but the
                    // value is blank, DBNull is stored. If the lookup itself fails, the column is
                    // left out of the insert.
                    DataTable dt = new DataTable();
                    //to capture 1998 Bonus Declared Date
                    if (formsAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref dt))
                    {
                        if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                            item_irdx8a.Add("1998_BONUS_DECLARED", Convert.ToDateTime(dt.Rows[0]["1998_BONUS_DECLARED"]));
                        else
                            item_irdx8a.Add("1998_BONUS_DECLARED", System.DBNull.Value);
                    }
                    #endregion
                    // Inserts inside the open transaction; passing true tells the adapter a
                    // transaction is in use.
                    if (!formsAdapter.IRDX8A_Insert(ref DbConn, item_irdx8a, null, true, strCompanyCode, item.sYear, ddlEmployee.SelectedValue, this.SESSION_BATCH, this.SESSION_REVISION))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    #region IRDX8A Audit Trail
                    // Only these eight amount columns are passed to the insert audit, so the fixed
                    // defaults added above do not appear in the trail.
                    string[] str = { "EDUCATIOANL_EXPENSE", "NON_MONETORY_AWARD", "CLUD_FEE", "ASSET_GAIN", "VEHICLE_COST",
                                     "CAR_BENEFIT1", "OTHER_BENEFIT1", "LIFE_INSURANCE"};
                    var new_dict = GetAuditParameter(item_irdx8a, str);


                    Audit auditObject = new Audit();
                    auditObject.Description = strCompanyCode.Trim() + " - YEAR : " + item.sYear;
                    auditObject.Operation = DbEnum.AuditOperationEnum.INSERT.ToString();
                    auditObject.Otherdesciption = "Insert Others Tab - " + SESSION_BATCH + " (" + SESSION_REVISION + ")";

                    auditObject.TableName = DbEnum.IRASAuditTableNameEnum.IRDX8A.ToString();
                    InsertAuditTrail(new_dict, auditObject, audit);
                    #endregion

                    #region Insert Value In Kind
                    // For batch A, the value in kind is computed first, then written to the type
                    // "C" IR8A_ADJ row. A new row is created when none exists, and an existing row
                    // is updated otherwise.
                    if (SESSION_BATCH == "A")
                    {
                        //Check if got 'C' Record
                        bool isExist = false;
                        string errMsg = "";
                        EMSGlobal ems = new EMSGlobal();
                        IRAS_REPORT iras = new IRAS_REPORT();
                        item.AppendixEmployee = EMP_NO;
                        item.sBatchIndicator = "A";
                        if (!iras.GetAppendixParameter(ref DbConn, true, item, ref errMsg))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, errMsg);
                            return;
                        }
                        decimal valueInKind = 0;
                        DataTable ips = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                        if (ips != null && ips.Rows.Count > 0)
                        {
                            valueInKind = Convert.ToDecimal(ips.Rows[0]["AG"]);
                        }

                        // Runs inside the open transaction.
                        ems.CheckHasRecord(ref DbConn, true, ref isExist, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION",
                                                                              ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());

                        if (isExist == false)
                        {
                            Dictionary<string, object> item_fieldIR8A_ADJ = new Dictionary<string, object>();
                            // The new adjustment row uses the session employee and the label's
                            // company code, together with type "C", batch "A" and the current
                            // revision.
                            item_fieldIR8A_ADJ.Add("EMPCODE", EMP_NO);
                            item_fieldIR8A_ADJ.Add("IRYEAR", Year);
                            item_fieldIR8A_ADJ.Add("TYPE", "C");
                            item_fieldIR8A_ADJ.Add("BATCH_IND", "A");
                            item_fieldIR8A_ADJ.Add("REVISION", this.SESSION_REVISION);
                            item_fieldIR8A_ADJ.Add("VALUEINKIND", valueInKind);
                            item_fieldIR8A_ADJ.Add("COMPANYCODE", lblSelectedCompany.Text);

                            if (!formsAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", item_fieldIR8A_ADJ, strCompanyCode, item.sYear, ddlEmployee.SelectedValue, this.SESSION_BATCH, this.SESSION_REVISION))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;

                            }
                            // Causes the final message to say that an IR8A amendment will be
                            // generated.
                            isInserted = true;
                            #region IR8A_ADJToIRDX8A
                            // Only type, batch and value in kind go into this audit row.
                            string[] str_IR8A_ADJToIRDX8A = { "TYPE", "BATCH_IND", "VALUEINKIND" };
                            var new_dict_IR8A_ADJToIRDX8A = GetAuditParameter(item_fieldIR8A_ADJ, str_IR8A_ADJToIRDX8A);

                            Audit auditIR8A_ADJ = new Audit();
                            auditIR8A_ADJ.Description = strCompanyCode.Trim() + "YEAR : " + item.sYear;
                            auditIR8A_ADJ.Operation = DbEnum.AuditOperationEnum.INSERT.ToString();
                            auditIR8A_ADJ.Otherdesciption = "Others Tab - Generate Adjustment Amendment Record";
                            auditIR8A_ADJ.TableName = DbEnum.IRASAuditTableNameEnum.IR8A_ADJ.ToString();
                            InsertAuditTrail(new_dict_IR8A_ADJToIRDX8A, auditIR8A_ADJ, audit);
                            #endregion
                        }
                        else
                        {

                            // Same update as in the edit path, for the row CheckHasRecord found.
                            DataTable dtIR8A_HT = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                            string strID_IR8A_HT = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();
                            Dictionary<string, object> item_fields = new Dictionary<string, object>();
                            item_fields.Add("VALUEINKIND", valueInKind);

                            Dictionary<string, object> item_keyFIeld = new Dictionary<string, object>();
                            item_keyFIeld.Add("ID", strID_IR8A_HT);


                            if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", item_fields, item_keyFIeld, strCompanyCode, item.sYear, ddlEmployee.SelectedValue, this.SESSION_BATCH, this.SESSION_REVISION))
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }


                            Audit auditIR8A_ADJ = new Audit();
                            auditIR8A_ADJ.Description = strCompanyCode.Trim() + " - YEAR : " + item.sYear;
                            auditIR8A_ADJ.Operation = DbEnum.AuditOperationEnum.UPDATE.ToString();
                            auditIR8A_ADJ.Otherdesciption = "Others Tab - Update Value In Kind";
                            auditIR8A_ADJ.TableName = DbEnum.IRASAuditTableNameEnum.IR8A_ADJ.ToString();
                            InsertAuditTrail(item_fields, auditIR8A_ADJ, audit, ips.Rows[0]);
                        }


                    }
                    #endregion

                    // Commits the IRDX8A insert and any IR8A_ADJ change together.
                    DbConn.TransCommit();

                    // For batch R only, and only when the connection reports no error, a revised
                    // record is generated after commit.
                    if (SESSION_BATCH == "R" && string.IsNullOrEmpty(DbConn.ErrMsg))
                    {
                        try
                        {
                            // GenerateRevisedRecord reads the base page's item, so it has to be
                            // assigned first.
                            this.basePageItem = item;
                            string errMsg = GenerateRevisedRecord(ddlEmployee.SelectedValue, strCompanyCode, this.SESSION_REVISION, this.SESSION_BATCH, item.sYear);
                            // A non-empty return is shown after "Generated " as part of the
                            // success message. An empty return shows the standard save message.
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                errMsg = "Generated "  + errMsg;
                                MsgBoxPayroll(Page, MessageIcon.Info, "Save Successfully." + errMsg);
                            }
                            else
                            {
                                MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Save);
                            }
                            
                        }
                        catch (Exception ex)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                            CloseDB();
                            return;
                        }
                    }


                    // Rebinding reloads the new row. It also caches the row as the next before
                    // image and switches the buttons to edit state.
                    TabPanel4_DataBind();

                    // Setting add_new_emp_no makes a later plain load, with no Edit_EmpNo in the
                    // query, reopen this employee through the add-new branch of Page_Load.
                    Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                    Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                    Session["add_new_emp_no"] = ddlEmployee.SelectedValue;


                    #endregion
                }
                // The amendment message appears only when a new IR8A_ADJ row was inserted.
                // Otherwise the standard save message is shown.
                if (isInserted)
                    MsgBoxPayroll(Page, MessageIcon.Info, "Save Successfully.<br>System will auto generate IR8A Amendment.");
                else if (!isInsertFailed)
                    MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Save);

                CloseDB();
                // Returns to update mode whichever branch ran, so the next save updates the row
                // that was just stored.
                btnSave.CommandArgument = "Edit";
                btnNew.Enabled = false;
                btnDelete.Enabled = true;
            }
            catch (Exception ex)
            {
                // The error is logged before it is shown, and the connection is closed.
                this.Log("IRAS_Continue : Save button click error details -" + ex.Message, null);
                MsgBoxPayroll(Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                CloseDB();
            }
        }

        /// <summary>
        /// Deletes the IRDX8A row for the selected employee, year, batch and revision, rebinds the
        /// tab and writes a DELETE audit row.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string strCompanyCode = lblSelectedCompany.Text;
            #region Employee Claims
            sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();
            #region Claims
            // The delete key is employee, year from the period, batch and revision, not the row
            // ID.
            Dictionary<string, object> item_key = new Dictionary<string, object>();
            item_key.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            item_key.Add("YEAR", Year);
            item_key.Add("BATCH_IND", this.SESSION_BATCH);
            item_key.Add("REVISION", this.SESSION_REVISION);

            OpenDB();
            formsAdapter = new FormsAdapter();

            AuditAdapter audit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            // Passes false for the transaction flag. If the delete fails, no audit row is written.
            if (!formsAdapter.IRDX8A_Delete(ref DbConn, item_key, false))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }

            // Rebinding after the delete finds no row, so the tab clears and New is enabled again.
            MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Delete);

            TabPanel4_DataBind();

            #region IRDX8A Delete AuditTrail
            // The audit has no field values, only a description and an empty NewValue.
            Audit auditObject = new Audit();
            auditObject.NewValue = "";
            auditObject.Description = strCompanyCode.Trim() + " - YEAR : " + Year;
            auditObject.Operation = DbEnum.AuditOperationEnum.DELETE.ToString();
            auditObject.Otherdesciption = "Delete Others Tab - " + this.SESSION_BATCH + " (" + this.SESSION_REVISION + ")";
            auditObject.TableName = DbEnum.IRASAuditTableNameEnum.IRDX8A.ToString();
            InsertAuditTrail(auditObject, audit);
            #endregion
            CloseDB();
            #endregion

            #endregion
        }

        /// <summary>
        /// Throws away unsaved edits by reloading the stored row, or zeros if none exists. Button
        /// states are reset by TabPanel4_DataBind.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel4_DataBind();
            CloseDB();

            // Keeps the session employee equal to the dropdown after a cancel.
            Session["IRAS.EMP_NO"] = this.ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fills the dropdown from the table cached in ViewState. It fetches the normal employee
        /// list itself only when nothing has been cached.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();
            this.ddlEmployee.Items.Clear();
            // Leaves dt empty if the fetch fails, so the dropdown stays empty.
            if (this.ViewState["TempEmployee"] == null)
            {
                FormsAdapter adapter = new FormsAdapter();
                if (!adapter.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dt = (DataTable)this.ViewState["TempEmployee"];
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                string empName = string.Empty;
                foreach (DataRow row in dt.Rows)
                {
                    // Display formats depend on this setting. "1" gives "ABC [E001]", "2" gives
                    // the name alone, and any other value gives "E001 [ABC]". The item value is
                    // always the trimmed EMP_NO.
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        empName = row["EMP_NAME"].ToString().Trim() + " [" + row["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        empName = row["EMP_NAME"].ToString().Trim();
                    else
                        empName = row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]";

                    string value = row["EMP_NO"].ToString().Trim();

                    // Text is uppercased unless IsNotAutoUpperCase is "1".
                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        empName = empName.ToUpper();
                    }
                    this.ddlEmployee.Items.Add(new ListItem(empName, value));
                }
            }
        }

        /// <summary>
        /// Loads the IR21 or normal employee list into ViewState["TempEmployee"].
        /// ddlEmployee_DataBind, Paginate and MoveButtonDisable all read this cache.
        /// </summary>
        private void Employee_GetAll()
        {
            FormsAdapter adapter = new FormsAdapter();
            DataTable dt = new DataTable();
            // The IR21 list is used only in appendix mode.
            if (IsIr21Appendix == "1")
            {
                if (!adapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                if (!adapter.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            // Sets EMP_NO as the primary key. This assumes the column exists and holds unique
            // values, because duplicate or null keys throw.
            DataColumn[] cols = new DataColumn[1];
            cols[0] = dt.Columns["EMP_NO"];
            dt.PrimaryKey = cols;

            // Stored in ViewState so later postbacks can page and rebuild the list without a
            // query. Paging relies on a ROWNO column in this table numbered from 0.
            ViewState["TempEmployee"] = dt;

        }

        /// <summary>
        /// Fills the eight entry boxes from the stored IRDX8A row and the read-only payroll boxes
        /// from GetPayrollBenefitInKind. It also sets New, Save and Delete to match whether a row
        /// exists, and caches the row for the audit before image.
        /// </summary>
        private void TabPanel4_DataBind()//onTabPanel4 DataBinding
        {
            try
            {
                #region Common Variables
                formsAdapter = new FormsAdapter();

                // Recomputes Year from the period on every bind, so a lookup never uses an unset
                // year.
                sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();
                #endregion

                // On failure this closes the connection itself and returns, skipping the payroll
                // values.
                if (!formsAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "1", SESSION_BATCH, item.sCompanyCode, this.SESSION_REVISION))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                    CloseDB();
                    return;
                }
                DataRow before_edit = null;
                // When a row exists, it becomes the before image for the next update audit and its
                // ID goes into hfID.
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    before_edit = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    Session["old_object"] = before_edit;

                    hfID.Value = DbConn.dbDataSet.Tables["Temp"].Rows[0]["ID"].ToString();
                    // Amounts are shown with two decimals and grouping, so 1234.5 becomes
                    // "1,234.50" under a comma-grouping culture. Blank values show "0.00".
                    txtEducationExpenses.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EDUCATIOANL_EXPENSE"].ToString() != string.Empty ?
                            String.Format("{0:n2}", Convert.ToDouble(this.DbConn.dbDataSet.Tables["Temp"].Rows[0]["EDUCATIOANL_EXPENSE"].ToString().Trim())) : "0.00";
                    txtNonMoneratryAwds.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["NON_MONETORY_AWARD"].ToString() != string.Empty ?
                        String.Format("{0:n2}", Convert.ToDouble(DbConn.dbDataSet.Tables["Temp"].Rows[0]["NON_MONETORY_AWARD"].ToString().Trim())) : "0.00";
                    txtEntranceTransfer.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CLUD_FEE"].ToString() != string.Empty ?
                        String.Format("{0:n2}", Convert.ToDouble(DbConn.dbDataSet.Tables["Temp"].Rows[0]["CLUD_FEE"].ToString().Trim())) : "0.00";
                    txtGainsFromAssets.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["ASSET_GAIN"].ToString() != string.Empty ?
                        String.Format("{0:n2}", Convert.ToDouble(DbConn.dbDataSet.Tables["Temp"].Rows[0]["ASSET_GAIN"].ToString().Trim())) : "0.00";
                    txtFullCostofMotor.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["VEHICLE_COST"].ToString() != string.Empty ?
                        String.Format("{0:n2}", Convert.ToDouble(DbConn.dbDataSet.Tables["Temp"].Rows[0]["VEHICLE_COST"].ToString().Trim())) : "0.00";
                    txtCarBenefit.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CAR_BENEFIT1"].ToString() != string.Empty ?
                         String.Format("{0:n2}", Convert.ToDouble(DbConn.dbDataSet.Tables["Temp"].Rows[0]["CAR_BENEFIT1"].ToString().Trim())) : "0.00";
                    txtOtherBehefit.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["OTHER_BENEFIT1"].ToString() != string.Empty ?
                        String.Format("{0:n2}", Convert.ToDouble(DbConn.dbDataSet.Tables["Temp"].Rows[0]["OTHER_BENEFIT1"].ToString().Trim())) : "0.00";
                    // Unlike the other seven, life insurance is shown without formatting, and a
                    // blank value shows "0".
                    txtLifeInsurance.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["LIFE_INSURANCE"].ToString() != string.Empty ? DbConn.dbDataSet.Tables["Temp"].Rows[0]["LIFE_INSURANCE"].ToString().Trim() : "0";
                    // An existing row allows save and delete but not New. Page_PreRender then
                    // unlocks the panel.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                }
                else
                {
                    // No row means zeroed inputs and only New enabled, so the panel stays locked
                    // until New is clicked.
                    TabPanel4_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                }

                #region GetPayrollBenefitInKind
                DataTable dtbenefitInkind = new DataTable();
                // Payroll-side values are shown next to each entry for comparison. A failed lookup
                // shows the connection's error but does not stop the bind.
                if (formsAdapter.GetPayrollBenefitInKind(ref DbConn, ddlEmployee.SelectedValue.Trim(), Year, item.sCompanyCode, ref dtbenefitInkind))
                {
                    if (dtbenefitInkind != null && dtbenefitInkind.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtbenefitInkind.Rows)
                        {
                            string benefitInkind = dr["BENEFIT_IN_KIND"].ToString() != string.Empty ? String.Format("{0:n2}", Convert.ToDouble(dr["BENEFIT_IN_KIND"].ToString().Trim())) : "0.00";
                            // BFIELD is matched after trimming and uppercasing. Car and other
                            // benefit match "CAR_BENEFIT" and "OTHER_BENEFIT", without the
                            // trailing 1 that the IRDX8A columns have. Rows with any other name
                            // are ignored.
                            if (dr["BFIELD"].ToString().Trim().ToUpper() == "EDUCATIOANL_EXPENSE")
                                txtEducationPayroll.Text = benefitInkind;
                            if (dr["BFIELD"].ToString().Trim().ToUpper() == "NON_MONETORY_AWARD")
                                txtNonMonerataryPayroll.Text = benefitInkind;
                            if (dr["BFIELD"].ToString().Trim().ToUpper() == "CLUD_FEE")
                                txtEntraceTransferPayroll.Text = benefitInkind;
                            if (dr["BFIELD"].ToString().Trim().ToUpper() == "ASSET_GAIN")
                                txtGainsFromAssestPayroll.Text = benefitInkind;
                            if (dr["BFIELD"].ToString().Trim().ToUpper() == "VEHICLE_COST")
                                txtFullCostMotorPayroll.Text = benefitInkind;
                            if (dr["BFIELD"].ToString().Trim().ToUpper() == "CAR_BENEFIT")
                                txtCarBenefitPayroll.Text = benefitInkind;
                            if (dr["BFIELD"].ToString().Trim().ToUpper() == "OTHER_BENEFIT")
                                txtOtherBenefitPayroll.Text = benefitInkind;
                            if (dr["BFIELD"].ToString().Trim().ToUpper() == "LIFE_INSURANCE")
                                txtLifeInsurancePayroll.Text = benefitInkind;

                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Callers see a plain Exception carrying only the original message. In
                // btnSave_Click, that message reaches the outer catch.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Resets only the eight entry boxes to "0". The payroll comparison boxes keep their
        /// values.
        /// </summary>
        private void TabPanel4_Clear()//CLEAR TabPanel4_Clear
        {
            txtEducationExpenses.Text = "0";
            txtNonMoneratryAwds.Text = "0";
            txtEntranceTransfer.Text = "0";
            txtGainsFromAssets.Text = "0";
            txtFullCostofMotor.Text = "0";
            txtCarBenefit.Text = "0";
            txtOtherBehefit.Text = "0";
            txtLifeInsurance.Text = "0";
        }

        /// <summary>
        /// Handles the first, prev, next and last move buttons. It finds the target employee by
        /// ROWNO in the cached table, selects it, syncs the session, then rebinds the tab and
        /// resets New and the move buttons.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();
            // Counts the rows in the cached employee table. The code uses this count to find the
            // last ROWNO.
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                // First is ROWNO 0 and last is count minus 1, so a five-row table goes from 0 to
                // 4.
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;

                // Finds the current employee's ROWNO and selects the row one lower. An employee at
                // ROWNO 3 moves to ROWNO 2.
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;

                // intCurIndex is still 0 on this request, so the check passes whenever there are
                // at least two employees. The step is then ROWNO plus 1.
                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;

                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // The first row found becomes the selection. If no Select ran, the selection becomes
            // an empty string.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }


            // The session employee follows the paged selection, so later requests load the same
            // employee.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel4_DataBind();
            CheckValidateSubmitted();
            MoveButtonDisable();

            CloseDB();
        }


        /// <summary>
        /// Enables or greys out the move buttons from the selected employee's ROWNO. First and
        /// Previous go off at ROWNO 0, and Next and Last go off at the last ROWNO.
        /// </summary>
        private void MoveButtonDisable()
        {
            // Finds the selected employee's row in the cached list. EMP_NO quotes are doubled so
            // that a value containing an apostrophe stays a valid filter.
            if (ViewState["TempEmployee"] != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");

            // intTotalcount is used here as the last ROWNO, count minus 1. With five rows and
            // ROWNO 4 selected, both are 4, so Next and Last are disabled.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());

                // Rows.Count minus 1 is the highest ROWNO, for the comparison at the end.
                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // A one-row list forces both values to 0, so every move button is disabled.
            if (((DataTable)ViewState["TempEmployee"]).Rows.Count == 1)
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // Each disabled button also switches to its greyed "Bw" CSS class.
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

            // Matches only at the highest ROWNO, or when both values are 0 for an empty or
            // single-row list.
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
    }
}
