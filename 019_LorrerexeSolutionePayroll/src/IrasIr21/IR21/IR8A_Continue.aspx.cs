/*
 * Lets a user view, create, update and delete one employee's yearly amounts (education expense,
 * non-monetary award, club fee, asset gain, vehicle cost, car benefit, other benefit), stored
 * under record id "O" and keyed by employee code and year. Page_Load rebuilds the shared item
 * context from the session tokens on every request. On first load it caches the employee list in
 * Session["TempEmployee"], binds the dropdown from it and loads the selected employee's amounts.
 * Session["IRAS.EMP_NO"] carries the chosen employee between requests and pages. First, previous,
 * next and last navigation walks the cached list by its ROWNO column, and btnSave.CommandArgument
 * switches saving between update ("Edit") and insert ("Save").
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using AjaxControlToolkit;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public class IR8A_Continue : EPayrollBasePage
    {
        #region Common

        /// <summary>
        /// Rows from the last Select on the cached employee table; Paginate and MoveButtonDisable
        /// both overwrite it.
        /// </summary>
        DataRow[] dr = null;
        /// <summary>
        /// Login period, company, user and query strings, refilled in Page_Load on every request
        /// and passed to GetAllEmployee_IR21.
        /// </summary>
        CommonClass item = new CommonClass();
        private string Year = string.Empty;
        /// <summary>
        /// Day count from CommonAdapter.CalendarDays for the login year, written into the DAY
        /// column of the IR8AREC rows seeded on insert.
        /// </summary>
        private int iCalendarYear = 0;
        /// <summary>
        /// ROWNO of the selected employee, set only by MoveButtonDisable; page fields are rebuilt
        /// each request, so Paginate sees 0 here.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;

        private IRASAdapter irasAdapter;
        private LoginToken loginToken;

        //Store EMP_NO from IRAS Module
        private string EMP_NO
        {
            // An absent or empty session value comes back as string.Empty, which Page_Load treats
            // as no preselected employee.
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }

        #endregion

        #region Controls

        protected UpdatePanel UpdatePanel1;
        protected ValidationSummary vsDetail;
        protected DropDownList ddlEmployee;
        protected TextBox txtEmployeeName;
        protected TextBox txtEducationExpenses;
        protected TextBox txtNonMoneratryAwds;
        protected TextBox txtEntranceTransfer;
        protected TextBox txtGainsFromAssets;
        protected TextBox txtFullCostofMotor;
        protected TextBox txtCarBenefit;
        protected TextBox txtOtherBehefit;
        protected HtmlGenericControl footer;
        protected Button btnNew;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCancel;
        protected Label lblTotalCount;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Button btnNext;
        protected Button btnLast;
        protected ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label Label1;
        protected Button btnFakeEmpSearch;
        protected ModalPopupExtender mdlPopup;
        protected Panel pnlPopup;
        protected Label lblPleaseWait;
        protected Button btnHidden;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the tab4 anchor on the master page as pressed on every request, postbacks
            // included.
            HtmlAnchor menuTab = (HtmlAnchor)Master.FindControl("tab4");
            menuTab.Attributes.Add("class", "pressed");


            loginToken = Session["LoginToken"] as LoginToken;
            EPayrollToken t = Session["EPayrollToken"] as EPayrollToken;
            EMSGlobal obj = new EMSGlobal();

            // The company code is read before the token null checks; "ALL" means no single company
            // is chosen, so the user is sent to the company page and the rest of the load is
            // skipped.
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company",
                    "../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }

            if (Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the login year plus one, so login year Y gives Y + 1;
                // Convert.ToInt16 throws if the year text is not numeric.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // This is the first day of the login month, built from the year and month numbers.
                item.dFromDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1);
                // Last day of the login month: the first day, plus one month, minus one day; month
                // 2 of a leap year gives the 29th.
                item.dToDate = ((new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1)).AddMonths(1)).AddDays(-1);
                // Periods are the year text followed by a two-digit month, covering January to
                // December of the login year and of the year before.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }
            if (Session["EPayrollToken"] != null)
            {
                item.sXquery = t.XQuery;
                item.sUserID = t.SUserId;
                // Falls back to the login token's employee number when the payroll token has no
                // user id.
                if (string.IsNullOrEmpty(item.sUserID))
                { item.sUserID = item.sEmpNo; }
                item.sCompanyCode = t.SCompanyCode;
                item.sCountryName = t.Country;
                // Only "SINGAPORE" sets a currency code; any other country leaves sCountryCode as
                // it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            item.sUquery = obj.EmsGlobalQuery();
            // Year and item.sYear both come from the login token's Year; inserts and seeded rows
            // use Year, while loads, updates and deletes use item.sYear.
            Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            iCalendarYear = CommonAdapter.CalendarDays(Year);

            if (!IsPostBack)
            {
                // Saving starts in update mode; btnNew switches it to insert mode and a successful
                // save switches it back. The argument persists across postbacks in view state.
                btnSave.CommandArgument = "Edit";

                OpenDB();
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                        CloseDB();
                        return;
                    }

                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                        txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    }

                    // Refreshes the cached table before binding, so ddlEmployee_DataBind reuses it
                    // instead of querying again; MoveButtonDisable also reads that cache.
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    TabPanel4_DataBind();
                    MoveButtonDisable();
                }
                else
                {
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    TabPanel4_DataBind();
                    // An empty list caches no table to look the employee up in.
                    if (ddlEmployee.Items.Count > 0)
                        MoveButtonDisable();
                }

                // The count shown is the number of employees in the list.
                if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                CloseDB();
            }

            // Runs on every request: with no employees, all editing buttons are disabled,
            // overriding the states TabPanel4_DataBind set.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Reloads the name and amounts for the current dropdown value and stores it in the
        /// session; unlike the dropdown change, it leaves the navigation buttons unchanged.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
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
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();

                // Remembers the selection so a later first load preselects this employee.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel4_DataBind();

            CloseDB();
        }

        /// <summary>
        /// Same lookup as btnHidden_Click, followed by a refresh of the navigation buttons for the
        /// new position.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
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
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();

                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel4_DataBind();
            MoveButtonDisable();

            CloseDB();
        }

        /// <summary>
        /// Only switches to insert mode and zeroes the fields; nothing is written until Save is
        /// pressed.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel4_Clear();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            // Each amount has its thousands separators removed before parsing, so "1,234.50"
            // becomes 1234.5; float.Parse throws on empty or non-numeric text.
            dParams.Add("EDUCATIOANL_EXPENSE", (float.Parse(txtEducationExpenses.Text.Replace(",", ""))));
            dParams.Add("NON_MONETORY_AWARD", (float.Parse(txtNonMoneratryAwds.Text.Replace(",", ""))));
            dParams.Add("CLUD_FEE", (float.Parse(txtEntranceTransfer.Text.Replace(",", ""))));
            dParams.Add("ASSET_GAIN", (float.Parse(txtGainsFromAssets.Text.Replace(",", ""))));
            dParams.Add("VEHICLE_COST", (float.Parse(txtFullCostofMotor.Text.Replace(",", ""))));
            dParams.Add("CAR_BENEFIT1", (float.Parse(txtCarBenefit.Text.Replace(",", ""))));
            dParams.Add("OTHER_BENEFIT1", (float.Parse(txtOtherBehefit.Text.Replace(",", ""))));

            // Record id "O" matches the id TabPanel4_DataBind loads by and the id of the seeded
            // IR8AREC rows.
            dParams.Add("REC_ID", "O");

            OpenDB();

            irasAdapter = new IRASAdapter();
            // Update mode changes the row matching the employee code and item.sYear, outside any
            // transaction.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, Object> dlParams = new Dictionary<string, Object>();
                dlParams.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dlParams.Add("YEAR", item.sYear);

                if (!irasAdapter.IRDX8A_Update(ref DbConn, dParams, dlParams, false))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    CloseDB();
                    return;
                }

                // Control then reaches the common tail below, which shows the save message and
                // rebinds as well.
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            else if (btnSave.CommandArgument == "Save")
            {
                dParams.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dParams.Add("YEAR", Year);

                // Insert mode runs the insert and the IR8AREC seeding in one transaction; each
                // failure path rolls back, closes the connection and returns before the commit.
                DbConn.TransBegin();
                if (!irasAdapter.IRDX8A_Insert(ref DbConn, dParams, null, true))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }

                Boolean isExisted = false;
                EMSGlobal obj = new EMSGlobal();
                DataTable dt = new DataTable();
                // isExisted is filled for IR8AREC filtered by employee code and Year; seeding
                // happens only when it stays false.
                obj.CheckHasRecord(ref DbConn, true, ref isExisted, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, Year);
                if (!isExisted)
                {
                    if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref  dt))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    // Adds one IR8AREC row per template row, copying CODE and DESC, with UNIT and
                    // TOTAL at 0 and DAY set to iCalendarYear. The loop variable hides the page's
                    // dr field.
                    foreach (DataRow dr in dt.Rows)
                    {
                        Dictionary<string, object> cols = new Dictionary<string, object>();
                        cols.Add("CODE", dr["CODE"]);
                        cols.Add("DESC", dr["DESC"]);
                        cols.Add("UNIT", 0);
                        cols.Add("EMPCODE", ddlEmployee.SelectedValue);
                        cols.Add("YEAR", Year);
                        cols.Add("DAY", iCalendarYear);
                        cols.Add("TOTAL", 0);
                        cols.Add("REC_ID", "O");

                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", cols))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                    }
                }
                DbConn.TransCommit();
            }

            // Common tail for both modes: rebinds from the database, then leaves the form in
            // update mode with Delete available.
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            TabPanel4_DataBind();
            CloseDB();
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Deletes the amounts row and then the IR8AREC rows for the employee and item.sYear inside
        /// one transaction; the commit runs only when both deletes succeed.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Dictionary<string, Object> dParams = new Dictionary<string, Object>();
            dParams.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            dParams.Add("YEAR", item.sYear);

            OpenDB();
            DbConn.TransBegin();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, dParams, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                CloseDB();
            }
            else if (!irasAdapter.IR8AREC_Delete(ref DbConn, dParams, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                DbConn.TransRollback();
                CloseDB();
            }
            else
            {
                DbConn.TransCommit();

                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                // The rebind finds no row, so it zeroes the fields and enables New instead of Save
                // and Delete.
                TabPanel4_DataBind();
                CloseDB();
            }
        }

        /// <summary>
        /// Drops unsaved edits by reloading the stored values, and records the current selection in
        /// the session.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel4_DataBind();
            CloseDB();

            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Binds from the cached table when one exists; otherwise it queries the list without
        /// caching it or setting its key.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtEmployee = new DataTable();

            ddlEmployee.Items.Clear();

            if ((DataTable)Session["TempEmployee"] == null)
            {
                CommonAdapter adapter = new CommonAdapter();

                if (!adapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtEmployee))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    return;
                }
            }
            else
                dtEmployee = (DataTable)Session["TempEmployee"];

            ddlEmployee.DataSource = dtEmployee;
            ddlEmployee.DataBind();
        }

        /// <summary>
        /// Queries the list, sets EMP_NO as its primary key and replaces the session cache; on
        /// failure the previous cache stays in place.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter adapter = new CommonAdapter();
            DataTable dtEmployee = new DataTable();

            if (!adapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtEmployee))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                return;
            }

            DataColumn[] keys = new DataColumn[1];
            keys[0] = dtEmployee.Columns["EMP_NO"];
            dtEmployee.PrimaryKey = keys;
            Session["TempEmployee"] = dtEmployee;

        }
        /// <summary>
        /// Expects an open connection. It loads the row for the selected employee, item.sYear and
        /// record id "O" into the "Temp" table, and on failure closes the connection itself before
        /// returning.
        /// </summary>
        private void TabPanel4_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), item.sYear, "", "", "O"))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    CloseDB();
                    return;
                }

                DataRow dr = null;

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    // An empty column, such as a DBNull value, shows "0.00"; otherwise the value
                    // is shown with two decimals and group separators, so 1234.5 becomes
                    // "1,234.50", which btnSave strips back to 1234.5.
                    txtEducationExpenses.Text = (dr["EDUCATIOANL_EXPENSE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["EDUCATIOANL_EXPENSE"].ToString().Trim())) : "0.00");
                    txtNonMoneratryAwds.Text = (dr["NON_MONETORY_AWARD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["NON_MONETORY_AWARD"].ToString().Trim())) : "0.00");
                    txtEntranceTransfer.Text = (dr["CLUD_FEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["CLUD_FEE"].ToString().Trim())) : "0.00");
                    txtGainsFromAssets.Text = (dr["ASSET_GAIN"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["ASSET_GAIN"].ToString().Trim())) : "0.00");
                    txtFullCostofMotor.Text = (dr["VEHICLE_COST"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["VEHICLE_COST"].ToString().Trim())) : "0.00");
                    txtCarBenefit.Text = (dr["CAR_BENEFIT1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["CAR_BENEFIT1"].ToString().Trim())) : "0.00");
                    txtOtherBehefit.Text = (dr["OTHER_BENEFIT1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["OTHER_BENEFIT1"].ToString().Trim())) : "0.00");

                    // An existing row enables update and delete; with no row, only New is
                    // available.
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
            }
            catch (Exception ex)
            {
                // The exception is rethrown with only the original message.
                throw new Exception(ex.Message);
            }
        }
        private void TabPanel4_Clear()
        {
            // Plain "0" parses the same as the "0.00" shown after a load.
            txtEducationExpenses.Text = "0";
            txtNonMoneratryAwds.Text = "0";
            txtEntranceTransfer.Text = "0";
            txtGainsFromAssets.Text = "0";
            txtFullCostofMotor.Text = "0";
            txtCarBenefit.Text = "0";
            txtOtherBehefit.Text = "0";
        }

        /// <summary>
        /// Maps the clicked command to a row of the cached table through ROWNO, selects that
        /// employee, then reloads the amounts and name and refreshes the navigation buttons.
        /// </summary>
        protected void Paginate(Object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();

            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    // First and last rely on ROWNO numbering the rows 1 to Count; with 5
                    // employees, "last" selects ROWNO 5.
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=1");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Previous and next look up the current ROWNO, then select the row one
                        // below or above it; from ROWNO 3, "prev" selects 2 and "next" selects 4.
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" +
                                    ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex is 0 at this point, so "next" proceeds whenever there are at
                    // least two employees.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" +
                                    ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;
                default:
                    break;
            }

            // With no case matched, dr stays null and the selection becomes empty.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            OpenDB();
            TabPanel4_DataBind();
            CloseDB();

            // A second open and close pair serves the employee name lookup.
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();

                // Keeps the session in step with the navigated employee.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();

            }
            CloseDB();

            // Runs after the selection change so the button states match the new position.
            MoveButtonDisable();
        }
        /// <summary>
        /// Reads the selected employee's ROWNO from the cached table and sets the navigation
        /// buttons from it; the "Bw" style classes mark the disabled look.
        /// </summary>
        private void MoveButtonDisable()
        {
            // The lookup assumes the selected value is present in the cache when it is not empty.
            dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
            else
                intCurIndex = 0;

            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;


            // A New button argument of "AddNew" disables all four navigation buttons.
            if (btnNew.CommandArgument == "AddNew")
            {
                btnFirst.Enabled = false;
                btnPrevious.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnNext.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                // At ROWNO 1 there is nothing before, so First and Previous are disabled.
                if (intCurIndex == 1 || intCurIndex == -1)
                {
                    btnFirst.Enabled = false;
                    btnPrevious.Enabled = false;
                    btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.CssClass = "movePreviousBw";
                }
                else
                {
                    btnFirst.Enabled = true;
                    btnPrevious.Enabled = true;
                    btnFirst.CssClass = "moveFirst";
                    btnPrevious.CssClass = "movePrevious";
                }

                // At ROWNO equal to the row count there is nothing after; with 5 employees,
                // position 5 disables Next and Last.
                if (intCurIndex == intTotalcount)
                {
                    btnLast.Enabled = false;
                    btnNext.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.CssClass = "moveNextBw";
                }
                else
                {
                    btnLast.Enabled = true;
                    btnNext.Enabled = true;
                    btnLast.CssClass = "moveLast";
                    btnNext.CssClass = "moveNext";
                }
            }
        }
    }
}
