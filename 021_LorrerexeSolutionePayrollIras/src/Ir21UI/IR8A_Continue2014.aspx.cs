/*
 * Lets a user view, add, edit and delete one employee's IRDX8A record for the login year, with
 * seven money fields such as education expenses, club fees and car benefit. Page_Load fills a
 * CommonClass from the LoginToken and PayrollToken session objects and picks the current employee
 * from the query string or session keys. On first load it caches the employee list in
 * Session["TempEmployee"], fills the dropdown from it, and binds the form. Most handlers open
 * DbConn, call IRASAdapter, rebind through TabPanel4_DataBind and close again.
 * btnSave.CommandArgument carries Edit or Save mode between postbacks, and the
 * first/prev/next/last navigation walks the cached table by its ROWNO column.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using FlexCel.Core;
using System.Collections.Generic;
using Newtonsoft.Json;

using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR8A_Continue2014 : EPayrollBasePage
    {
        #region "Data Definitions"
        // Data definition
        IRASAdapter irasAdapter;
        /// <summary>
        /// Rows from the last Select on the cached employee table; Paginate and MoveButtonDisable
        /// both read and overwrite it within one request.
        /// </summary>
        private DataRow[] dr = null;        
        /// <summary>
        /// Company, year, period and employee values built in Page_Load; it is passed to the
        /// employee-list queries, and its sYear filters every IRDX8A read, update and delete.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Login year read again from the session; it is used for the IR8AREC existence check and
        /// inserts and for the calendar day count.
        /// </summary>
        private string Year = string.Empty;
        private string sPeriod = string.Empty;
        /// <summary>
        /// Day count from CommonAdapter.CalendarDays for Year, written into the DAY column of each
        /// seeded IR8AREC row.
        /// </summary>
        private int iCalendarYear = 0;
        // End Data definition
        // Session Variable        

        private String EMP_NO
        {
            // Returns Session["IR21.EMP_NO"], or an empty string when it is missing or blank, so
            // callers test against string.Empty rather than null.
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
        private String EDIT_EMP_NO
        {
            // Returns Session["IR21.EDIT_EMP_NO"], or an empty string when it is missing or blank.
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

        private String SESSION_BATCH
        {
            // Batch indicator from Session["IRAS.BATCH"], empty when missing or blank; it is
            // copied to item.sBatchIndicator and saved as BATCH_IND.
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

        /// <summary>
        /// ROWNO of the selected employee, set by MoveButtonDisable; Page_Load does not call that
        /// method on postbacks, so inside Paginate this still holds 0 and the "next" test reduces
        /// to more than one cached row.
        /// </summary>
        private int intCurIndex = 0;
        /// <summary>
        /// Row count of the cached employee table, used as the last ROWNO.
        /// </summary>
        private int intTotalcount = 0;
        LoginToken loginToken;
        #endregion

        #region "Control Event"
        /// <summary>
        /// Runs on every request before the click handlers, so everything it builds in item is
        /// ready for them; database work and list binding happen only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor oHAnchor = (HtmlAnchor)Master.FindControl("tab7");
            oHAnchor.Attributes.Add("class", "pressed");


            // The as-cast leaves loginToken null when the session has no LoginToken, and the block
            // below is guarded for that.
            loginToken = Session["LoginToken"] as LoginToken;
            PayrollToken payrollToken = Session["PayrollToken"] as PayrollToken;
            EMSGlobal Uquery = new EMSGlobal();
            // This direct cast throws when PayrollToken is missing; a company code of "ALL" means
            // no single company is selected, so the user is sent to the company page.
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                return;
            }

            //to retained the previous seleceted year, EMP_NO
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                // A query-string employee takes precedence; it is URL-decoded and written to both
                // session keys so later postbacks keep it.
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());

                Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else
            {
                // An employee just added wins over the one last edited, and marks item as add-new.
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


            if (Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is one past the login year, e.g. 2014 gives 2015.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Built by parsing "01/MM/YYYY", so the day and month order depends on the current
                // culture; the end date is the next month's first day minus one, e.g. month 2 of
                // 2014 gives 28 February 2014.
                item.dFromDate = Convert.ToDateTime("01" + "/" + item.sMonth + "/" + item.sYear);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                // Period keys are year plus month, e.g. 2014 gives "201401" to "201412" and, for
                // the previous year, "201301" to "201312".
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }


            //to get payroll xquery
            if (Session["PayrollToken"] != null)
            {
                item.sXquery = payrollToken.XQuery;
                item.sUserID = payrollToken.SUserId;
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    // With no user id on the payroll token, the login employee number stands in as
                    // the user.
                    item.sUserID = item.sEmpNo;
                }
                item.sCompanyCode = payrollToken.SCompanyCode;
                item.sCountryName = payrollToken.Country;
                // Only SINGAPORE sets a currency code; any other country leaves sCountryCode as it
                // was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            item.sUquery = Uquery.EmsGlobalQuery();
            item.sBatchIndicator = SESSION_BATCH;
            Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            iCalendarYear = CommonAdapter.CalendarDays(Year);

            // First load only: the page starts in Edit mode, and the connection stays open for
            // every lookup below until CloseDB.
            if (!IsPostBack)
            {
                btnSave.CommandArgument = "Edit";
                base.OpenDB();


                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    // Loads the employee into the "Temp" table; on failure the error is shown, the
                    // connection closed, and nothing is bound.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO,"", ""))
                    {
                        base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        base.CloseDB();
                        return;
                    }

                    // Must run before the dropdown binding, because it stores
                    // Session["TempEmployee"], which ddlEmployee_DataBind reads instead of
                    // querying again.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    // The employee is selected only when the lookup returned a row.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }
                    
                    TabPanel4_DataBind();

                }
                

                // Sets the navigation buttons from the selection and the cached table, then the
                // label shows how many employees are listed.
                MoveButtonDisable();
                if (ddlEmployee !=null)
                        lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                base.CloseDB();

                
            }
            // Checked on every request: with no employees, all edit buttons stay disabled.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }
            base.JqueryConfirmDialog(85);
        }
        #endregion

        #region "Event Handles"
        /// <summary>
        /// Does the same work as the dropdown change handler, with a trimmed value but no
        /// navigation-button refresh.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                base.CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // Records the chosen employee so the next request and EMP_NO see it.
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel4_DataBind();
            base.CloseDB();
        }
        /// <summary>
        /// Loads the newly selected employee, stores its number in the session, rebinds the form
        /// and updates the navigation buttons.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                base.CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel4_DataBind();
            MoveButtonDisable();
            base.CloseDB();
        }
        /// <summary>
        /// Switches to insert mode without touching the database; the next save takes the "Save"
        /// branch.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel4_Clear();
            // TabPanel4_Clear disables Panel3, so it is re-enabled here for input.
            Panel3.Enabled = true;

        }
        /// <summary>
        /// Commas are stripped before parsing, so "1,234.50" becomes 1234.50; decimal.Parse throws
        /// on empty or non-numeric text.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {

            base.OpenDB();
            irasAdapter = new IRASAdapter();

            Dictionary<string, object> dUpdateField = new Dictionary<string, object>();


            dUpdateField.Add("EDUCATIOANL_EXPENSE", decimal.Parse(txtEducationExpenses.Text.Replace(",", "")));
            dUpdateField.Add("NON_MONETORY_AWARD", decimal.Parse(txtNonMoneratryAwds.Text.Replace(",", "")));
            dUpdateField.Add("CLUD_FEE", decimal.Parse(txtEntranceTransfer.Text.Replace(",", "")));
            dUpdateField.Add("ASSET_GAIN", decimal.Parse(txtGainsFromAssets.Text.Replace(",", "")));
            dUpdateField.Add("VEHICLE_COST", decimal.Parse(txtFullCostofMotor.Text.Replace(",", "")));
            dUpdateField.Add("CAR_BENEFIT1", decimal.Parse(txtCarBenefit.Text.Replace(",", "")));
            dUpdateField.Add("OTHER_BENEFIT1", decimal.Parse(txtOtherBehefit.Text.Replace(",", "")));
            // Year, batch and company are stored in both modes; the Edit branch also uses year as
            // a filter.
            dUpdateField.Add("YEAR", item.sYear);
            dUpdateField.Add("BATCH_IND", SESSION_BATCH);
            dUpdateField.Add("COMPANYCODE", PayrollSession.sCompanyCode);


            // Edit mode updates the IRDX8A row for this employee, login year and REC_ID "O".
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> dWhereField = new Dictionary<string, object>();
                dWhereField.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dWhereField.Add("YEAR", item.sYear);
                dWhereField.Add("REC_ID", "O");
                if (!irasAdapter.IRDX8A_Update(ref DbConn, dUpdateField, dWhereField, false))
                {
                    base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }
                // After this message, control continues to the shared tail below, which shows the
                // save message and rebinds.
                base.MsgBoxPayroll(this.Page, MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Update);

            }
            else if (btnSave.CommandArgument == "Save")
            {
                // Insert mode adds the key fields plus FURNITURE_INDICATOR "N", which only a new
                // row sets.
                dUpdateField.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dUpdateField.Add("REC_ID", "O");
                dUpdateField.Add("FURNITURE_INDICATOR", "N");
                // One transaction covers the IRDX8A insert and the IR8AREC seeding, so any failure
                // rolls both back.
                DbConn.TransBegin();
                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", dUpdateField))
                {
                    base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                bool hasRecord = false;
                EMSGlobal UQuery = new EMSGlobal();
                DataTable udtbl = new DataTable();
                // Sets hasRecord by reference when IR8AREC already holds rows for this employee
                // and Year; seeding happens only when it holds none.
                UQuery.CheckHasRecord(ref DbConn, true, ref hasRecord, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, Year);
                if (hasRecord == false)
                {
                    // IR8ATBL supplies the template rows that are copied into IR8AREC.
                    if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref udtbl))
                    {
                        base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    // One IR8AREC row per template row, with UNIT and TOTAL at 0; the loop
                    // variable hides the dr field.
                    foreach (DataRow dr in udtbl.Rows)
                    {
                        Dictionary<string, object> IR8AField = new Dictionary<string, object>();
                        IR8AField.Add("CODE",dr["CODE"]);
                        IR8AField.Add("DESC", dr["DESC"]);
                        IR8AField.Add("UNIT", 0);
                        IR8AField.Add("EMPCODE", ddlEmployee.SelectedValue);
                        IR8AField.Add("YEAR", Year);
                        IR8AField.Add("DAY", iCalendarYear);
                        IR8AField.Add("TOTAL", 0);
                        IR8AField.Add("REC_ID", "O");
                        
                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", IR8AField))
                        {
                            base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                    }
                }
                DbConn.TransCommit();

            }


            // Rebinding after the save sets the buttons from the stored row, and the connection is
            // closed only after that.
            base.MsgBoxPayroll(this.Page, MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);
            TabPanel4_DataBind();
            base.CloseDB();

            // EMP_NO reads IR21.EMP_NO, so this keeps it and copies it into the other keys;
            // add_new_emp_no then makes the next Page_Load take the add-new branch.
            Session["IR21.EMP_NO"] = EMP_NO;
            Session["IR21.EDIT_EMP_NO"] = EMP_NO;
            Session["add_new_emp_no"] = EMP_NO;
            // Returns to Edit mode, so another save updates the row just inserted.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;

            btnDelete.Enabled = true;

        }
        /// <summary>
        /// Removes both the IRDX8A row and the IR8AREC rows, using one dictionary of employee,
        /// login year and REC_ID "O" as the filter for both deletes inside one transaction.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> dDeleteField = new Dictionary<string, object>();
                dDeleteField.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dDeleteField.Add("YEAR", item.sYear);
                dDeleteField.Add("REC_ID", "O");
                base.OpenDB();
                DbConn.TransBegin();
                irasAdapter = new IRASAdapter();
                if (!irasAdapter.IRDX8A_Delete(ref DbConn, dDeleteField, true))
                {
                    base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }
                if (!irasAdapter.IR8AREC_Delete(ref DbConn, dDeleteField, true))
                {
                    base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
                DbConn.TransCommit();
                base.MsgBoxPayroll(this.Page, MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Delete);

                // With the rows gone, the rebind clears the fields and leaves only New enabled.
                TabPanel4_DataBind();
                base.CloseDB();
        }
        /// <summary>
        /// Throws away unsaved input by reloading the stored values, then records the selected
        /// employee in the session.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            TabPanel4_DataBind();
            base.CloseDB();
            Session["IR21.EMP_NO"] = ddlEmployee.SelectedValue;
        }
        protected void btnImport_Click(object sender, EventArgs e)
        {
            

        }

        #endregion

        #region "Method Handles"
        /// <summary>
        /// Uses the cached employee table when present, or otherwise queries non-terminated
        /// employees without caching them.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtbl = new DataTable();
            ddlEmployee.Items.Clear();

            if (Session["TempEmployee"] == null)
            {
                CommonAdapter CommonAdapter = new CommonAdapter();
                if (!CommonAdapter.GetAllEmployee(ref DbConn,false, item, ref dtbl)) // true = Show Terminated Employee, false don't show
                {
                    // On failure the list stays empty, because it was cleared above.
                    base.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dtbl = (DataTable)Session["TempEmployee"];
            }

            List<EMPCODELIST> ddlist = new List<EMPCODELIST>();

            foreach (DataRow dr in dtbl.Rows)
            {
                EMPCODELIST emplist = new EMPCODELIST();
                emplist.EMPNO = dr["EMP_NO"].ToString().Trim();
                emplist.EMPNAME = dr["EMP_NAME"].ToString().Trim();
                ddlist.Add(emplist);
            }

            foreach (EMPCODELIST emp in ddlist)
            {
                // Each item's text is the number padded to 12 with non-breaking spaces, then "|"
                // and the name, e.g. "E001" is followed by eight padding characters; the value is
                // the trimmed number.
                string text = string.Format("{0}|{1}", emp.EMPNO.PadRight(12, '\u00A0'), emp.EMPNAME.PadRight(0, '\u00A0'));
                this.ddlEmployee.Items.Add(new ListItem(text, emp.EMPNO.ToString()));
            }
        }
        /// <summary>
        /// Loads the IR21 employee list and caches it in Session["TempEmployee"]; on failure the
        /// cache keeps its previous content.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter CommonAdapter = new CommonAdapter();
            DataTable dtbl = new DataTable();
            if (!CommonAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtbl)) // true = Show Terminated Employee, false don't show
            {
                base.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            else
            {
                DataColumn[] pkey = new DataColumn[1];
                pkey[0] = dtbl.Columns["EMP_NO"];
                // Setting EMP_NO as the key needs unique values, or the assignment throws;
                // navigation looks rows up by EMP_NO and ROWNO.
                dtbl.PrimaryKey = pkey; //dummy primary key
                Session["TempEmployee"] = dtbl;
            }
        }
        /// <summary>
        /// Needs an open connection from the caller; it loads IRDX8A for the selected employee,
        /// login year and REC_ID "O" into "Temp".
        /// </summary>
        private void TabPanel4_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), item.sYear, "", "", "O"))
                {
                    base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    // Closes the connection on error, and the caller's own CloseDB then runs as
                    // well.
                    base.CloseDB();
                    return;
                }
                DataRow dWorkRow = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dWorkRow = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    // Stored values are shown with "n2", e.g. 1234.5 as "1,234.50" in the current
                    // culture; blank columns show "0.00".
                    txtEducationExpenses.Text = (dWorkRow["EDUCATIOANL_EXPENSE"].ToString() != string.Empty) ? string.Format("{0:n2}", Convert.ToDecimal(dWorkRow["EDUCATIOANL_EXPENSE"].ToString().Trim())) : "0.00";
                    txtNonMoneratryAwds.Text = (dWorkRow["NON_MONETORY_AWARD"].ToString() != string.Empty) ? string.Format("{0:n2}", Convert.ToDecimal(dWorkRow["NON_MONETORY_AWARD"].ToString().Trim())) : "0.00";
                    txtEntranceTransfer.Text = (dWorkRow["CLUD_FEE"].ToString() != string.Empty) ? string.Format("{0:n2}", Convert.ToDecimal(dWorkRow["CLUD_FEE"].ToString().Trim())) : "0.00";
                    txtGainsFromAssets.Text = (dWorkRow["ASSET_GAIN"].ToString() != string.Empty) ? string.Format("{0:n2}", Convert.ToDecimal(dWorkRow["ASSET_GAIN"].ToString().Trim())) : "0.00";
                    txtFullCostofMotor.Text = (dWorkRow["VEHICLE_COST"].ToString() != string.Empty) ? string.Format("{0:n2}", Convert.ToDecimal(dWorkRow["VEHICLE_COST"].ToString().Trim())) : "0.00";
                    txtCarBenefit.Text = (dWorkRow["CAR_BENEFIT1"].ToString() != string.Empty) ? string.Format("{0:n2}", Convert.ToDecimal(dWorkRow["CAR_BENEFIT1"].ToString().Trim())) : "0.00";
                    txtOtherBehefit.Text = (dWorkRow["OTHER_BENEFIT1"].ToString() != string.Empty) ? string.Format("{0:n2}", Convert.ToDecimal(dWorkRow["OTHER_BENEFIT1"].ToString().Trim())) : "0.00";

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    Panel3.Enabled = true;
                }
                else
                {
                    // With no row, only New is enabled, so the user must start an insert before
                    // saving.
                    TabPanel4_Clear();

                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    Panel3.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception that carries only the message.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Resets every amount to "0", which btnSave_Click parses as zero, and locks the panel.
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
            Panel3.Enabled = false;
        }
        /// <summary>
        /// Moves the selection through the cached table by ROWNO, e.g. from ROWNO 5 "prev" selects
        /// '4' and "next" selects '6'; "last" selects ROWNO equal to the row count.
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
                    {
                        if (intTotalcount > 0)
                        {
                            dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                            dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                        }
                        break;
                    }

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
            // When no case set dr, the selection becomes an empty value.
            ddlEmployee.SelectedValue = ((dr != null) ? dr[0]["EMP_NO"].ToString().Trim() : "");
            base.OpenDB();
            TabPanel4_DataBind();
            base.CloseDB();

            // A second connection reloads the employee so Session["IR21.EMP_NO"] follows the move.
            base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                base.MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            base.CloseDB();

            MoveButtonDisable();

        }
        /// <summary>
        /// Disabled buttons get the "Bw" CSS classes; with no selection all four are disabled.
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
                // dr is refreshed only when the cached table has rows.
                if (((DataTable)Session["TempEmployee"]).Rows.Count != 0)
                    dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;

                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

                // When New carries "AddNew", navigation stays locked.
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
                    // ROWNO 1 (or -1) disables First and Previous; ROWNO equal to the count
                    // disables Last and Next, e.g. with 10 employees and ROWNO 10 only First and
                    // Previous are enabled.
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
