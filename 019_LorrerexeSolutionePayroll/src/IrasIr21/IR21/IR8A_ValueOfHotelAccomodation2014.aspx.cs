/*
 * Lets a user view, add, edit and delete one employee's yearly IRDX8A record, which holds the
 * hotel accommodation value, the hotel amount, home leave cost, interest payment, life insurance,
 * free or subsidised holiday and QHQ status, keyed by employee code, year and REC_ID "O".
 * Page_Load works out the employee from the query string or session, fills a CommonClass with
 * company and period context from the login tokens, and on first load binds the employee dropdown
 * and the record. A DataTable of employees cached in Session["TempEmployee"] backs the dropdown,
 * the First/Previous/Next/Last paging by its ROWNO column, and the enabling of the paging buttons.
 * btnSave inserts or updates depending on its CommandArgument ("Save" or "Edit"); an insert also
 * seeds IR8AREC rows from IR8ATBL when the employee has none for the year. Each handler opens the
 * connection, binds through the shared "Temp" table in DbConn's dataset, and closes it again.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using CustomDropDown;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR8A_ValueOfHotelAccomodation2014 : EPayrollBasePage
    {
        /// <summary>
        /// Created fresh in each handler before use; its ErrMsg is what the error message box shows
        /// when a call returns false.
        /// </summary>
        IRASAdapter irasAdapter = null;
        private LoginToken loginToken = null;
        private EPayrollToken ePayrollToken = null;

        /// <summary>
        /// Holds the rows from the last DataTable.Select on the cached employee list, shared by
        /// Paginate and MoveButtonDisable; it stays null until a Select assigns it.
        /// </summary>
        private DataRow[] dr = null;
        /// <summary>
        /// Context object rebuilt on every request in Page_Load: company, period, user and query
        /// strings, passed whole to GetAllEmployee_IR21.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Login-token year used as the YEAR of seeded IR8AREC rows, while IRDX8A rows use
        /// item.sYear; both are read from the same LoginToken.Year.
        /// </summary>
        private string Year = string.Empty;
        private string sPeriod = string.Empty;
        /// <summary>
        /// Number of days in item.sYear from CommonAdapter.CalendarDays, written into the DAY
        /// column of each seeded IR8AREC row.
        /// </summary>
        private int iCalendarYear = 0;
        /// <summary>
        /// ROWNO of the selected employee as set by MoveButtonDisable; like every field here it
        /// starts again at its initial value on each request.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;

        /// <summary>
        /// Returns the session value, or an empty string when the key is missing or empty, so
        /// callers can compare against string.Empty and never see null.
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
        /// Same rule as EMP_NO, applied to the edit key.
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

        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the master page's tab6 anchor as pressed so the menu shows this section.
            HtmlAnchor mytab = (HtmlAnchor)Master.FindControl("tab6");
            mytab.Attributes.Add("class", "pressed");

            // Copies the session encryption flag onto DbConn before any connection is opened in
            // this request.
            Lorrerex.WebUtil.DbConn.IsEncrypt = EPayrollSession.IsEncrypt;

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal _eMSGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            // "ALL" means no single company is chosen, so the user is sent to the company setup
            // page and nothing else on the page is loaded.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                Lorrerex.WebUtil.MsgBox.PromptAndRedirectToParent(Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
            }
            else
            {
                // Employee choice order: the Edit_EmpNo query string (URL-decoded, trimmed and
                // stored in both session keys) wins, then add_new_emp_no from session (which also
                // sets IsAddNew), then the last IR21.EDIT_EMP_NO.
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
                        Session["IR21.EMP_NO"] = (string)Session["add_new_emp_no"];
                        item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                        item.IsAddNew = true;
                    }
                    else if (Session["IR21.EDIT_EMP_NO"] != null)
                    {
                        item.UDEditEmpNo = (string)Session["IR21.EDIT_EMP_NO"];
                        Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                        Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
                    }
                }

                // Derives the period range from the login token; e.g. year "2014", month "03"
                // gives dFromDate 1 March 2014, dToDate 31 March 2014 (first of month, plus one
                // month, minus one day), sFromPeriod "201401", sToPeriod "201412", last year
                // "201301" to "201312", and iIrasYear 2015.
                if ((LoginToken)Session["LoginToken"] != null)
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
                //hidden CalendarDay
                if (item.sYear != string.Empty)
                    hidCalendarDay.Value = CommonAdapter.CalendarDays(item.sYear).ToString();

                iCalendarYear = CommonAdapter.CalendarDays(item.sYear);
                Year = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

                // When the payroll token has no user ID, the login employee number is used
                // instead; a country code is set only for "SINGAPORE", which maps to "SGD".
                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    item.sXquery = ePayrollToken.XQuery;
                    item.sUserID = ePayrollToken.SUserId;
                    if (string.IsNullOrEmpty(item.sUserID))
                    {
                        item.sUserID = item.sEmpNo;
                    }

                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                    item.sCountryName = ePayrollToken.Country;
                    switch (item.sCountryName)
                    {
                        case "SINGAPORE":
                            item.sCountryCode = "SGD";
                            break;
                    }
                }
                item.sUquery = _eMSGlobal.EmsGlobalQuery();

                // First load only: Save starts in Edit mode, and the employee row is loaded into
                // "Temp" to confirm it exists before anything is bound.
                if (!IsPostBack)
                {
                    btnSave.CommandArgument = "Edit";

                    OpenDB();
                    if (EMP_NO != string.Empty)
                    {
                        irasAdapter = new IRASAdapter();
                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                            CloseDB();
                            return;
                        }

                        // Employee_GetAll refreshes the session cache before ddlEmployee_DataBind,
                        // which reads that cache when present, so the dropdown and the paging list
                        // hold the same employees.
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                        {
                            // The dropdown is pointed at EMP_NO only when the lookup found the
                            // employee; TabPanel3_DataBind and MoveButtonDisable then both work
                            // from this selected value.
                            ddlEmployee.SelectedValue = EMP_NO;
                        }

                        TabPanel3_DataBind();
                        MoveButtonDisable();
                    }
                    CloseDB();
                    // Shows how many employees the dropdown holds.
                    if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }//if (!IsPostBack)

                // Checked on every request, postbacks included: with no employees there is nothing
                // to edit, so all four action buttons are disabled.
                if (ddlEmployee.Items.Count == 0)
                {
                    btnNew.Enabled = false;
                    btnSave.Enabled = false;
                    btnCancel.Enabled = false;
                    btnDelete.Enabled = false;
                }

                JqueryConfirmDialog(85);
            }
        }

        /// <summary>
        /// Reloads the dropdown's employee, stores its EMP_NO in session and rebinds the panel;
        /// unlike a selection change it leaves the cached list and the paging buttons as they are.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel3_DataBind();
            CloseDB();
        }

        /// <summary>
        /// On a new selection the session key, the cached employee list, the panel fields and the
        /// paging buttons are all refreshed, in that order, on one open connection.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            Employee_GetAll();
            TabPanel3_DataBind();
            MoveButtonDisable();
            CloseDB();
        }

        //TabPanel
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // Puts Save into insert mode and shows zeroed, editable fields; Delete is off because
            // there is no row to delete yet.
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel3_Clear();

            pnl1.Enabled = true;
        }

        /// <summary>
        /// Column values shared by both branches; commas are stripped before parsing because bound
        /// amounts are shown with n2 grouping, e.g. "1,234.50" parses to 1234.5, while the two
        /// hotel fields are only trimmed.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

            Dictionary<string, object> UpdateFor3a = new Dictionary<string, object>();
            UpdateFor3a.Add("COST_OF_HOME", float.Parse(txtCOST_OF_HOME.Text.Replace(",", "")));
            UpdateFor3a.Add("INTEREST_PAYMENT", float.Parse(txtInterestPayment.Text.Replace(",", "")));
            UpdateFor3a.Add("LIFE_INSURANCE", float.Parse(txtLifeInsurance.Text.Replace(",", "")));
            UpdateFor3a.Add("FREE_HOLIDAY", float.Parse(txtFreeorSubsidised.Text.Replace(",", "")));
            UpdateFor3a.Add("QHQ_STATUS", ddlQHQStatus.SelectedValue);

            UpdateFor3a.Add("HOTEL_ACCOMMODATION", float.Parse(txtHotelAccommodation.Text.Trim()));
            UpdateFor3a.Add("HOTEL_AMT", float.Parse(txtHotelAmount.Text.Trim()));
            UpdateFor3a.Add("YEAR", item.sYear);
            UpdateFor3a.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());

            // Edit mode updates the row matched by EMPCODE, YEAR and REC_ID "O"; the key columns
            // are also in the update values, so they are written back unchanged.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> WhereIRDX8A = new Dictionary<string, object>();
                WhereIRDX8A.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                WhereIRDX8A.Add("YEAR", item.sYear);
                WhereIRDX8A.Add("REC_ID", "O");

                if (!irasAdapter.IRDX8A_Update(ref DbConn, UpdateFor3a, WhereIRDX8A, false))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    CloseDB();
                    return;
                }

                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // A new IRDX8A row also needs REC_ID "O" and FURNITURE_INDICATOR "N", which the
                // update path never sets; a failed insert rolls back the connection's transaction.
                UpdateFor3a.Add("REC_ID", "O");
                UpdateFor3a.Add("FURNITURE_INDICATOR", "N");

                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", UpdateFor3a))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }

                //Insert for IR8AREC
                bool isExist = false;
                // IR8AREC is seeded only when CheckHasRecord finds no row for this employee and
                // Year: each IR8ATBL row becomes one IR8AREC row with its CODE and DESC, UNIT and
                // TOTAL of 0, DAY from iCalendarYear (e.g. 365 or 366) and REC_ID "O".
                Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal _eMSGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                DataTable dt1 = new DataTable();
                _eMSGlobal.CheckHasRecord(ref DbConn, true, ref isExist, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, Year);

                if (!isExist)
                {
                    if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref dt1))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    foreach (DataRow dr in dt1.Rows)
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("CODE", dr["CODE"]);
                        param.Add("DESC", dr["DESC"]);
                        param.Add("UNIT", 0);
                        param.Add("EMPCODE", ddlEmployee.SelectedValue);
                        param.Add("YEAR", Year);
                        param.Add("DAY", iCalendarYear);
                        param.Add("TOTAL", 0);
                        param.Add("REC_ID", "O");

                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", param))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                    }
                }//if (!isExist)

                // Rebinding after an insert reloads the saved values and switches the buttons to
                // the state for an existing record.
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                TabPanel3_DataBind();
            }

            // After either branch all three session keys point at EMP_NO, and Save goes back to
            // Edit mode so a second click updates the row instead of inserting it again.
            CloseDB();
            Session["IR21.EMP_NO"] = EMP_NO;
            Session["IR21.EDIT_EMP_NO"] = EMP_NO;
            Session["add_new_emp_no"] = EMP_NO;
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Deletes the IRDX8A and IR8AREC rows for the selected employee, item.sYear and REC_ID "O"
        /// inside one transaction that is committed only after both deletes succeed; a failed
        /// IR8AREC delete rolls it back, and the final rebind shows zeroed fields with only New
        /// enabled.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            //IRDX8A
            Dictionary<string, object> where = new Dictionary<string, object>();
            where.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            where.Add("YEAR", item.sYear);
            where.Add("REC_ID", "O");

            OpenDB();
            DbConn.TransBegin();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, where, true))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                CloseDB();
                return;
            }

            if (!irasAdapter.IR8AREC_Delete(ref DbConn, where, true))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            DbConn.TransCommit();
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            TabPanel3_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored record, then realigns the session
        /// employee with the dropdown.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();
            Session["IR21.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebinds the record panel for the current employee when the IRAS type choice changes.
        /// </summary>
        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();
        }

        //Function
        private void ddlEmployee_DataBind()
        {
            // Uses the cached Session["TempEmployee"] table when present and queries only when it
            // is missing; an error message ends the bind with the dropdown left empty.
            DataTable dtCurrGrp = new DataTable();
            ddlEmployee.Items.Clear();

            if (Session["TempEmployee"] == null)
            {
                CommonAdapter _Common = new CommonAdapter();
                if (!_Common.GetAllEmployee_IR21(ref DbConn, false, item, ref dtCurrGrp))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                    return;
                }
            }
            else
            {
                dtCurrGrp = (DataTable)Session["TempEmployee"];
            }

            List<EMPCODELIST> listemp = new List<EMPCODELIST>();
            foreach (DataRow dr in dtCurrGrp.Rows)
            {
                EMPCODELIST _item = new EMPCODELIST();
                _item.EMPNO = dr["EMP_NO"].ToString().Trim();
                _item.EMPNAME = dr["EMP_NAME"].ToString().Trim();
                listemp.Add(_item);
            }

            foreach (EMPCODELIST _item in listemp)
            {
                // Item text is the employee number padded to 12 characters with non-breaking
                // spaces, which HTML does not collapse, then "|" and the name unchanged; e.g.
                // "E001" is followed by 8 such spaces. The item value is the trimmed EMP_NO,
                // matching the cache key.
                var text = string.Format("{0}|{1}",
                       _item.EMPNO.PadRight(12, '\u00A0'),
                       _item.EMPNAME.PadRight(0, '\u00A0'));
                ddlEmployee.Items.Add(new System.Web.UI.WebControls.ListItem(text, _item.EMPNO.ToString()));
            }
        }

        /// <summary>
        /// Queries the employee list, makes EMP_NO its primary key and caches it in
        /// Session["TempEmployee"] for the dropdown, paging and button state; on a failed query the
        /// earlier cache is left as it was.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter _Common = new CommonAdapter();
            DataTable dtCurrGrp = new DataTable();

            if (!_Common.GetAllEmployee_IR21(ref DbConn, false, item, ref dtCurrGrp))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                return;
            }

            DataColumn[] columns = new DataColumn[1];
            columns[0] = dtCurrGrp.Columns["EMP_NO"];
            dtCurrGrp.PrimaryKey = columns;
            Session["TempEmployee"] = dtCurrGrp;
        }

        /// <summary>
        /// Loads the IRDX8A row for the selected employee, item.sYear and REC_ID "O" into the
        /// shared "Temp" table, replacing the employee row put there earlier; the caller must have
        /// opened the connection.
        /// </summary>
        private void TabPanel3_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), item.sYear, "", "", "O"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    CloseDB();
                    return;
                }

                DataRow drow = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    drow = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    // Amounts are shown with n2 formatting, e.g. 1234.5 becomes "1,234.50"; an
                    // empty column shows "0.00" for the first three fields and "0" for the rest.
                    txtHotelAccommodation.Text = drow["HOTEL_ACCOMMODATION"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drow["HOTEL_ACCOMMODATION"].ToString().Trim())) : "0.00";
                    txtHotelAmount.Text = drow["HOTEL_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drow["HOTEL_AMT"].ToString().Trim())) : "0.00";
                    txtCOST_OF_HOME.Text = drow["COST_OF_HOME"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(drow["COST_OF_HOME"].ToString().Trim())) : "0.00";
                    txtInterestPayment.Text = drow["INTEREST_PAYMENT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(drow["INTEREST_PAYMENT"].ToString().Trim())) : "0";
                    txtLifeInsurance.Text = drow["LIFE_INSURANCE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(drow["LIFE_INSURANCE"].ToString().Trim())) : "0";
                    txtFreeorSubsidised.Text = drow["FREE_HOLIDAY"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(drow["FREE_HOLIDAY"].ToString().Trim())) : "0";
                    // The stored QHQ status must match an item of ddlQHQStatus, since ASP.NET
                    // rejects a SelectedValue that no item has.
                    ddlQHQStatus.SelectedValue = drow["QHQ_Status"].ToString();

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    pnl1.Enabled = true;
                }
                else
                {
                    // With no stored row the fields are zeroed and locked, and only New is
                    // enabled, so a record must be created before it can be edited.
                    TabPanel3_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    pnl1.Enabled = false;
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        private void TabPanel3_Clear()
        {
            // Every amount box is reset to "0" so that btnSave can parse it; the QHQ list goes
            // back to its empty-value item.
            txtCOST_OF_HOME.Text = "0";
            txtInterestPayment.Text = "0";
            txtLifeInsurance.Text = "0";
            txtFreeorSubsidised.Text = "0";
            ddlQHQStatus.SelectedValue = "";
            txtHotelAccommodation.Text = "0";
            txtHotelAmount.Text = "0";
        }

        /// <summary>
        /// Moves between employees by the ROWNO column of the cached list; e.g. with 5 employees
        /// and ROWNO 3 selected, prev picks ROWNO 2, next 4, first 1 and last 5. Apostrophes in
        /// EMP_NO are doubled to fit DataTable.Select filter syntax.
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
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < (intTotalcount - 1))
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;
            }

            // The selection becomes the first matched row's EMP_NO, or empty when no case assigned
            // dr.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();

            // A second connection reloads the new employee so IR21.EMP_NO follows the paging, and
            // the paging buttons are refreshed only when that lookup succeeds.
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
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

        //for btnFirst,Previous,Next,Last
        private void MoveButtonDisable()
        {
            // Finds the selected employee's ROWNO in the cache to place it among all rows; an
            // empty selection counts as position 0.
            dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
            else
                intCurIndex = 0;
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;


            // While btnNew is in "AddNew" mode all four paging buttons are off and show their "Bw"
            // styles.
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
                // Position 1 turns off First and Previous, and position equal to the total turns
                // off Next and Last; e.g. with 5 rows ROWNO 1 leaves only Next/Last on, ROWNO 5
                // only First/Previous, and a single row disables all four.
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
}
