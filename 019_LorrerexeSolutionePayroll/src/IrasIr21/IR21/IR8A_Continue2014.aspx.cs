/*
 * Maintains one continuation record per employee and year in table IRDX8A (REC_ID "O"), made up of
 * seven benefit amounts, through a page with an employee dropdown, record navigation and
 * New/Save/Delete/Cancel buttons. Page_Load builds the CommonClass request context from the
 * LoginToken and EPayrollToken session objects. On first load it also caches the employee list in
 * session "TempEmployee", fills the dropdown and binds the detail fields. Handlers that read data
 * open DbConn, call the adapter and close it again, and TabPanel4_DataBind expects the connection
 * to be open already. The current employee is carried between requests in session keys IR21.EMP_NO
 * and IR21.EDIT_EMP_NO, while btnSave.CommandArgument chooses between update ("Edit") and insert
 * ("Save"). Inserting a record also seeds IR8AREC rows from IR8ATBL when the employee has none for
 * that year.
 */
#region Using Directive
using System;



using System.Data;

using System.Linq;


using System.Web;

using System.Web.Security;

using System.Web.UI;

using System.Web.UI.HtmlControls;

using System.Web.UI.WebControls;

using System.Web.UI.WebControls.WebParts;


using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

using System.Collections.Generic;

using CustomDropDown;

using Lorrerex.WebUtil;
using AmplPayroll;
using Lorrerex.eSolution.ePayroll.Core;
using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;


