/*
 * Drives an ASP.NET edit page for one employee's year-end remark texts (gratuity, share gains,
 * lump-sum reasons and basis, tax remark), stored as a row that the IRASAdapter reads and writes
 * through the IRDX8A_* methods. Page_Load builds a CommonClass of period, company and user values
 * from the session tokens. On first load it caches the employee list in ViewState and fills the
 * dropdown, then TabPanel5_DataBind loads the selected employee's row. The employee dropdown, a
 * hidden button and the First/Prev/Next/Last paging change the employee. Save either updates the
 * loaded row or inserts a new one in a transaction. Every handler opens DbConn before adapter
 * calls and closes it afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    /// <summary>
    /// All fields except the controls are rebuilt on every request, so anything that must survive a
    /// postback is kept in Session, ViewState or the hidden hfID field.
    /// </summary>
    public class IRAS_OtherRemark : EPayrollBasePage
    {

        #region Private Variable

        /// <summary>
        /// A new adapter is created in each handler before use, so no adapter state carries over
        /// between calls.
        /// </summary>
        private IRASAdapter irasAdapter;
        /// <summary>
        /// Filled in Page_Load with year, period range, user, country and company values, then
        /// passed to GetAllEmployee and GetBonusDeclaredDate.
        /// </summary>
        private CommonClass item = new CommonClass();

        private LoginToken loginToken;
        private EPayrollToken ePayrollToken;
        /// <summary>
        /// sPeriod and Year are recomputed from the login token's Period in each handler that needs
        /// them, because fields do not survive a postback.
        /// </summary>
        private string sPeriod = string.Empty;
        private string Year = string.Empty;
        /// <summary>
        /// Shared by Paginate and MoveButtonDisable; it holds the result of the last
        /// DataTable.Select on the cached employee table.
        /// </summary>
        private DataRow[] dr;
        private int iCalendarYear;
        /// <summary>
        /// Zero-based position of the selected employee, read from its ROWNO column in
        /// MoveButtonDisable.
        /// </summary>
        private int intCurIndex;
        /// <summary>
        /// Holds the row count in Paginate but the last row index (count minus one) in
        /// MoveButtonDisable.
        /// </summary>
        private int intTotalcount;

        #endregion

        #region Controls

        protected UpdatePanel UpdatePanel1;
        protected ValidationSummary vsDetail;
        /// <summary>
        /// Holds the ID of the row loaded by TabPanel5_DataBind; the Edit path of btnSave_Click
        /// uses it as the update key.
        /// </summary>
        protected HtmlInputHidden hfID;
        protected HtmlTable Table1;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Button btnNext;
        protected Button btnLast;
        protected Button btnNew;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCancel;
        protected Label lblRecordType;
        protected Label lblSelectedCompany;
        protected Label Label2;
        protected CustomDropDown.ePayrollDropDown ddlEmployee;
        protected Label lblTotalCount;
        protected Panel pnlMain;
        protected TextBox txtGratuityCompensation;
        protected TextBox txtGainsProfit;
        protected TextBox txtReasonPayment;
        protected TextBox txtBasicOfArriving;
        protected TextBox txtYesandPartial;
        protected Button btnHidden;

        #endregion

        #region Session Property

        /// <summary>
        /// Reads the employee number from session and returns an empty string when the key is
        /// missing or empty, so callers only test against string.Empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                {
                    return Session["IRAS.EMP_NO"].ToString();
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same empty-string rule as EMP_NO; Page_Load falls back to this key when neither the
        /// query string nor add_new_emp_no supplies an employee.
        /// </summary>
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IRAS.EDIT_EMP_NO"] != null && Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty)
                {
                    return Session["IRAS.EDIT_EMP_NO"].ToString();
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// "O" shows an Original Record label and "A" an Amendment Record label; the value also
        /// goes into every query, insert and delete as BATCH_IND.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null && Session["IRAS.BATCH"].ToString() != string.Empty)
                {
                    return Session["IRAS.BATCH"].ToString();
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Used as the company code only when EPayrollSession.IsMcoVersion is "1".
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                {
                    return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                else
                    return string.Empty;
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Runs on every request, including postbacks, so the item values and labels are rebuilt
        /// each time before any button handler uses them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)Master.FindControl("tab5")).Attributes.Add("class", "pressed");

            // Clears this session key on every load of the page.
            Session["success_year_off_assessment"] = null;

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            EMSGlobal emsGlobal = new EMSGlobal();

            // The employee comes from the first source present: the Edit_EmpNo query string, then
            // add_new_emp_no (which also marks item as add-new), then the stored IRAS.EDIT_EMP_NO.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else if (Session["add_new_emp_no"] != null)
            {
                Session["IRAS.EMP_NO"] = (String)Session["add_new_emp_no"];
                item.UDEditEmpNo = (String)Session["add_new_emp_no"];
                item.IsAddNew = true;
            }
            else if (Session["IRAS.EDIT_EMP_NO"] != null)
            {
                item.UDEditEmpNo = (String)(Session["IRAS.EDIT_EMP_NO"]);
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is one past the login year; login year "2023" gives iIrasYear
                // 2024.
                item.iIrasYear = System.Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = System.Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = System.Convert.ToDateTime("31/12/" + item.sYear);
                // Periods are built as year plus month; "2023" gives "202301" to "202312", and the
                // lines below give "202201" to "202212" for the year before.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (System.Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (System.Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                item.UDRecordType = "A8A";
            }
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                if (String.IsNullOrEmpty(item.sUserID))
                {
                    // Falls back to the employee number when the token carries no user id.
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" sets a country code; other countries leave sCountryCode unset.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            // In the multi-company mode the company comes from session; otherwise it comes from
            // the token.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                item.sCompanyCode = SESSION_SelectedCompanyCode;
            }
            else
            {
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                // A token company of "ALL" stops the load after a warning, before the labels are
                // set and the employee data is read.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.", false, null);
                    return;
                }
            }

            item.sUquery = emsGlobal.EmsGlobalQuery();

            item.sBatchIndicator = SESSION_BATCH;
            lblSelectedCompany.Text = item.sCompanyCode;

            // Stored as a bool on item so adapters do not have to compare the "1" string
            // themselves.
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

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

            // On first load only: the employee list is read, cached and bound, and the remark row
            // is shown; postbacks rely on ViewState for the list.
            if (!Page.IsPostBack)
            {
                Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);
                // The default save mode is update; btnNew_Click switches it to "Save" for an
                // insert.
                btnSave.CommandArgument = "Edit";

                OpenDB();

                // With no employee in session the dropdown is left empty and no row is loaded.
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                        CloseDB();
                        return;
                    }
                    // Employee_GetAll must run before ddlEmployee_DataBind so the binding reads
                    // the cached ViewState table instead of querying again.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    // Selects the session employee only when the employee lookup returned a row,
                    // so an unknown number does not set the dropdown.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                        ddlEmployee.SelectedValue = EMP_NO;

                    TabPanel5_DataBind();

                    MoveButtonDisable();

                }

                // Shows the number of dropdown entries, which is the number of cached employees.
                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                CloseDB();
            }

            JqueryConfirmDialog(85);
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // The edit panel is usable only when New is disabled, which happens when a row is
            // loaded or after New was pressed.
            pnlMain.Enabled = !btnNew.Enabled;
        }

        /// <summary>
        /// Reloads the remark row for the dropdown's current value; unlike
        /// ddlEmployee_SelectedIndexChanged it does not refresh the paging buttons.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Session keeps the employee number as the employee lookup returned it, not the
                // raw dropdown value.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel5_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Switches the page to another employee: updates session, loads that employee's remark row
        /// and resets the paging buttons for the new position.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel5_DataBind();

            MoveButtonDisable();

            CloseDB();
        }

        /// <summary>
        /// Prepares an insert: Save now takes the insert path and the five remark boxes start with
        /// "NA".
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

        /// <summary>
        /// CommandArgument "Edit" updates the row identified by hfID; "Save" inserts a new row
        /// inside a transaction, with an IR8A_ADJ row added for amendment batches.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            // The year is the first four characters of the period, so a period of "202306" gives
            // "2023".
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("GRATUITY_REMARK", txtGratuityCompensation.Text);
            values.Add("DETAIL_SHARE", txtGainsProfit.Text);
            values.Add("LUMPSUM_DESC1", txtReasonPayment.Text);
            values.Add("LUMPSUM_DESC2", txtBasicOfArriving.Text);
            values.Add("TAX_REMARK", txtYesandPartial.Text);

            // The remark values, batch and company are shared by both the update and the insert
            // paths.
            values.Add("BATCH_IND", SESSION_BATCH);
            if (EPayrollSession.IsMcoVersion == "1")
            {
                values.Add("COMPANYCODE", lblSelectedCompany.Text);
            }
            else
            {
                values.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
            }

            OpenDB();
            irasAdapter = new IRASAdapter();
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> wheres = new Dictionary<string, object>();
                // Convert.ToInt32 throws on an empty hfID, so this path depends on
                // TabPanel5_DataBind having loaded a row.
                wheres.Add("ID", Convert.ToInt32(hfID.Value));
                wheres.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                wheres.Add("YEAR", Year);
                wheres.Add("BATCH_IND", SESSION_BATCH);

                if (!irasAdapter.IRDX8A_Update(ref DbConn, values, wheres, false))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    CloseDB();
                    return;
                }

                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // The insert and the optional IR8A_ADJ insert share one transaction, so the later
                // rollback can undo both.
                DbConn.TransBegin();
                values.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                values.Add("YEAR", Year);
                // Fixed defaults for the columns the page has no input for.
                values.Add("ID_TYPE", "F");
                values.Add("REC_ID", "O");
                values.Add("QHQ_STATUS", "");
                values.Add("NO_OF_EMP_SHARE", "0");
                values.Add("INCOME_TAX", "N");

                DataTable dt = new DataTable();
                // When the lookup fails, 1998_BONUS_DECLARED is left out of the insert; when it
                // succeeds, an empty or missing value is stored as DBNull rather than parsed.
                if (irasAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref dt))
                {
                    if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                    {
                        values.Add("1998_BONUS_DECLARED", Convert.ToDateTime(dt.Rows[0]["1998_BONUS_DECLARED"]));
                    }
                    else
                    {
                        values.Add("1998_BONUS_DECLARED", DBNull.Value);
                    }
                }

                if (!irasAdapter.IRDX8A_Insert(ref DbConn, values, null, true))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    CloseDB();
                    return;
                }

                bool bInserted = false;
                //add insert into ir8a_adj when batch indicator ='A'
                if (SESSION_BATCH == "A")
                {
                    bool bHasRecord = false;
                    EMSGlobal emsGlobal = new EMSGlobal();
                    // Checks for an existing IR8A_ADJ row with this employee, year, type "C" and
                    // batch "A", so a second save does not add a duplicate.
                    emsGlobal.CheckHasRecord(ref DbConn, true, ref bHasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND"
                         , ddlEmployee.SelectedValue, Year, "C", "A");
                    if (bHasRecord == false)
                    {
                        Dictionary<string, object> data = new Dictionary<string, object>();
                        data.Add("EMPCODE", EMP_NO);
                        data.Add("IRYEAR", Year);
                        data.Add("TYPE", "C");
                        data.Add("BATCH_IND", "A");
                        if (EPayrollSession.IsMcoVersion == "1")
                        {
                            data.Add("COMPANYCODE", lblSelectedCompany.Text);
                        }
                        else
                        {
                            data.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
                        }

                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", data))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        // Marks that the adjustment row was added, which switches the success
                        // message to the amendment notice.
                        bInserted = true;
                    }
                }

                DbConn.TransCommit();

                if (bInserted)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully.<br>System will auto generate IR8A Amendment.", false, null);
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }

                // Reloads the new row so hfID gets its generated ID for later updates.
                TabPanel5_DataBind();
            }
            // Both the edit path and the insert path store the current employee in the session
            // keys that Page_Load reads, so a reload returns to the same employee.
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
            Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;

            Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
            CloseDB();

            // After any save the page stays in update mode with Delete available.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Deletes by employee, year and batch, without the ID, then reloads so the page shows the
        /// empty state with New enabled.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> wheres = new Dictionary<string, object>();
            wheres.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            wheres.Add("YEAR", Year);
            wheres.Add("BATCH_IND", SESSION_BATCH);

            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, wheres, false))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                CloseDB();
                return;
            }

            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            TabPanel5_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored row from the database.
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

        #region Other Function

        /// <summary>
        /// Rebuilds the dropdown from the cached employee table, or queries the employees when
        /// nothing is cached yet.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtTempEmployee = new DataTable();
            ddlEmployee.Items.Clear();

            // If the query fails the dropdown stays empty after its items were cleared.
            if (ViewState["TempEmployee"] == null)
            {
                CommonAdapter commonAdapter = new CommonAdapter();
                if (!commonAdapter.GetAllEmployee(ref DbConn, false, item, ref dtTempEmployee))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                    return;
                }
            }
            else
            {
                dtTempEmployee = (DataTable)ViewState["TempEmployee"];
            }

            if (dtTempEmployee != null && dtTempEmployee.Rows.Count > 0)
            {
                string sText = string.Empty;
                foreach (DataRow dr in dtTempEmployee.Rows)
                {
                    // Display sequence "1" gives "NAME [NO]", "2" gives only the name, and any
                    // other value gives "NO [NAME]"; the item value is always the trimmed employee
                    // number.
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                    {
                        sText = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    }
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    {
                        sText = dr["EMP_NAME"].ToString().Trim();
                    }
                    else
                    {
                        sText = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";
                    }

                    string sValue = dr["EMP_NO"].ToString().Trim();
                    // Text is upper-cased unless IsNotAutoUpperCase is "1".
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                    {
                        sText = sText.ToUpper();
                    }
                    ddlEmployee.Items.Add(new ListItem(sText, sValue));
                }
            }
        }

        /// <summary>
        /// Reads all employees and caches them in ViewState for the dropdown binding, Paginate and
        /// MoveButtonDisable across postbacks.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable dtTempEmployee = new DataTable();
            if (!commonAdapter.GetAllEmployee(ref DbConn, false, item, ref dtTempEmployee))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                return;
            }

            // Sets EMP_NO as the primary key of the cached table.
            DataColumn[] col = new DataColumn[1];
            col[0] = dtTempEmployee.Columns["EMP_NO"];
            dtTempEmployee.PrimaryKey = col;

            ViewState["TempEmployee"] = dtTempEmployee;
        }

        /// <summary>
        /// Loads the selected employee's row for the login year, record id "O", the session batch
        /// and the item's company, and sets the fields and buttons to match.
        /// </summary>
        private void TabPanel5_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // On failure it closes the connection itself, and the calling handler then goes on
                // with the rest of its steps.
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "O", SESSION_BATCH, item.sCompanyCode))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    CloseDB();
                    return;
                }

                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    // The row ID is kept in the hidden field because the update in btnSave_Click
                    // needs it after the postback.
                    hfID.Value = dr["ID"].ToString();
                    txtGratuityCompensation.Text = dr["GRATUITY_REMARK"].ToString();


                    txtGainsProfit.Text = dr["DETAIL_SHARE"].ToString();
                    txtReasonPayment.Text = dr["LUMPSUM_DESC1"].ToString();
                    txtBasicOfArriving.Text = dr["LUMPSUM_DESC2"].ToString();
                    txtYesandPartial.Text = dr["TAX_REMARK"].ToString();

                    // A loaded row allows edit and delete but not a second insert.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                }
                else
                {
                    // With no row only New is enabled, and the boxes are cleared so values from
                    // the previous employee do not remain.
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
                // Rethrows as a plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Moves the dropdown by ROWNO in the cached employee table, where ROWNO 0 is the first row
        /// and the row count minus one is the last.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

            // Total count here is the full number of rows, used for the "last" lookup and the
            // "next" bound.
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;

                // Finds the current employee's ROWNO and selects the row before it;
                // MoveButtonDisable disables Previous at ROWNO 0.
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;

                // Finds the current employee's ROWNO and selects the row after it.
                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;

                case "last":
                    // With 5 cached employees this selects ROWNO 4.
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // Uses the first matching row of the Select result for the new dropdown value.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                // This return leaves the connection open and skips the button refresh.
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel5_DataBind();

            CloseDB();
            MoveButtonDisable();
        }

        /// <summary>
        /// Enables or greys out the paging buttons from the selected employee's ROWNO, changing the
        /// CSS classes to the "Bw" variants when disabled.
        /// </summary>
        private void MoveButtonDisable()
        {
            if ((DataTable)ViewState["TempEmployee"] != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
            {
                // Finds the cached row of the selected employee to read its ROWNO.
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            }

            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                // Here the total is the last index; with 5 employees it is 4, so ROWNO 4 disables
                // Next and Last.
                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // At the first row, First and Previous are disabled.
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
            // With one employee both index and total are 0, so all four paging buttons are
            // disabled; an empty selection gives the same result.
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
