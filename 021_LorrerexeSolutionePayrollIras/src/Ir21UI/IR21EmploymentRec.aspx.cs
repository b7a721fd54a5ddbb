/*
 * Edits one stored record per employee in the FORMIR21 table. The employee list is loaded into a
 * ViewState table, bound to a drop-down and browsed with first, previous, next and last buttons
 * that move through its ROWNO column. The selected employee's record is read into the form, and on
 * save it is written back as an update or an insert inside a transaction. The session key
 * "IRAS.EMP_NO" carries the current employee between requests. Each handler opens the connection,
 * does its work and closes it. When the company code is "ALL", JQueryDialogDataSelection runs
 * instead of any loading.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Report;
using AjaxControlToolkit;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR21EmploymentRec : EPayrollBasePage
    {
        /// <summary>
        /// Holds the result of the most recent adapter call. Each call overwrites it, so it is only
        /// meaningful right after the call that set it.
        /// </summary>
        private bool bResult = false;
        /// <summary>
        /// Filter and period settings passed to GetAllEmployee_IR21. Page_Load fills it on every
        /// request, postbacks included, so later event handlers see it populated.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Rows picked from the cached employee table by Paginate and MoveButtonDisable. It stays
        /// null when no Select runs.
        /// </summary>
        private DataRow[] dr = null;
        /// <summary>
        /// Only EMP_NO is read back later, in btnSave_Click. Clear also writes FULLY_BORNE.
        /// </summary>
        private IR21EmploymentRecordItem item21 = new IR21EmploymentRecordItem();
        /// <summary>
        /// ROWNO of the selected employee. Only MoveButtonDisable sets it, so in Paginate it still
        /// holds its initial 0.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;
        private LoginToken loginToken;
        private IRASAdapter irasAdapter;
        /// <summary>
        /// Returns the session employee number as a string, or the empty string when the key is
        /// missing or holds an empty value.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null)
                {
                    if (Session["IRAS.EMP_NO"].ToString() != string.Empty)
                        return Session["IRAS.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Requires PayrollToken in the session, because it is cast and dereferenced without a null
        /// check. Employees are loaded only on the first request. Postbacks just rebuild the period
        /// settings in item.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            loginToken = this.Session["LoginToken"] as LoginToken;


            item.sCompanyCode = ((PayrollToken)this.Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                if ((LoginToken)Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    // One more than the login year, computed as a number; for a login year Y this
                    // is Y+1.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
				    item.sMonth = loginToken.Month;
				    item.sEmpNo = loginToken.EmpNo;
				    item.sCycle = loginToken.Cycle;
				    item.sPeriod = loginToken.Period;
                    // The text is built day first ("01/M/Y"), so it is read as the first of the
                    // month only under a culture that parses the day before the month.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    // Last day of the login month: take the first day, add a month, then subtract
                    // a day. For month 2 of a leap year this gives day 29.
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                    // Period codes are the year followed by a two-digit month. For year Y the
                    // range is Y01 to Y12, and the "Last" pair below uses Y-1.
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                }
                if (!IsPostBack)
                {
                    OpenDB();

                    // Must run before ddlEmployee_DataBind, which then binds from the ViewState
                    // table this caches instead of querying again.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    irasAdapter = new IRASAdapter();
                    if (EMP_NO != string.Empty)
                    {
                        if (ddlEmployee.Items.FindByValue(EMP_NO.Trim()) != null)
                        {
                            ddlEmployee.SelectedValue = EMP_NO;
                        }
                        else
                        {
                            // The session employee is not in the list, so the session takes
                            // whatever the drop-down selects after binding.
                            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue; //try to replace the emp no if not found
                        }
                    }

                    // Binds the record of the employee the list selects after the session
                    // employee has been reapplied above.
                    BindIR21EmptRec(ref DbConn);

                    // Looks the selected employee up into the "Temp" table of the connection's
                    // dataset, only to show the name. On failure the error is shown and the
                    // connection closed.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), String.Empty, String.Empty))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                        {
                            ddlEmployee.SelectedValue = EMP_NO;
                            txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                        }
                    }

                    CloseDB();

                    // Shows how many employees the list holds.
                    if (ddlEmployee != null)
                        lblTotalCount.Text = ddlEmployee.Items.Count.ToString(); //18/12/07***sm004
                    // Reads ViewState["TempEmployee"], so it depends on Employee_GetAll having
                    // cached the table above.
                    MoveButtonDisable(); //***sm026
                }
            }
        }

        /// <summary>
        /// Blanks every input and puts "0.00" in the amount boxes. With no radio item selected,
        /// SelectedValue is the empty string, and that is what FULLY_BORNE receives.
        /// </summary>
        protected void Clear()
        {
            txtDateArrivalInSg.Text = String.Empty;
            txtDateOfDepature.Text = String.Empty;
            rdoFullyBorn.ClearSelection();
            item21.FULLY_BORNE = rdoFullyBorn.SelectedValue;
            txtReasonCessDep.Text = String.Empty;
            txtReasonLess1month.Text = String.Empty;
            txtAmtLastSalaryPaid.Text = "0.00";
            txtPeriodApplicable.Text = String.Empty;
            txtDateofPayment.Text = String.Empty;
            txtAmtWithheldPendingClearance.Text = "0.00";
            txtNewEmpName.Text = String.Empty;
            txtNewEmpTelNo.Text = String.Empty;
            txtBasisofArrAmtWithHeld.Text = "0.00";
            txtReasonIfNoMoneyWithHeld.Text = String.Empty;
        }

        /// <summary>
        /// Builds a record from the inputs. Dates and amounts are parsed only when their box has
        /// text; otherwise they keep the record's defaults. Text that does not parse throws a
        /// FormatException, which btnSave_Click catches so it can roll back.
        /// </summary>
        protected IR21EmploymentRecordItem GetIR21EmptRecItem()
        {
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();
            if (txtDateArrivalInSg.Text != String.Empty)
                item.DATE_ARRIVAL = DateTime.Parse(txtDateArrivalInSg.Text);

            if (txtDateOfDepature.Text != String.Empty)
                item.DATE_DEPARTURE = DateTime.Parse(txtDateOfDepature.Text);

            item.FULLY_BORNE = rdoFullyBorn.SelectedValue;
            item.REASON_CESSATION = txtReasonCessDep.Text;
            item.REASON_ONE_MONTH = txtReasonLess1month.Text;

            if (txtAmtLastSalaryPaid.Text != String.Empty)
                item.LAST_SALARY = decimal.Parse(String.Format("{0:n2}", txtAmtLastSalaryPaid.Text));

            item.LAST_PERIOD = txtPeriodApplicable.Text;

            if (txtDateofPayment.Text != String.Empty)
                item.LAST_DATE_PAYMENT = DateTime.Parse(txtDateofPayment.Text);

            if (txtAmtWithheldPendingClearance.Text != String.Empty)
                item.AMOUNT_TAX_CLEAR = decimal.Parse(String.Format("{0:n2}", txtAmtWithheldPendingClearance.Text));

            item.NAME_NEWEMYER = txtNewEmpName.Text;
            item.TEL_NEWEMYER = txtNewEmpTelNo.Text;
            // The basis-of-arrangement text box is stored in the MAIL_ADDR1 field.
            item.MAIL_ADDR1 = txtBasisofArrAmtWithHeld.Text;
            item.REASON_NO_MONEY = txtReasonIfNoMoneyWithHeld.Text;

            return item;
        }

        /// <summary>
        /// Maps FORMIR21 column names to values for InsertTable and UpdateTable. Empty date, amount
        /// and basis boxes map to DBNull, so those columns are stored as null rather than as the
        /// record's defaults. The other text fields go in as typed, empty strings included. Parse
        /// exceptions from GetIR21EmptRecItem pass through to the caller.
        /// </summary>
        protected Dictionary<string, object> IR21EmptRecDictionary()
        {
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();
            item = GetIR21EmptRecItem();
            Dictionary<string, object> dict = new Dictionary<string, object>();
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
            dict.Add("REASON_ONE_MONTH", item.REASON_ONE_MONTH);
            dict.Add("LAST_PERIOD", item.LAST_PERIOD);
            dict.Add("NAME_NEWEMYER", item.NAME_NEWEMYER);
            dict.Add("TEL_NEWEMYER", item.TEL_NEWEMYER);

            if (txtBasisofArrAmtWithHeld.Text != string.Empty)
            {
                dict.Add("MAIL_ADDR1", item.MAIL_ADDR1);
            }
            else
                dict.Add("MAIL_ADDR1", DBNull.Value);

            dict.Add("REASON_NO_MONEY", item.REASON_NO_MONEY);

            return dict;
        }

        /// <summary>
        /// Reads the FORMIR21 record of the drop-down's selected employee through the DbConn field
        /// and fills the form. The caller must have opened the connection. On a failed read it
        /// shows the error and closes the connection itself.
        /// </summary>
        public void BindIR21EmptRec(ref DbConnect prmDbConn)
        {
            IR21EmploymentRecAdapter adapter = new IR21EmploymentRecAdapter();
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();

            item.EMP_NO = ddlEmployee.SelectedValue;

            bResult = adapter.GetIR21EmpMtRecItem(ref DbConn, false, item.EMP_NO, "FORMIR21", ref item);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            // When the adapter hands back null through the ref argument, the form is blanked
            // instead.
            if (item != null)
            {
                txtDateArrivalInSg.Text = Utilities.ShortDateString(item.DATE_ARRIVAL);

                txtDateOfDepature.Text = Utilities.ShortDateString(item.DATE_DEPARTURE);

                // Leaves the radio list unchanged when the stored value is empty, so an earlier
                // selection can remain.
                if (!String.IsNullOrEmpty(item.FULLY_BORNE))
                    rdoFullyBorn.SelectedValue = item.FULLY_BORNE;

                txtReasonCessDep.Text = Utilities.DBString(item.REASON_CESSATION);
                txtReasonLess1month.Text = Utilities.DBString(item.REASON_ONE_MONTH);
                // Amounts are shown with two decimals and group separators. In an English culture,
                // 1234.5 is shown as "1,234.50".
                txtAmtLastSalaryPaid.Text = item.LAST_SALARY.ToString("n2");
                txtPeriodApplicable.Text = item.LAST_PERIOD;
                txtDateofPayment.Text = Utilities.ShortDateString(item.LAST_DATE_PAYMENT);
                txtAmtWithheldPendingClearance.Text = item.AMOUNT_TAX_CLEAR.ToString("n2");
                txtNewEmpName.Text = item.NAME_NEWEMYER;
                txtNewEmpTelNo.Text = Utilities.DBString(item.TEL_NEWEMYER);
                txtBasisofArrAmtWithHeld.Text = item.MAIL_ADDR1.ToString();
                txtReasonIfNoMoneyWithHeld.Text = Utilities.DBString(item.REASON_NO_MONEY);
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// Binds the drop-down from the cached ViewState table when there is one. Otherwise it
        /// queries the list again without caching it, and on a query failure it shows the error and
        /// leaves the list empty.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable Tempdt = new DataTable();

            ddlEmployee.Items.Clear();

            if (ViewState["TempEmployee"] == null)
            {
                CommonAdapter adapter = new CommonAdapter();

                if (!adapter.GetAllEmployee_IR21(ref DbConn, false, item, ref Tempdt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                Tempdt = (DataTable)ViewState["TempEmployee"];
            }
            ddlEmployee.DataSource = Tempdt;
            ddlEmployee.DataBind();
        }

        /// <summary>
        /// Caches the employee list in ViewState with EMP_NO as primary key. Paginate and
        /// MoveButtonDisable also rely on its ROWNO column. Duplicate EMP_NO values make setting
        /// the primary key throw.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter adapter = new CommonAdapter();
            DataTable dt = new DataTable();
            if (!adapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            else
            {
                DataColumn[] objPK = new DataColumn[1];
                objPK[0] = dt.Columns["EMP_NO"];
                dt.PrimaryKey = objPK;
                // ViewState keeps the table across postbacks, so paging and button state need no
                // further query.
                ViewState["TempEmployee"] = dt;
            }
        }

        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Writes the form to FORMIR21 inside one transaction. It checks for an existing row by
        /// EMPCODE, builds the column dictionary, then updates or inserts. It commits only after
        /// the write succeeds. The success message is queued before the commit runs.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool bHasRecord = false;

            OpenDB();
            DbConn.TransBegin();

            EMSGlobal adapterEG = new EMSGlobal();
            CommonAdapter adapterC = new CommonAdapter();
            IR21EmploymentRecAdapter adapter = new IR21EmploymentRecAdapter();

            item21.EMP_NO = ddlEmployee.SelectedValue;
            bResult = adapterEG.CheckHasRecord(ref DbConn, true, ref bHasRecord, "FORMIR21", "EMPCODE", item21.EMP_NO);

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            Dictionary<string, object> dictIR21Emp = new Dictionary<string, object>();
            try
            {
                // A parse failure here rolls back, closes and rethrows, so no partial write is
                // left open.
                dictIR21Emp = IR21EmptRecDictionary();
            }
            catch
            {
                DbConn.TransRollback();
                CloseDB();
                throw;
            }
            if (bHasRecord)
            {
                Dictionary<string, object> dictIR21EmpEdit = new Dictionary<string, object>();
                // EMPCODE goes only in the condition dictionary, so the update matches the
                // employee's row without rewriting its key.
                dictIR21EmpEdit.Add("EMPCODE", item21.EMP_NO);
                bResult = adapterC.UpdateTable(ref DbConn, true, "FORMIR21", dictIR21Emp,
                                            dictIR21EmpEdit, "", "", "", "");
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                MsgBoxPayroll(this.Page, MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Update);
            }
            else
            {
                // A new row needs its key, which the column dictionary does not contain, so it is
                // added here.
                dictIR21Emp.Add("EMPCODE", item21.EMP_NO);
                bResult = adapterC.InsertTable(ref DbConn, true, "FORMIR21", dictIR21Emp, "", "", "", "");
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }
                MsgBoxPayroll(this.Page, MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);
            }

            DbConn.TransCommit();
            CloseDB();
        }

        /// <summary>
        /// Reloads the stored record, discarding any unsaved edits.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            BindIR21EmptRec(ref DbConn);
            CloseDB();
        }

        /// <summary>
        /// Same lookup as a drop-down change: it shows the name, stores the number in the session
        /// and rebinds the record. It leaves the navigation buttons as they were.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), String.Empty, String.Empty))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    // The session takes EMP_NO from the looked-up row, not from the drop-down
                    // text.
                    AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
                }
            }

            BindIR21EmptRec(ref DbConn);

            CloseDB();
        }

        /// <summary>
        /// Keeps the name box, the session, the record and the navigation buttons in step with the
        /// new selection, in that order.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), String.Empty, String.Empty))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
                }
            }

            BindIR21EmptRec(ref DbConn);
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Reloads the list from the database. Employee_GetAll runs first and replaces the cached
        /// table, so the rebind reflects fresh data. The session then takes the drop-down's
        /// selection after binding.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            item.sCompanyCode = ((PayrollToken)this.Session["PayrollToken"]).SCompanyCode.ToString().Trim();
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
                MoveButtonDisable();//***sm026

                irasAdapter = new IRASAdapter();
                if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), String.Empty, String.Empty))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                        txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    }
                }
                CloseDB();
            }
        }

        /// <summary>
        /// Moves the selection through the cached table by ROWNO. First is ROWNO 1 and last is
        /// ROWNO equal to the row count, so rows are taken as numbered 1 to n. After moving, it
        /// rebinds the record, looks up the name, updates the session and refreshes the buttons.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();

            intTotalcount = ((DataTable)(ViewState["TempEmployee"])).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    {
                        dr = ((DataTable)(ViewState["TempEmployee"])).Select("ROWNO=1");
                        break;
                    }
                // Finds the current employee's row, then the row whose ROWNO is one less. A
                // current ROWNO of 5 selects ROWNO 4.
                case "prev":
                    {
                        if (intTotalcount > 0)
                        {
                            dr = ((DataTable)(ViewState["TempEmployee"])).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                            dr = ((DataTable)(ViewState["TempEmployee"])).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                        }
                        break;
                    }

                case "next":
                    {
                        // intCurIndex is still 0 here, so this branch runs whenever the table has
                        // at least two rows. The next row is found as ROWNO plus one; 5 leads to
                        // 6.
                        if (intCurIndex < intTotalcount - 1)
                        {
                            dr = ((DataTable)(ViewState["TempEmployee"])).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                            dr = ((DataTable)(ViewState["TempEmployee"])).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                        }
                        break;
                    }
                case "last":
                    {
                        dr = ((DataTable)(ViewState["TempEmployee"])).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                        break;
                    }
            }
            // dr stays null only when the command argument matches none of the four cases, and
            // then the selection is set to the empty string.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            OpenDB();

            BindIR21EmptRec(ref DbConn);

            CloseDB();

            OpenDB();

            irasAdapter = new IRASAdapter();
            // Looks up the employee just selected to refresh the name box and the session number.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), String.Empty, String.Empty))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
                }
            }

            CloseDB();
            MoveButtonDisable();
        }

        /// <summary>
        /// Enables or greys out the navigation buttons from the selected ROWNO, using the "Bw"
        /// class variants for the disabled look. With 10 rows, ROWNO 1 disables first and previous,
        /// ROWNO 10 disables next and last, and ROWNO 4 enables all four.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (ddlEmployee.SelectedValue == "")
            {
                //disable everything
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
                // Requires the cached table and a row for the selected EMP_NO, because dr[0] is
                // read directly.
                dr = ((DataTable)(ViewState["TempEmployee"])).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                if(ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;
                intTotalcount = ((DataTable)(ViewState["TempEmployee"])).Rows.Count;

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

                // Equality with the row count marks the last row, because ROWNO runs from 1 to the
                // count.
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