#endregion
namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR8A_Continue2014 : EPayrollBasePage
    {
        /// <summary>
        /// Recreated before each adapter call in the handlers below; after a failed call, the error
        /// text is read from its ErrMsg.
        /// </summary>
        private IRASAdapter irasAdapter;
        /// <summary>
        /// Session login context read in Page_Load; its Year drives every year-keyed query and
        /// insert on this page.
        /// </summary>
        private LoginToken loginToken;

        #region "Declaration"

        /// <summary>
        /// Holds the last DataTable.Select result over the cached employee table; Paginate and
        /// MoveButtonDisable share it within one request.
        /// </summary>
        DataRow[] dr = null;

        /// <summary>
        /// Request context (company, year, periods, user, query strings) filled in Page_Load and
        /// passed to the adapters; its sYear is the YEAR key for IRDX8A reads and writes.
        /// </summary>
        CommonClass item = new CommonClass();

        /// <summary>
        /// Current employee number from session key IR21.EMP_NO; a null or empty session value
        /// yields an empty string, which Page_Load treats as no employee to load.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IR21.EMP_NO"] != null)
                {
                    if (Session["IR21.EMP_NO"].ToString() != string.Empty)
                        return Session["IR21.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Same null and empty handling as EMP_NO, for key IR21.EDIT_EMP_NO.
        /// </summary>
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IR21.EDIT_EMP_NO"] != null)
                {
                    if (Session["IR21.EDIT_EMP_NO"].ToString() != string.Empty)
                        return Session["IR21.EDIT_EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Set from the LoginToken on every request; it is the YEAR for the IR8AREC existence check
        /// and the seeded rows in btnSave_Click.
        /// </summary>
        string Year = string.Empty;
        string sPeriod = string.Empty;
        /// <summary>
        /// Result of CommonAdapter.CalendarDays for Year, written as DAY into each seeded IR8AREC
        /// row.
        /// </summary>
        int iCalendarYear = 0;
        /// <summary>
        /// One-based ROWNO of the selected employee in the cached table, set by MoveButtonDisable;
        /// each request gets a new page instance, so this is 0 again on every postback.
        /// </summary>
        int intCurIndex = 0;
        /// <summary>
        /// Row count of the cached employee table, recomputed in Paginate and MoveButtonDisable
        /// before use.
        /// </summary>
        int intTotalcount = 0;

        #endregion
        #region "PAGE LOAD"
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor a = (HtmlAnchor)Master.FindControl("tab7");
            a.Attributes.Add("class", "pressed");

            // Set before any OpenDB call on this request.
            DbConn.IsEncrypt = EPayrollSession.IsEncrypt;
            loginToken = Session["LoginToken"] as LoginToken;
            EPayrollToken ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal EMSGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

            // A company code of ALL, in any case, sends the user to company selection, and nothing
            // further is loaded.
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }

            #region "Load Page"
            // An Edit_EmpNo query string wins and is stored in both session keys; otherwise
            // add_new_emp_no is used (setting IsAddNew), then IR21.EDIT_EMP_NO. With none of them,
            // IR21.EMP_NO keeps whatever it held before.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else
            {
                if (Session["add_new_emp_no"] != null)
                {
                    Session["IR21.EMP_NO"] = ((string)Session["add_new_emp_no"]);
                    item.UDEditEmpNo = ((string)Session["add_new_emp_no"]);
                    item.IsAddNew = true;
                }
                else if (Session["IR21.EDIT_EMP_NO"] != null)
                {
                    item.UDEditEmpNo = ((string)Session["IR21.EDIT_EMP_NO"]);
                    Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                    Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is one past the payroll year, e.g. 2014 gives 2015.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;

                // Bounds of the login month: month 2 of 2014 gives a from date parsed from
                // "01/2/2014" with the current culture's date format, and a to date of 1 Mar 2014
                // minus one day, i.e. 28 Feb 2014.
                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

                // yyyyMM period strings spanning the login year and the year before, e.g. 2014
                // gives 201401 to 201412 and 201301 to 201312.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the login employee number when the payroll token carries no user
                // id.
                if (String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                // Only SINGAPORE maps to a currency code; any other country leaves sCountryCode as
                // it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = EMSGlobal.EmsGlobalQuery();

            // Read again from the session LoginToken, the same object the loginToken field holds.
            Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            iCalendarYear = CommonAdapter.CalendarDays(Year);
            #endregion

            if (!Page.IsPostBack)
            {
                // The default mode is update; btnNew_Click switches it to insert.
                btnSave.CommandArgument = "Edit";

                OpenDB();
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
                    // Loads the employee into table Temp; on failure the error is shown and the
                    // rest of first-load setup is skipped.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // The dropdown is preselected only when the employee exists and also appears
                    // in the list.
                    bool bFound = DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0;

                    // Must run before ddlEmployee_DataBind, which reads the TempEmployee table
                    // this refreshes; if the refresh fails, the dropdown uses any table already
                    // cached, or fetches its own list when none is cached.
                    Employee_GetAll();

                    ddlEmployee_DataBind();
                    if (bFound && ddlEmployee.Items.FindByValue(EMP_NO) != null)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }
                    TabPanel4_DataBind();
                }

                // With no employee selected, this leaves all four move buttons disabled.
                MoveButtonDisable();
                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                CloseDB();
            }

            // Runs on postbacks too, so an empty employee list keeps every edit button disabled.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }

            JqueryConfirmDialog(85);

        }
        #endregion

        #region "btnHidden_Click"
        /// <summary>
        /// Reloads the detail for the dropdown's selection and records it in IR21.EMP_NO; unlike
        /// ddlEmployee_SelectedIndexChanged, it leaves the move buttons as they are.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel4_DataBind();
            CloseDB();
        }
        #endregion

        #region "ddlEmployee_SelectedIndexChanged"
        /// <summary>
        /// Refreshes IR21.EMP_NO, the detail fields and the move buttons for the newly chosen
        /// employee, all on one open connection.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel4_DataBind();
            MoveButtonDisable();
            CloseDB();
        }
        #endregion

        #region "btnNew_Click"
        /// <summary>
        /// Switches btnSave to insert mode. TabPanel4_Clear disables Panel3, so the panel is
        /// re-enabled after the clear so that new values can be typed.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;

            TabPanel4_Clear();
            Panel3.Enabled = true;
        }
        #endregion

        #region "btnSave_Click"
        /// <summary>
        /// Writes the seven amounts either as an update of the existing IRDX8A row or, in "Save"
        /// mode, as a new row, then rebinds and returns the page to update mode.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();

            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();

            Dictionary<string, object> dicData = new Dictionary<string, object>();
            // Group separators are stripped so that bound values round-trip: "1,234.50" parses to
            // 1234.5. Empty or non-numeric text makes float.Parse throw before anything is
            // written.
            dicData.Add("EDUCATIOANL_EXPENSE", float.Parse(txtEducationExpenses.Text.Replace(",", "")));
            dicData.Add("NON_MONETORY_AWARD", float.Parse(txtNonMoneratryAwds.Text.Replace(",", "")));
            dicData.Add("CLUD_FEE", float.Parse(txtEntranceTransfer.Text.Replace(",", "")));
            dicData.Add("ASSET_GAIN", float.Parse(txtGainsFromAssets.Text.Replace(",", "")));
            dicData.Add("VEHICLE_COST", float.Parse(txtFullCostofMotor.Text.Replace(",", "")));
            dicData.Add("CAR_BENEFIT1", float.Parse(txtCarBenefit.Text.Replace(",", "")));
            dicData.Add("OTHER_BENEFIT1", float.Parse(txtOtherBehefit.Text.Replace(",", "")));
            dicData.Add("YEAR", item.sYear);

            // The update is keyed on employee, year and REC_ID "O", and this path runs outside a
            // transaction.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> dicWhereClause = new Dictionary<string, object>();
                dicWhereClause.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dicWhereClause.Add("YEAR", item.sYear);
                dicWhereClause.Add("REC_ID", "O");

                if (!irasAdapter.IRDX8A_Update(ref DbConn, dicData, dicWhereClause, false))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                }
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // The insert adds the key columns and a fixed FURNITURE_INDICATOR of N to the
                // amounts.
                dicData.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dicData.Add("REC_ID", "O");
                dicData.Add("FURNITURE_INDICATOR", "N");

                // The IRDX8A insert and any IR8AREC seeding share one transaction, so a failure at
                // any step rolls all of it back.
                DbConn.TransBegin();
                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", dicData))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                else
                {
                    //To handle the multi-user simultaneous action

                    bool bExists = false;
                    EMSGlobal EMSGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                    DataTable irasAdapterresult = new DataTable();

                    // The seeding below runs only when bExists comes back false from this check on
                    // IR8AREC by EMPCODE and YEAR.
                    EMSGlobal.CheckHasRecord(ref DbConn, true, ref bExists, "IR8AREC", "EMPCODE", "YEAR",
                            ddlEmployee.SelectedValue, Year);

                    if (!bExists)
                    {
                        if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref irasAdapterresult))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        // Each IR8ATBL row becomes one IR8AREC row with its CODE and DESC, zero
                        // UNIT and TOTAL, and DAY from iCalendarYear; five template rows give five
                        // IR8AREC rows.
                        foreach (DataRow dr in irasAdapterresult.Rows)
                        {
                            Dictionary<string, object> dicData1 = new Dictionary<string, object>();
                            dicData1.Add("CODE", dr["CODE"]);
                            dicData1.Add("DESC", dr["DESC"]);
                            dicData1.Add("UNIT", 0);
                            dicData1.Add("EMPCODE", ddlEmployee.SelectedValue);
                            dicData1.Add("YEAR", Year);
                            dicData1.Add("DAY", iCalendarYear);
                            dicData1.Add("TOTAL", 0);
                            dicData1.Add("REC_ID", "O");

                            if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", dicData1))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }
                        }
                    }
                }

                DbConn.TransCommit();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }

            TabPanel4_DataBind();
            CloseDB();

            // Writes the current IR21.EMP_NO back to all three keys. Because add_new_emp_no is now
            // set, the next Page_Load without a query string takes that branch and sets IsAddNew.
            Session["IR21.EMP_NO"] = EMP_NO;
            Session["IR21.EDIT_EMP_NO"] = EMP_NO;
            Session["add_new_emp_no"] = EMP_NO;

            // After any save, the page returns to update mode with Delete available.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }
        #endregion

        #region "btnDelete_Click"
        /// <summary>
        /// Removes the employee's IRDX8A row and then the IR8AREC rows for the year, using one key
        /// dictionary for both; the commit happens only after both deletes succeed.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            dicData.Add("YEAR", item.sYear);
            dicData.Add("REC_ID", "O");

            OpenDB();
            DbConn.TransBegin();

            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, dicData, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
            }
            else if (!irasAdapter.IR8AREC_Delete(ref DbConn, dicData, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
            }
            else
            {
                DbConn.TransCommit();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                TabPanel4_DataBind();
                CloseDB();
            }
        }
        #endregion

        #region "Cancel_Click"
        /// <summary>
        /// Discards unsaved edits by rebinding the stored values for the selected employee.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel4_DataBind();
            CloseDB();
            Session["IR21.EMP_NO"] = ddlEmployee.SelectedValue;
        }
        #endregion

        #region "btnImport_Click"
        protected void btnImport_Click(object sender, EventArgs e)
        {

        }
        #endregion
        #region Function
        #region "Dropdown List Binding"
        /// <summary>
        /// Fills the dropdown from the TempEmployee session table, or from
        /// CommonAdapter.GetAllEmployee when nothing is cached; if that fetch fails, the list is
        /// left empty.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();

            ddlEmployee.Items.Clear();

            if (Session["TempEmployee"] == null)
            {
                CommonAdapter c = new CommonAdapter();
                if (!c.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dt = ((DataTable)Session["TempEmployee"]);
            }

            // Inside these loops, item is the local EMPCODELIST, which hides the page's
            // CommonClass field passed to the call above.
            List<EMPCODELIST> items = new List<EMPCODELIST>();
            foreach (DataRow dr in dt.Rows)
            {
                EMPCODELIST item = new EMPCODELIST();
                item.EMPNO = (dr["EMP_NO"]).ToString().Trim();
                item.EMPNAME = (dr["EMP_NAME"]).ToString().Trim();
                items.Add(item);
            }

            foreach (var item in items)
            {
                const int IDCARD_LENGTH = 12;
                // The text is the number padded to 12 with non-breaking spaces, which HTML does
                // not collapse, then a bar and the name: S1234 gets seven padding characters
                // before |name. PadRight(0) leaves the name unchanged, and the item value stays
                // the bare number.
                string lblCodeDesc = String.Format("{0}|{1}",
                    (item.EMPNO).PadRight(IDCARD_LENGTH, '\u00A0').ToString(),//nric
                    (item.EMPNAME).PadRight(0, '\u00A0'));//Employee Name

                ddlEmployee.Items.Add(new ListItem(lblCodeDesc, item.EMPNO.ToString()));
            }
        }
        #endregion

        #region "Employee Get All"
        /// <summary>
        /// Loading the employee list into the session
        /// </summary>
        private void Employee_GetAll()
        {
            // Uses GetAllEmployee_IR21, a different call from the fallback in
            // ddlEmployee_DataBind; on failure, any previously cached table stays in session.
            CommonAdapter c = new CommonAdapter();
            DataTable dt = new DataTable();
            if (!c.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                // Keying on EMP_NO makes the table reject duplicate employee numbers; setting the
                // key throws if the fetched rows already contain a duplicate. Paginate and
                // MoveButtonDisable rely on this table's ROWNO column as a one-based position.
                DataColumn[] key = new DataColumn[1];
                key[0] = dt.Columns["EMP_NO"];
                dt.PrimaryKey = key;
                Session["TempEmployee"] = dt;
            }
        }
        #endregion
        #region "Bind IR21 Detail"
        /// <summary>
        /// Filling the data in the detail page
        /// </summary>
        private void TabPanel4_DataBind()
        {
            try
            {
                // Needs DbConn opened by the caller. Reads the IRDX8A row for the selected
                // employee, login year and REC_ID "O"; on failure it closes the connection itself
                // and returns with the fields unchanged.
                irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), item.sYear, "", "", "O"))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }
                DataRow dr = null;

                // With a row present, the page is in edit mode with New disabled. With no row, the
                // fields are cleared and only New is enabled, so the record must be created first.
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    // Each amount is shown with two decimals and group separators, e.g. 1234.5 as
                    // 1,234.50 under an en-US style culture; an empty column shows 0.00.
                    txtEducationExpenses.Text = dr["EDUCATIOANL_EXPENSE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["EDUCATIOANL_EXPENSE"].ToString().Trim())) : "0.00";
                    txtNonMoneratryAwds.Text = dr["NON_MONETORY_AWARD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["NON_MONETORY_AWARD"].ToString().Trim())) : "0.00";
                    txtEntranceTransfer.Text = dr["CLUD_FEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["CLUD_FEE"].ToString().Trim())) : "0.00";
                    txtGainsFromAssets.Text = dr["ASSET_GAIN"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["ASSET_GAIN"].ToString().Trim())) : "0.00";
                    txtFullCostofMotor.Text = dr["VEHICLE_COST"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["VEHICLE_COST"].ToString().Trim())) : "0.00";
                    txtCarBenefit.Text = dr["CAR_BENEFIT1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["CAR_BENEFIT1"].ToString().Trim())) : "0.00";
                    txtOtherBehefit.Text = dr["OTHER_BENEFIT1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["OTHER_BENEFIT1"].ToString().Trim())) : "0.00";
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    Panel3.Enabled = true;
                }
                else
                {
                    TabPanel4_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    Panel3.Enabled = false;
                }

            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }
        #endregion
        #region "TabPanel4 Clear"
        /// <summary>
        /// clear the details page
        /// </summary>
        private void TabPanel4_Clear()
        {
            // Clears to "0" rather than the "0.00" that binding produces; both forms parse in
            // btnSave_Click.
            txtEducationExpenses.Text = "0";
            txtNonMoneratryAwds.Text = "0";
            txtEntranceTransfer.Text = "0";
            txtGainsFromAssets.Text = "0";
            txtFullCostofMotor.Text = "0";
            txtCarBenefit.Text = "0";
            txtOtherBehefit.Text = "0";

            Panel3.Enabled = false;
        }
        #endregion
        #region "Paginate"
        /// <summary>
        /// Pagination
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            // Handler shared by the four move buttons; CommandArgument is compared in lower case.
            const string MOVE_FIRST = "first";
            const string MOVE_PREV = "prev";
            const string MOVE_NEXT = "next";
            const string MOVE_LAST = "last";

            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            // Reads the cached employee table, so that table must have been filled on first load.
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case MOVE_FIRST:
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=1");
                    break;
                case MOVE_PREV:
                    if (intTotalcount > 0)
                    {
                        // Finds the current employee's row, doubling single quotes so the number
                        // is a valid filter literal, then selects the row with ROWNO one less:
                        // current 5 gives ROWNO 4.
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case MOVE_NEXT:
                    // intCurIndex is still 0 here, so this check only requires at least two cached
                    // employees; the target is the current ROWNO plus one.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case MOVE_LAST:
                    // Relies on ROWNO running from 1 to n, so the last row's ROWNO equals the row
                    // count.
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;
            }

            // The row found above becomes the dropdown selection before the detail is rebound.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            OpenDB();
            TabPanel4_DataBind();
            CloseDB();

            // A second connection refreshes IR21.EMP_NO for the new selection, then the move
            // buttons are updated.
            OpenDB();
            irasAdapter = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                
                CloseDB();
                MoveButtonDisable();
            }
        }
        #endregion
        #region "Move Button Disable"
        /// <summary>
        /// Disabling the move buttons
        /// </summary>
        private void MoveButtonDisable()
        {
            // With nothing selected, all four move buttons are disabled and given their Bw CSS
            // classes.
            if (ddlEmployee.SelectedValue == "")
            {
                //disable the move buttons
                btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
            }
            else
            {
                if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
                    dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                // The current position is the selected employee's ROWNO, taken from the Select
                // just above.
                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;
                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;
                // An AddNew command argument on btnNew disables all four move buttons, whatever
                // the position.
                if (btnNew.CommandArgument == "AddNew")
                {
                    btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
                }
                else
                {
                    // First and Previous are off at position 1, and Last and Next are off when the
                    // position equals the count. With 10 employees at ROWNO 10, only First and
                    // Previous stay enabled; with a single employee, all four are disabled.
                    if (intCurIndex == 1 || intCurIndex == -1)
                    {
                        //disable first buttons
                        btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                        btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                    }
                    else
                    {
                        //enable first buttons
                        btnFirst.Enabled = true; btnFirst.CssClass = "moveFirst";
                        btnPrevious.Enabled = true; btnPrevious.CssClass = "movePrevious";
                    }

                    if (intCurIndex == intTotalcount)
                    {
                        btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                        btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
                    }
                    else
                    {
                        btnLast.Enabled = true; btnLast.CssClass = "moveLast";
                        btnNext.Enabled = true; btnNext.CssClass = "moveNext";
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
