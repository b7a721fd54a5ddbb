/*
 * Lets a user view, add, update and delete one employee's seven yearly amounts, stored in columns
 * such as EDUCATIOANL_EXPENSE and VEHICLE_COST, for the login year. Page_Load fills a CommonClass
 * from the LoginToken and PayrollToken session objects. On first load it also caches the employee
 * list in Session["TempEmployee"] and binds the dropdown. The chosen employee is kept in
 * Session["IRAS.EMP_NO"]: the selection, hidden-button, cancel and paging handlers write it, and a
 * first load reads it. Each handler wraps its data access in base.OpenDB and base.CloseDB, and
 * TabPanel4_DataBind expects that connection to be open already. btnSave.CommandArgument picks
 * update ("Edit") or insert ("Save"), and the previous/next/first/last buttons move by ROWNO
 * within the cached list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.Security;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using CustomDropDown;
using AjaxControlToolkit;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR8A_Continue : EPayrollBasePage
    {

        #region Constant variable
        /// <summary>
        /// Gives an empty string when the session value is missing or empty, so callers only need
        /// to compare with String.Empty.
        /// </summary>
        private string EMP_NO        //if from other form
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && (Session["IRAS.EMP_NO"]).ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }


        /// <summary>
        /// Holds the last DataTable.Select result, shared by Paginate and MoveButtonDisable.
        /// Because page fields start fresh on each request, it is null until one of them runs.
        /// </summary>
        private DataRow[] dr = null;

        #endregion

        #region Class variable Declaration

        /// <summary>
        /// Carries the query parameters that CommonAdapter.GetAllEmployee_IR21 reads. Page_Load
        /// refills it on every request, postbacks included, because page fields do not survive
        /// between requests.
        /// </summary>
        private CommonClass item = new CommonClass();
        private IRASAdapter irasAdapter;

        private LoginToken loginToken;

        private string Year = string.Empty;

        /// <summary>
        /// Comes from CommonAdapter.CalendarDays for the login year, and is written to the DAY
        /// column of each IR8AREC row that btnSave_Click seeds.
        /// </summary>
        int iCalendarYear = 0;

        /// <summary>
        /// Only MoveButtonDisable sets this to the selected employee's ROWNO. On any other request
        /// it keeps its starting value of 0.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;
        
        #endregion

        #region Pageload
        protected void Page_Load(object sender, EventArgs e)
        {          
            // Marks the master page's tab4 anchor as pressed.
            HtmlAnchor div = (HtmlAnchor)Master.FindControl("tab4");
            div.Attributes.Add("class", "pressed");

            loginToken = Session["LoginToken"] as LoginToken;
            PayrollToken payrollutil = Session["PayrollToken"] as PayrollToken;
            EMSGlobal ems = new EMSGlobal();

            // The company check runs before any database work. "ALL" means no single company is
            // chosen, so the user is sent to the company page and the rest of the load is skipped.
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the login year plus one; for example, 2023 gives 2024.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;

                // Builds the first day of the login month from the year and month numbers. The
                // end date is the last day of that month: the 1st, plus one month, minus one day.
                // For example, month 2 of 2024 gives 29 Feb 2024.
                item.dFromDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

                // Builds yyyyMM period strings. Login year 2023 gives "202301" to "202312", and
                // the previous year gives "202201" to "202212".
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = payrollutil.XQuery;
                item.sUserID = payrollutil.SUserId;
                // Falls back to the login employee number when the payroll token has no user id.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCompanyCode = payrollutil.SCompanyCode;
                item.sCountryName = payrollutil.Country;

                // Only "SINGAPORE" sets a currency code. Any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                   
                }
            }
            item.sUquery = ems.EmsGlobalQuery();

            // Same login year as item.sYear, read straight from the session. Inserts and seeded
            // rows use this value, while updates, deletes and reads use item.sYear.
            Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            iCalendarYear = CommonAdapter.CalendarDays(Year);

            if (!IsPostBack)
            {
                // A first load starts in update mode. btnNew_Click switches it to insert mode.
                btnSave.CommandArgument = "Edit";

                base.OpenDB();
                #region Set Control from Other page if value is passed
                // A value left in the session by an earlier visit or another page preselects that
                // employee.
                if (EMP_NO != String.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    //Retrieve the Employee info                
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        base.CloseDB();
                        return;
                    }

                    // Employee_GetAll must run first: it caches the list in the session, so
                    // ddlEmployee_DataBind reuses the cache instead of querying again, and
                    // MoveButtonDisable can read it.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        // The selection must be set before TabPanel4_DataBind, because that method
                        // loads the amounts for whatever the dropdown shows.
                        ddlEmployee.SelectedValue = EMP_NO;
                        txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    }
                    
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

                #endregion

                // Shows how many employees the dropdown holds.
                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                base.CloseDB();
            }

            // Runs on every request. With no employees all four edit buttons are turned off,
            // overriding whatever TabPanel4_DataBind enabled.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Reloads the name and amounts for the dropdown's trimmed selection and stores it in the
        /// session. Unlike ddlEmployee_SelectedIndexChanged, it does not refresh the navigation
        /// buttons.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                base.CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                // Storing the employee number makes a later first load of this page start on this
                // employee.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel4_DataBind();
            base.CloseDB();
        }

        #region Button Event

        /// <summary>
        /// Looks up the newly chosen employee's name, remembers the choice in the session, reloads
        /// the amounts and then updates the navigation buttons for its position.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                base.CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel4_DataBind();
            MoveButtonDisable();

            base.CloseDB();
        }

        /// <summary>
        /// Puts Save into insert mode and zeroes the boxes. Nothing is written to the database
        /// until Save is clicked.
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
            Dictionary<string, object> p1 = new Dictionary<string, object>();
            // decimal.Parse throws on an empty box or text that is not a number once the commas are
            // stripped, so every field must hold a number. TabPanel4_Clear and TabPanel4_DataBind
            // make sure each box starts with at least "0".
            p1.Add("EDUCATIOANL_EXPENSE", decimal.Parse(txtEducationExpenses.Text.Replace(",", "")));
            p1.Add("NON_MONETORY_AWARD", decimal.Parse(txtNonMoneratryAwds.Text.Replace(",", "")));
            p1.Add("CLUD_FEE", decimal.Parse(txtEntranceTransfer.Text.Replace(",", "")));
            p1.Add("ASSET_GAIN", decimal.Parse(txtGainsFromAssets.Text.Replace(",", "")));
            p1.Add("VEHICLE_COST", decimal.Parse(txtFullCostofMotor.Text.Replace(",", "")));
            p1.Add("CAR_BENEFIT1", decimal.Parse(txtCarBenefit.Text.Replace(",", "")));
            p1.Add("OTHER_BENEFIT1", decimal.Parse(txtOtherBehefit.Text.Replace(",", "")));
            // "O" matches the record-id filter that TabPanel4_DataBind passes when it reads back,
            // so saved rows are the ones the page shows.
            p1.Add("REC_ID", "O");

            base.OpenDB();

            irasAdapter = new IRASAdapter();
            // The update is keyed by employee and item.sYear. In this branch p1 carries only the
            // amounts and REC_ID.
            if (btnSave.CommandArgument == "Edit")  //Update
            {
                Dictionary<string, object> c1 = new Dictionary<string, object>();

                c1.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                c1.Add("YEAR", item.sYear);

                if (!irasAdapter.IRDX8A_Update(ref DbConn, p1, c1, false, "", "", "", ""))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }

                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // In insert mode the key columns go into the same dictionary as the amounts.
                p1.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                p1.Add("YEAR", Year);

                // The insert and the IR8AREC seeding share one transaction. Any failure rolls back
                // the inserted amounts too, so an employee is never left with amounts but only
                // part of the seeded rows.
                DbConn.TransBegin();
                if (!irasAdapter.IRDX8A_Insert(ref DbConn, p1, (DataTable)null, true, "", "", "", ""))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                bool hasRecord = false;
                EMSGlobal ems = new EMSGlobal();
                DataTable dt2 = new DataTable();
                // Sets hasRecord when IR8AREC already holds rows for this employee and year, so a
                // repeat insert does not seed the rows twice.
                ems.CheckHasRecord(ref DbConn, true, ref hasRecord, "IR8AREC", "EMPCODE", "YEAR",  ddlEmployee.SelectedValue, Year);

                if (!hasRecord) //NOT HAS RECORD
                {
                    // Copies each IR8ATBL row's CODE and DESC into a new IR8AREC row with UNIT and
                    // TOTAL at 0. For example, 3 rows in IR8ATBL give 3 new rows for the employee.
                    if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref dt2))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    foreach (DataRow dr in dt2.Rows)
                    {
                        Dictionary<string, object> c1 = new Dictionary<string, object>();

                        c1.Add("CODE", dr["CODE"]);
                        c1.Add("DESC", dr["DESC"]);
                        c1.Add("UNIT", 0);
                        c1.Add("EMPCODE", ddlEmployee.SelectedValue);
                        c1.Add("YEAR", Year);
                        c1.Add("DAY", iCalendarYear);
                        c1.Add("TOTAL", 0);
                        c1.Add("REC_ID", "O");

                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", c1, "", "", "", ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                    }
                }
                DbConn.TransCommit();
            }

            // Rebinding shows the amounts as stored, formatted to two decimals, and resets the
            // buttons. The lines after it then force update mode.
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            TabPanel4_DataBind();
            base.CloseDB();

            // A record now exists, so the next Save updates it instead of inserting again.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Deletes the employee's amounts row and then the IR8AREC rows for the same employee and
        /// item.sYear. The transaction is committed only when both deletes succeed.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            Param.Add("YEAR", item.sYear);

            base.OpenDB();
            DbConn.TransBegin();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, Param, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                base.CloseDB();
                return;
            }
            else if (!irasAdapter.IR8AREC_Delete(ref DbConn, Param, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }
            else
            {
                DbConn.TransCommit();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                // With the record gone, rebinding zeroes the boxes and enables New.
                TabPanel4_DataBind();
            }

            base.CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored amounts, and remembers the current
        /// selection in the session.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            TabPanel4_DataBind();
            base.CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }
        #endregion

        protected void btnImport_Click(object sender, EventArgs e)
        {

        }
      

        #region ddlEmployee ddl Function
        /// <summary>
        /// Uses the cached list when one exists. Otherwise it queries directly and does not cache
        /// the result.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();
            ddlEmployee.Items.Clear();

            if (Session["TempEmployee"] == null)
            {
                CommonAdapter iras = new CommonAdapter();
                if (!iras.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dt = (DataTable)Session["TempEmployee"];
            }
            ddlEmployee.DataSource = dt;
            ddlEmployee.DataBind();
        }

        /// <summary>
        /// Queries the employee list and caches it in the session. On failure it shows the error
        /// and leaves any earlier cache in place.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter iras = new CommonAdapter();
            DataTable dt = new DataTable();

            if (!iras.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                // Setting EMP_NO as the primary key requires every value in that column to be
                // unique; a DataTable throws when they are not.
                DataColumn[] pkColumn = new DataColumn[1];
                pkColumn[0] = dt.Columns["EMP_NO"];
                dt.PrimaryKey = pkColumn;
                Session["TempEmployee"] = dt;
            }
        }
        #endregion   
     
        #region TabPane4_Function 

        /// <summary>
        /// Fills the seven boxes from the stored record for the selected employee and item.sYear,
        /// then enables New when no record exists, or Save and Delete when one does. The caller
        /// must have opened the connection, and on a lookup failure this method calls CloseDB
        /// itself before returning.
        /// </summary>
        private void TabPanel4_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(),item.sYear, "", "", "O"))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }

                DataRow dr = null;

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    // An empty column shows as "0.00". Any other value is formatted with two
                    // decimals and group separators, so 1234.5 shows as "1,234.50"; btnSave_Click
                    // strips the commas again before parsing.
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
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Puts "0" in every amount box so decimal.Parse in btnSave_Click gets a valid number for
        /// fields the user leaves alone.
        /// </summary>
        private void TabPanel4_Clear()
        {
            txtEducationExpenses.Text = "0";
            txtNonMoneratryAwds.Text = "0";
            txtEntranceTransfer.Text = "0";
            txtGainsFromAssets.Text = "0";
            txtFullCostofMotor.Text = "0";
            txtCarBenefit.Text = "0";
            txtOtherBehefit.Text = "0";
        }

        #endregion

        #region Event Navigation
        /// <summary>
        /// Moves the selection by the 1-based ROWNO column of the cached list, according to the
        /// button's command ("first", "prev", "next" or "last"). With 5 employees and the current
        /// ROWNO at 3, prev selects 2, next selects 4 and last selects 5.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();
            
            // The count comes from the cached list. intCurIndex still holds its starting value of
            // 0 on this request, so the "next" guard compares 0 with the count minus one.
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=1");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + EscapeFilterValue(ddlEmployee.SelectedValue.Trim()) + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < (intTotalcount - 1))
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + EscapeFilterValue(ddlEmployee.SelectedValue.Trim()) + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;
            }
            // When no case has set dr, the selection is set to an empty value.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            // The connection is opened twice: once to load the amounts and once to look up the
            // employee's name.
            base.OpenDB();
            TabPanel4_DataBind();
            base.CloseDB();

            base.OpenDB();
            irasAdapter = new IRASAdapter();
            //Retrieve the Employee info                
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                base.CloseDB();
                MoveButtonDisable();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted DataTable.Select filter;
        /// for example, A'B becomes A''B.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Finds the selected employee's ROWNO and enables the four move buttons around it. With 5
        /// employees, at ROWNO 1 first and previous are off; at ROWNO 5 next and last are off; at
        /// ROWNO 3 all four are on. When btnNew's command is "AddNew", all four are off.
        /// </summary>
        private void MoveButtonDisable()
        {
            dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + EscapeFilterValue(ddlEmployee.SelectedValue.Trim()) + "'");
            // An empty selection counts as position 0.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
            else
                intCurIndex = 0;
            // The last position equals the row count, because ROWNO runs from 1.
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            if (btnNew.CommandArgument == "AddNew")
            {
                btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
            }
            else
            {
                //MOVE ENABLE
                if (intCurIndex == 1 || intCurIndex == -1)
                {
                    btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                }
                else
                {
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
        #endregion
    }
}
