/*
 * Code-behind for an ASP.NET page that edits one employee's miscellaneous IR21 figures for the
 * logged-in year and the batch held in session: supplementary and voluntary CPF amounts, the
 * exempt/remission indicator and income, overseas posting and cessation provisions. Page_Load
 * builds a shared CommonClass context from the session tokens and, on first load, caches the
 * employee list in ViewState and binds the dropdown. Selection, navigation and button handlers all
 * reload the IRDX8A row through TabPanel6_DataBind between OpenDB and CloseDB.
 * btnSave.CommandArgument ("Edit" or "Save") decides whether saving updates the existing row or
 * inserts a new one. ControlDisabled keeps the input locks consistent with the chosen indicator.
 */
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.WebUtil;
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using CustomDropDown;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_Misc : Core.EPayrollBasePage
    {
        #region Adapters
        /// <summary>
        /// Adapter used for every employee and IRDX8A read and write; each handler creates a fresh
        /// instance before use.
        /// </summary>
        IRASAdapter irasAdapter;
        #endregion

        private LoginToken loginToken;
        private EPayrollToken ePayrollToken;
        /// <summary>
        /// Result of the DataTable.Select calls on the cached employee list, shared by Paginate and
        /// MoveButtonDisable to pass the row they found.
        /// </summary>
        private DataRow[] dr;
        private int iCalendarYear;
        /// <summary>
        /// Navigation position. MoveButtonDisable sets intCurIndex to the selected row's ROWNO and
        /// intTotalcount to the last index (count - 1), while Paginate sets intTotalcount to the
        /// plain row count.
        /// </summary>
        private int intCurIndex;
        private int intTotalcount;

        /// <summary>
        /// Context object handed to the adapters (GetAllEmployee, GetBonusDeclaredDate); Page_Load
        /// fills it on every request, so it is ready before any event handler runs.
        /// </summary>
        private CommonClass item = new CommonClass();

        #region Properties
        /// <summary>
        /// The Selected Employee
        /// </summary>
        private string EMP_NO
        {
            // Returns the session text, or an empty string when the key is missing or empty, so
            // callers can compare against string.Empty without a null check.
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// The Edited Employee
        /// </summary>
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IRAS.EDIT_EMP_NO"] != null && Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EDIT_EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// The selected Batch
        /// </summary>
        private string SESSION_BATCH
        {
            // Batch code from session; the page treats "O" as an original record and "A" as an
            // amendment, and passes it into every read, update, delete and insert.
            get
            {
                if (Session["IRAS.BATCH"] != null && Session["IRAS.BATCH"].ToString() != string.Empty)
                    return Session["IRAS.BATCH"].ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// The selected company code
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                    return Session["IRAS.SelectedCompanyCode"].ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Both are recomputed from the login token's period by the save, delete and bind paths, so
        /// they are not carried between requests.
        /// </summary>
        string sPeriod = string.Empty;
        string Year = string.Empty;
        #endregion
        #region -- Page Event --
        /// <summary>
        /// Runs on every request, so the CommonClass context is rebuilt before any button or
        /// dropdown handler uses it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)(Master.FindControl("tab6"))).Attributes.Add("class", "pressed");
            // Clears this session flag on each request to the page.
            Session["success_year_off_assessment"] = null;

            #region 获取公共参数
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            #endregion

            #region -- CommonClass --
            #region -- CommonAdapter --

            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal eMSGlobalAdp = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            // In the multi-company (MCO) version, the company comes from the company chosen
            // earlier in session; otherwise it comes from the payroll token, and the value "ALL"
            // stops the page before any employee is loaded.
            if (EPayrollSession.IsMcoVersion == "1")
                item.sCompanyCode = SESSION_SelectedCompanyCode;
            else
            {
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }

            // Picks the employee to show, first match wins: a URL-decoded Edit_EmpNo query value,
            // then an employee just added through add_new_emp_no, then the last edited employee.
            // Each branch writes the result back to IRAS.EMP_NO, which the EMP_NO property reads
            // later in this request.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else if (Session["add_new_emp_no"] != null)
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

            //Tocmmon adapter
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the payroll year plus one, e.g. a login year of 2023 gives
                // 2024.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // The year is expanded into a full-year date range and into yyyyMM period bounds.
                // With a year of 2023 the current range is 202301 to 202312 and the previous-year
                // range is 202201 to 202212.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                //TransferItem
                item.UDRecordType = "A8A";
            }

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the login employee number when the payroll token has no user id.
                if (String.IsNullOrEmpty(item.sUserID))
                    item.sUserID = item.sEmpNo;
                item.sCountryName = ePayrollToken.Country;
                // Only SINGAPORE maps to a currency code; any other country leaves sCountryCode as
                // it was.
                switch (item.sCountryName)
                {
                    case @"SINGAPORE":
                        item.sCountryCode = @"SGD";
                        break;
                    default:
                        break;
                }
            }
            item.sUquery = eMSGlobalAdp.EmsGlobalQuery();
            item.sBatchIndicator = SESSION_BATCH;
            lblSelectedCompany.Text = item.sCompanyCode;
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            // Shows the batch kind; any batch other than "O" or "A", including an empty one,
            // clears the label.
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
            #endregion
            #endregion

            // The employee list and the first record are loaded only on the initial GET; postbacks
            // rely on ViewState and on the handlers below.
            if (!IsPostBack)
            {
                Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToString();
                iCalendarYear = CommonAdapter.CalendarDays(Year);

                #region -- EmployeeInfo --

                // New pages start in update mode; btnNew_Click switches to insert mode.
                btnSave.CommandArgument = "Edit";
                #region -- EmployeeInfo_DataBind --
                OpenDB();

                // Everything below needs a selected employee; without one the dropdown stays empty
                // and only the total count label is set.
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();

                    // Loads the employee into the "Temp" table so that the row-count check below
                    // can confirm the employee exists.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // Employee_GetAll must run before ddlEmployee_DataBind, because the binder
                    // reads the list that Employee_GetAll caches in ViewState and queries again
                    // only if that cache is missing.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        // The employee is preselected only when the lookup returned a row, so an
                        // unknown employee number is never assigned to the dropdown.
                        ddlEmployee.SelectedValue = EMP_NO;
                    }

                    // Order matters: the panel is bound for the selected employee, the navigation
                    // buttons are set from that employee's ROWNO, and then the input locks are
                    // applied to the loaded indicator.
                    TabPanel6_DataBind();
                    MoveButtonDisable();
                    ControlDisabled();
                }

                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                CloseDB();
                #endregion
                #endregion
            }
            JqueryConfirmDialog(85);
        }
        #endregion

        #region -- Page Pre Render --
        /// <summary>
        /// PreRender runs after every event handler, so the panel is editable exactly when btnNew
        /// is disabled, that is, when a record is loaded or insert mode has started.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            pnlMain.Enabled = !btnNew.Enabled;
        }
        #endregion

        #region -- Common Event --
        /// <summary>
        /// Postback from a hidden button: it looks up the dropdown's employee, stores it as the
        /// current employee and rebinds the panel, but it does not update the navigation buttons.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }
            // Stores the number exactly as the employee table returns it, which can differ from
            // the trimmed dropdown value.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel6_DataBind();
            CloseDB();
        }
        #endregion

        #region -- Page Controls Events --
        #region -- Employee Info Click Event --
        /// <summary>
        /// Selected employee combo change event
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same lookup and rebind as btnHidden_Click, followed by a navigation button refresh
            // for the newly selected employee.
            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            //binding
            TabPanel6_DataBind();

            MoveButtonDisable();
            CloseDB();
        }

        #endregion

        #region -- TabPanel6_Event --
        #region -- New button click event --
        /// <summary>
        /// Add new Employee info
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // Switches btnSave into insert mode and zeroes the inputs. Because btnNew is now
            // disabled, Page_PreRender enables the panel for data entry.
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel6_Clear();
        }
        #endregion

        /// <summary>
        /// Convert to decimal
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        protected decimal ConvertToDecimal(string Value)
        {
            // Only an exactly empty string becomes zero. Otherwise the value is trimmed and its
            // thousands separators are removed, e.g. "1,234.50" becomes 1234.50m.
            if (Value == string.Empty)
                Value = "0";
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }

        /// <summary>
        /// Save record
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            //if need save the Exempt Income and Tax Payable
            if (ddlExemptRemissionIndicator.SelectedValue != string.Empty && ddlExemptRemissionIndicator.SelectedValue != "6" && ddlExemptRemissionIndicator.SelectedValue != "7")
            {
                // Rule 1: any indicator other than blank, 6 or 7 needs a non-zero exempt income.
                // For example, indicator "3" with "0.00" is rejected. Each rejection calls
                // ControlDisabled again so the locks match the posted selection.
                if (txtExemptInfom.Text == string.Empty || Convert.ToDouble(txtExemptInfom.Text) == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Exempt Income/Income subject to Tax Remission cannot be blank or zero if exempt/remission income indicator is not equal to NA");
                    ControlDisabled();
                    return;
                }
            }
            // Rule 2: indicators 6 and 7 require an overseas posting value.
            if (ddlExemptRemissionIndicator.SelectedValue == "6" || ddlExemptRemissionIndicator.SelectedValue == "7")
            {
                if (ddlOverseaPosting.SelectedValue == "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Overseas posting cannot be blank.");
                    ControlDisabled();
                    return;
                }
            }
            // Rule 3, the converse of rule 2: an overseas posting value is allowed only with
            // indicator 6 or 7.
            if (ddlOverseaPosting.SelectedValue != "" && ddlExemptRemissionIndicator.SelectedValue != "6" && ddlExemptRemissionIndicator.SelectedValue != "7")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Remission / Overseas Posting / Exempt Indicator must be Income from Oversea Employment.");
                ControlDisabled();
                return;
            }

            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            // The year is the first four characters of the login period, e.g. a period of 202312
            // gives 2023.
            Year = sPeriod.Substring(0, 4).Trim();

            // Columns shared by update and insert; the company code comes from the
            // session-selected company in the MCO version and from the payroll session otherwise.
            Dictionary<string, object> updateFields = new Dictionary<string, object>();
            updateFields.Add("SUPP_EE", ConvertToDecimal(txtSupEmpCPF.Text));
            updateFields.Add("SUPP_ER", ConvertToDecimal(txtAdjEmpCPF.Text));
            updateFields.Add("VOL_EE", ConvertToDecimal(txtSupVoEECPF.Text));
            updateFields.Add("VOL_ER", ConvertToDecimal(txtSupVolERCPF.Text));
            updateFields.Add("EXEMPT_IND", ddlExemptRemissionIndicator.SelectedValue);
            updateFields.Add("EXEMPT_INCOME", ConvertToDecimal(txtExemptInfom.Text));
            updateFields.Add("CESSATION_PROVISIONS", ddlCessationProvision.SelectedValue);
            updateFields.Add("OVERSEAPOSTING", ddlOverseaPosting.SelectedValue);
            updateFields.Add("BATCH_IND", SESSION_BATCH);
            if (EPayrollSession.IsMcoVersion == "1")
                updateFields.Add("COMPANYCODE", lblSelectedCompany.Text);
            else
                updateFields.Add("COMPANYCODE", EPayrollSession.sCompanyCode);

            OpenDB();
            irasAdapter = new IRASAdapter();

            // "Edit" updates the row identified by the hidden ID together with employee, year and
            // batch; "Save" inserts a new row inside a transaction.
            if (btnSave.CommandArgument == "Edit")
            {
                #region -- Update --

                Dictionary<string, object> whereFields = new Dictionary<string, object>();
                // hfID holds the ID of the row last bound by TabPanel6_DataBind, so the update
                // targets that exact row.
                whereFields.Add("ID", Convert.ToInt32(hfID.Value));
                whereFields.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                whereFields.Add("YEAR", Year);
                whereFields.Add("BATCH_IND", SESSION_BATCH);
                if (!irasAdapter.IRDX8A_Update(ref DbConn, updateFields, whereFields, false))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);

                #endregion
            }
            else if (btnSave.CommandArgument == "Save")
            {
                #region -- Save --

                // The transaction spans the IRDX8A insert and the optional IR8A_ADJ insert below,
                // so the two are committed together.
                DbConn.TransBegin();
                // An insert adds key columns and fixed default values to the shared update
                // columns.
                updateFields.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                updateFields.Add("YEAR", Year);
                updateFields.Add("ID_TYPE", "F");
                updateFields.Add("REC_ID", "O");
                updateFields.Add("QHQ_STATUS", "");
                updateFields.Add("GRATUITY_REMARK", "NA");
                updateFields.Add("DETAIL_SHARE", "NA");
                updateFields.Add("BENEFIT_REMARK", "NA");
                updateFields.Add("LUMPSUM_DESC1", "NA");
                updateFields.Add("LUMPSUM_DESC2", "NA");
                updateFields.Add("TAX_REMARK", "NA");
                updateFields.Add("NO_OF_EMP_SHARE", "0"); //Employee Share

                #region -- Get Achievement Bonus Declared date --
                DataTable dtbBonusDeclared = new DataTable();
                // If the lookup fails, the bonus column is left out of the insert; if it succeeds
                // with no row or an empty value, the column is written as DBNull.
                if (irasAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref dtbBonusDeclared))
                {
                    if (dtbBonusDeclared != null && dtbBonusDeclared.Rows.Count > 0 && dtbBonusDeclared.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                        updateFields.Add("1998_BONUS_DECLARED", Convert.ToDateTime(dtbBonusDeclared.Rows[0]["1998_BONUS_DECLARED"]));
                    else
                        updateFields.Add("1998_BONUS_DECLARED", DBNull.Value);
                }
                #endregion

                if (!irasAdapter.IRDX8A_Insert(ref DbConn, updateFields, null, true))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }
                bool bHasGenIR8AAdj = false;
                // For an amendment batch, a type "C" IR8A_ADJ row is added for the employee and
                // year unless one already exists. Its insert failing rolls back the whole
                // transaction, including the IRDX8A row.
                if (SESSION_BATCH == "A")
                {
                    bool bHasRecord = false;
                    Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal eMSGlobalAdp = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                    eMSGlobalAdp.CheckHasRecord(ref DbConn, true, ref bHasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", ddlEmployee.SelectedValue, Year, "C", "A");
                    if (!bHasRecord)
                    {
                        Dictionary<string, object> insField = new Dictionary<string, object>();
                        insField.Add("EMPCODE", EMP_NO);
                        insField.Add("IRYEAR", Year);
                        insField.Add("TYPE", "C");
                        insField.Add("BATCH_IND", "A");
                        if (EPayrollSession.IsMcoVersion == "1")
                            insField.Add("COMPANYCODE", lblSelectedCompany.Text);
                        else
                            insField.Add("COMPANYCODE", EPayrollSession.sCompanyCode);

                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", insField))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        bHasGenIR8AAdj = true;
                    }
                }
                DbConn.TransCommit();
                // The success message says whether an IR8A amendment row was created by this save.
                if (bHasGenIR8AAdj)
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully.<br>System will auto generate IR8A Amendment.");
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                // Rebinding picks up the new row's ID into hfID, so a following update in "Edit"
                // mode targets it.
                TabPanel6_DataBind();
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                // Remembering the employee in all three session keys lets the selection logic in
                // Page_Load return to this employee on later requests.
                Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
                #endregion
            }

            CloseDB();

            // After either path the page returns to update mode with Save and Delete enabled, and
            // the locks are reapplied to the saved indicator.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
            btnSave.Enabled = true;

            ControlDisabled();
        }
        #endregion

        #region -- Delete button click event --
        /// <summary>
        /// Delete record
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {

            // Deletes by employee, year and batch, without the row ID, so every IRDX8A row
            // matching those three values is targeted.
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> whereFields = new Dictionary<string, object>();
            whereFields.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            whereFields.Add("YEAR", Year);
            whereFields.Add("BATCH_IND", SESSION_BATCH);

            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.IRDX8A_Delete(ref DbConn, whereFields, false))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            // Rebinding after the delete finds no row, which clears the inputs and turns btnNew
            // back on.
            TabPanel6_DataBind();

            CloseDB();
        }
        #endregion

        #region -- Cancel button click event --
        /// <summary>
        /// Reset it
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Discards unsaved edits by reloading the stored record for the selected employee.
            OpenDB();
            TabPanel6_DataBind();
            CloseDB();

            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }
        #endregion

        #region -- Import button click event --

        protected void btnImport_Click(object sender, EventArgs e)
        {

        }
        #endregion
        #endregion

        #region -- Binding --
        /// <summary>
        /// Employee combo box data binding
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            //Bind the employeeno name combobox
            DataTable Employee_dtb = new DataTable();
            // Items are cleared first so repeated binding does not add duplicate entries.
            ddlEmployee.Items.Clear();

            #region-- Get Temp Employee --
            // When the cached list exists, no database call is made. The query branch fills only
            // the local table and does not cache it.
            if (this.ViewState["TempEmployee"] == null)
            {
                CommonAdapter cmnAdrp = new CommonAdapter();
                //using temp table "Employee" and out a full record
                if (!cmnAdrp.GetAllEmployee(ref DbConn, false, item, ref Employee_dtb))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                Employee_dtb = (DataTable)this.ViewState["TempEmployee"];
            }
            #endregion

            #region-- DataBind --
            if (Employee_dtb != null && Employee_dtb.Rows.Count > 0)
            {
                string strDisplayEmployee = string.Empty;

                // The display text depends on EmployeeDisplaySequence: "1" gives "NAME [NO]", "2"
                // gives the name only, and anything else gives "NO [NAME]". For example, EMP_NO
                // "E01" with EMP_NAME "Abc" shows "E01 [ABC]" under the default setting.
                foreach (DataRow EmployeeRow in Employee_dtb.Rows)
                {
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                    { strDisplayEmployee = EmployeeRow["EMP_NAME"].ToString().Trim() + " [" + EmployeeRow["EMP_NO"].ToString().Trim() + "]"; }
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    { strDisplayEmployee = EmployeeRow["EMP_NAME"].ToString().Trim(); }
                    else
                    { strDisplayEmployee = EmployeeRow["EMP_NO"].ToString().Trim() + " [" + EmployeeRow["EMP_NAME"].ToString().Trim() + "]"; }

                    string strValue = EmployeeRow["EMP_NO"].ToString().Trim();

                    // Text is upper-cased unless IsNotAutoUpperCase is "1"; the item value stays
                    // the trimmed EMP_NO.
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                        strDisplayEmployee = strDisplayEmployee.ToUpper();

                    ddlEmployee.Items.Add(new System.Web.UI.WebControls.ListItem(strDisplayEmployee, strValue));
                }
            }
            #endregion
        }
        /// <summary>
        /// Data binding at once
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter cmnAdrp = new CommonAdapter();
            DataTable tmpTable = new DataTable();

            // On failure the ViewState cache is not set, so ddlEmployee_DataBind then runs its own
            // query.
            if (!cmnAdrp.GetAllEmployee(ref DbConn, false, item, ref tmpTable))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            // The primary key on EMP_NO makes the table keyed by employee. The table is kept in
            // ViewState so Paginate and MoveButtonDisable can search it on later postbacks without
            // querying again. These searches rely on a ROWNO column in the returned rows.
            System.Data.DataColumn[] PK = new System.Data.DataColumn[1];
            PK[0] = tmpTable.Columns["EMP_NO"];
            tmpTable.PrimaryKey = PK;

            this.ViewState["TempEmployee"] = tmpTable;
        }
        /// <summary>
        /// Loads the IRDX8A record for the selected employee, login year, session batch and
        /// company, then either fills the inputs or clears them. It also sets the New/Save/Delete
        /// states that Page_PreRender turns into panel editability. Callers open the connection
        /// before calling it.
        /// </summary>
        private void TabPanel6_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "O", SESSION_BATCH, item.sCompanyCode))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    // The row ID is kept in a hidden field for the update's where clause.
                    hfID.Value = dr["ID"].ToString();

                    #region -- Tab I R21 Misc --
                    // Amounts are shown with two decimals and group separators, e.g. 1234.5
                    // appears as 1,234.50 under an English culture; empty database values show as
                    // 0.00.
                    txtSupEmpCPF.Text = dr["SUPP_EE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["SUPP_EE"].ToString().Trim())) : "0.00";
                    txtAdjEmpCPF.Text = dr["SUPP_ER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["SUPP_ER"].ToString().Trim())) : "0.00";
                    txtSupVoEECPF.Text = dr["VOL_EE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["VOL_EE"].ToString().Trim())) : "0.00";
                    txtSupVolERCPF.Text = dr["VOL_ER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["VOL_ER"].ToString().Trim())) : "0.00";
                    // A stored indicator that is not in the list falls back to "0" instead of
                    // failing on assignment.
                    if (ddlExemptRemissionIndicator.Items.FindByValue(dr["EXEMPT_IND"].ToString().Trim()) != null)
                        ddlExemptRemissionIndicator.SelectedValue = dr["EXEMPT_IND"].ToString().Trim();
                    else
                        ddlExemptRemissionIndicator.SelectedValue = "0";

                    if (dr["OVERSEAPOSTING"].ToString() == string.Empty)
                        ddlOverseaPosting.SelectedValue = "";
                    else
                        ddlOverseaPosting.SelectedValue = dr["OVERSEAPOSTING"].ToString().Trim();
                    txtExemptInfom.Text = dr["EXEMPT_INCOME"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EXEMPT_INCOME"].ToString().Trim())) : "0.00";
                    if (ddlCessationProvision.Items.FindByValue(dr["CESSATION_PROVISIONS"].ToString().Trim()) != null)
                        ddlCessationProvision.SelectedValue = dr["CESSATION_PROVISIONS"].ToString().Trim();
                    else
                        ddlCessationProvision.SelectedValue = "";

                    #endregion
                    {
                        // A record exists, so only edit and delete are offered.
                        btnNew.Enabled = false;
                        btnSave.Enabled = true;
                        btnDelete.Enabled = true;
                    }
                }
                else
                {
                    TabPanel6_Clear();

                    {
                        // No record exists, so only New is offered; this also leaves the panel
                        // read-only through Page_PreRender.
                        btnNew.Enabled = true;
                        btnSave.Enabled = false;
                        btnDelete.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new exception carrying only the original message.
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region -- Clear --
        private void TabPanel6_Clear()
        {
            #region -- Tab I R21 Misc --
            // Resets the inputs for a new entry. The exempt indicator becomes blank, which
            // ControlDisabled treats as locking both dependent inputs.
            txtSupEmpCPF.Text = "0.00";
            txtAdjEmpCPF.Text = "0.00";
            txtSupVoEECPF.Text = "0.00";
            txtSupVolERCPF.Text = "0.00";
            ddlExemptRemissionIndicator.SelectedValue = "";
            txtExemptInfom.Text = "0.00";
            ddlCessationProvision.SelectedValue = "";
            #endregion

        }
        #endregion

        #region -- Validation --
        //Sub Function to Controle Disable
        private void ControlDisabled()
        {
            // Both dependent inputs are first re-enabled, so only the case below decides what
            // stays locked. Indicators 1, 3, 4 and 5 clear and lock overseas posting; 6 and 7 zero
            // and lock exempt income; blank locks both; any other value, such as "0" or "2",
            // leaves both editable.
            ddlOverseaPosting.Enabled = true;
            txtExemptInfom.Enabled = true;

            switch (ddlExemptRemissionIndicator.SelectedValue)
            {
                case "1":
                case "3":
                case "4":
                case "5":
                    ddlOverseaPosting.SelectedValue = "";
                    ddlOverseaPosting.Enabled = false;
                    break;
                case "6":
                case "7":
                    txtExemptInfom.Text = "0.00";
                    txtExemptInfom.Enabled = false;
                    break;
                case "":
                    ddlOverseaPosting.SelectedValue = "";
                    ddlOverseaPosting.Enabled = false;
                    txtExemptInfom.Text = "0.00";
                    txtExemptInfom.Enabled = false;
                    break;
            }
        }
        #endregion

        #region -- Move Buttons --
        /// <summary>
        /// Moves the selection within the cached employee list by ROWNO, then reloads the employee
        /// and the panel and refreshes the button states. For "last" with 5 cached rows,
        /// intTotalcount is 5 and the row with ROWNO 4 is selected.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Apostrophes in the employee number are doubled so the value stays a
                        // valid string literal in the DataTable.Select filter. The current row is
                        // found first, and its ROWNO minus one gives the previous row.
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // Moves forward only while intCurIndex is below the last index; the step to
                    // ROWNO plus one mirrors the "prev" case.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }
            // If no case assigned a result, the selection is cleared.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Records the employee the navigation landed on as the current employee for later
                // requests.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel6_DataBind();

            CloseDB();

            MoveButtonDisable();
        }
        /// <summary>
        /// Button Move Change
        /// </summary>
        private void MoveButtonDisable()
        {
            if ((DataTable)this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
            {
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
            }
            // With no selection, both the index and the last index are 0, so all four navigation
            // buttons are disabled.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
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
