/*
 * Lets a user view and edit one employee's IR8A hotel-accommodation and related benefit figures
 * for the login year, one employee at a time. Page_Load builds the shared CommonClass context from
 * the login and payroll session tokens. On first load it also caches the employee list in
 * Session["TempEmployee"], binds the dropdown and loads the selected employee's IRDX8A row into
 * the panel. The selected employee is carried between requests by the dropdown and by
 * Session["IRAS.EMP_NO"], and the selection, hidden-button and paging handlers reload the name and
 * panel for it. Save inserts or updates the row depending on btnSave.CommandArgument, and Delete
 * removes the IRDX8A and IR8AREC rows together between TransBegin and TransCommit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlTypes;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Controls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR8A_ValueOfHotelAccomodation : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Each handler creates a new adapter before using it; when a call fails, its ErrMsg is
        /// what the user sees in the error box.
        /// </summary>
        private IRASAdapter irasAdapter;
        LoginToken loginToken;
        EPayrollToken ePayrollToken;
        /// <summary>
        /// Rows found by the last DataTable.Select on the cached employee table. Paginate and
        /// MoveButtonDisable both set it and read ROWNO or EMP_NO from its first row.
        /// </summary>
        DataRow[] dr = null;
        /// <summary>
        /// Request context (year, month, date range, period codes, company, user and query strings)
        /// filled in Page_Load. The employee lookup, save, delete and panel binding all read it,
        /// and because Page_Load runs before postback event handlers, every handler sees it
        /// populated.
        /// </summary>
        Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass item = new CommonClass();
        /// <summary>
        /// Login-token year as text. Insert uses it as the YEAR key, while update, delete and
        /// binding use item.sYear, which is read from the same token.
        /// </summary>
        string Year = string.Empty;
        /// <summary>
        /// Value returned by CommonAdapter.CalendarDays for the login year; it is written into the
        /// DAY column of each IR8AREC row created on the first save.
        /// </summary>
        int iCalendarYear = 0;

        /// <summary>
        /// ROWNO of the selected employee, which starts at 1, set by MoveButtonDisable. Page fields
        /// start fresh on each request, so it stays 0 until that method runs.
        /// </summary>
        int intCurIndex = 0;
        /// <summary>
        /// Row count of the cached employee table, which is also taken as the ROWNO of the last
        /// employee.
        /// </summary>
        int intTotalcount = 0;

        /// <summary>
        /// Employee number kept in session between requests. An empty stored value yields an empty
        /// string, which Page_Load treats as no preselected employee.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else return string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Highlights the master page's tab3 anchor as the current tab.
            HtmlAnchor tab = (HtmlAnchor)this.Master.FindControl("tab3");
            tab.Attributes.Add("class","pressed");
            DbConn.IsEncrypt = EPayrollSession.IsEncrypt;

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            EMSGlobal global = new EMSGlobal();

            // Company code from the payroll token. "ALL", compared case-insensitively, means no
            // single company is chosen, so the user is sent to the company access page and the
            // rest of Page_Load is skipped.
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
            }
            else
            {
                if (((LoginToken)Session["LoginToken"]) != null)
                {
                    // Copies the period fields from the login token; iIrasYear is the login year
                    // plus one.
                    item.sYear = loginToken.Year;
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;
                    // The start of the range is parsed from a day-first text date built from the
                    // login month and year. The end is day 1 of the next month minus one day, so a
                    // 30-day month ends on day 30; btnSave_Click derives its day limit from this
                    // range.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                    // Whole-year period codes are the year followed by a two-digit month: a year Y
                    // gives Y01 to Y12 for this year and (Y-1)01 to (Y-1)12 for the previous year.
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                }


                // The hidden field carries the calendar day count to the client. The same count is
                // kept in iCalendarYear for seeding IR8AREC rows.
                if (item.sYear != string.Empty) hidCalendarDay.Value = CommonAdapter.CalendarDays(item.sYear).ToString();
                
                iCalendarYear = CommonAdapter.CalendarDays(item.sYear);
                Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;

                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    item.sXquery = ePayrollToken.XQuery;
                    item.sUserID = ePayrollToken.SUserId;
                    // Falls back to the login employee number when the payroll token has no user
                    // id.
                    if(string.IsNullOrEmpty(item.sUserID))
                    {
                        item.sUserID = item.sEmpNo;
                    }
                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                    item.sCountryName = ePayrollToken.Country;
                    // Only "SINGAPORE" sets a country code; any other country leaves sCountryCode
                    // as it was.
                    switch (item.sCountryName)
                    {
                        case "SINGAPORE": item.sCountryCode = "SGD"; break;
                    }
                }

                item.sUquery = global.EmsGlobalQuery();
                if (!IsPostBack)
                {
                    // The page starts in edit mode, so a save updates an existing row until New
                    // switches the argument to "Save".
                    btnSave.CommandArgument = "Edit";
                  
                    OpenDB();

                    // With a stored employee, it is preselected and its name shown before the list
                    // is rebound below. Otherwise the list binds with its default selection.
                    if (EMP_NO != string.Empty)
                    {
                        irasAdapter = new IRASAdapter();

                        // "Temp" names the DataSet table the adapter fills; this and the other
                        // handlers reuse that name, so each lookup's rows are read from it right
                        // after the call.
                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                            CloseDB(); return;
                        }
                        if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                        {
                            ddlEmployee.SelectedValue = EMP_NO;
                            txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();

                        }
                        // Employee_GetAll runs before ddlEmployee_DataBind so the dropdown binds
                        // from the freshly cached Session["TempEmployee"] table, which paging also
                        // reads.
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        TabPanel3_DataBind();
                    }
                    else
                    {
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        TabPanel3_DataBind();
                    }

                    // Paging buttons are set only after binding, because they depend on where the
                    // selected employee sits in the cached list.
                    MoveButtonDisable();
                    
                    CloseDB();
                    // The count label shows how many employees are in the dropdown.
                    if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }
                
                // With no employees at all, the editing buttons are disabled on every request,
                // postbacks included.
                if (ddlEmployee.Items.Count == 0)
                {
                    btnNew.Enabled = false;
                    btnSave.Enabled = false;
                    btnCancel.Enabled = false;
                    btnDelete.Enabled = false;
                }

                // The four rate boxes are display-only and are disabled again on every request;
                // the save handler never reads them.
                txtratesetfl.Attributes.Add("disabled", "disabled");
                txtRate8to20yearsold.Attributes.Add("disabled", "disabled");
                txtPerosn3to7yearold.Attributes.Add("disabled", "disabled");
                txtRate3yearsold.Attributes.Add("disabled", "disabled");
            }
        }

        /// <summary>
        /// Performs the same lookup as ddlEmployee_SelectedIndexChanged, using the trimmed dropdown
        /// value. It shows the name, stores the employee number in session and reloads the panel,
        /// but leaves the paging buttons as they were.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                CloseDB(); return;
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
        /// Runs when the user picks an employee. It shows the employee's name, stores the number
        /// from the database row in session, reloads the panel and recomputes which paging buttons
        /// apply.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                CloseDB(); return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel3_DataBind();
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Prepares a blank record: CommandArgument "Save" makes btnSave insert instead of update.
        /// TabPanel3_Clear zeroes every box and disables pnl1, so the default rates must be written
        /// after it and the panel re-enabled last.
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

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Number of days in the login month, counting both ends. The span from day 1 to the
            // last day is one day short, so a 31-day month gives 30 + 1 = 31.
            double days = 0;
            TimeSpan diff; diff = default(TimeSpan);
            diff = this.item.dToDate.Subtract(this.item.dFromDate);
            days = diff.TotalDays + 1;

            // Each age group needs both a day count and a person count, or neither. The first
            // group found with only one of them shows a warning and nothing is saved; for example,
            // 10 days with 0 persons in the self group stops at the second check.
            if (decimal.Parse(txtDAYSELF.Text) == 0 && decimal.Parse(txtPERSONSELF.Text) > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for a. Self/Wife/Child > 20 yrs Old cannot be blank !", false, null);
            }
            else if (decimal.Parse(txtDAYSELF.Text) > 0 && decimal.Parse(txtPERSONSELF.Text) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "a. Self/Wife/Child > 20 yrs Old cannot be blank !", false, null);
            }
            else if (decimal.Parse(txtDAY8TO20YEAROLD.Text) == 0 && decimal.Parse(txtPERSON8TO20YEAROLD.Text) > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for b. Children ages :  8-20 years cannot be blank !", false, null);
            }
            else if (decimal.Parse(txtDAY8TO20YEAROLD.Text) > 0 && decimal.Parse(txtPERSON8TO20YEAROLD.Text) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "b. Children ages :  8-20 years  cannot be blank !", false, null);
            }
            else if (decimal.Parse(txtDAY3TO7YEAROLD.Text) == 0 && decimal.Parse(txtPERSON3TO7YEAROLD.Text) > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for  Children ages :  3-7 years cannot be blank !", false, null);
            }
            else if (decimal.Parse(txtDAY3TO7YEAROLD.Text) > 0 && decimal.Parse(txtPERSON3TO7YEAROLD.Text) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "b. Children ages :  3-7 years  cannot be blank!", false, null);
            }
            else if (decimal.Parse(txtDAYL3YEAROLD.Text) == 0 && decimal.Parse(txtPERSONL3YEAROLD.Text) > 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period provided for Children ages : 3 years cannot be blank !", false, null);
            }
            else if (decimal.Parse(txtDAYL3YEAROLD.Text) > 0 && decimal.Parse(txtPERSONL3YEAROLD.Text) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Children ages :  3 years  cannot be blank !", false, null);
            }
            else
            {
                // No group may claim more days than the month has. With a 30-day month, entering
                // 31 in any group shows "Days must not be > 30" and returns before the database is
                // opened.
                if (txtDAYSELF.Text != "")
                {
                    if (double.Parse(txtDAYSELF.Text) > days)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + days.ToString(), false, null);
                        return;
                    }
                }
                if (txtDAY8TO20YEAROLD.Text != "")
                {
                    if (double.Parse(txtDAY8TO20YEAROLD.Text) > days)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + days.ToString(), false, null);
                        return;
                    }
                }

                if (txtDAY3TO7YEAROLD.Text != "")
                {
                    if (double.Parse(txtDAY3TO7YEAROLD.Text) > days)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + days.ToString(), false, null);
                        return;
                    }
                }
                if (txtDAYL3YEAROLD.Text != "")
                {
                    if (double.Parse(txtDAYL3YEAROLD.Text) > days)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Days must not be > " + days.ToString(), false, null);
                        return;
                    }
                }
                // This local dictionary hides the item field, which is why the date range above
                // and the year below are read through this.item.
                Dictionary<string, object> item;

                item = new Dictionary<string, object>();
                // Commas are stripped so thousands-formatted text such as "1,200.00" parses, and
                // every value is stored as a float. REC_ID "O" matches the filter
                // TabPanel3_DataBind uses when it reads the row back.
                item.Add("COST_OF_HOME", float.Parse(txtCOST_OF_HOME.Text.Replace(",", "")));
                item.Add("DAY3TO7YEAROLD", float.Parse(txtDAY3TO7YEAROLD.Text.Replace(",", "")));
                item.Add("DAY8TO20YEAROLD", float.Parse(txtDAY8TO20YEAROLD.Text.Replace(",", "")));
                item.Add("DAYL3YEAROLD", float.Parse(txtDAYL3YEAROLD.Text.Replace(",", "")));
                item.Add("DAYSELF", float.Parse(txtDAYSELF.Text.Replace(",", "")));
                item.Add("PERSON3TO7YEAROLD", float.Parse(txtPERSON3TO7YEAROLD.Text.Replace(",", "")));
                item.Add("PERSON8TO20YEAROLD", float.Parse(txtPERSON8TO20YEAROLD.Text.Replace(",", "")));
                item.Add("PERSONL3YEAROLD", float.Parse(txtPERSONL3YEAROLD.Text.Replace(",", "")));
                item.Add("PERSONSELF", float.Parse(txtPERSONSELF.Text.Replace(",", "")));
                item.Add("VALUE3TO7YEAROLD", float.Parse(txtVALUE3TO7YEAROLD.Text.Replace(",", "")));
                item.Add("VALUE8TO20YEAROLD", float.Parse(txtVALUE8TO20YEAROLD.Text.Replace(",", "")));
                item.Add("VALUEL3YEAROLD", float.Parse(txtVALUEL3YEAROLD.Text.Replace(",", "")));
                item.Add("VALUESELF", float.Parse(txtVALUESELF.Text.Replace(",", "")));
                item.Add("SecPctBASE_SALARY", float.Parse(txt2PercentBaseSalary.Text.Replace(",", "")));
                item.Add("INTEREST_PAYMENT", float.Parse(txtInterestPayment.Text.Replace(",", "")));
                item.Add("LIFE_INSURANCE", float.Parse(txtLifeInsurance.Text.Replace(",", "")));
                item.Add("FREE_HOLIDAY", float.Parse(txtFreeorSubsidised.Text.Replace(",", "")));
                item.Add("REC_ID", "O");

                OpenDB();
                irasAdapter = new IRASAdapter();

                // In edit mode, the row matching this employee and item.sYear is updated; the key
                // fields go in a separate where dictionary, not in the values.
                if (btnSave.CommandArgument == "Edit")
                {
                    Dictionary<string, object> where = new Dictionary<string, object>();
                    where.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    where.Add("YEAR", this.item.sYear);

                    if (!irasAdapter.IRDX8A_Update(ref DbConn, item, where, false))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                        CloseDB(); return;
                    }
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                }
                else if (btnSave.CommandArgument == "Save")
                {
                    // In save mode, the key fields are added to the values themselves and a new
                    // row is inserted.
                    item.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    item.Add("YEAR", Year);

                    if (!irasAdapter.IRDX8A_Insert(ref DbConn, item, null, true))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                        CloseDB(); return;
                    }

                    Dictionary<string, object> item2;

                    bool HasRecord = false;
                    EMSGlobal emsGlobal = new EMSGlobal();
                    DataTable dtGetAll = new DataTable();
                    // After the insert, IR8AREC is seeded for this employee and year only when the
                    // check reports no rows. Each IR8ATBL row is copied with its CODE and DESC,
                    // zero UNIT and TOTAL, and the calendar day count as DAY. A failure while
                    // reading the template table or inserting any row rolls back and returns, with
                    // no success message.
                    emsGlobal.CheckHasRecord(ref DbConn, true, ref HasRecord, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, Year);

                    if (!HasRecord)
                    {
                        if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref dtGetAll))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                            DbConn.TransRollback();
                            CloseDB(); return;
                        }

                        foreach (DataRow dr in dtGetAll.Rows)
                        {
                            item2 = new Dictionary<string, object>();
                            item2.Add("CODE", dr["CODE"]);
                            item2.Add("DESC", dr["DESC"]);
                            item2.Add("UNIT", 0);
                            item2.Add("EMPCODE", ddlEmployee.SelectedValue);
                            item2.Add("YEAR", Year);
                            item2.Add("DAY", iCalendarYear);
                            item2.Add("TOTAL", 0);
                            item2.Add("REC_ID", "O");

                            if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", item2))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                                DbConn.TransRollback();
                                CloseDB(); return;
                            }
                        }
                    }


                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    // Rebinding reads back the row just inserted, which also enables Save and
                    // Delete.
                    TabPanel3_DataBind();
                }
                CloseDB();

                // After a successful update or insert, the page returns to edit mode, so saving
                // again updates the row just written.
                btnSave.CommandArgument = "Edit";
                btnNew.Enabled = false;
                btnDelete.Enabled = true;
            }
        }

        /// <summary>
        /// The same employee-and-year dictionary is the key for both deletes. TransBegin comes
        /// before them and TransCommit only after both succeed; if the IR8AREC delete fails, the
        /// transaction is rolled back.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> item;
            item = new Dictionary<string, object>();
            item.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            item.Add("YEAR", this.item.sYear);
            OpenDB();
            DbConn.TransBegin();

            irasAdapter = new IRASAdapter();

            if (!irasAdapter.IRDX8A_Delete(ref DbConn, item, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                CloseDB(); return;
            }

            if (!irasAdapter.IR8AREC_Delete(ref DbConn, item, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                DbConn.TransRollback();
                CloseDB(); return;
            }

            DbConn.TransCommit();
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            // Rebinding now finds no row, so the panel is cleared and New becomes the available
            // action.
            TabPanel3_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored row, and saves the selected employee
        /// number in session for the next page load.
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
        /// Only reloads the panel for the current employee and year; the radio list's value is not
        /// read here.
        /// </summary>
        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Binds from the session cache when it exists; otherwise it reads the list straight from
        /// the database without caching it. If that read fails, the dropdown is left empty after
        /// Items.Clear.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt1 = new DataTable();
            ddlEmployee.Items.Clear();

            if ((DataTable)Session["TempEmployee"] == null)
            {
                CommonAdapter ca = new CommonAdapter();

                if (!ca.GetAllEmployee_IR21(ref DbConn, false, this.item, ref dt1))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                    return;
                }
            }
            else
            {
                dt1 = (DataTable)Session["TempEmployee"];
            }
            ddlEmployee.DataSource = dt1;
            ddlEmployee.DataBind();
        }

        /// <summary>
        /// Loads the employee list for the context in item and caches it in
        /// Session["TempEmployee"]; Paginate and MoveButtonDisable read ROWNO and EMP_NO from this
        /// table. Making EMP_NO the primary key makes the DataTable reject two rows with the same
        /// employee number.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter ca = new CommonAdapter();
            DataTable dt = new DataTable();

            if (!ca.GetAllEmployee_IR21(ref DbConn, false, this.item,ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                return;
            }
            else
            {
                DataColumn[] keys = new DataColumn[1];
                keys[0] = dt.Columns["EMP_NO"];
                dt.PrimaryKey = keys;

                Session["TempEmployee"] = dt;
            }
        }

        /// <summary>
        /// Loads the selected employee's row for item.sYear with REC_ID "O" into the panel, showing
        /// only the first row returned. Day and person counts use no decimals and money fields use
        /// two, in the current culture's number format: DAYSELF 12.0 shows as "12". An empty column
        /// shows "0", or "0.00" for most money boxes.
        /// </summary>
        private void TabPanel3_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), item.sYear, "", "", "O"))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    CloseDB(); return;
                }
                DataRow row = null;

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


                    // A stored row can be edited or deleted, so New is turned off.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    pnl1.Enabled = true;

                    // The rate boxes are filled with the same fixed values btnNew_Click uses.
                    txtratesetfl.Text = string.Format("{0:n2}", Convert.ToDecimal(3000));
                    txtRate8to20yearsold.Text = string.Format("{0:n2}", Convert.ToDecimal(1200));
                    txtPerosn3to7yearold.Text = string.Format("{0:n2}", Convert.ToDecimal(600));
                    txtRate3yearsold.Text = string.Format("{0:n2}", Convert.ToDecimal(300));

                }
                else
                {
                    // With no stored row, the panel is blanked and only New is offered.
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
        /// Resets every input box to "0" and disables pnl1. btnNew_Click and TabPanel3_DataBind
        /// both rely on it to produce a blank panel.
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

        /// <summary>
        /// Pages through the cached employee list by its ROWNO column. First selects ROWNO 1 and
        /// Last selects the row count, so this relies on ROWNO running from 1 to the number of
        /// rows.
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

                // Previous and Next look up the current employee's ROWNO and select its neighbour,
                // so ROWNO 5 moves to 4 or 6. MoveButtonDisable disables these buttons at the ends
                // of the list.
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex is still 0 at this point in the request, so this check only
                    // requires at least two employees.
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
            // If dr was never set, the dropdown selection is set to an empty value.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            // The panel reload and the name lookup each open and close their own connection. The
            // lookup also refreshes Session["IRAS.EMP_NO"] for the next load.
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();

            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            CloseDB();
            // Buttons are recomputed last, once the new selection is in place.
            MoveButtonDisable();
        }

        /// <summary>
        /// Enables or greys out the four paging buttons according to the selected employee's ROWNO;
        /// the "Bw" CSS classes give the disabled look. With 10 employees, ROWNO 1 disables First
        /// and Previous, ROWNO 10 disables Last and Next, and ROWNO 4 enables all four.
        /// </summary>
        private void MoveButtonDisable()
        {
            // With no selection, all four buttons are disabled.
            if (ddlEmployee.SelectedValue == "")
            {
                btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
            }
            else
            {
                if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
                    dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                // The selected employee's ROWNO becomes the current position used by the
                // comparisons below.
                if (ddlEmployee.SelectedValue.Trim() != string.Empty) intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else intCurIndex = 0;
                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

                // When btnNew's argument is "AddNew", all four buttons are disabled whatever the
                // position.
                if (btnNew.CommandArgument == "AddNew")
                {
                    btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
                }
                else
                {
                    // A position of 1 or -1 counts as the start of the list.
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
                    // A position equal to the row count counts as the end of the list.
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
    }
}
