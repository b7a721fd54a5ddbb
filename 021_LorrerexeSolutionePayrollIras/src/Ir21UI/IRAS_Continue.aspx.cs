/*
 * Maintains one employee's yearly record of benefit amounts in IRDX8A: education expenses, awards,
 * club fees, asset gains, vehicle cost, car benefit, other benefit and life insurance.
 * Payroll-derived figures are shown beside them for comparison. Page_Load rebuilds the shared
 * `item` from the session tokens on every request, picks the employee, and on first load caches
 * the employee list in ViewState and binds the form through TabPanel4_DataBind. btnSave inserts or
 * updates depending on btnSave.CommandArgument, writes audit entries, and in amendment batch "A"
 * also keeps an IR8A_ADJ VALUEINKIND in step with the appendix figure. The session keys
 * IRAS.EMP_NO and IRAS.EDIT_EMP_NO carry the selected employee between requests, and each handler
 * opens DbConn before reading its named DataSet tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IRAS_Continue : IrasBasePage
    {
        /// <summary>
        /// Parameter bag rebuilt in every Page_Load from the login and payroll tokens (company,
        /// year, periods, user, batch), then handed to adapters such as GetAllEmployee,
        /// GetBonusDeclaredDate and GetAppendixParameter. Because the page instance is new on each
        /// request, its fields do not survive a postback on their own.
        /// </summary>
        private CommonClass item = new CommonClass();
        private IRASAdapter irasAdapter;
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;

        /// <summary>
        /// Rows picked from the ViewState employee table by Paginate and MoveButtonDisable; shared
        /// between them only within one request.
        /// </summary>
        private DataRow[] dr = null;
        /// <summary>
        /// Working copy of LoginToken.Period; Save, Delete and TabPanel4_DataBind reload it and
        /// derive Year from its first four characters.
        /// </summary>
        private string sPeriod = string.Empty;
        /// <summary>
        /// Page_Load sets this from LoginToken.Year, but the save, delete and bind paths overwrite
        /// it from the period, e.g. period "202312" gives "2023".
        /// </summary>
        private string Year = string.Empty;
        /// <summary>
        /// Filled on first load from CommonAdapter.CalendarDays for the current Year.
        /// </summary>
        private int iCalendarYear = 0;

        /// <summary>
        /// Zero-based ROWNO of the selected employee; starts at 0 on each request and is set by
        /// MoveButtonDisable.
        /// </summary>
        private int intCurIndex = 0;
        /// <summary>
        /// Paginate sets this to the row count, while MoveButtonDisable sets it to the last index;
        /// with 5 employees that is 5 and 4 respectively.
        /// </summary>
        private int intTotalcount = 0;
        private string EMP_NO
        {
            get
            {
                // Yields string.Empty for a missing or blank session value, so callers test
                // against string.Empty rather than null.
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty) return Session["IRAS.EMP_NO"].ToString();
                else return string.Empty;
            }
        }

        private string EDIT_EMP_NO
        {
            get
            {
                // Same empty-string rule as EMP_NO; Page_Load writes both keys to the same value
                // when the employee comes from the query string or this key.
                if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    if (Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty) return Session["IRAS.EDIT_EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        //GET PARAMETER FROM SESSION
        private string SESSION_BATCH
        {
            // Batch indicator from session: "O" is labelled Original Record and "A" Amendment
            // Record in Page_Load; any other value leaves the label blank. It is also written as
            // BATCH_IND in every insert, update, delete and lookup.
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty) return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }

        //GET PARAMETER FROM SESSION
        private string SESSION_SelectedCompanyCode
        {
            // Company chosen in session, used only when PayrollSession.IsMcoVersion is "1";
            // missing or blank gives string.Empty.
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty) return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }

        private string SESSION_IsEnabledToEdit
        {
            // Unlike the other accessors this one returns the stored text even when blank; only
            // the value "0" locks the form in Page_PreRender.
            get
            {
                if (Session["IRAS.IsEnableToEdit"] != null) return Session["IRAS.IsEnableToEdit"].ToString();
                else return "";
            }
        }

        private string IsIr21Appendix
        {
            // "1" switches to the IR21 employee list, a one-month date range taken from the login
            // month, and hides closeFormIras instead of closeFormIr21.
            get
            {
                if (Session["IR21.APPENDIX"] != null)
                {
                    if (Session["IR21.APPENDIX"].ToString() != string.Empty) return Session["IR21.APPENDIX"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs on every request, postbacks included, before any button handler. The handlers
        /// therefore rely on `item` having been refilled here, e.g. item.sUserID for the
        /// AuditAdapter.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Highlights the fourth tab of the master page's navigation.
            HtmlAnchor a = (HtmlAnchor)Master.FindControl("tab4");
            a.Attributes.Add("class", "nav-link active");

            Session["success_year_off_assessment"] = null;

            Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;
            EMSGlobal eMSGlobal = new EMSGlobal();

            // In the MCO version the company comes from the session selection; otherwise it comes
            // from the PayrollToken. The value "ALL" stops the load with a warning before `item`
            // is filled, so none of the code below runs for that request.
            if (PayrollSession.IsMcoVersion == "1")
            {
                item.sCompanyCode = SESSION_SelectedCompanyCode;
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            }
            else
            {
                item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();

                //need to prompt warning message here when Company Code is ALL, or the base page will load with company code = ALL and fail
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }

            // Employee precedence: the Edit_EmpNo query string (URL-decoded and trimmed), then
            // session add_new_emp_no (also marks item.IsAddNew), then the previously edited
            // IRAS.EDIT_EMP_NO.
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
                    Session["IRAS.EMP_NO"] = (string)Session["add_new_emp_no"];
                    item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                    item.IsAddNew = true;
                }
                else if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    item.UDEditEmpNo = (string)Session["IRAS.EDIT_EMP_NO"];
                    Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                    Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // IRAS year is the login year plus one, e.g. "2023" gives 2024.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;

                // Convert.ToDateTime uses the current culture, so these day-first strings such as
                // "31/12/2023" depend on a culture that reads day before month.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);

                // Period codes are year plus two-digit month: year "2023" gives "202301".."202312"
                // for this year and "202201".."202212" for the previous one.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";

                item.UDRecordType = "A8A";
            }

            // Appendix mode narrows the range to the login month. Month "3" of "2023" runs from 1
            // March to new DateTime(2023,3,1).AddMonths(1).AddDays(-1), which is 31 March.
            if (IsIr21Appendix == "1")
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;

                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the login EmpNo when the payroll token carries no user id, so
                // audit entries still have a user.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;

                // Only "SINGAPORE" sets a country code ("SGD"); any other country leaves
                // item.sCountryCode as it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = eMSGlobal.EmsGlobalQuery();
            item.sBatchIndicator = SESSION_BATCH;
            lblSelectedCompany.Text = item.sCompanyCode;

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            // Exactly one of the two close buttons stays visible, depending on appendix mode.
            if (IsIr21Appendix == "1") closeFormIras.Visible = false;
            else closeFormIr21.Visible = false;

            if (SESSION_BATCH == "O")
            {
                lblRecordType.Text = "Record Type - Original Record";
            }
            else if (SESSION_BATCH == "A")
            {
                lblRecordType.Text = "Record Type - Amendment Record";
            }
            else
            {
                lblRecordType.Text = "";
            }


            // First request only. It loads the employee lookup, caches the employee list in
            // ViewState, binds the dropdown, selects the employee, binds the form and sets the
            // move buttons. On postbacks the dropdown keeps its items through view state.
            if (!Page.IsPostBack)
            {
                Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                //get total CalendarDays
                iCalendarYear = CommonAdapter.CalendarDays(Year);

                // "Edit" makes btnSave update the existing row; btnNew switches it to "Save",
                // which inserts.
                btnSave.CommandArgument = "Edit";

                OpenDB();
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    // Fills DbConn table "Temp" with the employee; a failed lookup warns and stops
                    // the first load.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                        CloseDB(); return;
                    }
                    // Must precede ddlEmployee_DataBind, which reuses ViewState["TempEmployee"]
                    // when present instead of querying again.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    // The dropdown is only pointed at EMP_NO when the lookup returned a row.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }

                    // Binding comes before MoveButtonDisable, which reads the dropdown selection
                    // and the cached employee table.
                    TabPanel4_DataBind();

                    MoveButtonDisable();
                }

                // Shows how many employees the dropdown holds.
                if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                CloseDB();
            }

            //Load confirmation message when user press save button.
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Runs after the event handlers, so the Enabled values set here win over those set during
        /// the click. An edit lock of "0" disables everything. Otherwise pnlMain is editable
        /// exactly when btnNew is disabled: a loaded record is editable, while an employee without
        /// a record stays locked until New is pressed.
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
            else pnlMain.Enabled = !btnNew.Enabled;

            // For original or amendment batches with no employees in the list, all actions are
            // disabled.
            if (SESSION_BATCH == "O" || SESSION_BATCH == "A")
            {
                if (ddlEmployee.Items.Count == 0)
                {
                    btnSave.Enabled = false;
                    btnNew.Enabled = false;
                    btnCancel.Enabled = false;
                    pnlMain.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Reloads the form for the dropdown's current (trimmed) value and records it in
        /// IRAS.EMP_NO; unlike the dropdown's change handler it leaves the move buttons as they
        /// were.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                CloseDB(); return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel4_DataBind();
            CloseDB();
        }

        /// <summary>
        /// A new selection updates IRAS.EMP_NO, rebinds the form and recomputes which move buttons
        /// are usable.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                CloseDB(); return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel4_DataBind();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Puts btnSave into insert mode and zeroes the entry boxes; Page_PreRender then unlocks
        /// pnlMain because btnNew is now disabled.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel4_Clear();
        }

        /// <summary>
        /// Strips thousands separators so the n2 text written by TabPanel4_DataBind reads back,
        /// e.g. "1,234.50" gives 1234.50. Blank or non-numeric text makes Convert.ToDecimal throw.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }

        /// <summary>
        /// This function is to update and insert the value when clicking the save button
        /// ** important step - Page_Load => button.value - "Edit", btnNew => button.value - "Save"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Set only when a new IR8A_ADJ row is inserted, and used to choose the success
            // message.
            bool hasAmend = false;
            // Row cached in Session by TabPanel4_DataBind; it is given to the update audit as the
            // previous values.
            DataRow old_object = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;

            //reload this YEAR from Session - Very important step #20210721 Bug #10000060
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            // Year is taken from the period, e.g. "202312" gives "2023"; this Year feeds the where
            // clause and the inserted YEAR column.
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> oValuePairs = new Dictionary<string, object>();
            // Keys are IRDX8A column names; each box must hold a parseable number, or the
            // conversion throws before any database work.
            oValuePairs.Add("EDUCATIOANL_EXPENSE", ConvertToDecimal(txtEducationExpenses.Text.Trim()));                 //4.11
            oValuePairs.Add("NON_MONETORY_AWARD", ConvertToDecimal(txtNonMoneratryAwds.Text.Trim()));                   //4.12
            oValuePairs.Add("CLUD_FEE", ConvertToDecimal(txtEntranceTransfer.Text.Trim()));                             //4.13
            oValuePairs.Add("ASSET_GAIN", ConvertToDecimal(txtGainsFromAssets.Text.Trim()));                            //4.14
            oValuePairs.Add("VEHICLE_COST", ConvertToDecimal(txtFullCostofMotor.Text.Trim()));                          //4.16
            oValuePairs.Add("CAR_BENEFIT1", ConvertToDecimal(txtCarBenefit.Text.Trim()));                               //4.32
            oValuePairs.Add("OTHER_BENEFIT1", ConvertToDecimal(txtOtherBehefit.Text.Trim()));                           //4.33
            oValuePairs.Add("LIFE_INSURANCE", ConvertToDecimal(txtLifeInsurance.Text.Trim()));                          //4.34

            oValuePairs.Add("BATCH_IND", SESSION_BATCH);                              //original record & amendment record
            // Same company rule as Page_Load: the session company, or in the MCO version the label
            // filled from the session selection.
            string sCompanyCode = PayrollSession.sCompanyCode;
            if (PayrollSession.IsMcoVersion == "1") sCompanyCode = lblSelectedCompany.Text;
            oValuePairs.Add("COMPANYCODE", sCompanyCode);

            OpenDB();

            irasAdapter = new IRASAdapter();

            // One audit adapter per save, keyed on user, period, cycle and selected employee,
            // shared by every audit entry below.
            AuditAdapter AuditAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            // Update path: the row is addressed by hfID (set by TabPanel4_DataBind) together with
            // employee, year and batch. An empty hfID makes Convert.ToInt32 throw.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> oWherePairs = new Dictionary<string, object>();
                oWherePairs.Add("ID", Convert.ToInt32(hfID.Value));
                oWherePairs.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                oWherePairs.Add("YEAR", Year);
                oWherePairs.Add("BATCH_IND", SESSION_BATCH);

                if (!irasAdapter.IRDX8A_Update(ref DbConn, oValuePairs, oWherePairs, false, sCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                    CloseDB(); return;
                }

                // Update audit passes old_object so the new values can be recorded against the
                // loaded row.
                Audit audit = new Audit();
                audit.Description = sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                audit.Operation = "UPDATE";
                audit.Otherdesciption = "Update Others Tab - " + SESSION_BATCH;
                audit.TableName = "IRDX8A";
                InsertAuditTrail(oValuePairs, audit, AuditAdapter, old_object);

                // In the amendment batch, an existing IR8A_ADJ row (type "C", batch "A") for this
                // employee and year has its VALUEINKIND refreshed; this branch never creates one.
                if (SESSION_BATCH == "A")
                {
                    bool blnHasRecord = false;
                    EMSGlobal eMSGlobal = new EMSGlobal();
                    // CheckHasRecord sets blnHasRecord, and the matched row is then read from
                    // DbConn table "sTempCheckThreeCol".
                    eMSGlobal.CheckHasRecord(ref DbConn, true, ref blnHasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", ddlEmployee.SelectedValue, Year, "C", "A");
                    if (blnHasRecord)
                    {
                        string sErrorMsg = "";
                        IRAS_REPORT objIRASreport = new IRAS_REPORT();
                        item.AppendixEmployee = EMP_NO;
                        item.sBatchIndicator = "A";
                        // Fills dt_APPENDIX8A for the session employee in batch "A"; the first
                        // row's AG becomes VALUEINKIND, and 0 is used when the table is missing or
                        // empty.
                        if (!objIRASreport.GetAppendixParameter(ref DbConn, true, item, ref sErrorMsg))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, sErrorMsg);
                            return;
                        }

                        decimal iAmount;

                        iAmount = 0;
                        DataTable dtblAppendix = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                        if (dtblAppendix != null && dtblAppendix.Rows.Count > 0)
                        {
                            iAmount = Convert.ToDecimal(dtblAppendix.Rows[0]["AG"]);
                        }

                        //Update IR8A_ADJ
                        DataTable dt = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                        // The IR8A_ADJ row to update is the first row of the record check.
                        string sID = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();

                        Dictionary<string, object> dValuePairs = new Dictionary<string, object>();
                        dValuePairs.Add("VALUEINKIND", iAmount);

                        Dictionary<string, object> dWherePairs = new Dictionary<string, object>();
                        dWherePairs.Add("ID", sID);

                        // A failed IR8A_ADJ update rolls back through DbConn before closing.
                        if (!irasAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", dValuePairs, dWherePairs, sCompanyCode, item.sYear, ddlEmployee.SelectedValue, ""))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB(); return;
                        }
                        Audit audit2 = new Audit();
                        audit2.Description = sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                        audit2.Operation = "UPDATE";
                        audit2.Otherdesciption = "Others Tab - Update Value In Kind";
                        audit2.TableName = "IR8A_ADJ";
                        // The first appendix row is passed as the previous values for this audit
                        // entry.
                        InsertAuditTrail(dValuePairs, audit2, AuditAdapter, dtblAppendix.Rows[0]);
                    }
                }
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // Insert path: the transaction opened here is committed only after the IRDX8A
                // insert and any IR8A_ADJ write; the IR8A_ADJ failures roll it back.
                DbConn.TransBegin();

                //5.2)
                oValuePairs.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());

                // A new row also gets fixed defaults for columns this tab does not show: ID_TYPE
                // "F", REC_ID "O", "NA" remarks, share count "0" and INCOME_TAX "N".
                oValuePairs.Add("YEAR", Year);
                oValuePairs.Add("ID_TYPE", "F");
                oValuePairs.Add("REC_ID", "O");
                oValuePairs.Add("QHQ_STATUS", "");

                oValuePairs.Add("GRATUITY_REMARK", "NA");
                oValuePairs.Add("DETAIL_SHARE", "NA");
                oValuePairs.Add("BENEFIT_REMARK", "NA");

                oValuePairs.Add("LUMPSUM_DESC1", "NA");
                oValuePairs.Add("LUMPSUM_DESC2", "NA");
                oValuePairs.Add("TAX_REMARK", "NA");
                oValuePairs.Add("NO_OF_EMP_SHARE", "0");
                oValuePairs.Add("INCOME_TAX", "N");

                DataTable oDt = new DataTable();
                // The bonus-declared date is stored as a DateTime when the lookup returns a
                // non-blank value and as DBNull otherwise. If the lookup itself fails, the key is
                // left out of the insert.
                if (irasAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref oDt))
                {
                    if (oDt != null && oDt.Rows.Count > 0 && oDt.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                        oValuePairs.Add("1998_BONUS_DECLARED", Convert.ToDateTime(oDt.Rows[0]["1998_BONUS_DECLARED"]));
                    else
                        oValuePairs.Add("1998_BONUS_DECLARED", DBNull.Value);
                }

                if (!irasAdapter.IRDX8A_Insert(ref DbConn, oValuePairs, null, true, sCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                    CloseDB(); return;
                }

                //GET Audit parameter
                string[] oSExclusiveKeys = { "EDUCATIOANL_EXPENSE", "NON_MONETORY_AWARD", "CLUD_FEE", "ASSET_GAIN", "VEHICLE_COST", "CAR_BENEFIT1", "OTHER_BENEFIT1", "LIFE_INSURANCE" };
                // The eight amount columns are the key list given to GetAuditParameter; its result
                // is what the insert audit records.
                Dictionary<string, object> oAuditParameter = GetAuditParameter(oValuePairs, oSExclusiveKeys, null);

                Audit audit = new Audit();
                audit.Description = sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                audit.Operation = "INSERT";
                audit.Otherdesciption = "Insert Others Tab - " + SESSION_BATCH;
                audit.TableName = "IRDX8A";
                InsertAuditTrail(oAuditParameter, audit, AuditAdapter);

                //Automatic Insert IR8A_ADJ
                if (SESSION_BATCH == "A")
                {
                    // Unlike the edit path, the appendix amount is fetched first. An IR8A_ADJ row
                    // is then inserted when none exists (hasAmend = true) and its VALUEINKIND
                    // updated otherwise.
                    bool blnHasRecord = false;
                    string sErrorMsg = "";

                    EMSGlobal eMSGlobal = new EMSGlobal();

                    IRAS_REPORT objIRASreport = new IRAS_REPORT();
                    item.AppendixEmployee = EMP_NO;
                    item.sBatchIndicator = "A";
                    if (!objIRASreport.GetAppendixParameter(ref DbConn, true, item, ref sErrorMsg))
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, sErrorMsg);
                        return;
                    }
                    decimal iAmount;

                    iAmount = 0;
                    // oDt is reused here for the appendix table that supplies AG.
                    oDt = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                    if (oDt != null && oDt.Rows.Count > 0)
                    {
                        iAmount = Convert.ToDecimal(oDt.Rows[0]["AG"]);
                    }

                    eMSGlobal.CheckHasRecord(ref DbConn, true, ref blnHasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", ddlEmployee.SelectedValue, Year, "C", "A");
                    if (!blnHasRecord)
                    {

                        // EMPCODE comes from the IRAS.EMP_NO session value, while the existence
                        // check above used ddlEmployee.SelectedValue.
                        Dictionary<string, object> oValuePairs2 = new Dictionary<string, object>();
                        oValuePairs2.Add("EMPCODE", EMP_NO);
                        oValuePairs2.Add("IRYEAR", Year);
                        oValuePairs2.Add("TYPE", "C");
                        oValuePairs2.Add("BATCH_IND", "A");
                        oValuePairs2.Add("VALUEINKIND", iAmount);

                        if (PayrollSession.IsMcoVersion == "1") oValuePairs2.Add("COMPANYCODE", lblSelectedCompany.Text);
                        else oValuePairs2.Add("COMPANYCODE", PayrollSession.sCompanyCode);

                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", oValuePairs2, sCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB(); return;
                        }
                        hasAmend = true;

                        //Audit Trail
                        string[] arrExcludeColumns = { "TYPE", "BATCH_IND", "VALUEINKIND" };
                        // TYPE, BATCH_IND and VALUEINKIND are given as the column list for the
                        // audit of the generated adjustment row.
                        Dictionary<string, object> arrData = GetAuditParameter(oValuePairs2, arrExcludeColumns, null);

                        Audit audit2 = new Audit();
                        audit2.Description = sCompanyCode.Trim() + "YEAR : " + item.sYear;
                        audit2.Operation = "INSERT";
                        audit2.Otherdesciption = "Others Tab - Generate Adjustment Amendment Record";
                        audit2.TableName = "IR8A_ADJ";
                        InsertAuditTrail(arrData, audit2, AuditAdapter);
                    }
                    else
                    {
                        //Update IR8A_ADJ
                        DataTable dt = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                        string sID = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();

                        Dictionary<string, object> dValuePairs = new Dictionary<string, object>();
                        dValuePairs.Add("VALUEINKIND", iAmount);

                        Dictionary<string, object> dWherePairs = new Dictionary<string, object>();
                        dWherePairs.Add("ID", sID);

                        if (!irasAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", dValuePairs, dWherePairs, sCompanyCode, item.sYear, ddlEmployee.SelectedValue, ""))
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB(); return;
                        }

                         
                        Audit audit2 = new Audit();
                        audit2.Description = sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                        audit2.Operation = "UPDATE";
                        audit2.Otherdesciption = "Others Tab - Update Value In Kind";
                        audit2.TableName = "IR8A_ADJ";
                        // The first appendix row is passed as the previous values for the
                        // VALUEINKIND update audit.
                        InsertAuditTrail(dValuePairs, audit2, AuditAdapter, oDt.Rows[0]);
                    }

                }

                // After commit, rebinding loads the new row's ID into hfID and old_object, so the
                // next Save runs as an update. add_new_emp_no is set so that a reload without a
                // query string reselects this employee.
                DbConn.TransCommit();
                TabPanel4_DataBind();
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;

                Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
            }

            if (hasAmend) MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Save Successfully.<br>System will auto generate IR8A Amendment.");
            else MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);

            CloseDB();
            // Both branches end in update mode, with New disabled and Delete enabled.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// This function is to delete the data base on emp and write a delete record to the audit trail
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Company rule matches btnSave: the session company, or the selected company label in
            // the MCO version.
            string sCompanyCode = PayrollSession.sCompanyCode;
            if (PayrollSession.IsMcoVersion == "1") sCompanyCode = lblSelectedCompany.Text;

            //reload this YEAR from Session - Very important step #20210721 Bug #10000060
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // Delete matches on employee, period year and batch rather than on hfID.
            Dictionary<string, object> oWherePairs = new Dictionary<string, object>();
            oWherePairs.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());

            oWherePairs.Add("YEAR", Year);
            oWherePairs.Add("BATCH_IND", SESSION_BATCH);

            OpenDB();

            irasAdapter = new IRASAdapter();

            AuditAdapter AuditAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            if (!irasAdapter.IRDX8A_Delete(ref DbConn, oWherePairs, false))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                CloseDB(); return;
            }

            // Rebinding after the delete clears the boxes and re-enables New when no row is left.
            // The audit entry is then written with an empty NewValue.
            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Delete);
            TabPanel4_DataBind();

            Audit audit = new Audit();
            audit.NewValue = "";
            audit.Description = sCompanyCode.Trim() + " - YEAR : " + Year;
            audit.Operation = "DELETE";
            audit.Otherdesciption = "Delete Others Tab - " + SESSION_BATCH;
            audit.TableName = "IRDX8A";
            InsertAuditTrail(audit, AuditAdapter);

            CloseDB();
        }
        
        /// <summary>
        /// this function is for user to click and cancel the data that they just key in and effect to the database again
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Discards unsaved edits by reloading the stored row and payroll figures, then records
            // the dropdown value as IRAS.EMP_NO.
            OpenDB();

            TabPanel4_DataBind();
            CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }

        #region Methods

        private void ddlEmployee_DataBind()
        {
            // Uses the ViewState employee table when cached; otherwise it queries GetAllEmployee,
            // and a failed query leaves the dropdown empty.
            DataTable tbl = new DataTable();

            ddlEmployee.Items.Clear();

            if (ViewState["TempEmployee"] == null)
            {
                CommonAdapter commonAdapter = new CommonAdapter();
                if (!commonAdapter.GetAllEmployee(ref DbConn, false, item, ref tbl))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                tbl = (DataTable)ViewState["TempEmployee"];
            }

            if (tbl != null && tbl.Rows.Count > 0)
            {
                string DisplayName = string.Empty;
                foreach (DataRow row in tbl.Rows)
                {
                    // Display text follows EmployeeDisplaySequence: "1" gives "NAME [NO]", "2"
                    // gives the name alone, any other value gives "NO [NAME]". EMP_NO "e01" with
                    // name "Abc" under "1" shows "ABC [E01]" unless IsNotAutoUpperCase is "1".
                    if (PayrollSession.EmployeeDisplaySequence == "1") DisplayName = row["EMP_NAME"].ToString().Trim() + " [" + row["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2") DisplayName = row["EMP_NAME"].ToString().Trim();
                    else DisplayName = row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]";

                    // The item value is the trimmed EMP_NO, which Paginate and MoveButtonDisable
                    // match against the cached table.
                    string TextUniqueValue = row["EMP_NO"].ToString().Trim();

                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        DisplayName = DisplayName.ToUpper();
                    }

                    ddlEmployee.Items.Add(new ListItem(DisplayName, TextUniqueValue));
                }
            }
        }

        /// <summary>
        /// This methid is to get all the data TEMPLOYEE from STAFF fully by the parameter of ""
        /// </summary>
        private void Employee_GetAll()
        {
            // Chooses the IR21 employee list in appendix mode and the general list otherwise. It
            // stores the table in ViewState for the dropdown and navigation; on a failed query it
            // returns before caching.
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable tbl = new DataTable();

            if (IsIr21Appendix == "1")
            {
                if (!commonAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref tbl))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                if (!commonAdapter.GetAllEmployee(ref DbConn, false, item, ref tbl))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                    return;
                }
            }

            //
            // Create and define primary key.
            //
            DataColumn[] keys = new DataColumn[1];
            // EMP_NO becomes the primary key, so the table must not hold repeated EMP_NO values.
            keys[0] = tbl.Columns["EMP_NO"];
            tbl.PrimaryKey = keys;

            ViewState["TempEmployee"] = tbl;
        }

        /// <summary>
        /// This method is to bind the data to the list by sql parameter such as emp_no
        /// </summary>
        private void TabPanel4_DataBind()
        {
            // Loads the IRDX8A row for the selected employee, period year, batch and company. The
            // first row fills the entry boxes, is cached as old_object and supplies hfID. With no
            // row, the boxes are zeroed and only New is enabled. The payroll comparison boxes are
            // then filled from GetPayrollBenefitInKind.
            try
            {
                irasAdapter = new IRASAdapter();

                //reload this YEAR from Session - Very important step #20210721 Bug #10000060
                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // On failure it warns and closes the connection itself before returning to the
                // caller.
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "O", SESSION_BATCH, item.sCompanyCode))                 //original record & amendment record
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
                    CloseDB(); return;
                }

                DataRow row = null;

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    row = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    Session["old_object"] = row;
                    hfID.Value = row["ID"].ToString();

                    // n2 formatting shows 1234.5 as "1,234.50", which ConvertToDecimal reads back
                    // by removing commas; an empty column shows "0.00".
                    txtEducationExpenses.Text = row["EDUCATIOANL_EXPENSE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["EDUCATIOANL_EXPENSE"].ToString().Trim())) : "0.00";                     //4.11
                    txtNonMoneratryAwds.Text = row["NON_MONETORY_AWARD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["NON_MONETORY_AWARD"].ToString().Trim())) : "0.00";                    //4.12
                    txtEntranceTransfer.Text = row["CLUD_FEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["CLUD_FEE"].ToString().Trim())) : "0.00";
                    txtGainsFromAssets.Text = row["ASSET_GAIN"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["ASSET_GAIN"].ToString().Trim())) : "0.00";                //4.14
                    txtFullCostofMotor.Text = row["VEHICLE_COST"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["VEHICLE_COST"].ToString().Trim())) : "0.00";             //4.16

                    txtCarBenefit.Text = row["CAR_BENEFIT1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["CAR_BENEFIT1"].ToString().Trim())) : "0.00";              //4.32
                    txtOtherBehefit.Text = row["OTHER_BENEFIT1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["OTHER_BENEFIT1"].ToString().Trim())) : "0.00";            //4.33
                    // Life insurance is shown as stored text without n2 formatting, and "0" when
                    // empty.
                    txtLifeInsurance.Text = row["LIFE_INSURANCE"].ToString() != string.Empty ? row["LIFE_INSURANCE"].ToString().Trim() : "0";                       //4.34

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                }
                else
                {
                    TabPanel4_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                }

                DataTable oDataTable = new DataTable();
                // Each result row's BFIELD picks a payroll box; the car and other benefits match
                // "CAR_BENEFIT" and "OTHER_BENEFIT", not the stored column names with a trailing
                // 1. Boxes with no matching row keep their previous text.
                if (irasAdapter.GetPayrollBenefitInKind(ref DbConn, ddlEmployee.SelectedValue.Trim(), Year, item.sCompanyCode, ref oDataTable))
                {
                    if (oDataTable != null && oDataTable.Rows.Count > 0)
                    {
                        foreach (DataRow oRow in oDataTable.Rows)
                        {
							string sValue = oRow["BENEFIT_IN_KIND"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(oRow["BENEFIT_IN_KIND"].ToString().Trim())) : "0.00";

                            if (oRow["BFIELD"].ToString().Trim().ToUpper() == "EDUCATIOANL_EXPENSE") txtEducationPayroll.Text = sValue;
                            if (oRow["BFIELD"].ToString().Trim().ToUpper() == "NON_MONETORY_AWARD") txtNonMonerataryPayroll.Text = sValue;
                            if (oRow["BFIELD"].ToString().Trim().ToUpper() == "CLUD_FEE") txtEntraceTransferPayroll.Text = sValue;
                            if (oRow["BFIELD"].ToString().Trim().ToUpper() == "ASSET_GAIN") txtGainsFromAssestPayroll.Text = sValue;
                            if (oRow["BFIELD"].ToString().Trim().ToUpper() == "VEHICLE_COST") txtFullCostMotorPayroll.Text = sValue;
                            if (oRow["BFIELD"].ToString().Trim().ToUpper() == "CAR_BENEFIT") txtCarBenefitPayroll.Text = sValue;
                            if (oRow["BFIELD"].ToString().Trim().ToUpper() == "OTHER_BENEFIT") txtOtherBenefitPayroll.Text = sValue;
                            if (oRow["BFIELD"].ToString().Trim().ToUpper() == "LIFE_INSURANCE") txtLifeInsurancePayroll.Text = sValue;

                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the original message.
                throw new Exception(ex.Message);
            }
        }

        private void TabPanel4_Clear()
        {
            // "0" is used so ConvertToDecimal can parse the boxes if Save follows.
            txtEducationExpenses.Text = "0";
            txtNonMoneratryAwds.Text = "0";
            txtEntranceTransfer.Text = "0";
            txtGainsFromAssets.Text = "0";
            txtFullCostofMotor.Text = "0";
            txtCarBenefit.Text = "0";
            txtOtherBehefit.Text = "0";
            txtLifeInsurance.Text = "0";
        }
        #endregion

        #region Navigation

        /// <summary>
        /// Navigation relies on a zero-based ROWNO column in the cached employee table. "first"
        /// selects ROWNO 0 and "last" selects count minus one (with 5 rows, ROWNO 4). "prev" and
        /// "next" find the current employee's ROWNO and step by one. An unmatched argument leaves
        /// dr null and the selection empty.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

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
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString((int.Parse(dr[0]["ROWNO"].ToString()) - 1)) + "'");
                    }
                    break;

                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString((int.Parse(dr[0]["ROWNO"].ToString()) + 1)) + "'");
                    }
                    break;

                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            // After moving, it loads the employee, stores IRAS.EMP_NO, rebinds the form and
            // updates the move buttons.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, irasAdapter.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }

                TabPanel4_DataBind();
                CloseDB();

                MoveButtonDisable();
            }
        }

        /// <summary>
        /// Derives the current index from the selected employee's ROWNO and the last index as row
        /// count minus one; a single row or an empty selection gives 0 for both. Index 0 disables
        /// First and Previous, and index equal to the last disables Next and Last. With 5 rows and
        /// ROWNO 4 selected, only First and Previous stay enabled.
        /// </summary>
        private void MoveButtonDisable()
        {
            if ((DataTable)ViewState["TempEmployee"] != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            if (((DataTable)ViewState["TempEmployee"]).Rows.Count == 1)
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            if (intCurIndex == 0)
            {
                btnFirst.Enabled = false;
                // The "Bw" CSS variants mark a disabled move button.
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
