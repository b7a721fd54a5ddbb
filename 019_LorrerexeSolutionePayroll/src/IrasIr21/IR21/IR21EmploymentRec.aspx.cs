/*
 * Edits one employee's FORMIR21 record on a web page. An employee dropdown is filled from a list
 * cached in ViewState, and BindIR21EmptRec copies the stored values for the chosen employee into
 * the form's text boxes. Save turns the boxes back into a column-to-value dictionary, using DBNull
 * for blank dates and amounts. Inside one transaction it then updates the row keyed by EMPCODE or
 * inserts a new one. The chosen EMP_NO is kept in Session under "IRAS.EMP_NO", and the
 * First/Previous/Next/Last buttons walk the cached list by its ROWNO column. Several handlers open
 * the connection, look up the employee name into DbConn's "Temp" table, rebind the record, then
 * close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using DataAccess;
using System.Data.Common;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21EmploymentRec : EPayrollBasePage
    {
        #region Variable Declaration
        /// <summary>
        /// Result of the last adapter call. It is shared by BindIR21EmptRec and btnSave_Click, and
        /// each of them overwrites it before checking it.
        /// </summary>
        bool bResult;
        LoginToken loginToken;
        IRASAdapter irasAdapter;
        /// <summary>
        /// Rows picked from the cached employee table, shared by Paginate and MoveButtonDisable.
        /// Like every field here, these start fresh on each request, so nothing carries over
        /// between postbacks except what is put in ViewState or Session.
        /// </summary>
        DataRow[] dr;
        int intCurIndex, intTotalcount;

        /// <summary>
        /// Filter values (company code, year, month, periods) passed to GetAllEmployee_IR21 when
        /// the employee list is loaded.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Used by btnSave_Click to carry the selected EMP_NO into the check, update and insert
        /// calls.
        /// </summary>
        IR21EmploymentRecordItem item21 = new IR21EmploymentRecordItem();

        #endregion

        #region Function
        /// <summary>
        /// Gives the employee remembered in Session, or an empty string when the key is missing or
        /// holds an empty value. Callers can therefore compare against string.Empty without a null
        /// check.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if ((Session["IRAS.EMP_NO"] != null) && (Session["IRAS.EMP_NO"].ToString() != string.Empty))
                {
                    return Session["IRAS.EMP_NO"].ToString();
                }
                else
                    return string.Empty;
            }
        }
        #endregion

        #region Main Function

        protected void Page_Load(object sender, EventArgs e)
        {
            loginToken = Session["LoginToken"] as LoginToken;

            // A company code of "ALL" cannot drive this page. The data-selection dialog is shown
            // instead, and the method returns before any token fields or data are loaded.
            this.item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if (this.item.sCompanyCode.ToUpper() == "ALL")
            {
                this.JQueryDialogDataSelection();
                return;
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is one past the login year, so a login year Y gives Y+1.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Convert.ToDateTime reads this "01/MM/yyyy" text using the current culture's date
                // order.
                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                // Gives the last day of the login month. For month 2, the first of March minus one
                // day is the last day of February, which is 28 or 29 depending on the year.
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                // Six-character yyyyMM period strings: January and December of the login year
                // here, and of the prior year on the next two lines.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1) + "12";
            }

            if (!IsPostBack)
            {
                OpenDB();

                // Employee_GetAll must run first: it stores the table in ViewState, so
                // ddlEmployee_DataBind binds from that cache instead of querying a second time.
                Employee_GetAll();
                ddlEmployee_DataBind();

                BindIR21EmptRec(ref DbConn);

                irasAdapter = new IRASAdapter();

                if (EMP_NO != string.Empty)
                {
                    // Some times the employee will retired - EMP_NO will still in the session. To prevent the empno not found in the dropdown list.
                    if (ddlEmployee.Items.FindByValue(EMP_NO.Trim()) != null)
                        ddlEmployee.SelectedValue = EMP_NO;
                    else
                        Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                }

                // Fills the "Temp" table of DbConn's dataset with the selected employee, which
                // supplies the name shown beside the dropdown.
                if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false);
                    CloseDB();
                    return;
                }

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    ddlEmployee.SelectedValue = EMP_NO;
                    txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                }

                // Clear this rows. Because it not using page.
                CloseDB();

                // Bind total count
                if(ddlEmployee != null)
                     lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                // Disable and Enable the Buttons..
                MoveButtonDisable();
            }
        }
        #endregion

        #region Sub Function
        /// <summary>
        /// Resets the form to blanks and zero amounts. It is used when no stored record comes back
        /// for the employee.
        /// </summary>
        protected void Clear()
        {
            txtDateArrivalInSg.Text = string.Empty;           
            txtDateOfDepature.Text = string.Empty;    
            item21.FULLY_BORNE = rdoFullyBorn.SelectedValue;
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
        }

        /// <summary>
        /// Loads the FORMIR21 record for the dropdown's current value through the page's open
        /// DbConn and copies it into the form. On a failed load, the error is shown and the
        /// connection is closed before returning.
        /// </summary>
        public void BindIR21EmptRec(ref DbConnect prmDbConn)
        {
            IR21EmploymentRecAdapter IR21EmploymentRecAdapter = new IR21EmploymentRecAdapter();
            IR21EmploymentRecordItem IR21EmploymentRecordItem = new IR21EmploymentRecordItem();

            IR21EmploymentRecordItem.EMP_NO = ddlEmployee.SelectedValue;

            // The adapter fills the record through the ref argument. When nothing is found, the
            // null branch below clears the form.
            bResult = IR21EmploymentRecAdapter.GetIR21EmpMtRecItem(ref DbConn, false, IR21EmploymentRecordItem.EMP_NO, "FORMIR21", ref IR21EmploymentRecordItem);

            if (!bResult)
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);

                base.CloseDB();
                return;
            }

            if (IR21EmploymentRecordItem != null)
            {
                txtDateArrivalInSg.Text = Utilities.ShortDateString(IR21EmploymentRecordItem.DATE_ARRIVAL);
                txtDateOfDepature.Text = Utilities.ShortDateString(IR21EmploymentRecordItem.DATE_DEPARTURE);

                // The radio list keeps its current choice when the stored value is empty.
                if (!String.IsNullOrEmpty(IR21EmploymentRecordItem.FULLY_BORNE))
                    rdoFullyBorn.SelectedValue = IR21EmploymentRecordItem.FULLY_BORNE;

                txtReasonCessDep.Text = Utilities.DBString(IR21EmploymentRecordItem.REASON_CESSATION);
                txtReasonLess1month.Text = Utilities.DBString(IR21EmploymentRecordItem.REASON_ONE_MONTH);
                // The "n2" format gives two decimals with group separators, so 1234.5 shows as
                // "1,234.50" under a culture that uses comma grouping.
                txtAmtLastSalaryPaid.Text = IR21EmploymentRecordItem.LAST_SALARY.ToString("n2");
                txtPeriodApplicable.Text = IR21EmploymentRecordItem.LAST_PERIOD;
                txtDateofPayment.Text = Utilities.ShortDateString(IR21EmploymentRecordItem.LAST_DATE_PAYMENT);
                txtAmtWithheldPendingClearance.Text = IR21EmploymentRecordItem.AMOUNT_TAX_CLEAR.ToString("n2");

                txtNewEmpName.Text = IR21EmploymentRecordItem.NAME_NEWEMYER;
                txtNewEmpTelNo.Text = Utilities.DBString(IR21EmploymentRecordItem.TEL_NEWEMYER);
                // MAIL_ADDR1 is shown in the basis text box and written back to the same column by
                // GetIR21EmptRecItem and IR21EmptRecDictionary.
                txtBasisofArrAmtWithHeld.Text = IR21EmploymentRecordItem.MAIL_ADDR1.ToString();
                txtReasonIfNoMoneyWithHeld.Text = Utilities.DBString(IR21EmploymentRecordItem.REASON_NO_MONEY);
            }
            else
            {
                Clear();
            }
        }

        private void ddlEmployee_DataBind()
        {
            DataTable dtPeriod = new DataTable();

            // Clearing first keeps a rebind from appending a second copy of the list.
            ddlEmployee.Items.Clear();

            if (ViewState["TempEmployee"] == null)
            {
                CommonAdapter commonAdapter = new CommonAdapter();

                // Used only when no cached list is in ViewState. If this query fails, the dropdown
                // is left empty.
                if (!commonAdapter.GetAllEmployee_IR21(ref DbConn, false, this.item, ref dtPeriod))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                    return;
                }
            }
            else
                dtPeriod = (DataTable)ViewState["TempEmployee"];

            this.ddlEmployee.DataSource = dtPeriod;
            this.ddlEmployee.DataBind();
        }

        /// <summary>
        /// Always queries the employee list and replaces the ViewState cache. A failed query leaves
        /// the earlier cache in place.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable dt = new DataTable();

            if (!commonAdapter.GetAllEmployee_IR21(ref DbConn, false, this.item, ref dt))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                return;
            }
            // Setting EMP_NO as the primary key makes the DataTable reject duplicate EMP_NO values
            // by throwing.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["EMP_NO"] };
            ViewState["TempEmployee"] = dt;
        }

        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;    
        }

        #endregion

        #region Button Click
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool bHasRecord = false;

            // The connection and transaction opened here are committed only after the update or
            // insert succeeds.
            base.OpenDB();
            DbConn.TransBegin();

            EMSGlobal e_mSGlobal = new EMSGlobal();
            CommonAdapter commonAdapter = new CommonAdapter();
            IR21EmploymentRecAdapter IR21EmploymentRecAdapter = new IR21EmploymentRecAdapter();

            item21.EMP_NO = ddlEmployee.SelectedValue;

            // Sets bHasRecord to show whether FORMIR21 already holds a row whose EMPCODE matches
            // the selected employee. This decides between update and insert.
            bResult = e_mSGlobal.CheckHasRecord(ref DbConn, true, ref bHasRecord, "FORMIR21", "EMPCODE", item21.EMP_NO);
            if (!bResult)
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                base.CloseDB();
                return;
            }

            Dictionary<string, object> ParamList = new Dictionary<string, object>();

            try
            {
                // DateTime.Parse and decimal.Parse inside can throw on badly typed text. The catch
                // rolls the transaction back and closes the connection before rethrowing.
                ParamList = IR21EmptRecDictionary();
            }
            catch
            {
                DbConn.TransRollback();
                base.CloseDB();
                throw;
            }

            if (bHasRecord)
            {
                // Update
                Dictionary<string, object> ConditionList = new Dictionary<string, object>();

                // The update is limited to the row whose EMPCODE is the selected employee.
                ConditionList.Add("EMPCODE", item21.EMP_NO);

                bResult = commonAdapter.UpdateTable(ref DbConn, true, "FORMIR21", ParamList, ConditionList);

                if (!bResult)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Update);
            }
            else
            {
                // Insert
                ParamList.Add("EMPCODE", item21.EMP_NO);

                bResult = commonAdapter.InsertTable(ref DbConn, true, "FORMIR21", ParamList);

                if (!bResult)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Save);
            }

            DbConn.TransCommit();
            base.CloseDB();
        }

        /// <summary>
        /// Builds a record from the form. Blank dates and amounts keep their type defaults, and
        /// IR21EmptRecDictionary later replaces those blanks with DBNull.
        /// </summary>
        protected IR21EmploymentRecordItem GetIR21EmptRecItem()
        {
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();
            if (txtDateArrivalInSg.Text != string.Empty)
            {
                item.DATE_ARRIVAL = DateTime.Parse(txtDateArrivalInSg.Text);
            }
            if (txtDateOfDepature.Text != string.Empty)
            {
                item.DATE_DEPARTURE = DateTime.Parse(txtDateOfDepature.Text);
            }
            item.FULLY_BORNE = rdoFullyBorn.SelectedValue;
            item.REASON_CESSATION = txtReasonCessDep.Text;
            item.REASON_ONE_MONTH = txtReasonLess1month.Text;
            if (txtAmtLastSalaryPaid.Text != string.Empty)
            {
                // Formatting a string with "{0:n2}" returns the text unchanged, so the typed text
                // is parsed as is. With comma grouping, "1,234.50" parses to 1234.50.
                item.LAST_SALARY = decimal.Parse(string.Format("{0:n2}", txtAmtLastSalaryPaid.Text));
            }
            item.LAST_PERIOD = txtPeriodApplicable.Text;
            if (txtDateofPayment.Text != string.Empty)
            {
                item.LAST_DATE_PAYMENT = DateTime.Parse(txtDateofPayment.Text);
            }
            if (txtAmtWithheldPendingClearance.Text != string.Empty)
            {
                item.AMOUNT_TAX_CLEAR = decimal.Parse(string.Format("{0:n2}", txtAmtWithheldPendingClearance.Text));
            }
            item.NAME_NEWEMYER = txtNewEmpName.Text;
            item.TEL_NEWEMYER = txtNewEmpTelNo.Text;
            item.MAIL_ADDR1 = txtBasisofArrAmtWithHeld.Text;            
            item.REASON_NO_MONEY = txtReasonIfNoMoneyWithHeld.Text;
            return item;
        }

        /// <summary>
        /// Maps column names to values for UpdateTable and InsertTable. Every date, both amounts
        /// and MAIL_ADDR1 get DBNull when their box is blank, while the other text columns pass
        /// their text even when empty.
        /// </summary>
        protected Dictionary<string, object> IR21EmptRecDictionary()
        {
            IR21EmploymentRecordItem item = new IR21EmploymentRecordItem();
            item = GetIR21EmptRecItem();

            Dictionary<string, object> lstParamList = new Dictionary<string, object>();
            if (txtDateArrivalInSg.Text != string.Empty)
            {
                lstParamList.Add("DATE_ARRIVAL", item.DATE_ARRIVAL);
            }
            else
            {
                lstParamList.Add("DATE_ARRIVAL", System.DBNull.Value);
            }
            if (txtDateOfDepature.Text != string.Empty)
            {
                lstParamList.Add("DATE_DEPARTURE", item.DATE_DEPARTURE);
            }
            else
            {
                lstParamList.Add("DATE_DEPARTURE", System.DBNull.Value);
            }
            if (txtAmtLastSalaryPaid.Text != string.Empty)
            {
                lstParamList.Add("LAST_SALARY", item.LAST_SALARY);
            }
            else
            {
                lstParamList.Add("LAST_SALARY", System.DBNull.Value);
            }
            if (txtDateofPayment.Text != string.Empty)
            {
                lstParamList.Add("LAST_DATE_PAYMENT", item.LAST_DATE_PAYMENT);
            }
            else
            {
                lstParamList.Add("LAST_DATE_PAYMENT", System.DBNull.Value);
            }
            if (txtAmtWithheldPendingClearance.Text != string.Empty)
            {
                lstParamList.Add("AMOUNT_TAX_CLEAR", item.AMOUNT_TAX_CLEAR);
            }
            else
            {
                lstParamList.Add("AMOUNT_TAX_CLEAR", System.DBNull.Value);
            }

            lstParamList.Add("FULLY_BORNE", item.FULLY_BORNE);
            lstParamList.Add("REASON_CESSATION", item.REASON_CESSATION);
            lstParamList.Add("REASON_ONE_MONTH", item.REASON_ONE_MONTH);
            lstParamList.Add("LAST_PERIOD", item.LAST_PERIOD);
            lstParamList.Add("NAME_NEWEMYER", item.NAME_NEWEMYER);
            lstParamList.Add("TEL_NEWEMYER", item.TEL_NEWEMYER);
            if (txtBasisofArrAmtWithHeld.Text != string.Empty)
            {
                lstParamList.Add("MAIL_ADDR1", item.MAIL_ADDR1);
            }
            else
            {
                lstParamList.Add("MAIL_ADDR1", System.DBNull.Value);
            }
            
            lstParamList.Add("REASON_NO_MONEY", item.REASON_NO_MONEY);

            return lstParamList;
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored record for the selected employee.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            BindIR21EmptRec(ref DbConn);

            base.CloseDB();
        }

        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();

                // The Session value comes from the looked-up row, not from the dropdown text.
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());

            }

            BindIR21EmptRec(ref DbConn);

            base.CloseDB();
        }

        /// <summary>
        /// Runs on each dropdown change. It refreshes the name, remembers the choice in Session,
        /// reloads the record and resets the move buttons.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());

            }

            BindIR21EmptRec(ref DbConn);

            // Disable and Enable the Buttons..
            MoveButtonDisable();

            base.CloseDB();
        }

        /// <summary>
        /// Reloads the employee list from the database, then makes the first bound entry the
        /// remembered employee before loading its record and name.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                this.JQueryDialogDataSelection();
                return;

            }

            base.OpenDB();

            Employee_GetAll();

            ddlEmployee_DataBind();

            AddEMP_NOIntoSession(ddlEmployee.SelectedValue);

            BindIR21EmptRec(ref DbConn);

            MoveButtonDisable();


            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // EMP_NO was just set from this same dropdown value, so the selection stays the
                // same.
                ddlEmployee.SelectedValue = EMP_NO;
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
            }

            // Clear this rows. Because it not using page.
            CloseDB();
        }


        /// <summary>
        /// Moves the dropdown selection along the cached list by its ROWNO column, which is treated
        /// as a 1-based position running up to the row count. Afterwards it reloads the record and
        /// name and resets the buttons.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();

            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

            // The CommandArgument is compared in lower case, so "First" and "first" behave alike.
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=1");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        // Finds the current row by EMP_NO, then the row one position before it.
                        // From ROWNO 4 this selects ROWNO 3.
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + (int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex is still 0 at this point in the request, so this check passes
                    // whenever the list holds two or more rows.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + (int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    // The last position is the row count, so with 5 employees this selects ROWNO
                    // 5.
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + intTotalcount + "'");
                    break;
            }

            // If no case set dr, the selection becomes an empty string.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            base.OpenDB();

            BindIR21EmptRec(ref DbConn);

            // Clear this rows. Because it not using page.
            base.CloseDB();

            // The connection is reopened for the name lookup after the record bind has closed it.
            base.OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), string.Empty, string.Empty))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg, false);
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());

            }

            // Clear this rows. Because it not using page.
            base.CloseDB();

            // Disable and Enable the Buttons..
            MoveButtonDisable();
        }

        /// <summary>
        /// Enables or greys out the four move buttons from the selected employee's ROWNO. With no
        /// selection, all four are disabled with their "Bw" styles.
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
                return;
            }

            dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
            }
            else
            {
                intCurIndex = 0;
            }

            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;
            // Position 1 is the start of the list, so First and Previous are disabled there. With
            // 5 rows and ROWNO 3, both pairs stay enabled.
            if ((intCurIndex == 1) || (intCurIndex == -1))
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

            // A position equal to the row count is the end of the list, so Next and Last are
            // disabled. With 5 rows this happens at ROWNO 5.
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

        #endregion



    }
}
