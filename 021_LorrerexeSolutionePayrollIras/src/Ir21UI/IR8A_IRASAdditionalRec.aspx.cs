/*
 * Web Forms page for one employee's yearly IR8A additional-details row in IRDX8A, keyed by
 * employee, year and REC_ID "O". The user can view, create, edit and delete that row, picking the
 * employee from a dropdown or stepping through the list with first, previous, next and last
 * buttons. Page_Load builds a CommonClass context from the login and payroll tokens and works out
 * the employee from the query string and session keys. On the first request it also caches the
 * employee list in ViewState and binds the dropdown and form. Handlers call TabPanel1_DataBind to
 * reload the form from the database. btnSave's CommandArgument chooses between update and insert,
 * and an insert also seeds IR8AREC rows inside the same transaction, while session keys carry the
 * chosen employee between requests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CustomDropDown;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    /// <summary>
    /// DbConn, OpenDB, CloseDB, MsgBoxPayroll, PayrollSession and the dialog helpers used below are
    /// not declared here, so they come from EPayrollBasePage.
    /// </summary>
    public class IR8A_IRASAdditionalRec : EPayrollBasePage
    {
        #region Variable Declaration
        /// <summary>
        /// Request context (year, month, company, user, queries) filled in Page_Load and handed to
        /// CommonAdapter when employee lists are fetched. It is rebuilt on every request, because
        /// page fields do not survive postbacks.
        /// </summary>
        private CommonClass item = new CommonClass();
        private IRASAdapter irasAdapter;
        /// <summary>
        /// Rows from the last DataTable.Select on the cached employee table. Paginate and
        /// MoveButtonDisable both write it, and Paginate reads its first row to choose the employee
        /// to show.
        /// </summary>
        private DataRow[] dr = null;

        private LoginToken loginToken;
        private PayrollToken ePayrollToken;
        /// <summary>
        /// Day count for item.sYear from CommonAdapter.CalendarDays, written into the DAY column of
        /// each IR8AREC row seeded on insert.
        /// </summary>
        private int iCalendarYear = 0;
        /// <summary>
        /// ROWNO of the selected employee in the cached list, set by MoveButtonDisable to decide
        /// which move buttons are enabled.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;

        protected DateTime fromDate;
        protected DateTime toDate;
        #endregion Variable Declaration

        #region Controls
        protected UpdatePanel UpdatePanel1;
        protected ValidationSummary vsDetail;
        protected Button btnHidden;
        protected HtmlTable Table1;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Button btnNext;
        protected Button btnLast;
        protected Button btnNew;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCancel;
        protected HtmlInputButton closeFormIr21;
        protected Label Label2;
        protected ePayrollDropDown ddlEmployee;
        protected Label lblTotalCount;
        protected Panel Panel3;
        protected TextBox txtIR21_DirectorFeeDate;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected TextBox txtIR21_DIRECTOR_FEE;
        protected TextBox txtIR21_Retirement;
        protected TextBox txtIR21_AmountAccuredTo;
        protected TextBox txtIR21_NameOfFund;
        protected TextBox txtIR21_Contribution;
        protected TextBox txtDatePayment;
        protected CheckBox chkIR21_GainProfilts;
        protected TextBox txtIR21_GainProfits;
        protected TextBox txtIR21_Fund;
        protected HtmlGenericControl div1;
        protected DropDownList ddlIR21_BonusPayment;
        protected TextBox txtIR21_BonusDeclaredDate;
        protected RegularExpressionValidator revBonus;
        protected HtmlGenericControl div2;
        protected CheckBox chkIR21_VoluntaryContribution;
        protected HtmlGenericControl divIR21_Contribute;
        protected TextBox txtIR21_AdjEmpContri;
        protected TextBox txtIR21_AdjEmperContri;
        #endregion Controls

        #region Properties
        /// <summary>
        /// Employee currently shown, as kept in session. Null and empty both yield an empty string,
        /// so callers only need to test against string.Empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IR21.EMP_NO"] != null)
                {
                    if (Session["IR21.EMP_NO"].ToString() != string.Empty) return Session["IR21.EMP_NO"].ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Employee last opened for editing, with the same null and empty handling as EMP_NO.
        /// </summary>
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IR21.EDIT_EMP_NO"] != null)
                {
                    if (Session["IR21.EDIT_EMP_NO"].ToString() != string.Empty) return Session["IR21.EDIT_EMP_NO"].ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Query-string value that decides, on the first load, whether the employee list is bound
        /// before or after the chosen employee is looked up ("main" versus anything else).
        /// </summary>
        private string link
        {
            get
            {
                if (Request.QueryString["link"] != null) return Request.QueryString["link"];
                else return string.Empty;
            }
        }

        /// <summary>
        /// Batch indicator, saved as BATCH_IND and copied into item.sBatchIndicator on each load.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty) return Session["IRAS.BATCH"].ToString();
                }

                return string.Empty;
            }
        }

        private string IsIr21Appendix
        {
            get
            {
                if (Session["IR21.APPENDIX"] != null)
                {
                    if (Session["IR21.APPENDIX"].ToString() != string.Empty) return Session["IR21.APPENDIX"].ToString();
                }

                return string.Empty;
            }
        }

        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty) return Session["IRAS.SelectedCompanyCode"].ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Reading this property has a side effect: an IsEnable query value is URL-decoded and
        /// copied to session, so later requests without the parameter still see it.
        /// </summary>
        private string SESSION_IsEnabledToEdit
        {
            get
            {
                if (Request.QueryString["IsEnable"] != null)
                {
                    Session["IRAS.IsEnableToEdit"] = Server.UrlDecode(Request.QueryString["IsEnable"]);
                    return Server.UrlDecode(Request.QueryString["IsEnable"]);
                }
                else if (Session["IRAS.IsEnableToEdit"] != null) return Session["IRAS.IsEnableToEdit"].ToString();
                else return string.Empty;
            }
        }
        #endregion Properties

        #region Events
        /// <summary>
        /// Runs on every request. It rebuilds the item context from the session tokens before any
        /// handler runs, and only on the first request binds the employee list and the form.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                loginToken = Session["LoginToken"] as LoginToken;
                ePayrollToken = Session["PayrollToken"] as PayrollToken;
                EMSGlobal org_eMSGlobal = new EMSGlobal();
                item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();

                // A company code of ALL means no single company is chosen, so the selection dialog
                // is shown and the rest of the load, data binding included, is skipped.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    JQueryDialogDataSelection();
                    return;
                }

                Session["IR21.APPENDIX"] = "1";

                // Employee resolution order is Edit_EmpNo in the query string, then
                // add_new_emp_no, then IR21.EDIT_EMP_NO. The first one present wins and is
                // mirrored into IR21.EMP_NO.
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

                        // IsAddNew is set only on this branch. Every successful save writes
                        // add_new_emp_no, so later loads without Edit_EmpNo come through here.
                        item.IsAddNew = true;
                    }
                    else if (Session["IR21.EDIT_EMP_NO"] != null)
                    {
                        item.UDEditEmpNo = (string)Session["IR21.EDIT_EMP_NO"];
                        Session["IR21.EMP_NO"] = item.UDEditEmpNo;
                        Session["IR21.EDIT_EMP_NO"] = item.UDEditEmpNo;
                    }
                }

                if ((LoginToken)Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    // Example: a login year of "2023" gives iIrasYear 2024, sFromPeriod "202301",
                    // sToPeriod "202312", sFromLastPeriod "202201" and sToLastPeriod "202212".
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    // Last day of the login month. For year 2024 and month 2, 1 Feb 2024 plus one
                    // month is 1 Mar 2024, and minus one day gives 29 Feb 2024.
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = ((Convert.ToInt16(item.sYear) - 1).ToString() + "01");
                    item.sToLastPeriod = ((Convert.ToInt16(item.sYear) - 1).ToString() + "12");
                    item.UDRecordType = "A8A";
                }

                if (item.sYear != string.Empty) iCalendarYear = CommonAdapter.CalendarDays(item.sYear);

                if ((PayrollToken)Session["PayrollToken"] != null)
                {
                    item.sXquery = ePayrollToken.XQuery;
                    item.sUserID = ePayrollToken.SUserId;

                    // Falls back to the logged-in employee number when the payroll token carries
                    // no user id.
                    if (string.IsNullOrEmpty(item.sUserID))
                    {
                        item.sUserID = item.sEmpNo;
                    }

                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                    item.sCountryName = ePayrollToken.Country;

                    // Only SINGAPORE sets sCountryCode; other countries leave it as it was.
                    switch (item.sCountryName)
                    {
                        case "SINGAPORE":
                            item.sCountryCode = "SGD";
                            break;
                    }
                }

                item.sUquery = org_eMSGlobal.EmsGlobalQuery();

                Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;

                item.sBatchIndicator = SESSION_BATCH;

                // ViewState keeps the employee table and the control state across postbacks, so
                // the list is only fetched and bound on the first request.
                if (!IsPostBack)
                {
                    // Starts in update mode; btnNew_Click switches it to insert mode.
                    btnSave.CommandArgument = "Edit";

                    OpenDB();

                    // With link "main" the list is bound first. The session employee is selected
                    // if it is in the list; otherwise the default selected item becomes the
                    // session employee.
                    if (link == "main")
                    {
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        TabPanel1_DataBind();

                        if (ddlEmployee.Items.Count > 0)
                        {
                            if (ddlEmployee.Items.FindByValue(EMP_NO) != null) ddlEmployee.SelectedValue = EMP_NO;
                            else Session["IR21.EMP_NO"] = ddlEmployee.SelectedValue;
                        }

                        MoveButtonDisable();

                        irasAdapter = new IRASAdapter();

                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                    else if (link != "main" && EMP_NO != string.Empty)
                    {
                        // Otherwise the session employee is looked up before binding, and it is
                        // only selected when that lookup returns a row.
                        irasAdapter = new IRASAdapter();

                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            CloseDB();
                            return;
                        }

                        Employee_GetAll();
                        ddlEmployee_DataBind();

                        if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                        {
                            ddlEmployee.SelectedValue = EMP_NO;
                        }

                        TabPanel1_DataBind();

                        MoveButtonDisable();
                    }

                    if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                    CloseDB();
                }

                // Checked on every request, postbacks included. With no employees to pick, the
                // edit buttons end up disabled whatever earlier code set.
                if (ddlEmployee.Items.Count == 0)
                {
                    btnNew.Enabled = false;
                    btnSave.Enabled = false;
                    btnCancel.Enabled = false;
                    btnDelete.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception holding only the message, so the original
                // exception type and stack trace are not carried up.
                throw new Exception(ex.Message);
            }

            // Skipped when the load returns early, either for company ALL or after a failed
            // employee lookup.
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Reloads the form for the employee now in the dropdown. The fetched row's EMP_NO becomes
        /// the session employee only when the lookup finds a row.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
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
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel1_DataBind();

            CloseDB();
        }

        #region ddlEmployee
        /// <summary>
        /// Employee_GetAll refreshes the ViewState table before MoveButtonDisable runs, because
        /// MoveButtonDisable reads ROWNO values from that table to set the move buttons.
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
                Session["IR21.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            Employee_GetAll();
            TabPanel1_DataBind();
            MoveButtonDisable();

            CloseDB();
        }
        #endregion ddlEmployee

        #region BTN BUTTONS
        /// <summary>
        /// Switches btnSave to insert mode and gives the user an empty, enabled form; nothing is
        /// written until Save is pressed.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;

            TabPanel1_Clear();
            // TabPanel1_Clear disables Panel3, so the panel must be re-enabled after the clear.
            Panel3.Enabled = true;
        }

        /// <summary>
        /// Blank or whitespace-only text becomes "0", so decimal.Parse always gets a number. Other
        /// text is returned untrimmed, which decimal.Parse accepts because its default style allows
        /// surrounding white space and group separators, e.g. "1,234.50" reads back as 1234.50
        /// under a culture that groups with commas.
        /// </summary>
        protected string CheckEmpty(TextBox obj)
        {
            if (obj.Text.Trim() == string.Empty)
            {
                return "0";
            }
            else
            {
                return obj.Text;
            }
        }

        /// <summary>
        /// Writes the form to IRDX8A for the selected employee and item.sYear with REC_ID "O",
        /// updating or inserting according to btnSave.CommandArgument. Afterwards it reloads the
        /// form from the database.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            #region Input Parameters
            var inputParams = new Dictionary<string, object>();

            // Column names follow the IRDX8A layout rather than the control names. Each empty date
            // becomes DBNull, so the column is stored as null instead of being passed to
            // DateTime.Parse.
            if (string.IsNullOrEmpty(txtIR21_DirectorFeeDate.Text))
            {
                inputParams.Add("OVERSEA_FROM", DBNull.Value);
            }
            else
            {
                inputParams.Add("OVERSEA_FROM", DateTime.Parse(txtIR21_DirectorFeeDate.Text));
            }

            inputParams.Add("DIRECTOR_FEE", decimal.Parse(this.CheckEmpty(txtIR21_DIRECTOR_FEE)));
            inputParams.Add("FUND_DESC", txtIR21_Retirement.Text);

            if (string.IsNullOrEmpty(txtDatePayment.Text))
            {
                inputParams.Add("DATEPAYMENT", DBNull.Value);
            }
            else
            {
                inputParams.Add("DATEPAYMENT", DateTime.Parse(txtDatePayment.Text));
            }

            inputParams.Add("ACCRUED_2", decimal.Parse(this.CheckEmpty(txtIR21_AmountAccuredTo)));
            inputParams.Add("DETAIL_SHARE", txtIR21_NameOfFund.Text);
            inputParams.Add("FUND_PAID_EMPLOYER", decimal.Parse(this.CheckEmpty(txtIR21_Contribution)));
            // The checkbox is stored as the string "1" or "0"; TabPanel1_DataBind checks for "1"
            // when reading it back.
            inputParams.Add("ID_NOS", chkIR21_GainProfilts.Checked ? "1" : "0");
            inputParams.Add("PROFIT", decimal.Parse(this.CheckEmpty(txtIR21_GainProfits)));
            inputParams.Add("GRATUITY_REMARK", txtIR21_Fund.Text);
            inputParams.Add("S45", ddlIR21_BonusPayment.SelectedValue);
            inputParams.Add("REC_ID", "O");
            inputParams.Add("BATCH_IND", SESSION_BATCH);
            inputParams.Add("COMPANYCODE", PayrollSession.sCompanyCode);

            if (string.IsNullOrEmpty(txtIR21_BonusDeclaredDate.Text))
            {
                inputParams.Add("OVERSEA_TO", DBNull.Value);
            }
            else
            {
                inputParams.Add("OVERSEA_TO", DateTime.Parse(txtIR21_BonusDeclaredDate.Text));
            }

            // The two adjustment amounts are only kept when the voluntary contribution box is
            // ticked. Otherwise both are saved as 0 and the section is hidden.
            if (chkIR21_VoluntaryContribution.Checked)
            {
                inputParams.Add("VALUE_OF_FURNITURE", decimal.Parse(this.CheckEmpty(txtIR21_AdjEmpContri)));
                inputParams.Add("TOTAL_OF_FURNITURE", decimal.Parse(this.CheckEmpty(txtIR21_AdjEmperContri)));
            }
            else
            {
                inputParams.Add("VALUE_OF_FURNITURE", 0);
                inputParams.Add("TOTAL_OF_FURNITURE", 0);
                divIR21_Contribute.Attributes.Add("style", "display:none");
            }

            inputParams.Add("YEAR", item.sYear);
            #endregion Input Parameters

            OpenDB();
            // The transaction covers the IRDX8A write and, on insert, the IR8AREC seeding, so a
            // later failed step can roll back the whole save.
            DbConn.TransBegin();

            irasAdapter = new IRASAdapter();
            CommonAdapter iRASAdapter = new CommonAdapter();

            // Update mode matches the existing row by employee, year and REC_ID "O", the same key
            // that TabPanel1_DataBind and btnDelete_Click use.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> WhereParamsPair = new Dictionary<string, object>();

                WhereParamsPair.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                WhereParamsPair.Add("YEAR", item.sYear);
                WhereParamsPair.Add("REC_ID", "O");

                if (!irasAdapter.IRDX8A_Update(ref DbConn, inputParams, WhereParamsPair, true))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Update);
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // EMPCODE is part of the column set only on insert; on update it belongs to the
                // where clause.
                inputParams.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                inputParams.Add("FURNITURE_INDICATOR", "N");

                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", inputParams))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }

                bool hasRecordIR8AREC = false;
                EMSGlobal org_GeneralFunc = new EMSGlobal();
                DataTable IR8ATable = new DataTable();
                // IR8AREC is only seeded when the employee has no rows for this year, so existing
                // rows for that employee and year are left alone and not duplicated.
                org_GeneralFunc.CheckHasRecord(ref DbConn, true, ref hasRecordIR8AREC, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, item.sYear);

                if (!hasRecordIR8AREC)
                {
                    if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref IR8ATable))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    // Adds one IR8AREC row per IR8ATBL code, each starting at UNIT 0 and TOTAL 0;
                    // a table of 20 codes gives 20 rows. Any failed insert rolls back the IRDX8A
                    // row as well.
                    foreach (DataRow dr in IR8ATable.Rows)
                    {
                        Dictionary<string, object> codeParams = new Dictionary<string, object>();
                        codeParams.Add("CODE", dr["CODE"]);
                        codeParams.Add("DESC", dr["DESC"]);
                        codeParams.Add("UNIT", 0);
                        codeParams.Add("EMPCODE", ddlEmployee.SelectedValue);
                        codeParams.Add("YEAR", item.sYear);
                        codeParams.Add("DAY", iCalendarYear);
                        codeParams.Add("TOTAL", 0);
                        codeParams.Add("REC_ID", "O");

                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", codeParams))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                    }
                }

                MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Save);
            }

            // Reached after either branch succeeds. The reload then shows the values as stored,
            // with amounts formatted to two decimals.
            DbConn.TransCommit();
            TabPanel1_DataBind();
            CloseDB();

            // EMP_NO reads IR21.EMP_NO, so this copies the current employee into all three keys.
            // Because add_new_emp_no is now set, the next load without Edit_EmpNo takes that
            // branch in Page_Load.
            Session["IR21.EMP_NO"] = EMP_NO;
            Session["IR21.EDIT_EMP_NO"] = EMP_NO;
            Session["add_new_emp_no"] = EMP_NO;

            // Back to update mode, since a row now exists for this employee and year.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
            btnSave.Enabled = true;
        }

        /// <summary>
        /// Deletes the IRDX8A row and the IR8AREC rows for the selected employee, year and REC_ID
        /// "O" in one transaction, then reloads. With no row left, the form is cleared and New is
        /// enabled.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            #region Input Parameters
            Dictionary<string, object> WhereParamsPair = new Dictionary<string, object>();
            WhereParamsPair.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            WhereParamsPair.Add("YEAR", item.sYear);
            WhereParamsPair.Add("REC_ID", "O");
            #endregion Input Parameters

            OpenDB();
            DbConn.TransBegin();

            irasAdapter = new IRASAdapter();

            if (!irasAdapter.IRDX8A_Delete(ref DbConn, WhereParamsPair, true))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            // Uses the same where clause as the IRDX8A delete; a failure here rolls back both
            // deletes.
            if (!irasAdapter.IR8AREC_Delete(ref DbConn, WhereParamsPair, true))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            DbConn.TransCommit();

            MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Delete);
            TabPanel1_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored row, or by clearing the form if there is
        /// none.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel1_DataBind();
            CloseDB();

            Session["IR21.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Only reloads the form; this handler does not read any radio selection itself.
        /// </summary>
        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel1_DataBind();
            CloseDB();
        }

        #region Form 21 Checkbox
        /// <summary>
        /// Shows or hides the adjustment section through an inline style. btnSave_Click and
        /// TabPanel1_Clear set the same hiding style when the box is unticked.
        /// </summary>
        protected void chkIR21_CheckedChanged(object sender, EventArgs e)
        {
            if (chkIR21_VoluntaryContribution.Checked) divIR21_Contribute.Attributes.Add("style", "display:block");
            else divIR21_Contribute.Attributes.Add("style", "display:none");
        }
        #endregion Form 21 Checkbox
        #endregion Events

        #region Functions
        /// <summary>
        /// Rebuilds the dropdown from the ViewState table when one is present. Otherwise it fetches
        /// the list with GetAllEmployee and does not cache it, so the list comes from
        /// GetAllEmployee_IR21 whenever Employee_GetAll ran first.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable EmployeeList = new DataTable();
            ddlEmployee.Items.Clear();

            if (ViewState["TempEmployee"] == null)
            {
                CommonAdapter CommonAdapter = new CommonAdapter();
                if (!CommonAdapter.GetAllEmployee(ref DbConn, false, this.item, ref EmployeeList))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                EmployeeList = (DataTable)ViewState["TempEmployee"];
            }

            List<EMPCODELIST> mylist = new List<EMPCODELIST>();

            foreach (DataRow dr in EmployeeList.Rows)
            {
                EMPCODELIST mylst = new EMPCODELIST();
                mylst.EMPNO = dr["EMP_NO"].ToString().Trim();
                mylst.EMPNAME = dr["EMP_NAME"].ToString().Trim();
                mylist.Add(mylst);
            }

            foreach (var myEmployee in mylist)
            {
                // Pads the employee number to 12 characters with non-breaking spaces, which
                // browsers do not collapse, so the names line up after the "|"; "E001" gets 8
                // padding characters. PadRight(0) leaves the name unchanged.
                string ddlContents = string.Format("{0}|{1}", myEmployee.EMPNO.PadRight(12, '\u00A0'), myEmployee.EMPNAME.PadRight(0, '\u00A0'));
                ddlEmployee.Items.Add(new ListItem(ddlContents, myEmployee.EMPNO.ToString()));
            }
        }

        /// <summary>
        /// Loads the IR21 employee list and caches it in ViewState as TempEmployee, with EMP_NO as
        /// primary key; Paginate and MoveButtonDisable read its ROWNO column from there. On failure
        /// the earlier cached table stays in place.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable EmpMaininfo = new DataTable();

            if (!commonAdapter.GetAllEmployee_IR21(ref DbConn, false, this.item, ref EmpMaininfo))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            else
            {
                EmpMaininfo.PrimaryKey = new DataColumn[] { EmpMaininfo.Columns["EMP_NO"] };
                ViewState["TempEmployee"] = EmpMaininfo;
            }
        }
        #endregion Functions

        #region Tab Panel
        /// <summary>
        /// Fills the form from the IRDX8A row for the selected employee, item.sYear and REC_ID "O".
        /// A found row enables Save and Delete, while no row clears the form and enables New. It
        /// opens the connection itself, and its callers also open and close around it.
        /// </summary>
        private void TabPanel1_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();

                OpenDB();

                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), item.sYear, "", "", "O"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                DataRow dataRow = null;

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dataRow = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    // A null column gives an empty string from ToString, so null dates show blank
                    // and null amounts show "0.00". Amounts are shown with group separators and
                    // two decimals, e.g. 1234.5 as "1,234.50".
                    txtIR21_DirectorFeeDate.Text = dataRow["OVERSEA_FROM"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(dataRow["OVERSEA_FROM"].ToString()) : "";
                    txtIR21_DIRECTOR_FEE.Text = dataRow["DIRECTOR_FEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dataRow["DIRECTOR_FEE"].ToString().Trim())) : "0.00";
                    txtIR21_Retirement.Text = dataRow["FUND_DESC"].ToString();
                    txtDatePayment.Text = dataRow["DATEPAYMENT"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(dataRow["DATEPAYMENT"].ToString()) : "";
                    txtIR21_AmountAccuredTo.Text = dataRow["ACCRUED_2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dataRow["ACCRUED_2"].ToString().Trim())) : "0.00";
                    txtIR21_NameOfFund.Text = dataRow["DETAIL_SHARE"].ToString();
                    txtIR21_Contribution.Text = dataRow["FUND_PAID_EMPLOYER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dataRow["FUND_PAID_EMPLOYER"].ToString().Trim())) : "0.00";
                    chkIR21_GainProfilts.Checked = dataRow["ID_NOS"].ToString().Trim() == "1" ? true : false;
                    txtIR21_GainProfits.Text = dataRow["PROFIT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dataRow["PROFIT"].ToString().Trim())) : "0.00";
                    txtIR21_Fund.Text = dataRow["GRATUITY_REMARK"].ToString();

                    // The stored S45 value is looked up first, because assigning a SelectedValue
                    // that is not among the items raises an error; a missing value selects the
                    // empty value instead.
                    if (ddlIR21_BonusPayment.Items.FindByValue(dataRow["S45"].ToString()) != null)
                    {
                        ddlIR21_BonusPayment.SelectedValue = dataRow["S45"].ToString();
                    }
                    else
                    {
                        ddlIR21_BonusPayment.SelectedValue = "";
                    }

                    txtIR21_BonusDeclaredDate.Text = dataRow["OVERSEA_TO"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(dataRow["OVERSEA_TO"].ToString()) : "";

                    // Zero, negative and null adjustment amounts all display as "0.00"; only
                    // positive values are shown as stored.
                    if (!string.IsNullOrEmpty(dataRow["VALUE_OF_FURNITURE"].ToString()))
                    {
                        if (decimal.Parse(dataRow["VALUE_OF_FURNITURE"].ToString()) > 0)
                            txtIR21_AdjEmpContri.Text = string.Format("{0:n2}", Convert.ToDouble(dataRow["VALUE_OF_FURNITURE"].ToString().Trim()));
                        else
                            txtIR21_AdjEmpContri.Text = "0.00";
                    }
                    else
                        txtIR21_AdjEmpContri.Text = "0.00";

                    if (!string.IsNullOrEmpty(dataRow["TOTAL_OF_FURNITURE"].ToString()))
                    {
                        if (decimal.Parse(dataRow["TOTAL_OF_FURNITURE"].ToString()) > 0)
                            txtIR21_AdjEmperContri.Text = string.Format("{0:n2}", Convert.ToDouble(dataRow["TOTAL_OF_FURNITURE"].ToString().Trim()));
                        else
                            txtIR21_AdjEmperContri.Text = "0.00";
                    }
                    else
                        txtIR21_AdjEmperContri.Text = "0.00";

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    Panel3.Enabled = true;
                }
                else
                {
                    // TabPanel1_Clear also disables Panel3, so the form stays read-only until New
                    // is pressed.
                    TabPanel1_Clear();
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
        /// Resets every field to blank or "0" (not "0.00"), unticks both checkboxes, hides the
        /// adjustment section and disables Panel3.
        /// </summary>
        private void TabPanel1_Clear()
        {
            txtIR21_DirectorFeeDate.Text = "";
            txtIR21_DIRECTOR_FEE.Text = "0";
            txtIR21_Retirement.Text = "";
            txtIR21_AmountAccuredTo.Text = "0";
            txtIR21_NameOfFund.Text = "";
            txtIR21_Contribution.Text = "0";
            chkIR21_GainProfilts.Checked = false;
            txtIR21_GainProfits.Text = "0";
            txtIR21_Fund.Text = "";
            ddlIR21_BonusPayment.Text = "";
            txtIR21_BonusDeclaredDate.Text = "";
            chkIR21_VoluntaryContribution.Checked = false;
            txtIR21_AdjEmpContri.Text = "0";
            txtIR21_AdjEmperContri.Text = "0";

            chkIR21_VoluntaryContribution.Checked = false;
            divIR21_Contribute.Attributes.Add("style", "display:none");

            Panel3.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Moves the selection within the cached employee table by its ROWNO column, which the
        /// lookups treat as running from 1 to the row count. With 5 rows and the current employee
        /// at ROWNO 3, prev selects 2, next 4, first 1 and last 5.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=1");
                    break;

                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Two lookups: the current employee's row gives its ROWNO, then the row
                        // with the neighbouring ROWNO is selected.
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }

                    break;

                case "next":
                    if (intCurIndex < (intTotalcount - 1))
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }

                    break;

                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;

                default:
                    break;
            }

            // Takes the first matched row. When nothing was selected above, the dropdown is set to
            // the empty value.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            // The form is reloaded before the employee lookup. The session employee and the move
            // buttons are only updated when that lookup succeeds.
            OpenDB();
            TabPanel1_DataBind();
            CloseDB();

            OpenDB();

            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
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

        /// <summary>
        /// Sets the four move buttons and their CSS classes (the Bw variants for disabled) from the
        /// selected employee's ROWNO in the cached table.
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
                // Finds the selected employee's cached row in order to read its ROWNO.
                if (((DataTable)ViewState["TempEmployee"]).Rows.Count != 0) dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

                if (ddlEmployee.SelectedValue.Trim() != string.Empty) intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else intCurIndex = 0;

                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

                // While btnNew's CommandArgument is AddNew, all four move buttons stay disabled.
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
                    // Example with 5 rows: ROWNO 1 disables First and Previous, ROWNO 5 disables
                    // Next and Last, and ROWNO 3 enables all four.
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
}
