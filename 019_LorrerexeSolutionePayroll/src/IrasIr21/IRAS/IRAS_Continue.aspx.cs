/*
 * Shows and edits one employee's yearly benefit amounts (education expense, non-monetary award,
 * club fee, asset gain, vehicle cost, car benefit, other benefit, life insurance) through the
 * IRDX8A adapter calls. Page_Load fills the shared CommonClass settings from the session tokens
 * and picks the employee to show. On the first load it also caches the employee list in ViewState,
 * binds the record and sets the navigation buttons. Each handler opens DbConn, runs adapter calls,
 * rebinds through TabPanel4_DataBind and closes the connection. Session keys such as "IRAS.EMP_NO"
 * carry the current employee between requests, and btnSave.CommandArgument decides whether Save
 * updates ("Edit") or inserts ("Save").
 */
#region Namespace

using System;
using System.Data;

using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;
using System.Collections.Generic;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public class IRAS_Continue : EPayrollBasePage
    {
        #region Private Variables

        /// <summary>
        /// Settings object rebuilt by Page_Load on every request and passed to
        /// CommonAdapter.GetAllEmployee and IRASAdapter.GetBonusDeclaredDate, so those calls see
        /// the company, year and period ranges set there.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass item = new Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass();
        IRASAdapter irasAdapter = null;

        LoginToken loginToken;
        EPayrollToken ePayrollToken;

        /// <summary>
        /// Holds the rows returned by DataTable.Select on the cached employee table; Paginate and
        /// MoveButtonDisable both overwrite it.
        /// </summary>
        DataRow[] dr;
        string sPeriod = string.Empty;
        string Year = string.Empty;
        int iCalendarYear;
        /// <summary>
        /// Navigation counters; Paginate stores the row count in intTotalcount, while
        /// MoveButtonDisable stores the last zero-based index (count minus one).
        /// </summary>
        int intCurIndex; int intTotalcount;
        #endregion

        #region Controls

        protected UpdatePanel UpdatePanel1;
        protected HtmlInputHidden hfID;
        protected ValidationSummary vsDetail;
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
        protected TextBox txtEducationExpenses;
        protected TextBox txtNonMoneratryAwds;
        protected TextBox txtEntranceTransfer;
        protected TextBox txtGainsFromAssets;
        protected TextBox txtFullCostofMotor;
        protected TextBox txtCarBenefit;
        protected TextBox txtOtherBehefit;
        protected TextBox txtLifeInsurance;
        protected Button btnHidden;

        #endregion

        #region Session
        /// <summary>
        /// Gives string.Empty when the session key is missing or blank, so callers test against
        /// string.Empty rather than null.
        /// </summary>
        private string EMP_NO
        {
            get { return (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty) ? Session["IRAS.EMP_NO"].ToString() : string.Empty; }
        }

        private string EDIT_EMP_NO
        {
            get { return (Session["IRAS.EDIT_EMP_NO"] != null && Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty) ? Session["IRAS.EDIT_EMP_NO"].ToString() : string.Empty; }
        }
        /// <summary>
        /// Batch indicator: "O" and "A" choose the record-type label in Page_Load; the value also
        /// filters every record read, update and delete and is written into inserted rows.
        /// </summary>
        private string SESSION_BATCH
        {
            get { return (Session["IRAS.BATCH"] != null && Session["IRAS.BATCH"].ToString() != string.Empty) ? Session["IRAS.BATCH"].ToString() : string.Empty; }

        }

        private string SESSION_SelectedCompanyCode
        {
            get { return (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty) ? Session["IRAS.SelectedCompanyCode"].ToString() : string.Empty; }

        }

        #endregion

        #region Event

        #region Page事件

        /// <summary> 
        /// Initialise page state, bind employee data and register the confirmation dialog
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)Master.FindControl("tab4")).Attributes.Add("class", "pressed");

            // Cleared on every request, postbacks included.
            Session["success_year_off_assessment"] = null;
            Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            EMSGlobal ayrollGlobal = new EMSGlobal();

            // In the multi-company mode the company comes from the selected-company session key;
            // otherwise it comes from the token, and "ALL" stops the load with a warning before
            // any employee data is bound.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                item.sCompanyCode = SESSION_SelectedCompanyCode;
            }
            else
            {
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.", false);
                    return;
                }
            }

            #region Manage Employee

            // Employee resolution order: the query string wins, then "add_new_emp_no", then the
            // stored edit key. Only the second branch sets IsAddNew. Because btnSave_Click sets
            // "add_new_emp_no", a later load without a query string takes that branch.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else if (Session["add_new_emp_no"] != null)
            {
                Session["IRAS.EMP_NO"] = Session["add_new_emp_no"];
                item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                item.IsAddNew = true;
            }
            else if (Session["IRAS.EDIT_EMP_NO"] != null)
            {
                item.UDEditEmpNo = (string)Session["IRAS.EDIT_EMP_NO"];
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            #endregion

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The assessment year is the login year plus one, e.g. login year "2023" gives
                // 2024.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Both dates are parsed from day-first text with Convert.ToDateTime, which uses
                // the thread's current culture, so "31/12/2023" parses only under a culture that
                // reads dd/MM.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";

                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                item.UDRecordType = "A8A";

            }

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the login employee number when the token carries no user id.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" maps to a currency code; any other country leaves sCountryCode
                // as it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = ayrollGlobal.EmsGlobalQuery();
            item.sBatchIndicator = SESSION_BATCH;

            lblSelectedCompany.Text = item.sCompanyCode;
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;
            // Any batch value other than "O" or "A", including an empty one, blanks the label.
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

            // First load only; on postbacks the page relies on the ViewState employee table and
            // the state the controls already hold.
            if (!IsPostBack)
            {
                Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);
                                
                // The form starts in update mode; only btnNew_Click switches Save to insert.
                btnSave.CommandArgument = "Edit";

                OpenDB();
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    // Loads the employee into the "Temp" table of DbConn's dataset; on failure the
                    // error is shown and binding stops before the list is filled.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                        CloseDB();
                        return;
                    }

                    // Get all employee
                    Employee_GetAll();

                    // Employee Name
                    ddlEmployee_DataBind();

                    // Select Employee Value
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        // Set after ddlEmployee_DataBind has filled the items, and only when the
                        // employee row was found; TabPanel4_DataBind and MoveButtonDisable then
                        // read this selection.
                        ddlEmployee.SelectedValue = EMP_NO;
                    }

                    // Data Binding
                    TabPanel4_DataBind();

                    // Move Button Disable
                    MoveButtonDisable();

                }

                if (ddlEmployee != null)
                {
                    // Runs even when no employee was resolved, so the count reflects whatever the
                    // list holds.
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }


                CloseDB();
            }

            // Registered on every request, postbacks included.
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Disable Main panel when add new record
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // PreRender runs after the click handlers, so this reflects the button state they
            // left. When no record exists New is enabled and the panel is locked; after clicking
            // New the panel opens for input.
            pnlMain.Enabled = !btnNew.Enabled;
        }

        #endregion

        #region Button事件

        /// <summary>
        /// Hidden button
        /// Used to refresh form
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {           
            // Refreshes the record for the selected employee without recomputing the navigation
            // buttons.
            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Keeps the session employee in step with the row actually returned, not the raw
                // drop-down value.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel4_DataBind();

            CloseDB();
        }


        /// <summary>
        /// Employee name in drop down list index change
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same reload as btnHidden_Click, followed by a navigation button update for the new
            // position.
            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            // Data Binding
            TabPanel4_DataBind();


            // Move Button Disable
            MoveButtonDisable();


            CloseDB();
        }      

        /// <summary>
        /// Add New
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // Switches Save to insert mode and resets every amount to "0"; the record is written
            // only when Save is clicked.
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;           

            TabPanel4_Clear();
        }
        /// <summary>
        /// Strips spaces and thousands separators before parsing, e.g. "1,234.50" gives 1234.50.
        /// Convert.ToDecimal throws a FormatException on empty or non-numeric text, so a blank
        /// field stops the save with an exception.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }
        /// <summary>
        /// Save, Edit
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The year is the first four characters of the login period, e.g. "202306" gives
            // "2023"; Substring throws when the period is shorter than four characters.
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // Maps column names to values; the same dictionary serves as the SET list for an
            // update or the column list for an insert.
            Dictionary<string, object> Connection = new Dictionary<string, object>();
            Connection.Add("EDUCATIOANL_EXPENSE", ConvertToDecimal(txtEducationExpenses.Text.Trim()));
            Connection.Add("NON_MONETORY_AWARD", ConvertToDecimal(txtNonMoneratryAwds.Text.Trim()));
            Connection.Add("CLUD_FEE", ConvertToDecimal(txtEntranceTransfer.Text.Trim()));
            Connection.Add("ASSET_GAIN", ConvertToDecimal(txtGainsFromAssets.Text.Trim()));
            Connection.Add("VEHICLE_COST", ConvertToDecimal(txtFullCostofMotor.Text.Trim()));
            Connection.Add("CAR_BENEFIT1", ConvertToDecimal(txtCarBenefit.Text.Trim()));
            Connection.Add("OTHER_BENEFIT1", ConvertToDecimal(txtOtherBehefit.Text.Trim()));
            Connection.Add("LIFE_INSURANCE", ConvertToDecimal(txtLifeInsurance.Text.Trim()));

            Connection.Add("BATCH_IND", SESSION_BATCH);
            // Company code comes from the same source Page_Load used, so the saved row matches the
            // rows TabPanel4_DataBind reads.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                Connection.Add("COMPANYCODE", lblSelectedCompany.Text);
            }
            else
            {
                Connection.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
            }

            OpenDB();
            irasAdapter = new IRASAdapter();
            // An update matches the row by the hidden ID from TabPanel4_DataBind plus employee,
            // year and batch; an empty hfID makes Convert.ToInt32 throw.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> DicWhere = new Dictionary<string, object>();
                DicWhere.Add("ID", Convert.ToInt32(hfID.Value));
                DicWhere.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                DicWhere.Add("YEAR", Year);
                DicWhere.Add("BATCH_IND", SESSION_BATCH);
              
                if (!irasAdapter.IRDX8A_Update(ref DbConn, Connection, DicWhere, false))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    CloseDB();
                    return;
                }

                // Show Message
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);

            }
            else if (btnSave.CommandArgument == "Save")
            {
                // The insert and the optional IR8A_ADJ row are committed together at TransCommit.
                DbConn.TransBegin();

                // An insert adds fixed defaults for the columns this form does not edit.
                Connection.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                Connection.Add("YEAR", Year);
                Connection.Add("ID_TYPE", "F");
                Connection.Add("REC_ID", "O");
                Connection.Add("QHQ_STATUS", "");
                Connection.Add("GRATUITY_REMARK", "NA");
                Connection.Add("DETAIL_SHARE", "NA");
                Connection.Add("BENEFIT_REMARK", "NA");
                Connection.Add("LUMPSUM_DESC1", "NA");
                Connection.Add("LUMPSUM_DESC2", "NA");
                Connection.Add("TAX_REMARK", "NA");
                Connection.Add("NO_OF_EMP_SHARE", "0");
                Connection.Add("INCOME_TAX", "N");

                DataTable TempTable = new DataTable();
                    
                 // The bonus date is copied when the lookup returns a non-empty value and stored
                 // as DBNull otherwise; if the lookup itself returns false, the column is not
                 // added at all.
                 if (irasAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref TempTable))
                 {
                     if (TempTable != null && TempTable.Rows.Count > 0 && TempTable.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                     {
                         Connection.Add("1998_BONUS_DECLARED", Convert.ToDateTime(TempTable.Rows[0]["1998_BONUS_DECLARED"]));
                     }
                     else
                     {
                         Connection.Add("1998_BONUS_DECLARED",  DBNull.Value);
                     }
                 }
                 

                if (!irasAdapter.IRDX8A_Insert(ref DbConn, Connection, null, true))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    CloseDB();
                    return;
                }

                bool bUpdatedAdj = false;

                // For an amendment batch, one IR8A_ADJ row of type "C" is added for the employee
                // and year only when none exists yet, so repeated saves do not add duplicates.
                if (SESSION_BATCH == "A")
                {
                    bool bHasRecord = false;
                    EMSGlobal EmsGlobal = new EMSGlobal();
                    EmsGlobal.CheckHasRecord(ref DbConn, true, ref bHasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", ddlEmployee.SelectedValue, Year, "C", "A");

                    if (!bHasRecord)
                    {
                        Dictionary<string, object> IR8A_ADJ = new Dictionary<string, object>();

                        // The existence check above uses the drop-down value, while this row takes
                        // the employee from the session key.
                        IR8A_ADJ.Add("EMPCODE", EMP_NO);
                        IR8A_ADJ.Add("IRYEAR", Year);
                        IR8A_ADJ.Add("TYPE", "C");
                        IR8A_ADJ.Add("BATCH_IND", "A");


                        if (EPayrollSession.IsMcoVersion == "1")
                        {
                            IR8A_ADJ.Add("COMPANYCODE", lblSelectedCompany.Text);
                        }
                        else
                        {
                            IR8A_ADJ.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
                        }

                        // A failed insert here rolls back the transaction, removing the IRDX8A row
                        // inserted just before.
                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", IR8A_ADJ))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        bUpdatedAdj = true;
                    }
                }

                DbConn.TransCommit();

                // The message tells the user whether an amendment row was generated along with the
                // save.
                if (bUpdatedAdj)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully.<br>System will auto generate IR8A Amendment.", false);
                } else {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }

                // Data Binding
                TabPanel4_DataBind();

                // Employee No saved for view record
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                // Both session keys point at the saved employee so later loads reopen this record.
                Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
            }

            CloseDB();           

            // After any successful save the form returns to update mode, with New disabled and
            // Delete enabled.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Delete
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // The delete matches on employee, year and batch only, not on the hidden ID; the
            // rebind that follows then finds no row, zeroes the form and re-enables New.
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> Connection = new Dictionary<string, object>();
            Connection.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            Connection.Add("YEAR", Year);
            Connection.Add("BATCH_IND", SESSION_BATCH);

            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, Connection, false))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                CloseDB();
                return;
            }

            // Show Message
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);

            // Data Binding
            TabPanel4_DataBind();

            CloseDB();
        }

        /// <summary>
        /// Cancel
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Rebinding throws away unsaved edits and restores the button state from the stored
            // record, which also undoes a pending New.
            OpenDB();

            TabPanel4_DataBind();

            CloseDB();
             
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        /// <summary>
        /// Has no body, so clicking it changes nothing on the page.
        /// </summary>
        protected void btnImport_Click(Object sender, EventArgs e)
        {

        }

        #endregion


        #endregion

        #region Methods

        #region DataBind

        /// <summary>
        /// Employee Name
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            {
                // Uses the ViewState copy when present. Otherwise it fetches the list again
                // without caching it, so only Employee_GetAll fills the cache.
                DataTable Temp_dtbl = new DataTable();
                string displayCol = "";

                ddlEmployee.Items.Clear();

                if (ViewState["TempEmployee"] == null)
                {
                    CommonAdapter clsCommonAdapter = new CommonAdapter();
                    if (!clsCommonAdapter.GetAllEmployee(ref DbConn, false, item, ref Temp_dtbl))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                        return;
                    }
                }
                else
                {
                    Temp_dtbl = (DataTable)ViewState["TempEmployee"];
                }

                // Display text depends on EmployeeDisplaySequence: "1" gives "NAME [NO]", "2"
                // gives the name alone, anything else gives "NO [NAME]". The item value is always
                // the trimmed EMP_NO.
                if (Temp_dtbl != null && Temp_dtbl.Rows.Count > 0)
                {
                    foreach (DataRow dr in Temp_dtbl.Rows)
                    {
                        if (EPayrollSession.EmployeeDisplaySequence == "1")
                        {
                            displayCol = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                        }
                        else if (EPayrollSession.EmployeeDisplaySequence == "2")
                        {
                            displayCol = dr["EMP_NAME"].ToString().Trim();
                        }
                        else
                        {
                            displayCol = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";
                        }

                        string empNo = dr["EMP_NO"].ToString().Trim();

                        // Text is upper-cased unless IsNotAutoUpperCase is "1"; only the display
                        // text changes, never the value.
                        if (EPayrollSession.IsNotAutoUpperCase != "1")
                        {
                            displayCol = displayCol.ToUpper();
                        }

                        ddlEmployee.Items.Add(new ListItem(displayCol, empNo));
                    }
                }
            }
        }

        /// <summary>
        /// Get all employee
        /// </summary>
        private void Employee_GetAll()
        {
            // Fetches every employee and caches the table in ViewState; Paginate and
            // MoveButtonDisable rely on its ROWNO column as a zero-based position.
            CommonAdapter clsCommonAdapter = new CommonAdapter();
            DataTable Temp_dtbl = new DataTable();
            if (!clsCommonAdapter.GetAllEmployee(ref DbConn, false, item, ref Temp_dtbl))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                return;
            }

            // The primary key on EMP_NO is kept with the cached table, so each employee number may
            // appear only once in it.
            Temp_dtbl.PrimaryKey = new DataColumn[1] { Temp_dtbl.Columns["EMP_NO"] };
            ViewState["TempEmployee"] = Temp_dtbl;
        }

        /// <summary>
        /// Databind for Form 8A
        /// </summary>
        private void TabPanel4_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();

                // The year is derived again from the login period, so this works on postbacks,
                // where the Year field starts empty.
                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // Reads the record for the selected employee, year, batch and company into the
                // "Temp" table, replacing the employee row loaded earlier under the same name.
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "O", SESSION_BATCH, item.sCompanyCode))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    CloseDB();
                    return;
                }

                DataRow drTempMain = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    drTempMain = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    hfID.Value = drTempMain["ID"].ToString();
                    // Amounts are shown with two decimals and group separators, e.g. 1234.5 gives
                    // "1,234.50", which ConvertToDecimal strips again on save. A null column gives
                    // "0.00".
                    txtEducationExpenses.Text = drTempMain["EDUCATIOANL_EXPENSE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drTempMain["EDUCATIOANL_EXPENSE"].ToString().Trim())) : "0.00";
                    txtNonMoneratryAwds.Text = drTempMain["NON_MONETORY_AWARD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drTempMain["NON_MONETORY_AWARD"].ToString().Trim())) : "0.00";
                    txtEntranceTransfer.Text = drTempMain["CLUD_FEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drTempMain["CLUD_FEE"].ToString().Trim())) : "0.00";
                    txtGainsFromAssets.Text = drTempMain["ASSET_GAIN"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drTempMain["ASSET_GAIN"].ToString().Trim())) : "0.00";
                    txtFullCostofMotor.Text = drTempMain["VEHICLE_COST"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drTempMain["VEHICLE_COST"].ToString().Trim())) : "0.00";
                    txtCarBenefit.Text = drTempMain["CAR_BENEFIT1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drTempMain["CAR_BENEFIT1"].ToString().Trim())) : "0.00";
                    txtOtherBehefit.Text = drTempMain["OTHER_BENEFIT1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drTempMain["OTHER_BENEFIT1"].ToString().Trim())) : "0.00";
                    // Life insurance is shown as stored, without two-decimal formatting, and falls
                    // back to "0".
                    txtLifeInsurance.Text = drTempMain["LIFE_INSURANCE"].ToString() != string.Empty ? drTempMain["LIFE_INSURANCE"].ToString().Trim() : "0";
                       
                    // An existing record puts the form in edit state: New disabled, Save and
                    // Delete enabled.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;

                }
                else
                {
                    // No record: the fields become "0" and only New is enabled, which makes
                    // Page_PreRender lock the panel.
                    TabPanel4_Clear();

                    // Disable Select Buttons
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception that carries only the original message text.
                throw new Exception(ex.Message);
            }

        }

        #endregion

        #region Clear
       
        /// <summary>
        /// TabPanel4 Clear
        /// </summary>
        private void TabPanel4_Clear()
        {
            // Resets use "0" without decimals, unlike the "0.00" that TabPanel4_DataBind shows for
            // null columns.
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
        /// Move to first, prev, next and last of the employee
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            // Handles first/prev/next/last, compared case-insensitively. Positions come from the
            // cached ROWNO column, e.g. with 10 employees "last" selects ROWNO 9. Prev and next
            // find the current ROWNO by EMP_NO and step one, so ROWNO 4 moves to 3 or 5.
            OpenDB();

            irasAdapter = new IRASAdapter();

            // Here the field holds the full row count, not the last index as in MoveButtonDisable.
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
                    if (intCurIndex < (intTotalcount - 1))
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // Takes the first matching row as the new selection before the record is reloaded.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            // Employee Information
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                return;
            }

            // Keeps the session employee in step with the navigated record.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            // Data Binding
            TabPanel4_DataBind();


            CloseDB();

            // Move Button Disable
            MoveButtonDisable();
        }

        /// <summary>
        /// Move Button Disable
        /// </summary>
        private void MoveButtonDisable()
        {
            // Finds the selected employee's ROWNO, which decides which navigation buttons stay
            // active.
            if (ViewState["TempEmployee"] != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
            {
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            }

            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                // Holds the last zero-based index, e.g. 5 employees give 4, so it can be compared
                // directly with the current ROWNO.
                intTotalcount = (((DataTable)ViewState["TempEmployee"]).Rows.Count) - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // At ROWNO 0 First and Previous are disabled and switched to their "Bw" style; with a
            // single employee both checks below hold, disabling all four buttons.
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

            // At the last index, e.g. ROWNO 4 of 5, Next and Last are disabled.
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
    }
}
