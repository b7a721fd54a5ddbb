/*
 * Drives a web form for maintaining one employee's employment record in the FORMIR21 table, picked
 * from a drop-down of employees for the logged-in company and payroll period. The first load, the
 * load-data button, the drop-down, the hidden button and the First/Prev/Next/Last buttons all end
 * in BindIR21EmptRec, which reads the stored record and either fills the inputs or clears them.
 * Save and Delete write through CommonAdapter inside one transaction and then rebind, so the form
 * always shows what is stored. The employee list is cached in Session["TempEmployee"], and the
 * paging code walks it by its ROWNO column. The selected employee number is carried across
 * requests in Session["IR21.EMP_NO"].
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR21EmploymentRec2014 : EPayrollBasePage
    {
        #region Private Variable

        /// <summary>
        /// Result of the most recent adapter call, shared by the binding, save and delete methods
        /// and checked right after each call.
        /// </summary>
        bool bResult = false;
        /// <summary>
        /// Holds company, employee and payroll-period context that Page_Load fills on every request
        /// and the employee-list adapters read. It is not a copy of the form's record.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Rows found by the most recent ROWNO or EMP_NO search on the cached employee table.
        /// Paginate fills it and reads it back, and MoveButtonDisable overwrites it.
        /// </summary>
        DataRow[] dr = null;
        private LoginToken loginToken;
        /// <summary>
        /// Page-level record; btnSave_Click uses it only to carry the selected EMPCODE.
        /// </summary>
        IR21EmploymentRecordItem item21 = new IR21EmploymentRecordItem();
        CommonAdapter adtCom = new CommonAdapter();

        private IRASAdapter irasAdapter;
        // Paging Variable
        int intCurIndex = 0;
        /// <summary>
        /// The paging counters start at zero on every request because they are plain fields.
        /// MoveButtonDisable recomputes them from the cached table each time it runs.
        /// </summary>
        int intTotalcount = 0;

        #endregion

        /// <summary>
        /// Employee number kept in session between requests; an absent or empty session entry both
        /// come back as string.Empty.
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
        /// Same pattern as EMP_NO for the "edit" key; returns string.Empty when the key is missing
        /// or blank.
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
        /// Runs on every request, including postbacks, so the period context in item is rebuilt
        /// each time. Database work happens only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            loginToken = Session["LoginToken"] as LoginToken;


            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            // The "ALL" company code opens the data-selection dialog instead of this form's own
            // loading, so none of the employee logic below runs.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                // Employee number precedence: the Edit_EmpNo query string wins, then
                // Session["add_new_emp_no"], then an existing IR21.EDIT_EMP_NO. Each branch writes
                // the choice back into session so later postbacks see it.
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

                if (Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    // The IRAS year is the payroll year plus one, e.g. payroll year "2013" gives
                    // 2014.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;
                    // dFromDate is built by parsing a "01/MM/yyyy" string, so it depends on the
                    // current culture reading day first. dToDate is the first of the month plus
                    // one month minus one day: month "02", year "2013" gives 2013-02-28.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                    // Period codes are year plus month number: year "2013" gives "201301" to
                    // "201312", and the previous year gives "201201" to "201212".
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                }

                if (!IsPostBack)
                {
                    OpenDB();

                    if (EMP_NO != string.Empty)
                    {
                        irasAdapter = new IRASAdapter();
                        
                        // The employee lookup fills the "Temp" table in DbConn's data set. Its row
                        // count below decides whether the stored EMP_NO may be selected in the
                        // drop-down.
                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO.Trim(), "", ""))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // Employee_GetAll must run before ddlEmployee_DataBind. It stores the
                        // table in Session["TempEmployee"], and the binder then reads that table
                        // instead of querying again.
                        Employee_GetAll();
                        ddlEmployee_DataBind();

                        if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                            ddlEmployee.SelectedValue = EMP_NO;

                        // Binding here reads ddlEmployee.SelectedValue, so it must follow the
                        // drop-down binding and selection above.
                        BindIR21EmptRec(ref DbConn);
                        MoveButtonDisable();
                    }
                    else
                    {
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        // In this branch no employee number is known yet, so the record is bound
                        // for whatever item the drop-down selects by default, normally the first.
                        BindIR21EmptRec(ref DbConn);
                        if (ddlEmployee.Items.Count > 0)
                        {
                            if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                                ddlEmployee.SelectedValue = EMP_NO;
                            else
                                Session["IR21_EMP_NO"] = ddlEmployee.SelectedValue;
                        }

                        MoveButtonDisable();

                        irasAdapter = new IRASAdapter();
                        // Looks up the employee shown by default, so the "Temp" table matches the
                        // drop-down after first load.
                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                    if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                    CloseDB();
                }

                // With an empty employee list there is no record to act on, so all editing buttons
                // are switched off. This runs on postbacks too.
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


        #region Additional Method

        /// <summary>
        /// Blanks the form inputs, resets both amount boxes to "0.00" and locks Panel3.
        /// BindIR21EmptRec calls it when no stored record comes back.
        /// </summary>
        protected void Clear()
        {
            txtDateArrivalInSg.Text = string.Empty;
            txtDateOfDepature.Text = string.Empty;

            item21.FULLY_BORNE = rdoFullyBorn.SelectedValue;
            txtPartialReason.Text = string.Empty;
            txtReasonCessDep.Text = string.Empty;
            txtReasonLess1month.Text = string.Empty;
            txtAmtLastSalaryPaid.Text = "0.00";
            txtPeriodApplicable.Text = string.Empty;
            txtDateofPayment.Text = string.Empty;
            txtAmtWithheldPendingClearance.Text = "0.00";
            txtNewEmpName.Text = string.Empty;
            txtNewEmpTelNo.Text = string.Empty;
            txtBasisofArrAmtWithHeld.Text = "0.00";
            txtReasonIfNoMoneyWithHeld.Text = string.Empty;
            Panel3.Enabled = false;

        }

        /// <summary>
        /// Copies the inputs into a new record item. Blank date and amount boxes leave those
        /// members at their defaults, and IR21EmptRecDictionary later turns those blanks into
        /// DBNull.
        /// </summary>
        protected IR21EmploymentRecordItem GetIR21EmptRecItem()
        {
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();

            if (txtDateArrivalInSg.Text != string.Empty)
                item.DATE_ARRIVAL = DateTime.Parse(txtDateArrivalInSg.Text);

            if (txtDateOfDepature.Text != string.Empty)
                item.DATE_DEPARTURE = DateTime.Parse(txtDateOfDepature.Text);

            item.FULLY_BORNE = rdoFullyBorn.SelectedValue;
            // The partial-borne reason is kept only when "P" is chosen; any other choice stores an
            // empty string even if text remains in the box.
            if (item.FULLY_BORNE != "P")
            { item.REASONPARTIALLYBORN = ""; }
            else
                item.REASONPARTIALLYBORN = txtPartialReason.Text;

            item.REASON_CESSATION = txtReasonCessDep.Text;
            item.RDO_REASONINDICATOR = rdoReason.SelectedValue;
            item.REASON_ONE_MONTH = txtReasonLess1month.Text;
            if (txtAmtLastSalaryPaid.Text != string.Empty)
                item.LAST_SALARY = decimal.Parse(string.Format("{0:n2}", txtAmtLastSalaryPaid.Text));


            item.LAST_PERIOD = txtPeriodApplicable.Text;
            if (txtDateofPayment.Text != string.Empty)
                item.LAST_DATE_PAYMENT = DateTime.Parse(txtDateofPayment.Text);

            if (txtAmtWithheldPendingClearance.Text != string.Empty)
                item.AMOUNT_TAX_CLEAR = decimal.Parse(string.Format("{0:n2}", txtAmtWithheldPendingClearance.Text));
            item.NAME_NEWEMYER = txtNewEmpName.Text;
            item.TEL_NEWEMYER = txtNewEmpTelNo.Text;

            // The "basis of arrears / amount withheld" box is stored in MAIL_ADDR1.
            item.MAIL_ADDR1 = txtBasisofArrAmtWithHeld.Text;
            item.RDO_MONEYWITHHELD = rdoMoneyWithheld.SelectedValue;
            // When money was withheld ("Y"), the no-withholding reason code is forced to "0" and
            // its free text is blanked. Otherwise the drop-down value and text are taken as
            // entered.
            if (item.RDO_MONEYWITHHELD == "Y")
            {
                item.DDL_REASONMONEYNOWITHHELD = "0";
                item.REASON_NO_MONEY = "";
            }
            else
            {
                item.DDL_REASONMONEYNOWITHHELD = ddlReasonMoneyNoWithheld.SelectedValue;
                item.REASON_NO_MONEY = txtReasonIfNoMoneyWithHeld.Text;
            }
            item.SPOUSEINCOMEINDICATOR = rdoSpouseIncome.SelectedValue;

            return item;
        }

        /// <summary>
        /// Builds the column-to-value map written to FORMIR21 by both insert and update. Each key
        /// is a column name, and keys differ from some item members, e.g. RDO_REASONINDICATOR is
        /// written as REASON_INDICATOR.
        /// </summary>
        protected Dictionary<string, object> IR21EmptRecDictionary()
        {
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();

            item = GetIR21EmptRecItem();

            Dictionary<string, object> dict = new Dictionary<string, object>();


            // Each optional date or amount box is tested on its raw text, not on the parsed value.
            // An empty box therefore becomes DBNull instead of a default date or 0.
            if (txtDateArrivalInSg.Text != string.Empty)
            {
                dict.Add("DATE_ARRIVAL", item.DATE_ARRIVAL);

            }
            else
            {
                dict.Add("DATE_ARRIVAL", DBNull.Value);

            }

            if (txtDateOfDepature.Text != string.Empty)
            {
                dict.Add("DATE_DEPARTURE", item.DATE_DEPARTURE);

            }
            else
            {
                dict.Add("DATE_DEPARTURE", DBNull.Value);

            }

            if (txtAmtLastSalaryPaid.Text != string.Empty)
            {
                dict.Add("LAST_SALARY", item.LAST_SALARY);

            }
            else
            {
                dict.Add("LAST_SALARY", DBNull.Value);

            }

            if (txtDateofPayment.Text != string.Empty)
            {
                dict.Add("LAST_DATE_PAYMENT", item.LAST_DATE_PAYMENT);

            }
            else
            {

                dict.Add("LAST_DATE_PAYMENT", DBNull.Value);
            }

            if (txtAmtWithheldPendingClearance.Text != string.Empty)
            {
                dict.Add("AMOUNT_TAX_CLEAR", item.AMOUNT_TAX_CLEAR);

            }
            else
            {
                dict.Add("AMOUNT_TAX_CLEAR", DBNull.Value);

            }

            dict.Add("FULLY_BORNE", item.FULLY_BORNE);
            dict.Add("REASON_CESSATION", item.REASON_CESSATION);
            dict.Add("REASON_INDICATOR", item.RDO_REASONINDICATOR);
            // REASON_ONE_MONTH is put in the map only when the reason indicator is "O". For any
            // other indicator the map has no entry for that column at all.
            if (item.RDO_REASONINDICATOR == "O")
                dict.Add("REASON_ONE_MONTH", item.REASON_ONE_MONTH);
            dict.Add("LAST_PERIOD", item.LAST_PERIOD); 
            dict.Add("NAME_NEWEMYER", item.NAME_NEWEMYER);
            dict.Add("TEL_NEWEMYER", item.TEL_NEWEMYER);
            // An empty basis-of-arrears box is written as DBNull, while other text fields such as
            // NAME_NEWEMYER are written as empty strings.
            if (txtBasisofArrAmtWithHeld.Text != string.Empty)
            {
                dict.Add("MAIL_ADDR1", item.MAIL_ADDR1);
            }
            else
                dict.Add("MAIL_ADDR1", DBNull.Value);
            dict.Add("MONEY_WITHHELD", item.RDO_MONEYWITHHELD);
            dict.Add("REASONMONEYNOWITHHELD", item.DDL_REASONMONEYNOWITHHELD);
            dict.Add("REASON_NO_MONEY", item.REASON_NO_MONEY);
            dict.Add("SPOUSEINCOMEINDICATOR", item.SPOUSEINCOMEINDICATOR);
            dict.Add("REASONPARTIALLYBORNE", item.REASONPARTIALLYBORN);

            return dict;
        }

        /// <summary>
        /// Loads the FORMIR21 row for the selected employee into a new item passed by ref, then
        /// either fills the form and opens it for editing, or clears it and offers only New. It
        /// always reads DbConn, so callers must have opened the connection.
        /// </summary>
        public void BindIR21EmptRec(ref DbConnect prmDbConn)
        {
            IR21EmploymentRecAdapter adtItem = new IR21EmploymentRecAdapter();
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();
            item.EMP_NO = ddlEmployee.SelectedValue;

            // The "false" argument and the "FORMIR21" table name are passed as-is. A false result
            // shows DbConn's error and closes the connection before returning.
            bResult = adtItem.GetIR21EmpMtRecItem(ref DbConn, false, item.EMP_NO, "FORMIR21", ref item);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            // Record-found branch: the inputs take the stored values, and the dependent inputs are
            // enabled to match the stored choices, the same way the change handlers below would
            // set them.
            if (item != null)
            {
                // Dates are shown with DateTime.ToString() in the current culture, and amounts
                // with "n2", e.g. 1234.5 shows as "1,234.50" in an en-US style culture.
                txtDateArrivalInSg.Text = item.DATE_ARRIVAL.ToString();
                txtDateOfDepature.Text = item.DATE_DEPARTURE.ToString();
                // Trim() is called before the null check, so FULLY_BORNE and RDO_REASONINDICATOR
                // must be non-null here.
                if (!string.IsNullOrEmpty(item.FULLY_BORNE.Trim()))
                {
                    rdoFullyBorn.SelectedValue = item.FULLY_BORNE;
                    if (rdoFullyBorn.SelectedValue == "P")
                        txtPartialReason.Enabled = true;
                }

                txtPartialReason.Text = item.REASONPARTIALLYBORN;
                txtReasonCessDep.Text = Utilities.DBString(item.REASON_CESSATION);
                if (!string.IsNullOrEmpty(item.RDO_REASONINDICATOR.Trim()))
                    rdoReason.SelectedValue = item.RDO_REASONINDICATOR;

                txtReasonLess1month.Text = Utilities.DBString(item.REASON_ONE_MONTH);
                txtAmtLastSalaryPaid.Text = item.LAST_SALARY.ToString("n2");

                txtPeriodApplicable.Text = item.LAST_PERIOD;
                txtDateofPayment.Text = item.LAST_DATE_PAYMENT.ToString();

                txtAmtWithheldPendingClearance.Text = item.AMOUNT_TAX_CLEAR.ToString("n2");
                txtNewEmpName.Text = item.NAME_NEWEMYER;
                txtNewEmpTelNo.Text = Utilities.DBString(item.TEL_NEWEMYER);
                txtBasisofArrAmtWithHeld.Text = item.MAIL_ADDR1.ToString();
                rdoMoneyWithheld.SelectedValue = item.RDO_MONEYWITHHELD;
                ddlReasonMoneyNoWithheld.SelectedValue = item.DDL_REASONMONEYNOWITHHELD;
                txtReasonIfNoMoneyWithHeld.Text = Utilities.DBString(item.REASON_NO_MONEY);
                rdoSpouseIncome.SelectedValue = item.SPOUSEINCOMEINDICATOR;

                if (item.RDO_REASONINDICATOR == "O")
                    txtReasonLess1month.Enabled = true;
                else
                    txtReasonLess1month.Enabled = false;

                if (ddlReasonMoneyNoWithheld.SelectedValue == "O")
                    txtReasonIfNoMoneyWithHeld.Enabled = true;
                else
                    txtReasonIfNoMoneyWithHeld.Enabled = false;

                // A stored record exists, so New is turned off and Save/Delete are turned on.
                Panel3.Enabled = true;
                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
            }
            else
            {
                // No record: the cleared form stays locked until New is pressed.
                Clear();

                Panel3.Enabled = false;
                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
            }
        }
        #endregion


        #region Buttons Event

        /// <summary>
        /// Fills the employee drop-down from the cached Session["TempEmployee"] table, or from
        /// GetAllEmployee when nothing is cached. Each item's value is the trimmed EMP_NO.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dataTable = new DataTable();
            ddlEmployee.Items.Clear();

            if (Session["TempEmployee"] == null)
            {
                CommonAdapter adtToDataTable = new CommonAdapter();
                // Query failure shows the error and leaves the drop-down empty, since Items was
                // already cleared.
                if (!adtToDataTable.GetAllEmployee(ref DbConn, false, item, ref dataTable))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dataTable = (DataTable)Session["TempEmployee"];
            }


            List<EMPCODELIST> dataSource = new List<EMPCODELIST>();


            foreach (DataRow dr in dataTable.Rows)
            {
                EMPCODELIST p = new EMPCODELIST();
                p.EMPNO = dr["EMP_NO"].ToString().Trim();
                p.EMPNAME = dr["EMP_NAME"].ToString().Trim();
                dataSource.Add(p);
            }

            // Loop through employee list and display each one in a ListItem object.
            foreach (EMPCODELIST emp in dataSource)
            {
                // Create a new ListItem object and set properties.
                var myItem = string.Format("{0}|{1}", emp.EMPNO.PadRight(12, '\u00A0'), emp.EMPNAME.PadRight(0, '\u00A0'));

                ddlEmployee.Items.Add(new ListItem(myItem, emp.EMPNO.ToString()));
            }
        }

        /// <summary>
        /// Loads the employee table for this form and caches it in Session["TempEmployee"] with
        /// EMP_NO as primary key. On failure it shows the error and keeps any earlier cached table.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter adtEmp = new CommonAdapter();
            DataTable ExTable = new DataTable();
            if (!adtEmp.GetAllEmployee_IR21(ref DbConn, false, item, ref ExTable))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                DataColumn[] columns = new DataColumn[1];
                columns[0] = ExTable.Columns["EMP_NO"];
                ExTable.PrimaryKey = columns;
                Session["TempEmployee"] = ExTable;
            }
        }

        /// <summary>
        /// Records the current employee so EMP_NO returns it on later requests.
        /// </summary>
        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IR21.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Free text for "no money withheld" is editable only when reason "O" is chosen.
        /// </summary>
        protected void ddlMoneyNoWithheld_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlReasonMoneyNoWithheld.SelectedValue == "O")
                txtReasonIfNoMoneyWithHeld.Enabled = true;
            else
                txtReasonIfNoMoneyWithHeld.Enabled = false;
        }


        /// <summary>
        /// The no-withholding reason drop-down is editable only when "N" (no money withheld) is
        /// chosen.
        /// </summary>
        protected void rdoMoneyWithheld_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rdoMoneyWithheld.SelectedValue == "N")
                ddlReasonMoneyNoWithheld.Enabled = true;
            else
                ddlReasonMoneyNoWithheld.Enabled = false;
        }

        /// <summary>
        /// The under-one-month reason text is editable only for indicator "O", matching the rule
        /// that writes REASON_ONE_MONTH only for "O".
        /// </summary>
        protected void rdoReason_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rdoReason.SelectedValue == "O")
                txtReasonLess1month.Enabled = true;
            else
                txtReasonLess1month.Enabled = false;
        }

        /// <summary>
        /// The partial-borne reason is editable only for "P", matching GetIR21EmptRecItem, which
        /// keeps that text only for "P".
        /// </summary>
        protected void rdoFullyBorn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rdoFullyBorn.SelectedValue == "P")
                txtPartialReason.Enabled = true;
            else
                txtPartialReason.Enabled = false;
        }

        /// <summary>
        /// Unlocks the input panel for a new record. Nothing is stored until Save is pressed.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";


            Panel3.Enabled = true;
            btnSave.Enabled = true;
            btnNew.Enabled = false;

            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Saves the form for the selected employee inside one transaction. It checks whether a
        /// FORMIR21 row with that EMPCODE exists, then updates that row or inserts a new one.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool isExist = false;
            OpenDB();
            DbConn.TransBegin();
            EMSGlobal adtGlobal = new EMSGlobal();
            IR21EmploymentRecAdapter adapter = new IR21EmploymentRecAdapter();

            item21.EMP_NO = ddlEmployee.SelectedValue;
            bResult = adtGlobal.CheckHasRecord(ref DbConn, true, ref isExist, "FORMIR21", "EMPCODE", item21.EMP_NO);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // The same map serves both paths. Only the insert path adds EMPCODE to it, because the
            // update path matches on EMPCODE through whereCondition.
            dict = IR21EmptRecDictionary();
            if (isExist == true)
            {

                Dictionary<string, object> whereCondition = new Dictionary<string, object>();
                whereCondition.Add("EMPCODE", item21.EMP_NO);
                bResult = adtCom.UpdateTable(ref DbConn, true, "FORMIR21", dict, whereCondition);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                else
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            else
            {
                dict.Add("EMPCODE", item21.EMP_NO);
                bResult = adtCom.InsertTable(ref DbConn, true, "FORMIR21", dict);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                else
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }

            // Commit happens only after a successful write. Rebinding then reloads the stored row,
            // so the form shows the saved values and updated button states.
            DbConn.TransCommit();
            BindIR21EmptRec(ref DbConn);
            CloseDB();
        }

        /// <summary>
        /// Removes every FORMIR21 row whose EMPCODE matches the selected employee, then rebinds,
        /// which finds no record and clears the form.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {

            Dictionary<string, object> whereCondition = new Dictionary<string, object>();
            whereCondition.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());

            OpenDB();
            DbConn.TransBegin();
            bResult = adtCom.DeleteTable(ref DbConn, true, "FORMIR21", whereCondition);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
            }
            else
            {
                DbConn.TransCommit();
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                BindIR21EmptRec(ref DbConn);
                CloseDB();
            }
        }

        /// <summary>
        /// Cancel throws away unsaved edits by reloading the stored record.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            BindIR21EmptRec(ref DbConn);
            CloseDB();
        }

        /// <summary>
        /// Looks up the selected employee and stores the EMP_NO found in session before rebinding.
        /// If the lookup returns no rows, the session value is left unchanged.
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
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
            }

            BindIR21EmptRec(ref DbConn);
            CloseDB();
        }

        /// <summary>
        /// Same lookup and rebind as btnHidden_Click, plus a refresh of the paging buttons for the
        /// new position in the list.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            irasAdapter = new IRASAdapter();
            
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
            }

            BindIR21EmptRec(ref DbConn);
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Reloads the employee cache and drop-down from the database, stores the default selection
        /// in session, then binds that employee's record.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                OpenDB();

                Employee_GetAll();
                ddlEmployee_DataBind();
                AddEMP_NOIntoSession(ddlEmployee.SelectedValue);

                BindIR21EmptRec(ref DbConn);
                MoveButtonDisable();

                irasAdapter = new IRASAdapter();
                if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    // EMP_NO here reads the session value just stored at the top of this branch,
                    // so the selection stays on the employee already bound.
                    ddlEmployee.SelectedValue = EMP_NO;
                }

                CloseDB();
            }
        }

        /// <summary>
        /// Moves the selection through the cached employee table by its ROWNO column, using the
        /// button's CommandArgument (first, prev, next or last). It then rebinds the record and
        /// refreshes the session employee and paging buttons.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();
            
            // The row count is used as the last ROWNO, so ROWNO values are expected to run from 1
            // to the count.
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=1");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Finds the current employee's ROWNO, then selects the row one before it,
                        // e.g. ROWNO 5 moves to ROWNO 4. Quotes in the employee number are doubled
                        // for the filter expression.
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex is still 0 on this request, so this test only requires more than
                    // one cached row.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");// Goto next row
                    }
                    break;
                case "last":
                    // The last row is the one whose ROWNO equals the total count, e.g. 10 rows
                    // selects ROWNO 10.
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;
                default:
                    break;
            }
            // An unknown command leaves dr null, and the selection is then set to an empty value.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            OpenDB();

            BindIR21EmptRec(ref DbConn);
            CloseDB();
            OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
            }
            CloseDB();
            MoveButtonDisable();
        }

        /// <summary>
        /// Enables or greys out the paging buttons from the selected employee's ROWNO in the cached
        /// table. Each state pairs Enabled with a CSS class, with the "Bw" classes marking disabled
        /// buttons.
        /// </summary>
        private void MoveButtonDisable()
        {
            //  Use for Paging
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
                // Reads the selected employee's ROWNO from the cache and requires a matching row
                // there. This sets the current position used by the tests below.
                dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;

                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

                // Position 1 disables First and Previous. The -1 case disables them too.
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

                // Being on the last ROWNO disables Next and Last, e.g. row 10 of 10. A list of one
                // employee therefore disables all four buttons.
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
        #endregion
    }
}
