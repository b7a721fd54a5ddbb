/*
 * Code-behind for a web form that edits one employee's yearly record of hotel accommodation
 * values: per-age-band day and person counts, value amounts and several extra amounts, read and
 * written through IRASAdapter. Every request first rebuilds the shared CommonClass item from the
 * login and payroll session tokens. The first load then caches the employee list in
 * Session["TempEmployee"], binds the dropdown and loads the selected employee's record into the
 * form. The dropdown, the hidden button and the First/Previous/Next/Last paging buttons switch
 * employees. Save validates the input and then updates or inserts the record, and Delete removes
 * it. Each handler opens DbConn before its adapter calls and closes it afterwards, and the adapter
 * calls share the scratch table "Temp" in DbConn.dbDataSet.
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
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR8A_ValueOfHotelAccomodation : EPayrollBasePage
    {
        /// <summary>
        /// Rows returned by Select on the cached employee table. Paginate and MoveButtonDisable
        /// both assign this field before they read it, and the current employee's 1-based position
        /// comes from its ROWNO column.
        /// </summary>
        DataRow[] dr = null;
        /// <summary>
        /// Rebuilt in Page_Load on every request from the session tokens; its sYear keys the load,
        /// update and delete calls, and its dFromDate/dToDate set the day limit checked in
        /// btnSave_Click.
        /// </summary>
        CommonClass item = new CommonClass();

        IRASAdapter irasAdapter;
        /// <summary>
        /// Login-token year as a string, written as YEAR on inserted records and on the IR8AREC
        /// rows seeded after an insert.
        /// </summary>
        string Year = string.Empty;
        /// <summary>
        /// Day count that CommonAdapter.CalendarDays returns for the login year, written as DAY on
        /// each seeded IR8AREC row.
        /// </summary>
        int iCalendarYear = 0;

        LoginToken loginToken;
        PayrollToken ePayrollToken;
        /// <summary>
        /// Employee remembered across requests; the selection handlers, Paginate and
        /// btnCancel_Click write this session key, and an empty value means no employee has been
        /// chosen yet.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Position and row count used for paging; a new page instance is created per request, so
        /// both start at zero until MoveButtonDisable or Paginate sets them.
        /// </summary>
        int intCurIndex = 0;
        int intTotalcount = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the third tab of the master page as the active one.
            HtmlAnchor anchor = (HtmlAnchor)Master.FindControl("tab3");
            anchor.Attributes.Add("class", "pressed");
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;
            EMSGlobal gbe2 = new EMSGlobal();

            // The company code is read straight from the payroll token before the null checks
            // below; the value "ALL" means no single company is chosen, so the user is sent to
            // company selection and nothing else on the page runs.
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();

            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }

            // Derives the period fields from the login token's year and month. dToDate is the
            // first of the month plus one month minus one day, which is the month's last day: for
            // month 4 the range runs from day 1 to day 30. For year value Y, sFromPeriod and
            // sToPeriod are Y followed by 01 and 12, the Last pair uses Y minus 1, and iIrasYear
            // is Y plus 1.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }
            // Passes the year's day count to the client through a hidden field; iCalendarYear gets
            // the same count for server use.
            if (item.sYear != string.Empty)
                hidCalendarDay.Value = CommonAdapter.CalendarDays(item.sYear).ToString();

            iCalendarYear = CommonAdapter.CalendarDays(item.sYear);
            Year = (((LoginToken)HttpContext.Current.Session["LoginToken"])).Year;

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;

                // Only SINGAPORE sets a currency code here; any other country leaves sCountryCode
                // as it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = gbe2.EmsGlobalQuery();

            // Work done only on the first load. Save starts in Edit mode, meaning it updates an
            // existing record unless btnNew_Click switches it to insert.
            if (!IsPostBack)
            {
                btnSave.CommandArgument = "Edit";

                OpenDB();
                // With an employee remembered in session, look the employee up, preselect them and
                // show the name before the list and form are bound.
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;

                        txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    }

                    // Employee_GetAll has to run first because ddlEmployee_DataBind and
                    // MoveButtonDisable read Session["TempEmployee"], which it refreshes.
                    Employee_GetAll();

                    // Datbind the Employee Dropdown and textbox.
                    ddlEmployee_DataBind();
                    // Datbind the Information Tab's Controls.
                    TabPanel3_DataBind();
                }
                else
                {
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    TabPanel3_DataBind();
                }

                // Sets the paging buttons from the selected employee's position; this needs both
                // the cached table and the bound dropdown.
                MoveButtonDisable();

                CloseDB();

                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
            }

            // Runs on postbacks too: with no employees in the list, every editing button is
            // disabled.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }

            // The four rate boxes only display the fixed values set in code, so they are rendered
            // disabled and cannot be edited.
            txtratesetfl.Attributes.Add("disabled", "disabled");
            txtRate8to20yearsold.Attributes.Add("disabled", "disabled");
            txtPerosn3to7yearold.Attributes.Add("disabled", "disabled");
            txtRate3yearsold.Attributes.Add("disabled", "disabled");

        }
        /// <summary>
        /// Reloads the form for the employee chosen in the dropdown, in the same way as
        /// ddlEmployee_SelectedIndexChanged but with the value trimmed and without updating the
        /// paging buttons.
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

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel3_DataBind();

            CloseDB();

        }
        /// <summary>
        /// Shows the chosen employee's name, remembers the employee in session so later first loads
        /// preselect them, reloads the record and updates the paging buttons, all on one open
        /// connection.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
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
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            // Datbind the Information Tab's Controls.
            TabPanel3_DataBind();
            MoveButtonDisable();

            CloseDB();
        }

        /// <summary>
        /// Switches Save to insert mode and prepares a blank form. TabPanel3_Clear disables pnl1,
        /// so the panel is enabled again at the end. The fixed rates are written with n2
        /// formatting, so 3000 shows as 3,000.00.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel3_Clear();
            txtratesetfl.Text = string.Format("{0:n2}", 3000);
            txtRate8to20yearsold.Text = string.Format("{0:n2}", 1200);
            txtPerosn3to7yearold.Text = string.Format("{0:n2}", 600);
            txtRate3yearsold.Text = string.Format("{0:n2}", 300);
            pnl1.Enabled = true;
        }
		/// <summary>
		/// Validates the form and then updates or inserts the record for the selected employee and
		/// year. iday is the inclusive day count of the login month: a range from day 1 to day 30
		/// gives TotalDays 29, plus 1 makes 30.
		/// </summary>
		protected void btnSave_Click(object sender, EventArgs e)
		{
			double iday = 0;
			TimeSpan ts;
			ts = item.dToDate.Subtract(item.dFromDate);
			iday = ts.TotalDays + 1;

            // Blank count and amount boxes become "0" so that the decimal.Parse calls below do not
            // fail on empty text.
            if (string.IsNullOrWhiteSpace(txtDAYSELF.Text)) txtDAYSELF.Text = "0";
            if (string.IsNullOrWhiteSpace(txtPERSONSELF.Text)) txtPERSONSELF.Text = "0";
            if (string.IsNullOrWhiteSpace(txtDAY8TO20YEAROLD.Text)) txtDAY8TO20YEAROLD.Text = "0";
            if (string.IsNullOrWhiteSpace(txtPERSON8TO20YEAROLD.Text)) txtPERSON8TO20YEAROLD.Text = "0";
            if (string.IsNullOrWhiteSpace(txtDAY3TO7YEAROLD.Text)) txtDAY3TO7YEAROLD.Text = "0";
            if (string.IsNullOrWhiteSpace(txtPERSON3TO7YEAROLD.Text)) txtPERSON3TO7YEAROLD.Text = "0";
            if (string.IsNullOrWhiteSpace(txtDAYL3YEAROLD.Text)) txtDAYL3YEAROLD.Text = "0";
            if (string.IsNullOrWhiteSpace(txtPERSONL3YEAROLD.Text)) txtPERSONL3YEAROLD.Text = "0";
            if (string.IsNullOrWhiteSpace(txtCOST_OF_HOME.Text)) txtCOST_OF_HOME.Text = "0";
            if (string.IsNullOrWhiteSpace(txtInterestPayment.Text)) txtInterestPayment.Text = "0";
            if (string.IsNullOrWhiteSpace(txtLifeInsurance.Text)) txtLifeInsurance.Text = "0";
            if (string.IsNullOrWhiteSpace(txtFreeorSubsidised.Text)) txtFreeorSubsidised.Text = "0";

            // The day and person counts of each age band must be both zero or both positive. The
            // bands are checked in order, only the first mismatch is reported, and nothing is
            // saved. For example, zero days with 2 persons in the first band gives the first
            // warning.
            if (decimal.Parse(txtDAYSELF.Text) == 0 && decimal.Parse(txtPERSONSELF.Text) > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for a. Self/Wife/Child > 20 yrs Old cannot be blank !");
            }
            else if (decimal.Parse(txtDAYSELF.Text) > 0 && decimal.Parse(txtPERSONSELF.Text) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "a. Self/Wife/Child > 20 yrs Old cannot be blank !");
            }
            else if (decimal.Parse(txtDAY8TO20YEAROLD.Text) == 0 && decimal.Parse(txtPERSON8TO20YEAROLD.Text) > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for b. Children ages :  8-20 years cannot be blank !");
            }
            else if (decimal.Parse(txtDAY8TO20YEAROLD.Text) > 0 && decimal.Parse(txtPERSON8TO20YEAROLD.Text) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "b. Children ages :  8-20 years  cannot be blank !");
            }
            else if (decimal.Parse(txtDAY3TO7YEAROLD.Text) == 0 && decimal.Parse(txtPERSON3TO7YEAROLD.Text) > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for  Children ages :  3-7 years cannot be blank !");
            }
            else if (decimal.Parse(txtDAY3TO7YEAROLD.Text) > 0 && decimal.Parse(txtPERSON3TO7YEAROLD.Text) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "b. Children ages :  3-7 years  cannot be blank!");
            }
            else if (decimal.Parse(txtDAYL3YEAROLD.Text) == 0 && decimal.Parse(txtPERSONL3YEAROLD.Text) > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for Children ages : 3 years cannot be blank !");
            }
            else if (decimal.Parse(txtDAYL3YEAROLD.Text) > 0 && decimal.Parse(txtPERSONL3YEAROLD.Text) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Children ages :  3 years  cannot be blank !");
            }
            else
            {
                // After the defaulting above these boxes are never empty, so every check runs:
                // each band's day count may not exceed the days in the month, and 31 days in a
                // 30-day month is rejected.
                if (txtDAYSELF.Text != "")
                {
                    if (double.Parse(txtDAYSELF.Text) > iday)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + iday);
                        return;
                    }
                }

                if (txtDAY8TO20YEAROLD.Text != "")
                {
                    if (double.Parse(txtDAY8TO20YEAROLD.Text) > iday)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + iday);
                        return;
                    }
                }

                if (txtDAY3TO7YEAROLD.Text != "")
                {
                    if (double.Parse(txtDAY3TO7YEAROLD.Text) > iday)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + iday);
                        return;
                    }
                }

                if (txtDAYL3YEAROLD.Text != "")
                {
                    if (double.Parse(txtDAYL3YEAROLD.Text) > iday)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + iday);
                        return;
                    }
                }
                // Get the Value from the Input.

                Dictionary<string, object> htb = new Dictionary<string, object>();

                htb.Add("COST_OF_HOME", decimal.Parse(txtCOST_OF_HOME.Text.Replace(",", "")));
                htb.Add("DAY3TO7YEAROLD", decimal.Parse(txtDAY3TO7YEAROLD.Text.Replace(",", "")));
                htb.Add("DAY8TO20YEAROLD", decimal.Parse(txtDAY8TO20YEAROLD.Text.Replace(",", "")));
                htb.Add("DAYL3YEAROLD", decimal.Parse(txtDAYL3YEAROLD.Text.Replace(",", "")));
                htb.Add("DAYSELF", decimal.Parse(txtDAYSELF.Text.Replace(",", "")));
                htb.Add("PERSON3TO7YEAROLD", decimal.Parse(txtPERSON3TO7YEAROLD.Text.Replace(",", "")));
                htb.Add("PERSON8TO20YEAROLD", decimal.Parse(txtPERSON8TO20YEAROLD.Text.Replace(",", "")));
                htb.Add("PERSONL3YEAROLD", decimal.Parse(txtPERSONL3YEAROLD.Text.Replace(",", "")));
                htb.Add("PERSONSELF", decimal.Parse(txtPERSONSELF.Text.Replace(",", "")));
                htb.Add("VALUE3TO7YEAROLD", decimal.Parse(txtVALUE3TO7YEAROLD.Text.Replace(",", "")));
                htb.Add("VALUE8TO20YEAROLD", decimal.Parse(txtVALUE8TO20YEAROLD.Text.Replace(",", "")));
                htb.Add("VALUEL3YEAROLD", decimal.Parse(txtVALUEL3YEAROLD.Text.Replace(",", "")));
                htb.Add("VALUESELF", decimal.Parse(txtVALUESELF.Text.Replace(",", "")));

                htb.Add("SecPctBASE_SALARY", decimal.Parse(txt2PercentBaseSalary.Text.Replace(",", "")));
                htb.Add("INTEREST_PAYMENT", decimal.Parse(txtInterestPayment.Text.Replace(",", "")));
                htb.Add("LIFE_INSURANCE", decimal.Parse(txtLifeInsurance.Text.Replace(",", "")));
                htb.Add("FREE_HOLIDAY", decimal.Parse(txtFreeorSubsidised.Text.Replace(",", "")));

                // Record marker "O", the same value TabPanel3_DataBind uses as a filter when it
                // reads the record back.
                htb.Add("REC_ID", "O");

                OpenDB();
                irasAdapter = new IRASAdapter();

                //**Update existing*
                if (btnSave.CommandArgument == "Edit")
                {
                    Dictionary<string, object> htbPara = new Dictionary<string, object>();
                    htbPara.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    htbPara.Add("YEAR", item.sYear);

                    if (!irasAdapter.IRDX8A_Update(ref DbConn, htb, htbPara, false, ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Update);
                }
                //**Add New Record*
                else if (btnSave.CommandArgument == "Save")
                {
                    // In Save mode the key columns join the value map and a new row is inserted.
                    htb.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    htb.Add("YEAR", Year);
                    if (!irasAdapter.IRDX8A_Insert(ref DbConn, htb, null, true, ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    //Check Year in IR8AREC
                    bool blnRecord = false;
                    EMSGlobal emsGlobal = new EMSGlobal();
                    DataTable DT = new DataTable();

                    emsGlobal.CheckHasRecord(ref DbConn, true, ref blnRecord, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, Year);

                    if (!blnRecord)
                    {
                        if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref DT))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        // Seeds one IR8AREC row per IR8ATBL entry, copying CODE and DESC with zero
                        // units and total and the year's day count. A failed insert rolls back and
                        // stops the loop.
                        foreach (DataRow R in DT.Rows)
                        {
                            Dictionary<string, object> htbPara = new Dictionary<string, object>();
                            htbPara.Add("CODE", R["CODE"]);
                            htbPara.Add("DESC", R["DESC"]);
                            htbPara.Add("UNIT", 0);
                            htbPara.Add("EMPCODE", ddlEmployee.SelectedValue);
                            htbPara.Add("YEAR", Year);
                            htbPara.Add("DAY", iCalendarYear);
                            htbPara.Add("TOTAL", 0);
                            htbPara.Add("REC_ID", "O");

                            if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", htbPara, "", ""))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }
                        }
                    }

                    MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
                    // Reloads the form from the stored record so it shows the values as saved.
                    TabPanel3_DataBind();
                }
                CloseDB();

                // After either path the page is in Edit mode with Delete available and New
                // unavailable.
                btnSave.CommandArgument = "Edit";
                btnNew.Enabled = false;
                btnDelete.Enabled = true;
                return;
            }
		}
        /// <summary>
        /// Deletes the record and the IR8AREC rows for the selected employee and year inside one
        /// transaction. The commit happens only when both deletes succeed, and a failure of the
        /// second delete rolls back the first. On success the reload finds no record, so the form
        /// is cleared and New is enabled.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> htb = new Dictionary<string, object>();
            htb.Add("EMPCODE",ddlEmployee.SelectedValue.Trim());
            htb.Add("YEAR", item.sYear);

            OpenDB();
            DbConn.TransBegin();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn,htb, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
            }
            else if(!irasAdapter.IR8AREC_Delete(ref DbConn, htb, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
            }
            else
            {
                DbConn.TransCommit();
                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
                TabPanel3_DataBind();
                CloseDB();
            }
        }
        /// <summary>
        /// Reloads the stored record, which throws away unsaved edits, and remembers the selected
        /// employee in session.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();

            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }
        protected void btnImport_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Reloads the form from the stored record for the current selection.
        /// </summary>
        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Fills the dropdown from the cached employee table when there is one; otherwise it
        /// queries the employees directly without caching them.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtEmployee = new DataTable();

            ddlEmployee.Items.Clear();
            if ((DataTable)Session["TempEmployee"] == null)
            {
                CommonAdapter commonAdapter = new CommonAdapter();

                if (!commonAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtEmployee))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dtEmployee = (DataTable)Session["TempEmployee"];
            }
            ddlEmployee.DataSource = dtEmployee;
            ddlEmployee.DataBind();
        }
        /// <summary>
        /// Loads every employee for the current period and company data and caches the table in
        /// Session["TempEmployee"] with EMP_NO as its primary key. Paginate and MoveButtonDisable
        /// rely on this table's ROWNO column holding each employee's 1-based position.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable table = new DataTable();
            if (!commonAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref table))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            else
            {
                DataColumn[] key = new DataColumn[] { table.Columns["EMP_NO"] };
                table.PrimaryKey = key;
                Session["TempEmployee"] = table;
            }
        }

        /// <summary>
        /// Loads the record stored for the selected employee, item.sYear and marker "O" into the
        /// form. Callers must have opened DbConn. If the query fails, this method shows the error
        /// and closes the connection itself.
        /// </summary>
        private void TabPanel3_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();                

                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), item.sYear, "", "", "O"))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                DataRow row = null;
                // A found record puts the page in edit state. Empty or DBNull columns, whose
                // ToString is empty, show as zero. Counts use n0, so a stored 12.6 shows as 13,
                // and amounts use n2.
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    row = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    txtDAY3TO7YEAROLD.Text = row["DAY3TO7YEAROLD"].ToString() != string.Empty ? string.Format("{0:n0}", Convert.ToDecimal(row["DAY3TO7YEAROLD"].ToString().Trim())) : "0";
                    txtDAY8TO20YEAROLD.Text = row["DAY8TO20YEAROLD"].ToString() != string.Empty ? string.Format("{0:n0}", Convert.ToDecimal(row["DAY8TO20YEAROLD"].ToString().Trim())) : "0";
                    txtDAYL3YEAROLD.Text = row["DAYL3YEAROLD"].ToString() != string.Empty ? string.Format("{0:n0}", Convert.ToDecimal(row["DAYL3YEAROLD"].ToString().Trim())) : "0";
                    txtDAYSELF.Text = row["DAYSELF"].ToString() != string.Empty ? string.Format("{0:n0}", Convert.ToDecimal(row["DAYSELF"].ToString().Trim())) : "0";
                    txtPERSON3TO7YEAROLD.Text = row["PERSON3TO7YEAROLD"].ToString() != string.Empty ? string.Format("{0:n0}", Convert.ToDecimal(row["PERSON3TO7YEAROLD"].ToString().Trim())) : "0";
                    txtPERSON8TO20YEAROLD.Text = row["PERSON8TO20YEAROLD"].ToString() != string.Empty ? string.Format("{0:n0}", Convert.ToDecimal(row["PERSON8TO20YEAROLD"].ToString().Trim())) : "0";
                    txtPERSONL3YEAROLD.Text = row["PERSONL3YEAROLD"].ToString() != string.Empty ? string.Format("{0:n0}", Convert.ToDecimal(row["PERSONL3YEAROLD"].ToString().Trim())) : "0";
                    txtPERSONSELF.Text = row["PERSONSELF"].ToString() != string.Empty ? string.Format("{0:n0}", Convert.ToDecimal(row["PERSONSELF"].ToString())) : "0";
                    txtVALUESELF.Text = row["VALUESELF"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(row["VALUESELF"].ToString().Trim())) : "0.00";
                    txtVALUE8TO20YEAROLD.Text = row["VALUE8TO20YEAROLD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(row["VALUE8TO20YEAROLD"].ToString().Trim())) : "0.00";
                    txtVALUE3TO7YEAROLD.Text = row["VALUE3TO7YEAROLD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(row["VALUE3TO7YEAROLD"].ToString().Trim())) : "0.00";
                    txtVALUEL3YEAROLD.Text = row["VALUEL3YEAROLD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(row["VALUEL3YEAROLD"].ToString().Trim())) : "0.00";
                    txt2PercentBaseSalary.Text = row["SecPctBASE_SALARY"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(row["SecPctBASE_SALARY"].ToString().Trim())) : "0";
                    txtCOST_OF_HOME.Text = row["COST_OF_HOME"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(row["COST_OF_HOME"].ToString().Trim())) : "0.00";
                    txtInterestPayment.Text = row["INTEREST_PAYMENT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(row["INTEREST_PAYMENT"].ToString().Trim())) : "0";
                    txtLifeInsurance.Text = row["LIFE_INSURANCE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(row["LIFE_INSURANCE"].ToString().Trim())) : "0";
                    txtFreeorSubsidised.Text = row["FREE_HOLIDAY"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(row["FREE_HOLIDAY"].ToString().Trim())) : "0";

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    pnl1.Enabled = true;

                    // The rate boxes always show the same fixed values whenever a record exists.
                    txtratesetfl.Text = string.Format("{0:n2}", Convert.ToDecimal(3000));
                    txtRate8to20yearsold.Text = string.Format("{0:n2}", Convert.ToDecimal(1200));
                    txtPerosn3to7yearold.Text = string.Format("{0:n2}", Convert.ToDecimal(600));
                    txtRate3yearsold.Text = string.Format("{0:n2}", Convert.ToDecimal(300));
                }
                else
                {
                    // With no record the form is zeroed and locked, and only New is available to
                    // start one.
                    TabPanel3_Clear();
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
        /// Sets every input and rate box to "0" and disables pnl1, so nothing can be typed until
        /// New or a loaded record enables it again.
        /// </summary>
        private void TabPanel3_Clear()
        {
            txtCOST_OF_HOME.Text = "0";

            txtDAY3TO7YEAROLD.Text = "0";
            txtDAY8TO20YEAROLD.Text = "0";
            txtDAYL3YEAROLD.Text = "0";
            txtDAYSELF.Text = "0";

            txtPERSON3TO7YEAROLD.Text = "0";
            txtPERSON8TO20YEAROLD.Text = "0";
            txtPERSONL3YEAROLD.Text = "0";
            txtPERSONSELF.Text = "0";

            txtVALUE3TO7YEAROLD.Text = "0";
            txtVALUE8TO20YEAROLD.Text = "0";
            txtVALUEL3YEAROLD.Text = "0";
            txtVALUESELF.Text = "0";

            txtratesetfl.Text = "0";
            txtRate8to20yearsold.Text = "0";
            txtPerosn3to7yearold.Text = "0";
            txtRate3yearsold.Text = "0";

            txt2PercentBaseSalary.Text = "0";
            txt2PercentBaseSalary.Text = "0";
            txtInterestPayment.Text = "0";
            txtLifeInsurance.Text = "0";
            txtFreeorSubsidised.Text = "0";

            pnl1.Enabled = false;
        } 
        #region Move Button Methods, Functions
        /// <summary>
        /// Moves the selection by ROWNO in the cached employee table. First selects ROWNO 1 and
        /// Last selects ROWNO equal to the row count. Previous and Next look up the current
        /// employee's ROWNO and select the one below or above it, so ROWNO 4 moves to 3 or 5.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=1");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;
            }
            // If no branch assigned dr, the selection becomes empty.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            // Reloads the form for the new selection, then on a second connection shows the
            // employee's name and remembers them in session.
            OpenDB();
            // Datbind the Information Tab's Controls.
            TabPanel3_DataBind();
            CloseDB();

            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            CloseDB();
            // Runs last so the button states match the new selection.
            MoveButtonDisable();
        }

        /// <summary>
        /// Sets the four paging buttons for the current selection. Disabled buttons get the CSS
        /// classes ending in Bw. With no selection, or when btnNew's CommandArgument is "AddNew",
        /// all four are disabled.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (ddlEmployee.SelectedValue == "")
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";

                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                // Finds the current employee's ROWNO in the cached table; this is the position the
                // first and last checks below compare against.
                if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
                    dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;

                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

                if (btnNew.CommandArgument == "AddNew")
                {
                    btnFirst.Enabled = false;
                    btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false;
                    btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false;
                    btnNext.CssClass = "moveNextBw";
                }
                else
                {
                    // ROWNO 1 turns off First and Previous, and ROWNO equal to the row count turns
                    // off Next and Last. With 10 employees, ROWNO 10 leaves only First and
                    // Previous enabled.
                    if (intCurIndex == 1 || intCurIndex == -1)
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
            }
        }
        #endregion
    }
}
