/*
 * Shows and edits one employee's IRDX8A benefit values for the login year: COST_OF_HOME, interest
 * payment, life insurance, free holiday, QHQ status and the two hotel amounts. Page_Load runs on
 * every request and rebuilds the shared CommonClass item from the login and payroll tokens in
 * session, so every event handler can read the year and company from it. The chosen employee moves
 * between requests in the session keys IR21.EMP_NO and IR21.EDIT_EMP_NO. Employees are cached in
 * Session["TempEmployee"], which fills the dropdown and drives paging by its ROWNO column. Saving
 * in Edit mode updates the stored row; in Save mode it inserts the row and seeds IR8AREC rows, and
 * Delete removes both inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.SqlClient;


using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR8A_ValueOfHotelAccomodation2014 : EPayrollBasePage
    {
        /// <summary>
        /// Rows from the most recent Select on the cached employee table; Paginate and
        /// MoveButtonDisable read only element 0. TabPanel3_DataBind declares its own local dr,
        /// which hides this field.
        /// </summary>
        private DataRow[] dr = null;
        /// <summary>
        /// Per-request values such as year, month, period range, company and user, filled in
        /// Page_Load and read by the handlers and by GetAllEmployee_IR21.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Login token year, used as the YEAR key when IR8AREC rows are checked for and seeded.
        /// </summary>
        private string Year = string.Empty;
        private string sPeriod = string.Empty;
        /// <summary>
        /// Day count that CommonAdapter.CalendarDays returns for the login year, written into DAY
        /// on each seeded IR8AREC row.
        /// </summary>
        private int iCalendarYear = 0;

        /// <summary>
        /// ROWNO of the selected employee once MoveButtonDisable has run, or 0 when nothing is
        /// selected. ASP.NET builds a new page object for each request, so this starts at 0 on
        /// every postback.
        /// </summary>
        private int intCurIndex = 0;
        /// <summary>
        /// Row count of the cached employee table, set by Paginate and MoveButtonDisable before
        /// they compare ROWNO values against it.
        /// </summary>
        private int intTotalcount = 0;
        /// <summary>
        /// Created again before each use; its ErrMsg holds the failure text after a call returns
        /// false.
        /// </summary>
        IRASAdapter irasAdapter;
        /// <summary>
        /// Reads session on every access rather than caching, so a handler that changes IR21.EMP_NO
        /// sees the new value at once. A missing value and an empty value both give an empty
        /// string.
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
        /// Same pattern as EMP_NO, reading IR21.EDIT_EMP_NO.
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
        /// Batch indicator from session, or an empty string; saved as BATCH_IND and copied into
        /// item.sBatchIndicator.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty)
                        return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }
        LoginToken loginToken;
        PayrollToken ePayrollToken;
        /// <summary>
        /// Runs before any control event on every request, including postbacks, so item is fully
        /// set up whenever a handler reads it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Marks tab6 on the master page as the active tab.
            HtmlAnchor a = (HtmlAnchor)Master.FindControl("tab6");
            a.Attributes.Add("class", "pressed");
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            EMSGlobal emsGlobal = new EMSGlobal();
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            // "ALL" means no single company is chosen, and company-keyed saves need one, so the
            // user is sent to pick a company and loading stops.
            if (item.sCompanyCode.ToUpper() == "ALL") { MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx"); return; }

            // The employee is chosen in this order: the Edit_EmpNo query string, then
            // add_new_emp_no, then the last edited number in session. For example,
            // ?Edit_EmpNo=E001 sets both session keys to E001.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                this.item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;                
            }
            else
            {
                if (Session["add_new_emp_no"] != null)
                {
                    Session["IR21.EMP_NO"] = (string)Session["add_new_emp_no"];
                    item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                    // IsAddNew is set only on this branch.
                    item.IsAddNew = true;
                }
                else
                {
                    if (Session["IR21.EDIT_EMP_NO"] != null)
                    {
                        item.UDEditEmpNo = (string)Session["IR21.EDIT_EMP_NO"];
                        Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                        Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
                    }
                }
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {

                item.sYear = loginToken.Year;               
                // The IRAS year is one more than the login year, so a login year of 2014 gives
                // 2015.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;

                // These give the first and last day of the login month. For month 2 and year 2014,
                // the start is 1 February and the end is 1 March minus one day, which is 28
                // February. The start is parsed from a "01/MM/yyyy" string, so it follows the
                // current culture's day and month order.
                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                // Period codes span the whole year: for 2014 they run 201401 to 201412, and the
                // prior year runs 201301 to 201312.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";





            }

            // Exposes the year's day count to the client in a hidden field, but only when a year
            // is known.
            if (item.sYear != string.Empty) hidCalendarDay.Value = CommonAdapter.CalendarDays(item.sYear).ToString();

            iCalendarYear = CommonAdapter.CalendarDays(item.sYear);
            Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                // Falls back to the login employee number when the payroll token has no user id.
                if(String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                // Only SINGAPORE sets a currency code, SGD; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            item.sUquery = emsGlobal.EmsGlobalQuery();
            item.sBatchIndicator = SESSION_BATCH;

            // On the first load only: default to Edit mode, confirm the employee exists, refresh
            // the employee cache, bind the dropdown, select the employee and load their values.
            if (!IsPostBack)
            {
                btnSave.CommandArgument = "Edit";
                OpenDB();
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    // Fills the DbConn dataset table "Temp" with the employee's record. False
                    // means the query failed, and the connection is closed before leaving.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    // Refreshing the cache first lets ddlEmployee_DataBind take the table from
                    // session instead of querying again. MoveButtonDisable also needs that cached
                    // table.
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    // The dropdown is set to the session employee only when the lookup returned a
                    // row.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }
                    TabPanel3_DataBind();
                    MoveButtonDisable();
                }
                CloseDB();

                if (ddlEmployee != null)
                    this.lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
            }


            // Checked on every request: with no employees in the list, no record action can run.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }

            JqueryConfirmDialog(85);

        }

        #region Event Handlers

        /// <summary>
        /// Reloads the selected employee's values and updates IR21.EMP_NO. Unlike
        /// ddlEmployee_SelectedIndexChanged, it does not refresh the employee cache or the move
        /// buttons.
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
            // Session is updated only when the employee lookup found a row.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();

            }
            TabPanel3_DataBind();
            CloseDB();
        }



        /// <summary>
        /// Handles a change of employee. It stores the new number in session, refreshes the cache,
        /// loads that employee's values and recalculates which move buttons are available.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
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
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            Employee_GetAll();

            TabPanel3_DataBind();
           
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Switches Save into insert mode and opens empty fields. Nothing is written until Save is
        /// clicked.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel3_Clear();
            pnl1.Enabled = true;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            double iAmount = 0;
            TimeSpan ts;
            ts = item.dToDate.Subtract(item.dFromDate);
            iAmount = ts.TotalDays + 1;

            // Empty boxes become "0" so the decimal.Parse calls below get a number.
            if (txtCOST_OF_HOME.Text == String.Empty) txtCOST_OF_HOME.Text = "0";
            if (txtInterestPayment.Text == String.Empty) txtInterestPayment.Text = "0";
            if (txtLifeInsurance.Text == String.Empty) txtLifeInsurance.Text = "0";
            if (txtFreeorSubsidised.Text == String.Empty) txtFreeorSubsidised.Text = "0";
            if (txtHotelAccommodation.Text == String.Empty) txtHotelAccommodation.Text = "0";
            if (txtHotelAmount.Text == String.Empty) txtHotelAmount.Text = "0";

            OpenDB();
            irasAdapter = new IRASAdapter();
            Dictionary<string, object> dIRDX8A = new Dictionary<string, object>();
            #region Save Current
            // Replace strips the group separators that TabPanel3_DataBind adds with n2 formatting,
            // so "1,234.50" becomes 1234.50.
            dIRDX8A.Add("COST_OF_HOME", decimal.Parse(txtCOST_OF_HOME.Text.ToString().Replace(",", "")));
            dIRDX8A.Add("INTEREST_PAYMENT", decimal.Parse(txtInterestPayment.Text.ToString().Replace(",", "")));
            dIRDX8A.Add("LIFE_INSURANCE", decimal.Parse(txtLifeInsurance.Text.ToString().Replace(",", "")));
            dIRDX8A.Add("FREE_HOLIDAY", decimal.Parse(txtFreeorSubsidised.Text.ToString().Replace(",", "")));
            dIRDX8A.Add("QHQ_STATUS", ddlQHQStatus.SelectedValue.ToString());
            dIRDX8A.Add("HOTEL_ACCOMMODATION", decimal.Parse(txtHotelAccommodation.Text.Trim()));
            dIRDX8A.Add("HOTEL_AMT", decimal.Parse(txtHotelAmount.Text.Trim()));
            dIRDX8A.Add("YEAR", item.sYear);
            dIRDX8A.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            dIRDX8A.Add("BATCH_IND", SESSION_BATCH);
            dIRDX8A.Add("COMPANYCODE", PayrollSession.sCompanyCode);
            #endregion Save Current
            // Edit updates the existing row matched by EMPCODE, login YEAR and REC_ID "O". Save
            // inserts a new row instead.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> dIRDX8Aparameter = new Dictionary<string, object>();
                dIRDX8Aparameter.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dIRDX8Aparameter.Add("YEAR", item.sYear);
                dIRDX8Aparameter.Add("REC_ID", "O");



                if (!irasAdapter.IRDX8A_Update(ref DbConn, dIRDX8A, dIRDX8Aparameter, false))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }
                MsgBoxPayroll(this.Page, MessageIcon.Info, (MsgBoxMessageType)MessageNumber.RecordUpdated);

            }
            else if (btnSave.CommandArgument == "Save")
            {

                // REC_ID and FURNITURE_INDICATOR are added only on insert; an update leaves the
                // stored values as they are.
                dIRDX8A.Add("REC_ID", "O");
                dIRDX8A.Add("FURNITURE_INDICATOR", "N");

                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", dIRDX8A, ""))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                bool lExistTable = false;
                EMSGlobal emsGlobal = new EMSGlobal();
                DataTable dttable = new DataTable();
                // lExistTable comes back true when IR8AREC already has a row for this employee and
                // Year. Seeding happens only when it does not.
                emsGlobal.CheckHasRecord(ref DbConn, true, ref lExistTable, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, Year);
                if (!lExistTable)
                {
                    if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref dttable))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                    // Seeds one IR8AREC row for each IR8ATBL code, with UNIT and TOTAL at 0 and
                    // DAY set to the year's calendar days. Any failed insert rolls back and stops
                    // before the success message.
                    foreach (DataRow _dr in dttable.Rows)
                    {
                        Dictionary<string, object> dIR8AREC = new Dictionary<string, object>();
                        dIR8AREC.Add("CODE", _dr["CODE"]);
                        dIR8AREC.Add("DESC", _dr["DESC"]);
                        dIR8AREC.Add("UNIT", 0);
                        dIR8AREC.Add("EMPCODE", ddlEmployee.SelectedValue);
                        dIR8AREC.Add("YEAR", Year);
                        dIR8AREC.Add("DAY", iCalendarYear);
                        dIR8AREC.Add("TOTAL", 0);
                        dIR8AREC.Add("REC_ID", "O");
                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", dIR8AREC, ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                    }
                }
                MsgBoxPayroll(this.Page, MessageIcon.Info, (MsgBoxMessageType)MessageNumber.RecordSaved);
                TabPanel3_DataBind();
            }
            CloseDB();
            // Reached only when the save succeeded. Every session key gets the current IR21.EMP_NO
            // and the page returns to Edit mode. Because add_new_emp_no is now set, a later load
            // without Edit_EmpNo takes that branch of Page_Load.
            Session["IR21.EMP_NO"] = EMP_NO;
            Session["IR21.EDIT_EMP_NO"] = EMP_NO;
            Session["add_new_emp_no"] = EMP_NO;
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// The same EMPCODE, YEAR and REC_ID "O" key removes the IRDX8A row and then the IR8AREC
        /// rows, inside one transaction.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> dIR21 = new Dictionary<string, object>();
            dIR21.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            dIR21.Add("YEAR", item.sYear);
            dIR21.Add("REC_ID", "O");
            OpenDB();
            DbConn.TransBegin();
            irasAdapter = new IRASAdapter();
                       
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, dIR21, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            // A failure here rolls back, so the IRDX8A delete above is undone too.
            if (!irasAdapter.IR8AREC_Delete(ref DbConn, dIR21, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            DbConn.TransCommit();

                MsgBoxPayroll(this.Page, MessageIcon.Info, (MsgBoxMessageType)MessageNumber.RecordDeleted);

                // After the commit no row exists, so rebinding clears the fields and switches the
                // buttons to New mode.
                TabPanel3_DataBind();

                CloseDB();
           
        }

        /// <summary>
        /// Throws away unsaved edits by reloading the stored row. After New with no stored row, the
        /// reload leaves the fields cleared and Save disabled.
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
        /// Reloads the selected employee's values whenever the IRAS type choice changes.
        /// </summary>
        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();
        }
        #endregion Event Handlers

        #region Local Data Bind/ Clear

        /// <summary>
        /// Uses the session cache when present; otherwise it queries without caching the result.
        /// Each item shows the number and name, and its value is the bare employee number.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();

            ddlEmployee.Items.Clear();
            if (Session["TempEmployee"] == null)
            {
                CommonAdapter At = new CommonAdapter();
                if (!At.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dt = (DataTable)Session["TempEmployee"];
            }

            List<EMPCODELIST> lst = new List<EMPCODELIST>();
            foreach (DataRow _dr in dt.Rows)
            {
                EMPCODELIST objItem = new EMPCODELIST();
                objItem.EMPNO = _dr["EMP_NO"].ToString().Trim();
                objItem.EMPNAME = _dr["EMP_NAME"].ToString().Trim();
                lst.Add(objItem);
            }
            foreach (EMPCODELIST objItem in lst)
            {
                string itemText;
                // The number is padded to 12 characters with non-breaking spaces, because HTML
                // would collapse normal spaces, so names line up. For example, "E001" gets 8
                // padding characters before "|NAME". PadRight(0) leaves the name as it is.
                itemText = string.Format("{0}|{1}", objItem.EMPNO.PadRight(12, '\u00A0'), objItem.EMPNAME.PadRight(0, '\u00A0'));

                ddlEmployee.Items.Add(new ListItem(itemText, objItem.EMPNO.ToString()));

            }

        }

        /// <summary>
        /// Loads all employees and caches them in session for the dropdown, Paginate and
        /// MoveButtonDisable. Setting EMP_NO as primary key requires every EMP_NO in the result to
        /// be unique.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter At = new CommonAdapter();
            DataTable dt = new DataTable();
            if (!At.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            else
            {
                dt.PrimaryKey = new DataColumn[] { dt.Columns["EMP_NO"] };
                Session["TempEmployee"] = dt;
            }
        }
      


        /// <summary>
        /// The caller must have opened the connection. This loads the IRDX8A row for the selected
        /// employee, login year and REC_ID "O" into "Temp". A found row fills the boxes and enables
        /// editing; no row clears them and allows only New.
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
                

                
                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    

                    
                    // Values are shown with n2, so 1234.5 becomes "1,234.50". An empty column
                    // shows "0.00" for the first three boxes and "0" for the last three.
                    txtHotelAccommodation.Text = dr["HOTEL_ACCOMMODATION"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOTEL_ACCOMMODATION"].ToString().Trim())) : "0.00";
                    txtHotelAmount.Text = dr["HOTEL_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOTEL_AMT"].ToString().Trim())) : "0.00";

                    txtCOST_OF_HOME.Text = dr["COST_OF_HOME"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["COST_OF_HOME"].ToString().Trim())) : "0.00";
                    
                    txtInterestPayment.Text = dr["INTEREST_PAYMENT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["INTEREST_PAYMENT"].ToString().Trim())) : "0";
                    txtLifeInsurance.Text = dr["LIFE_INSURANCE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["LIFE_INSURANCE"].ToString().Trim())) : "0";
                    txtFreeorSubsidised.Text = dr["FREE_HOLIDAY"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDecimal(dr["FREE_HOLIDAY"].ToString().Trim())) : "0";
                    ddlQHQStatus.SelectedValue = dr["QHQ_Status"].ToString();
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    pnl1.Enabled = true;
                }
                else
                {
                    TabPanel3_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    pnl1.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Resets every box to "0" and clears the QHQ selection. The caller decides the button and
        /// panel state.
        /// </summary>
        private void TabPanel3_Clear()
        {
            txtCOST_OF_HOME.Text = "0";
            txtInterestPayment.Text = "0";
            txtLifeInsurance.Text = "0";
            txtFreeorSubsidised.Text = "0";
            ddlQHQStatus.SelectedValue = "";
            txtHotelAccommodation.Text = "0";
            txtHotelAmount.Text = "0";
        }
        #endregion Local Data Bind / Clear

        #region PageSql
        /// <summary>
        /// The first, prev, next and last commands map onto ROWNO in the cached table, which the
        /// code treats as running from 1 up to the row count. From ROWNO 5, prev picks row 4 and
        /// next picks row 6. With 20 rows, last picks ROWNO 20.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO = 1");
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
            // An empty selection is used when no command matched and dr is still null.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
                        
            // The values are loaded first. Then a second connection looks up the chosen employee
            // so IR21.EMP_NO follows the new selection.
            OpenDB();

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
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            CloseDB();

            MoveButtonDisable();
        }

        /// <summary>
        /// Finds the selected employee's ROWNO in the cached table. First and Previous turn off at
        /// ROWNO 1; Next and Last turn off when ROWNO equals the row count. With 20 rows and ROWNO
        /// 20, only First and Previous stay on. Classes ending in Bw give the off style.
        /// </summary>
        private void MoveButtonDisable()
        {
            dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
            else
                intCurIndex = 0;
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            // When btnNew's CommandArgument is "AddNew", all four move buttons are turned off.
            if (btnNew.CommandArgument == "AddNew")
            {
                btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
            }
            else
            {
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
