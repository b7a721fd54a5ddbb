/*
 * Maintains one employee's FORMIR21 row, chosen from a drop-down of employees. Page_Load works out
 * which employee to show from the query string or session. It caches the employee list in
 * Session["TempEmployee"] through Employee_GetAll, fills the drop-down with ddlEmployee_DataBind,
 * and then BindIR21EmptRec copies the stored row into the form and sets which buttons and panels
 * are usable. Save reads the form back through GetIR21EmptRecItem and IR21EmptRecDictionary into a
 * column-keyed dictionary, then updates or inserts by EMPCODE inside one transaction; Delete
 * removes the row the same way. Paginate and MoveButtonDisable step through employees by the ROWNO
 * column of the cached table. Handlers open the shared DbConn before BindIR21EmptRec and close it
 * afterwards, and the session keys IR21.EMP_NO and IR21.EDIT_EMP_NO carry the current employee
 * between requests.
 */
#region System Libraries

using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

#endregion System Libraries

#region Project References

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.WebUtil;
using CustomDropDown;

#endregion Project References

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21EmploymentRec2014 : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Variables

        /// <summary>
        /// Taken from session on every load; it supplies the year, month, cycle and period that
        /// Page_Load copies into item.
        /// </summary>
        private LoginToken loginToken;

        /// <summary>
        /// A new adapter is created before each employee lookup, and its ErrMsg is what the error
        /// box shows when that lookup fails.
        /// </summary>
        private IRASAdapter irasAdapter;
        /// <summary>
        /// Result of the most recent adapter call; every call overwrites it, including the one
        /// inside BindIR21EmptRec.
        /// </summary>
        private bool bResult = false;

        /// <summary>
        /// Request criteria (company code, derived periods, edit employee) built in Page_Load and
        /// passed whole to the employee-list queries.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Rows from the latest Select on the cached employee table, shared by Paginate and
        /// MoveButtonDisable, so whichever ran last decides its contents.
        /// </summary>
        private DataRow[] dr = null;

        /// <summary>
        /// Carries the employee key that btnSave_Click uses for both the existence check and the
        /// write.
        /// </summary>
        private IR21EmploymentRecordItem item21 = new IR21EmploymentRecordItem();
        /// <summary>
        /// Generic table helper used for the FORMIR21 update, insert and delete.
        /// </summary>
        private CommonAdapter adtCom = new CommonAdapter();

        #endregion Variables

        #region Methods

        /// <summary>
        /// A new page instance serves each request, so this starts at 0; MoveButtonDisable sets it
        /// to the selected employee's 1-based ROWNO.
        /// </summary>
        private int intCurIndex = 0;
        /// <summary>
        /// Row count of the cached employee table, refreshed by Paginate and MoveButtonDisable.
        /// </summary>
        private int intTotalcount = 0;

        /// <summary>
        /// Returns an empty string when the key is missing or empty, so callers test against
        /// string.Empty rather than null.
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
        /// Set whenever the page is opened with an Edit_EmpNo query string, and read again on later
        /// visits that arrive without one.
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

        #endregion Methods

        # region PageLoad Event
        protected void Page_Load(object sender, EventArgs e)
        {
            #region [Common implementation in all pages]
            // The as-cast yields null when the session has no LoginToken, and the period block
            // below is then skipped.
            loginToken = Session["LoginToken"] as LoginToken;
            #endregion

            // Session must hold an EPayrollToken, since the direct cast throws otherwise; a
            // company code of "ALL" opens the data-selection dialog instead of loading any
            // employees.
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if(item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                #region  [From StaffSearch / Edit button item.sEditEmpNo]

                // The employee source is chosen in priority order: the Edit_EmpNo query string,
                // then Session["add_new_emp_no"], then the previously saved IR21.EDIT_EMP_NO.
                if (Request.QueryString["Edit_EmpNo"] != null)
                {
                    // The decoded value is written under both keys, so later postbacks without the
                    // query string still find the same employee.
                    item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());

                    Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                    Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
                else
                {
                    if (Session["add_new_emp_no"] != null)
                    {
                        // A newly added employee sets only IR21.EMP_NO and marks IsAddNew, leaving
                        // IR21.EDIT_EMP_NO as it was.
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
                #endregion


                // Derives the period values; for example, year "2013" and month "03" give
                // iIrasYear 2014, a to-date of 31 March 2013, periods "201301" to "201312", and
                // last-year periods "201201" to "201212".
                if ((LoginToken)Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;
                    // The date string is built day-first ("01/03/2013") and parsed with the
                    // current culture, so it only reads as 1 March under a day-first culture.
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);

                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";

                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";

                }


                // This block runs on the first load only; postbacks keep the drop-down items
                // through view state. The database is opened once here and closed at the end or on
                // an early return.
                if (!IsPostBack)
                {
                        base.OpenDB();
                    if (EMP_NO != string.Empty)
                    {
                        irasAdapter = new IRASAdapter();
                        // This lookup runs before the list is bound, so it uses the saved
                        // EMP_NO rather than the drop-down value.
                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO.Trim(), string.Empty, string.Empty))
                        {
                            // Returning here leaves Page_Load entirely, so the binding below and
                            // the button-disable check are both skipped.
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                            base.CloseDB();
                            return;
                        }
                        // Employee_GetAll must run first, because ddlEmployee_DataBind reads the
                        // Session["TempEmployee"] table that it stores.
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        // The saved employee is only selected when the lookup found a matching
                        // row.
                        if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                            ddlEmployee.SelectedValue = EMP_NO;
                        // BindIR21EmptRec reads ddlEmployee.SelectedValue, so it has to come after
                        // the selection is made.
                        BindIR21EmptRec(ref DbConn);
                        MoveButtonDisable();
                    }
                    else
                    {
                        // With no saved employee, the record shown belongs to whichever item the
                        // freshly bound list selects by default.
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        BindIR21EmptRec(ref DbConn);
                        if (ddlEmployee.Items.Count > 0)
                        {
                            if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                                ddlEmployee.SelectedValue = EMP_NO;
                            else
                                Session["IR21_EMP_NO"] = ddlEmployee.SelectedValue;
                        }
                        MoveButtonDisable();
                        // Looks up the employee now shown, filling the "Temp" table for later use.
                        irasAdapter = new IRASAdapter();
                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                            base.CloseDB();
                            return;
                        }
                    }
                    // The label shows the number of employees in the list.
                    if (ddlEmployee != null)
                        lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                    base.CloseDB();
                }

                // Runs on every non-ALL request, postbacks included; an empty list turns off all
                // record buttons.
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
        #endregion

        #region [Clear Controls]

        /// <summary>
        /// Blanks the inputs, puts "0.00" in the amount boxes and locks Panel3 until New is
        /// pressed. Radio and drop-down selections keep their current values; the fully-borne
        /// choice is only copied into item21.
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
        #endregion

        #region [GetIR21EmptRecItem]

        /// <summary>
        /// Reads the form into a new record item. Empty date and amount boxes leave the item's
        /// defaults, and any other text that DateTime.Parse or decimal.Parse cannot read throws
        /// FormatException.
        /// </summary>
        protected IR21EmploymentRecordItem GetIR21EmptRecItem()
        {
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();
            if (txtDateArrivalInSg.Text != string.Empty)
                item.DATE_ARRIVAL = DateTime.Parse(txtDateArrivalInSg.Text);
            if (txtDateOfDepature.Text != string.Empty)
                item.DATE_DEPARTURE = DateTime.Parse(txtDateOfDepature.Text);
            item.FULLY_BORNE = rdoFullyBorn.SelectedValue;
            // A partial-borne reason is kept only for "P", so text left in a disabled box is not
            // stored.
            if (item.FULLY_BORNE != "P")
            {
                item.REASONPARTIALLYBORN = "";
            }
            else
                item.REASONPARTIALLYBORN = txtPartialReason.Text;

            item.REASON_CESSATION = txtReasonCessDep.Text;
            item.RDO_REASONINDICATOR = ddlReasonOfNotice.SelectedValue;
            item.REASON_ONE_MONTH = txtReasonLess1month.Text;

            if (txtAmtLastSalaryPaid.Text != string.Empty)
            {
                // Formatting a string with {0:n2} returns it unchanged, so decimal.Parse sees the
                // typed text. Its default Number style accepts the group separators that
                // BindIR21EmptRec writes, so "1,234.50" parses to 1234.50.
                item.LAST_SALARY = decimal.Parse(String.Format("{0:n2}", txtAmtLastSalaryPaid.Text));
            }

            item.LAST_PERIOD = txtPeriodApplicable.Text;
            if (txtDateofPayment.Text != string.Empty)
                item.LAST_DATE_PAYMENT = DateTime.Parse(txtDateofPayment.Text);
            if (txtAmtWithheldPendingClearance.Text != string.Empty)
            {
                item.AMOUNT_TAX_CLEAR = decimal.Parse(String.Format("{0:n2}", txtAmtWithheldPendingClearance.Text));
            }
            item.NAME_NEWEMYER = txtNewEmpName.Text;
            item.TEL_NEWEMYER = txtNewEmpTelNo.Text;
            // The text of the arrival-basis box is stored in the MAIL_ADDR1 field.
            item.MAIL_ADDR1 = txtBasisofArrAmtWithHeld.Text;
            item.RDO_MONEYWITHHELD = rdoMoneyWithheld.SelectedValue;
            // When money is withheld ("Y"), the no-withholding reason code becomes "0" and its
            // text is cleared; otherwise both come from the form.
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

        #endregion

        #region [IR21EmptRecDictionary]

        /// <summary>
        /// Builds the FORMIR21 column-to-value map for UpdateTable and InsertTable. An empty date
        /// or amount box maps to DBNull, so the column is stored as NULL rather than as the item's
        /// default DateTime or zero.
        /// </summary>
        protected Dictionary<string, object> IR21EmptRecDictionary()
        {
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();
            item = GetIR21EmptRecItem();

            Dictionary<string, object> prmDict = new Dictionary<string, object>();
            
            // Emptiness is tested on the text boxes rather than on the item, because an unparsed
            // field is indistinguishable from a real default value.
            if (txtDateArrivalInSg.Text!=string.Empty)
            {
                prmDict.Add("DATE_ARRIVAL", item.DATE_ARRIVAL);
            }
            else
            {
                prmDict.Add("DATE_ARRIVAL", DBNull.Value);
            }
            
            if (txtDateOfDepature.Text!=string.Empty)
            {
                prmDict.Add("DATE_DEPARTURE", item.DATE_DEPARTURE);
            }
            else
            {
                prmDict.Add("DATE_DEPARTURE", DBNull.Value);
            }



            {
                if (txtAmtLastSalaryPaid.Text != string.Empty)
                {
                    prmDict.Add("LAST_SALARY", item.LAST_SALARY);
                }
                else
                {
                    prmDict.Add("LAST_SALARY", DBNull.Value);
                }
            }



            if (txtDateofPayment.Text != string.Empty)
            {
                prmDict.Add("LAST_DATE_PAYMENT", item.LAST_DATE_PAYMENT);
            }
            else
            {
                prmDict.Add("LAST_DATE_PAYMENT", DBNull.Value);
            }


            
            {
                if (txtAmtWithheldPendingClearance.Text != string.Empty)
                {
                    prmDict.Add("AMOUNT_TAX_CLEAR", item.AMOUNT_TAX_CLEAR);
                }
                else
                {
                    prmDict.Add("AMOUNT_TAX_CLEAR", DBNull.Value);
                }
            }

                prmDict.Add("FULLY_BORNE", item.FULLY_BORNE);
                prmDict.Add("REASON_CESSATION", item.REASON_CESSATION);
                prmDict.Add("REASON_INDICATOR", item.RDO_REASONINDICATOR);
                // REASON_ONE_MONTH is supplied only when the notice indicator is "O"; otherwise
                // the key is absent, so an update leaves that column untouched and an insert does
                // not supply it.
                if(item.RDO_REASONINDICATOR=="O")
                    prmDict.Add("REASON_ONE_MONTH", item.REASON_ONE_MONTH);
                prmDict.Add("LAST_PERIOD", item.LAST_PERIOD);
                prmDict.Add("NAME_NEWEMYER", item.NAME_NEWEMYER);
                prmDict.Add("TEL_NEWEMYER", item.TEL_NEWEMYER);


                // An empty arrival-basis box is written as NULL; the other text fields below go in
                // as they are, including empty strings.
                if (txtBasisofArrAmtWithHeld.Text != string.Empty)
                {
                    prmDict.Add("MAIL_ADDR1", item.MAIL_ADDR1);
                }
                else
                    prmDict.Add("MAIL_ADDR1", DBNull.Value);


                prmDict.Add("MONEY_WITHHELD", item.RDO_MONEYWITHHELD);
                prmDict.Add("REASONMONEYNOWITHHELD", item.DDL_REASONMONEYNOWITHHELD);
                prmDict.Add("REASON_NO_MONEY", item.REASON_NO_MONEY);
                prmDict.Add("SPOUSEINCOMEINDICATOR", item.SPOUSEINCOMEINDICATOR);
                prmDict.Add("REASONPARTIALLYBORNE", item.REASONPARTIALLYBORN);




            return prmDict;
        }
        #endregion

        #region BindIR21EmptRec

        /// <summary>
        /// Reads through the page's DbConn field, so the caller must have opened it first. There
        /// are three outcomes: on a failed read it shows the error and closes the connection; a
        /// returned item fills the form and enables Save and Delete; a null item clears the form
        /// and enables only New.
        /// </summary>
        public void BindIR21EmptRec(ref DbConnect prmDbConn)
        {
            IR21EmploymentRecAdapter adt = new IR21EmploymentRecAdapter();
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();
            item.EMP_NO = ddlEmployee.SelectedValue;
            bResult = adt.GetIR21EmpMtRecItem(ref DbConn, false, item.EMP_NO, "FORMIR21", ref item);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                base.CloseDB();
            }
            else if (item != null)
            {
                // Dates are shown with the culture's default ToString format, which DateTime.Parse
                // in GetIR21EmptRecItem reads back under the same culture.
                txtDateArrivalInSg.Text = item.DATE_ARRIVAL.ToString();
                txtDateOfDepature.Text = item.DATE_DEPARTURE.ToString();
                // A blank stored value leaves the radio list's current selection in place; Trim
                // here requires the adapter to return non-null strings.
                if (!string.IsNullOrEmpty(item.FULLY_BORNE.Trim()))
                {
                    rdoFullyBorn.SelectedValue = item.FULLY_BORNE;
                    if (rdoFullyBorn.SelectedValue == "P")
                        txtPartialReason.Enabled = true;
                }
                txtPartialReason.Text = item.REASONPARTIALLYBORN;
                txtReasonCessDep.Text = Utilities.DBString(item.REASON_CESSATION);
                if (!string.IsNullOrEmpty(item.RDO_REASONINDICATOR.Trim()))
                    ddlReasonOfNotice.SelectedValue = item.RDO_REASONINDICATOR;
                txtReasonLess1month.Text = Utilities.DBString(item.REASON_ONE_MONTH);
                // Amounts are shown with group separators and two decimals; for example, 1234.5
                // becomes "1,234.50".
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

                // Sets whether dependent inputs are enabled the same way the change handlers do,
                // so a loaded record behaves as though the user had picked these values.
                if (item.RDO_REASONINDICATOR == "O")
                    txtReasonLess1month.Enabled = true;
                else
                    txtReasonLess1month.Enabled = false;

                if (ddlReasonMoneyNoWithheld.SelectedValue == "O")
                    txtReasonIfNoMoneyWithHeld.Enabled = true;
                else
                    txtReasonIfNoMoneyWithHeld.Enabled = false;

                // An existing row can be edited, saved or deleted, but not created again.
                Panel3.Enabled = true;
                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
            }
            else
            {
                // With no stored row, the form is cleared and only New is offered.
                Clear();
                Panel3.Enabled = false;
                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
            }
        }
        #endregion

        #region ddlEmployee_DataBind

        /// <summary>
        /// Fills the drop-down from the cached table, falling back to GetAllEmployee when nothing
        /// is cached. The display text is the employee number padded to 12 non-breaking spaces,
        /// then "|" and the name; for example, "E01" is followed by nine U+00A0 characters. The
        /// item value is the trimmed number.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();
            // Items are cleared first so that rebinding does not add each employee a second time.
            ddlEmployee.Items.Clear();
            if (Session["TempEmployee"] == null)
            {
                CommonAdapter adt = new CommonAdapter();
                if (!adt.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    return;
                }
            }
            else
            {
                dt = (DataTable)Session["TempEmployee"];
            }
            List<EMPCODELIST> EMPCODELISTS = new List<EMPCODELIST>();
            foreach (DataRow dr in dt.Rows)
            {
                EMPCODELIST empcodelist = new EMPCODELIST();
                {
                    empcodelist.EMPNO = dr["EMP_NO"].ToString().Trim();
                    empcodelist.EMPNAME = dr["EMP_NAME"].ToString().Trim();

                };
                EMPCODELISTS.Add(empcodelist);
            }

            foreach (EMPCODELIST emp in EMPCODELISTS)
            {
                // Non-breaking spaces are used for the padding because a browser collapses
                // ordinary runs of spaces; PadRight(0) leaves the name unchanged.
                string empno = string.Format("{0}|{1}", emp.EMPNO.PadRight(12,  '\u00A0') , emp.EMPNAME.PadRight(0,  '\u00A0'));

                ddlEmployee.Items.Add(new ListItem(empno, emp.EMPNO.ToString()));

            }
        }
        #endregion

        #region Employee_GetAll

        /// <summary>
        /// Loads the employee list and makes EMP_NO its primary key before caching it. Setting the
        /// key throws if the list repeats an EMP_NO, and on a failed query the previous cached
        /// table stays in session.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter adt = new CommonAdapter();
            DataTable dt = new DataTable();
            if (!adt.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
            }
            else
            {
                DataColumn[] pkColumns = new DataColumn[1];
                pkColumns[0] = dt.Columns["EMP_NO"];
                dt.PrimaryKey = pkColumns;
                Session["TempEmployee"] = dt;
            }
        }
        #endregion

        /// <summary>
        /// Later Page_Load runs read this key to preselect the employee.
        /// </summary>
        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IR21.EMP_NO"] = empNo;
        }


        /// <summary>
        /// Only the "O" reason enables its free-text box; disabling the box does not clear its
        /// text.
        /// </summary>
        protected void ddlMoneyNoWithheld_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(ddlReasonMoneyNoWithheld.SelectedValue=="O")
                txtReasonIfNoMoneyWithHeld.Enabled = true;
            else
                txtReasonIfNoMoneyWithHeld.Enabled = false;
        }
        /// <summary>
        /// The no-withholding reason list is usable only when "N" is chosen.
        /// </summary>
        protected void rdoMoneyWithheld_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(rdoMoneyWithheld.SelectedValue=="N")
                ddlReasonMoneyNoWithheld.Enabled = true;
            else
                ddlReasonMoneyNoWithheld.Enabled = false;
        }

        /// <summary>
        /// Only a partially borne ("P") choice lets the user type a reason.
        /// </summary>
        protected void rdoFullyBorn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rdoFullyBorn.SelectedValue == "P")
                txtPartialReason.Enabled = true;
            else
                txtPartialReason.Enabled = false;
        }

        #region Events
        #region Event.Button.New.Click
        /// <summary>
        /// Only unlocks the form; nothing is written until Save is pressed.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            Panel3.Enabled = true;
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = true;

        }
        #endregion

        #region Event.Button.Save.Click
        /// <summary>
        /// Checks for an existing row, then updates or inserts. It rolls back on a write failure,
        /// and commits and rebinds on success.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool IsHasRecord = false;

            base.OpenDB();
            DbConn.TransBegin();
            EMSGlobal global = new EMSGlobal();
            IR21EmploymentRecAdapter adtIR21 = new IR21EmploymentRecAdapter();
            item21.EMP_NO = ddlEmployee.SelectedValue;
            // Checks for an existing row by EMPCODE to choose between update and insert; the
            // writes run in the transaction begun above.
            bResult = global.CheckHasRecord(ref DbConn, true, ref IsHasRecord, "FORMIR21", "EMPCODE", item21.EMP_NO);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                base.CloseDB();
                return;
            }
            Dictionary<string, object> prmData = new Dictionary<string, object>();
            // The dictionary is built after the existence check, so a parse error in the form
            // throws while the transaction is open.
            prmData = IR21EmptRecDictionary();

            if (IsHasRecord)
            {
                Dictionary<string, object> prmWhere = new Dictionary<string, object>();
                prmWhere.Add("EMPCODE", item21.EMP_NO);
                bResult = adtCom.UpdateTable(ref DbConn, true, "FORMIR21", prmData, prmWhere);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);

            }
            else
            {
                // EMPCODE is added only for an insert; for an update it is the where-clause key
                // instead.
                prmData.Add("EMPCODE", item21.EMP_NO);
                bResult = adtCom.InsertTable(ref DbConn, true, "FORMIR21", prmData);
                if (!bResult)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
            // The commit happens before rebinding so that the rebind reads the row just saved.
            DbConn.TransCommit();
            BindIR21EmptRec(ref DbConn);
            base.CloseDB();
        }
        #endregion

        #region Event.Button.Delete.Click
        /// <summary>
        /// Deletes the FORMIR21 row of the selected employee inside a transaction, then rebinds,
        /// which shows the cleared New state when no row remains.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> prmWhere = new Dictionary<string, object>();
            prmWhere.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            base.OpenDB();
            DbConn.TransBegin();
            bResult = adtCom.DeleteTable(ref DbConn, true, "FORMIR21", prmWhere);
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }
            else
            {
                DbConn.TransCommit();
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                BindIR21EmptRec(ref DbConn);
                base.CloseDB();
            }
        }
        #endregion

        #region btnCancel_Click
        /// <summary>
        /// Throws away unsaved edits by reloading the stored row for the selected employee.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
                base.OpenDB();
            BindIR21EmptRec(ref DbConn);
                base.CloseDB();
        }
        #endregion

        #region hidden is for click event after select employee number
        /// <summary>
        /// Confirms the selected employee exists and stores the number from the database row in
        /// session, so the next first load preselects it. Unlike the drop-down handler, it does not
        /// refresh the move buttons.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
                base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                base.CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
            }
            BindIR21EmptRec(ref DbConn);
                base.CloseDB();
        }
        #endregion

        #region ddlEmployee_SelectedIndexChanged
        /// <summary>
        /// Runs the same lookup and session update for the new selection, then reloads that
        /// employee's form and recomputes the move buttons.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
                base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                base.CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
            }
            BindIR21EmptRec(ref DbConn);
            MoveButtonDisable();
                base.CloseDB();
        }
        #endregion

        #region btnEmploeeLoadData_Click

        /// <summary>
        /// Reloads the employee list from the database, which also refreshes the session cache, and
        /// shows the record of the list's default first item.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                base.OpenDB();
                Employee_GetAll();
                ddlEmployee_DataBind();
                // The employee is saved to session before the lookup, so the reselect at the end
                // puts back the same value.
                AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                BindIR21EmptRec(ref DbConn);
                MoveButtonDisable();
                irasAdapter = new IRASAdapter();
                if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    base.CloseDB();
                    return;
                }
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    ddlEmployee.SelectedValue = EMP_NO;
                }
                base.CloseDB();
            }
        }

        #endregion

        #region Paginate
        /// <summary>
        /// Moves the selection through the cached table by ROWNO, which is treated as 1-based and
        /// consecutive; for example, with 5 rows and the current ROWNO at 3, "next" selects ROWNO 4
        /// and "last" selects ROWNO 5. Moving past either end is prevented because
        /// MoveButtonDisable disables those buttons, not by checks here.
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

            // dr stays null only when the command argument matched no case, and the selection is
            // then set to empty.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
                // Binding and the employee lookup each open and close their own connection.
                base.OpenDB();
            BindIR21EmptRec(ref DbConn);
                base.CloseDB();
                base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
                }
                base.CloseDB();
                MoveButtonDisable();
            }
        }
        #endregion
        #endregion

        #region [ReFormat Move Buttons]
        /// <summary>
        /// With nothing selected, all four move buttons are disabled with the greyed "Bw" styles.
        /// Otherwise the position comes from the selected employee's ROWNO: for example, with 5
        /// rows, ROWNO 1 disables First and Previous, ROWNO 5 disables Next and Last, and a single
        /// row disables all four.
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
                // Looks up the selected employee in the cached table to read its ROWNO.
                dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                if (ddlEmployee.SelectedValue.Trim() != string.Empty)
                    intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else
                    intCurIndex = 0;
                intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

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
        #endregion

        #region[Added for 2014]

        /// <summary>
        /// Only decides whether the companion text box can be edited; disabling it keeps whatever
        /// text it already holds.
        /// </summary>
        protected void rdoReasonForPayment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rdoReasonForPayment.SelectedValue == "99")
                txtReasonForPayment.Enabled = true;
            else
                txtReasonForPayment.Enabled = false;
        }
        /// <summary>
        /// Like the handler above, this only changes whether the companion text box is editable and
        /// leaves its text in place.
        /// </summary>
        protected void ddlBasicOfArrvingAtPayment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlBasicOfArrvingAtPayment.SelectedValue == "98")
                txtBasicOfArrvingAtPayment.Enabled = true;
            else
                txtBasicOfArrvingAtPayment.Enabled = false;
        }

        #endregion

        /// <summary>
        /// Matches BindIR21EmptRec and IR21EmptRecDictionary, which likewise treat "O" as the only
        /// indicator that uses the one-month reason text.
        /// </summary>
        protected void ddlReasonOfNotice_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlReasonOfNotice.SelectedValue == "O")
                txtReasonLess1month.Enabled = true;
            else
                txtReasonLess1month.Enabled = false;

        }
    }
}
