/*
 * Lets a user view, create, edit and delete one remarks row per employee in the IRDX8A table
 * (gratuity, share detail, two lump-sum descriptions and a tax remark) for the logged-in year,
 * batch and revision. Page_Load rebuilds the shared item parameter object from the session tokens
 * on every request. On first load it caches the employee list in ViewState, fills the dropdown and
 * binds the selected employee's row. Each handler opens the connection, calls FormsAdapter,
 * rebinds through TabPanel5_DataBind and closes the connection, and keeps the chosen employee in
 * Session["IRAS.EMP_NO"]. btnSave's CommandArgument selects between updating by the hidden ID
 * ("Edit") and a transactional insert ("Save"), while the move buttons step through the cached
 * table by its ROWNO column.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using Lorrerex.WebUtil;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using PayrollBasePage = Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage;
using PayrollSession = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_OtherRemark : IrasBasePage
    {
        /// <summary>
        /// Parameter object rebuilt in Page_Load on every request. It is passed to GetAllEmployee
        /// and GetBonusDeclaredDate and handed to basePageItem before revised records are
        /// generated.
        /// </summary>
        private CommonClass item = new CommonClass();
        private FormsAdapter formsAdapter;
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;
        /// <summary>
        /// Rows from the last Select on the cached employee table; Paginate and MoveButtonDisable
        /// both read and overwrite it.
        /// </summary>
        private DataRow[] dr = null;
        /// <summary>
        /// The page instance is recreated on each postback, so these start empty per request. Year
        /// is set in Page_Load only on first load; otherwise save, delete and TabPanel5_DataBind
        /// recompute it from the login period before CheckValidateSubmitted reads it.
        /// </summary>
        string sPeriod = string.Empty, Year = string.Empty;
        int iCalendarYear = 0;

        #region Pagination Properties
        #region intCurIndex
        // 摘要: 
        //     獲取或設定分頁時, 目前DateTable.RowNo中的索引
        private int intCurIndex = 0;
        #endregion
        #region intTotalCount
        // 摘要: 
        //     獲取或設定分頁時, 顯示資料的ROW總數
        private int intTotalcount = 0;
        #endregion
        #endregion

        #region Page Event
        protected void Page_Load(object sender, EventArgs e)
        {

            // The master page must contain an HtmlAnchor with ID tab5, otherwise tab is null and
            // the next line throws.
            HtmlAnchor tab = (HtmlAnchor)Master.FindControl("tab5");
            tab.Attributes.Add("class", "nav-link active");

            // Cleared on every request, postbacks included.
            Session["success_year_off_assessment"] = null;

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;
            EMSGlobal emsGlobal = new EMSGlobal();

            #region GetSessionValue

            // The employee is chosen in this order: query string Edit_EmpNo, then Session
            // add_new_emp_no, then Session IRAS.EDIT_EMP_NO. If none is present, IRAS.EMP_NO keeps
            // whatever the session already holds.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                // The raw value is trimmed before it is URL-decoded, and it is stored under both
                // session keys so later requests without the query string still find it.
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
                    // Only this branch sets IsAddNew; the query-string and edit-session branches
                    // leave it at its default.
                    item.IsAddNew = true;
                }
                else if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    item.UDEditEmpNo = (string)Session["IRAS.EDIT_EMP_NO"];
                    Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                    Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
            }

            // The check re-reads the session but assigns from the loginToken field, which holds
            // the same object read above.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The tax-form year is the login year plus one, e.g. "2023" gives 2024.
                // Convert.ToInt16 throws if the year is not numeric.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Parsing "31/12/yyyy" through Convert.ToDateTime uses the current thread culture,
                // so it succeeds only where dates are read day-first.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                // Period strings are year plus month, e.g. year 2023 gives "202301" to "202312",
                // and the previous-year range becomes "202201" to "202212".
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                item.UDRecordType = "A8A";
            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                // With no payroll user ID, the login employee number is used as the user ID for
                // audit records.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" sets a country code; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            // These values come from the session-backed properties at the end of the class, so
            // they are empty or 0 when their keys are missing.
            item.sCompanyCode = SESSION_SelectedCompanyCode;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            item.sUquery = emsGlobal.EmsGlobalQuery();
            item.sBatchIndicator = SESSION_BATCH;
            item.iRevision = SESSION_REVISION;
            #endregion

            lblSelectedCompany.Text = item.sCompanyCode;

            item.IsMcoVersion = true;

            // The record-type label is recomputed from batch and revision on every request,
            // postbacks included.
            lblRecordType.Text = GetRecordType(SESSION_BATCH, SESSION_REVISION);

            if (!IsPostBack)
            {
                Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                // iCalendarYear is a per-request field, so this value is not kept for postbacks.
                iCalendarYear = CommonAdapter.CalendarDays(Year);

                // The page starts in update mode; btnNew_Click switches to "Save" and
                // btnSave_Click switches back after either path.
                btnSave.CommandArgument = "Edit";

                // Every adapter call below reuses DbConn, so it must be opened first. Each exit
                // path calls CloseDB.
                OpenDB();

                // With no employee in session, nothing is loaded: the dropdown stays empty and the
                // total shows 0.
                if (EMP_NO != String.Empty)
                {
                    formsAdapter = new FormsAdapter();
                    // Results land in the "Temp" table of DbConn.dbDataSet. Later calls reuse that
                    // table name, so each call replaces the previous result.
                    if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // Employee_GetAll must run before ddlEmployee_DataBind, so the bind reads the
                    // ViewState cache instead of querying again.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    // The employee is preselected only when it exists in the employee lookup just
                    // loaded.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }

                    // Binding fills the fields and button states first. MoveButtonDisable then
                    // needs the dropdown selection set above to find the current ROWNO.
                    TabPanel5_DataBind();
                    MoveButtonDisable();
                }

                if (ddlEmployee != null) lblTotalCount.Text = (ddlEmployee.Items.Count).ToString();

                // This runs after the bind, so for batches A and R its result overrides the New
                // button state that TabPanel5_DataBind chose.
                CheckValidateSubmitted();

                CloseDB();
            }

            // Runs on every request, postbacks included.
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// PreRender runs after all click handlers, so its button and panel states are final. When
        /// editing is switched off ("0"), everything is disabled. Otherwise the input panel is
        /// enabled only while New is disabled, i.e. while a row exists or a new row is being
        /// entered.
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
        #endregion

        #region OnClick Event

        /// <summary>
        /// Reloads the employee from the trimmed dropdown value and rebinds the remark fields.
        /// Unlike the dropdown handler, it does not refresh the move buttons or the submitted-state
        /// check.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();

            formsAdapter = new FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // The number stored is the one read back from the employee table, not the raw
                // dropdown value.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel5_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Called when the dropdown selection changes. Same lookup as btnHidden_Click without
        /// trimming, followed by the move-button and submitted-state refresh.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            formsAdapter = new FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel5_DataBind();

            MoveButtonDisable();
            CheckValidateSubmitted();

            CloseDB();
        }

        /// <summary>
        /// Applies only to batches A and R. New is enabled exactly when ValidateEmployeeSubmitted
        /// returns true, even if a row already exists. For any other batch, the state set by
        /// TabPanel5_DataBind stands.
        /// </summary>
        private void CheckValidateSubmitted()
        {
            if (SESSION_BATCH == "A" ||
                SESSION_BATCH == "R")
            {
                if (!ValidateEmployeeSubmitted(ddlEmployee.SelectedValue.Trim(), Year, SESSION_BATCH, SESSION_REVISION))
                {
                    btnNew.Enabled = false;
                    return;
                }
                else
                {
                    btnNew.Enabled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Only prepares the form, with no database call: it switches Save to insert mode and fills
        /// every field with "NA". Because New becomes disabled, Page_PreRender then enables the
        /// input panel.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;

            txtGratuityCompensation.Text = "NA";
            txtGainsProfit.Text = "NA";
            txtReasonPayment.Text = "NA";
            txtBasicOfArriving.Text = "NA";
            txtYesandPartial.Text = "NA";
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The row cached by TabPanel5_DataBind supplies the old values for the update
                // audit entry.
                DataRow objOldValue = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;

                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                // The year is the first four characters of the login period, e.g. "202312" gives
                // "2023". Substring throws on a period shorter than four characters, and the outer
                // catch reports it.
                Year = sPeriod.Substring(0, 4).Trim();

                // The keys are IRDX8A column names. These seven are shared by update and insert,
                // and the insert path adds the key and default columns.
                Dictionary<string, object> buIRDX8A = new Dictionary<string, object>();
                buIRDX8A.Add("GRATUITY_REMARK", txtGratuityCompensation.Text);
                buIRDX8A.Add("DETAIL_SHARE", txtGainsProfit.Text);
                buIRDX8A.Add("LUMPSUM_DESC1", txtReasonPayment.Text);
                buIRDX8A.Add("LUMPSUM_DESC2", txtBasicOfArriving.Text);
                buIRDX8A.Add("TAX_REMARK", txtYesandPartial.Text);
                buIRDX8A.Add("BATCH_IND", SESSION_BATCH);
                buIRDX8A.Add("REVISION", SESSION_REVISION);

                string lableCompanyCode = lblSelectedCompany.Text;
                buIRDX8A.Add("COMPANYCODE", lableCompanyCode);

                OpenDB();

                formsAdapter = new FormsAdapter();
                AuditAdapter objAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
                if (btnSave.CommandArgument == "Edit")
                {
                    Dictionary<string, object> whereCondition = new Dictionary<string, object>();
                    // hfID holds the ID from the last bind. An empty value makes Convert.ToInt32
                    // throw, which the outer catch reports.
                    int recordId = Convert.ToInt32(hfID.Value);

                    // The row is re-read for this employee, year, batch, company and revision, and
                    // the update is rejected unless its ID equals hfID. This stops an ID left from
                    // another employee's bind from updating the wrong row.
                    if (!formsAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "1", SESSION_BATCH, lableCompanyCode, SESSION_REVISION))
                    {
                        MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    DataTable currentRecord = DbConn.dbDataSet.Tables["Temp"];
                    if (currentRecord == null || currentRecord.Rows.Count == 0 || Convert.ToInt32(currentRecord.Rows[0]["ID"]) != recordId)
                    {
                        MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, "Record not found for the selected employee.");
                        CloseDB();
                        return;
                    }

                    // The update is keyed on the row ID alone.
                    whereCondition.Add("ID", recordId);

                    if (!formsAdapter.IRDX8A_Update(ref DbConn, buIRDX8A, whereCondition, false, lableCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                    {
                        MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Info, PayrollBasePage.MsgBoxMessageType.Update);

                    //new audit

                    Audit audit = new Audit();
                    audit.Description = lableCompanyCode.Trim() + " - YEAR : " + item.sYear;
                    audit.Operation = "UPDATE";
                    audit.Otherdesciption = "Update Remark Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";
                    audit.TableName = "IRDX8A";
                    InsertAuditTrail(buIRDX8A, audit, objAudit, objOldValue);
                }
                else if (btnSave.CommandArgument == "Save")
                {
                    //Add new
                    DbConn.TransBegin();

                    // Insert-only columns: the employee key and year, plus fixed defaults for ID
                    // type, record ID, QHQ status, share count and income-tax flag.
                    buIRDX8A.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    buIRDX8A.Add("YEAR", Year);
                    buIRDX8A.Add("ID_TYPE", "F");
                    buIRDX8A.Add("REC_ID", "1");
                    buIRDX8A.Add("QHQ_STATUS", "");
                    buIRDX8A.Add("NO_OF_EMP_SHARE", "0");
                    buIRDX8A.Add("INCOME_TAX", "N");                    
                    
                    DataTable dt = new DataTable();
                    // If the lookup succeeds, the column gets the stored date or DBNull when it is
                    // empty. If the lookup fails, the column is left out of the insert entirely.
                    if (formsAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref dt))
                    {
                        if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                            buIRDX8A.Add("1998_BONUS_DECLARED", Convert.ToDateTime(dt.Rows[0]["1998_BONUS_DECLARED"]));
                        else
                            buIRDX8A.Add("1998_BONUS_DECLARED", DBNull.Value);
                    }

                    if (!formsAdapter.IRDX8A_Insert(ref DbConn, buIRDX8A, null, true, lableCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                    {
                        MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    //new audit

                    string[] strfield = new string[5] { "GRATUITY_REMARK", "DETAIL_SHARE", "LUMPSUM_DESC1", "LUMPSUM_DESC2", "TAX_REMARK" };
                    // The "NA" defaults written by btnNew_Click are passed with the audited fields
                    // to GetAuditParameter.
                    Dictionary<string, string> ExceptValue = new Dictionary<string, string>
                    {
                        ["GRATUITY_REMARK"] = "NA",
                        ["DETAIL_SHARE"] = "NA",
                        ["LUMPSUM_DESC1"] = "NA",
                        ["LUMPSUM_DESC2"] = "NA",
                        ["TAX_REMARK"] = "NA",
                    };
                    Dictionary<string, object> buRemark = GetAuditParameter(buIRDX8A, strfield, ExceptValue);

                    Audit audit = new Audit();
                    audit.Description = lableCompanyCode.Trim() + " - YEAR : " + item.sYear;
                    audit.Operation = "INSERT";
                    audit.Otherdesciption = "Insert Remark Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";
                    audit.TableName = "IRDX8A";
                    InsertAuditTrail(buRemark, audit, objAudit, null);

                    // These flags decide the final message: amendment notice, revision result or
                    // no-change.
                    bool IsGenerateAmendment = false;
                    bool IsGenerateRevision = false;

                    //IR8A_ADJ 
                    if (SESSION_BATCH == "A")
                    {
                        // For batch A, a type "C" IR8A_ADJ row is added for this employee, year
                        // and revision if none exists yet. A failed add rolls back the remark
                        // insert too.
                        bool ir8aAdjIsExists = false;
                        EMSGlobal emsGlobal = new EMSGlobal();
                        emsGlobal.CheckHasRecord(ref DbConn, true, ref ir8aAdjIsExists, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION", ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());

                        if (!ir8aAdjIsExists)
                        {
                            Dictionary<string, object> ir8aAdj = new Dictionary<string, object>();
                            ir8aAdj.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                            ir8aAdj.Add("IRYEAR", Year);
                            ir8aAdj.Add("TYPE", "C");
                            ir8aAdj.Add("BATCH_IND", "A");
                            ir8aAdj.Add("REVISION", SESSION_REVISION);
                            ir8aAdj.Add("COMPANYCODE", lblSelectedCompany.Text);

                            if (!formsAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", ir8aAdj, lableCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                            {
                                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            IsGenerateAmendment = true;

                            string[] strfieldIR8AADJ = new string[2] { "TYPE", "BATCH_IND" };
                            Dictionary<string, object> buForIR8AADJ = GetAuditParameter(ir8aAdj, strfieldIR8AADJ, null);

                            Audit audit2 = new Audit();
                            audit2.Description = lableCompanyCode.Trim() + " - YEAR : " + item.sYear;
                            audit2.Operation = "INSERT";
                            audit2.Otherdesciption = "Remark Tab - Generate Adjustment Amendment Record";
                            audit2.TableName = "IR8A_ADJ";
                            InsertAuditTrail(buForIR8AADJ, audit2, objAudit, null);
                        }
                    }
                    // The commit happens before revised-record generation, so a failure there does
                    // not undo the remark insert.
                    DbConn.TransCommit();

                    // Batch R generates a revised record, provided the connection reports no
                    // error.
                    if (SESSION_BATCH == "R" && string.IsNullOrEmpty(DbConn.ErrMsg))
                    {
                        try
                        {
                            // The request's parameter object is handed to the base page before the
                            // call.
                            basePageItem = item;

                            string msg = GenerateRevisedRecord(ddlEmployee.SelectedValue, lableCompanyCode, SESSION_REVISION, SESSION_BATCH, item.sYear);

                            // A non-empty result is appended to the success text, e.g. "Save
                            // Successfully.Generated …". An empty result shows the no-change
                            // message.
                            if (!string.IsNullOrEmpty(msg))
                            {
                                msg = "Generated " + msg;
                                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Info, "Save Successfully." + msg);
                            }
                            else
                            {
                                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Info, PayrollBasePage.MsgBoxMessageType.Nochange);
                            }
                            IsGenerateRevision = true;
                        }
                        catch (Exception e2)
                        {
                            MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, "Something wrong with saving record : " + e2.Message);
                            CloseDB();
                            return;
                        }
                    }

                    // Batch R has already shown its message above. For any other batch, or batch A
                    // when the IR8A_ADJ row already existed, the no-change message is shown after
                    // a successful insert.
                    if (IsGenerateAmendment)
                        MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Info, "Save Successfully." + "<br>" + "System will auto generate IR8A Amendment.");
                    else if (!IsGenerateRevision)
                        MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Info, PayrollBasePage.MsgBoxMessageType.Nochange);
                    // Rebinding loads the new row's ID into hfID and old_object, so the next save
                    // can take the Edit path.
                    TabPanel5_DataBind();
                }
                // add_new_emp_no is also set, so the next Page_Load picks this employee ahead of
                // IRAS.EDIT_EMP_NO.
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
                CloseDB();

                btnSave.CommandArgument = "Edit";
                btnNew.Enabled = false;
                btnDelete.Enabled = true;
            }
            catch (Exception ex)
            {
                // Any exception from either path is logged and shown. No rollback is issued here.
                Log("IRAS_OtherRemark : Save button click error details -" + ex.Message, null);
                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                CloseDB();
                return;
            }
        }

        /// <summary>
        /// Deletes by employee, year, batch and revision; unlike load and update, company code and
        /// row ID are not part of the key.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            #region assign option
            string lableCompanyCode = lblSelectedCompany.Text;
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> buIRDX8A = new Dictionary<string, object>();
            buIRDX8A.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            buIRDX8A.Add("YEAR", Year);
            buIRDX8A.Add("BATCH_IND", SESSION_BATCH);
            buIRDX8A.Add("REVISION", SESSION_REVISION);
            #endregion

            OpenDB();

            formsAdapter = new FormsAdapter();
            AuditAdapter objAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            if (!formsAdapter.IRDX8A_Delete(ref DbConn, buIRDX8A, false))
            {
                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Info, PayrollBasePage.MsgBoxMessageType.Delete);
                // Rebinding finds no row, so the fields clear, New becomes enabled and Save and
                // Delete become disabled.
                TabPanel5_DataBind();
                Audit objLog = new Audit();

                #region save audit trail

                objLog.NewValue = "";

                objLog.Description = lableCompanyCode.Trim() + " - YEAR : " + Year;
                objLog.Operation = "DELETE";
                objLog.Otherdesciption = "Delete Remark Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";
                objLog.TableName = "IRDX8A";
                // This overload records the delete without field values; NewValue is set to empty.
                InsertAuditTrail(objLog, objAudit);
                #endregion
                CloseDB();
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored row. The button CommandArgument is left
        /// as it is.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel5_DataBind();
            CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }
        #endregion

        #region CustomizeMethod

        /// <summary>
        /// Prefers the ViewState cache; otherwise it queries, but does not cache the result. With
        /// display sequence "1" the text is "NAME [NO]", with "2" it is the name only, and
        /// otherwise "NO [NAME]". For example, employee E01 named Tan gives "E01 [TAN]",
        /// upper-cased unless IsNotAutoUpperCase is "1". The item value is always the trimmed
        /// EMP_NO.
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
                    MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dt = (DataTable)this.ViewState["TempEmployee"];
            }


            if (dt != null && dt.Rows.Count > 0)
            {
                string EmployeeName = string.Empty;

                foreach (DataRow dr in dt.Rows)
                {
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        EmployeeName = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        EmployeeName = dr["EMP_NAME"].ToString().Trim();
                    else
                        EmployeeName = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";

                    string EmployeeNumber = dr["EMP_NO"].ToString().Trim();

                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        EmployeeName = EmployeeName.ToUpper();
                    }
                    ddlEmployee.Items.Add(new ListItem(EmployeeName, EmployeeNumber));
                }
            }
        }

        /// <summary>
        /// Caches the employee table in ViewState with EMP_NO as primary key. Setting that key
        /// throws if EMP_NO values repeat. Paginate and MoveButtonDisable rely on the table's ROWNO
        /// column.
        /// </summary>
        private void Employee_GetAll()
        {
            FormsAdapter formsAdapter = new FormsAdapter();
            DataTable dt = new DataTable();
            if (!formsAdapter.GetAllEmployee(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            else
            {

                DataColumn[] columns = new DataColumn[1];
                columns[0] = dt.Columns["EMP_NO"];
                dt.PrimaryKey = columns;
                this.ViewState["TempEmployee"] = dt;
            }
        }


        /// <summary>
        /// Loads the first matching IRDX8A row for the selected employee, login year, batch,
        /// company and revision. It fills the fields and sets New, Save and Delete so that exactly
        /// one of "add" or "change" is offered. Errors are rethrown as a new Exception carrying
        /// only the message.
        /// </summary>
        private void TabPanel5_DataBind()
        {
            try
            {
                formsAdapter = new FormsAdapter();

                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                if (!formsAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "1", SESSION_BATCH, item.sCompanyCode, SESSION_REVISION))
                {
                    MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                DataRow objOldValue = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    // The row is kept in session as the old value for the next update audit, and
                    // its ID goes into hfID for the update check.
                    objOldValue = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    Session["old_object"] = objOldValue;
                    hfID.Value = objOldValue["ID"].ToString();

                    txtGratuityCompensation.Text = objOldValue["GRATUITY_REMARK"].ToString();
                    txtGainsProfit.Text = objOldValue["DETAIL_SHARE"].ToString();
                    txtReasonPayment.Text = objOldValue["LUMPSUM_DESC1"].ToString();
                    txtBasicOfArriving.Text = objOldValue["LUMPSUM_DESC2"].ToString();
                    txtYesandPartial.Text = objOldValue["TAX_REMARK"].ToString();

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                }
                else
                {
                    // With no row, only New is offered and the fields are blanked.
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;

                    txtGratuityCompensation.Text = "";
                    txtGainsProfit.Text = "";
                    txtReasonPayment.Text = "";
                    txtBasicOfArriving.Text = "";
                    txtYesandPartial.Text = "";
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region Pagination Action Method
        #region BindPaginate
        // 摘要: 
        //     當使用者點選分頁相關Button時, 反應這個Action
        //
        // 參數: 
        //   e:
        //     分頁命令 (first, prev, next, last)
        protected void Paginate(Object sender, CommandEventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();

            // The row count comes from the cached table, so ViewState must already hold
            // TempEmployee.
            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;
            // "first" selects ROWNO 0 and "last" selects count-1, e.g. 10 rows give "9". "prev"
            // and "next" find the current row by EMP_NO and step its ROWNO by one, e.g. 3 to 2 or
            // 4. Single quotes are doubled for the DataTable.Select filter.
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex is a per-request field still 0 here, so this check passes
                    // whenever the table has more than one row.
                    if (intCurIndex < (intTotalcount - 1))
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // When no case matched, dr is null and the selection is cleared.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {

                MsgBoxPayroll(Page, PayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel5_DataBind();
            CheckValidateSubmitted();
            CloseDB();
            // MoveButtonDisable reads only ViewState and the dropdown, so it can run after the
            // connection closes.
            MoveButtonDisable();
        }
        #endregion

        #region MoveButtonDisable
        // 摘要:
        //     控制按鈕為disable使用者才無法繼續按該項重複資料
        private void MoveButtonDisable()
        {
            // Looks up the selected employee's cached row to read its ROWNO.
            if ((DataTable)this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");

            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                // intTotalcount here is the last index, not the row count, e.g. 10 rows give 9. So
                // the row with ROWNO 9 disables Next and Last.
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // At the first row, First and Previous are disabled and use their "Bw" style classes;
            // Next and Last follow the same rule at the last row.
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
        #endregion

        #region Properties
        private string EMP_NO
        {
            // Empty string when the key is missing or holds an empty value.
            get { return Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty ? Session["IRAS.EMP_NO"].ToString() : string.Empty; }
        }

        private string EDIT_EMP_NO
        {
            get { return Session["IRAS.EDIT_EMP_NO"] != null && Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty ? Session["IRAS.EDIT_EMP_NO"].ToString() : string.Empty; }
        }

        private string SESSION_BATCH
        {
            get { return Session["IRAS.BATCH"] != null && Session["IRAS.BATCH"].ToString() != string.Empty ? Session["IRAS.BATCH"].ToString() : string.Empty; }
        }

        private int SESSION_REVISION
        {
            // Returns 0 when the key is absent or empty. A non-numeric or out-of-range value makes
            // Convert.ToInt16 throw.
            get { return Session["IRAS.REVISION"] != null && Session["IRAS.REVISION"].ToString() != string.Empty ? Convert.ToInt16(Session["IRAS.REVISION"]) : 0; }
        }

        private string SESSION_SelectedCompanyCode
        {
            get { return Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty ? Session["IRAS.SelectedCompanyCode"].ToString() : string.Empty; }
        }

        private string SESSION_IsEnabledToEdit
        {
            // Reads the session key "IRAS.IsEnableToEdit". When it is absent the result is an
            // empty string, which Page_PreRender treats as editable.
            get { return Session["IRAS.IsEnableToEdit"] != null ? Session["IRAS.IsEnableToEdit"].ToString() : ""; }
        }
        #endregion
    }
}
