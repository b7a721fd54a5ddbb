/*
 * Code-behind for a page that shows, adds, updates and deletes one IRDX8A record per employee and
 * year, identified by EMPCODE, YEAR and REC_ID "O". Page_Load copies the login and payroll tokens
 * from session into the shared CommonClass item. It then picks the employee from the query string
 * or session and, on first load, fills the employee drop-down from a list cached in
 * ViewState["TempEmployee"]; TabPanel1_DataBind then loads that employee's record into the form.
 * The drop-down and the first/previous/next/last buttons change the selected employee, rebind the
 * form and write the choice back to Session["IRAS.EMP_NO"], while MoveButtonDisable uses the
 * cached list's ROWNO column to enable navigation. btnSave.CommandArgument decides whether saving
 * updates the existing row ("Edit") or inserts a new one ("Save"). An insert also seeds IR8AREC
 * rows in the same transaction, and database calls run between OpenDB and CloseDB on the shared
 * DbConn, with results read from its "Temp" table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IR8A_IRASAdditionalRec : EPayrollBasePage
    {
        /// <summary>
        /// Request context (year, period, company, user, query strings) that Page_Load fills and
        /// the adapter calls read. Page fields start fresh on every request, so only what Page_Load
        /// sets again is available to the event handlers.
        /// </summary>
        private CommonClass item = new CommonClass();
        private IRASAdapter irasAdapter = null;
        private LoginToken loginToken = null;
        private PayrollToken ePayrollToken = null;
        /// <summary>
        /// Rows returned by the last DataTable.Select in Paginate or MoveButtonDisable; Paginate
        /// reads the employee number of its first row to choose the new selection.
        /// </summary>
        private DataRow[] dr = null;
        /// <summary>
        /// Value from CommonAdapter.CalendarDays for the login year, set in Page_Load and written
        /// as DAY into each IR8AREC row that btnSave_Click seeds.
        /// </summary>
        private int iCalendarYear = 0;
        /// <summary>
        /// ROWNO of the selected employee as found by MoveButtonDisable. Because page fields are
        /// new on each request, it is still 0 whenever Paginate reads it.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;
        protected DateTime fromDate;
        protected DateTime toDate;

        /// <summary>
        /// A missing and an empty session value both come back as string.Empty, so callers need
        /// test only for the empty string.
        /// </summary>
        private string EMP_NO
        {
            get
            {  
                if (Session["IRAS.EMP_NO"] != null )
                {
                    if (Session["IRAS.EMP_NO"].ToString() != string.Empty) return Session["IRAS.EMP_NO"].ToString();
                } 
                return string.Empty;
            }
        }

        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    if (Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty) return Session["IRAS.EDIT_EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// With the value "main", Page_Load takes the employee from the bound list instead of
        /// loading EMP_NO from session first.
        /// </summary>
        private string link
        {
            get
            {
                if (Request.QueryString["link"] != null)return Request.QueryString["link"];
                else return string.Empty;
            }
        }
        /// <summary>
        /// Batch indicator kept in session; it is copied into item.sBatchIndicator and saved as
        /// BATCH_IND.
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
        /// A value in the IsEnable query string takes precedence and is copied to session, so later
        /// requests without the parameter still return it.
        /// </summary>
        private string SESSION_IsEnabledToEdit
        {
            get
            {
                if (Request.QueryString["IsEnable"] != null)
                {
                    Session["IRAS.IsEnableToEdit"] = Server.UrlDecode  (Request.QueryString["IsEnable"]);
                    return Server.UrlDecode(Request.QueryString["IsEnable"]);
                }
                else if (Session["IRAS.IsEnableToEdit"] != null)return Session["IRAS.IsEnableToEdit"].ToString();
                else return string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the master page's first tab as active on every request, before any early
            // return.
            HtmlAnchor tab0 = (HtmlAnchor)Master.FindControl("tab0");
            tab0.Attributes.Add("class", "nav-link active");
            try
            {
                loginToken = Session["LoginToken"] as LoginToken;
                ePayrollToken = Session["PayrollToken"] as PayrollToken;

                EMSGlobal glb = new EMSGlobal();

                // A company code of "ALL", in any letter case, means no single company is
                // selected. The page then opens the selection dialog and returns without loading
                // any employee or record.
                item.sCompanyCode = ((PayrollToken) Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    JQueryDialogDataSelection();
                    return;
                }
                // Set on every request that gets past the "ALL" check.
                Session["IR21.APPENDIX"] = "1";

                // Employee precedence: the Edit_EmpNo query value first, then
                // Session["add_new_emp_no"], then Session["IRAS.EDIT_EMP_NO"]. The first two also
                // set the session keys that EMP_NO and EDIT_EMP_NO read.
                if (Request.QueryString["Edit_EmpNo"] != null)
                {
                    item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                    Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                    Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
                else
                {
                    // btnSave_Click sets this key after every save, so a later load without
                    // Edit_EmpNo takes this branch and flags item as add-new.
                    if (Session["add_new_emp_no"] != null)
                    {
                        Session["IRAS.EMP_NO"] = (string)Session["add_new_emp_no"];
                        item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                        item.IsAddNew = true;
                    }
                    else if (Session["IRAS.EDIT_EMP_NO"] != null)
                    {
                        item.UDEditEmpNo = (string)Session["IRAS.EDIT_EMP_NO"];
                        Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                        Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
                    }
                }

                if ((LoginToken)Session["LoginToken"] != null)
                {
                    item.sYear = loginToken.Year;
                    // The working year is the login year plus one; for example, login year "2023"
                    // gives 2024.
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.sMonth = loginToken.Month;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;

                    // Builds the first day of the login month as a "01/month/year" string, such as
                    // "01/03/2023" for month "03" and year "2023".
                    item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                    // The last day of the login month is the first day plus one month minus one
                    // day; March 2023 gives 1 April − 1 day = 31 March 2023.
                    item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                    // The periods span the whole year as yyyyMM strings: "2023" gives "202301" to
                    // "202312", and the previous year "202201" to "202212".
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";

                    item.UDRecordType = "A8A";
                }

                // Skipped when the login token is missing and sYear stays empty, leaving
                // iCalendarYear at 0.
                if (item.sYear != string.Empty)iCalendarYear = CommonAdapter.CalendarDays(item.sYear);

                if ((PayrollToken)Session["PayrollToken"] != null)
                {
                    item.sXquery = ePayrollToken.XQuery;
                    item.sUserID = ePayrollToken.SUserId;
                    // When the payroll token has no user id, the login employee number stands in
                    // for it.
                    if (string.IsNullOrEmpty(item.sUserID)) {  item.sUserID = item.sEmpNo; }
                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                    item.sCountryName = ePayrollToken.Country;
                    // Only "SINGAPORE" sets a country code ("SGD"); any other country leaves
                    // sCountryCode unchanged.
                    switch (item.sCountryName)
                    {
                        case "SINGAPORE":
                            item.sCountryCode = "SGD";  break;
                    }
                }
                
                item.sUquery = glb.EmsGlobalQuery();
              
                // Written on every request, so the session company always follows the payroll
                // token.
                Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
                item.sBatchIndicator = SESSION_BATCH;


                // Binding happens only on the first GET. Postbacks keep the drop-down items and
                // control values from ViewState and rely on the event handlers to reload data.
                if (!IsPostBack)
                {
                    // New page loads start in update mode; btnNew_Click switches this to "Save" to
                    // insert instead.
                    btnSave.CommandArgument = "Edit";

                    OpenDB();
                    // List-first path: bind the employees, then select EMP_NO if it is in the
                    // list. Otherwise the first item's value is stored as the session employee.
                    if (link == "main")
                    {
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        TabPanel1_DataBind();

                        if (ddlEmployee.Items.Count > 0)
                        {
                            if (ddlEmployee.Items.FindByValue(EMP_NO) != null) ddlEmployee.SelectedValue = EMP_NO;
                            else Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                        }

                            MoveButtonDisable();
                        irasAdapter = new IRASAdapter();
                        // This check only surfaces an error and stops the load; the "Temp" rows it
                        // fetches are not read on this path.
                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                    else if (link != "main" && EMP_NO != string.Empty)
                    {
                        irasAdapter = new IRASAdapter();
                        if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            CloseDB();
                            return;
                        }
                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        if ( DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0) 
                        {
                            ddlEmployee.SelectedValue = EMP_NO;
                        }
                        TabPanel1_DataBind();
                        MoveButtonDisable();
                    }

                    if (ddlEmployee != null) 
                        lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                    CloseDB();
                }
                // Runs on every request, so New, Save, Cancel and Delete stay disabled whenever
                // the drop-down holds no employees.
                if (ddlEmployee .Items.Count==0)
                {
                    btnNew.Enabled = false;
                    btnSave.Enabled = false;
                    btnCancel.Enabled = false;
                    btnDelete.Enabled = false;
                }
            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message);
            }
            // Skipped by every early return above: the "ALL" company case and a failed employee
            // lookup.
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Reloads the current drop-down employee, stores its EMP_NO in session and rebinds the
        /// form. Unlike the drop-down handler, it leaves the cached list and the navigation buttons
        /// as they are.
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
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel1_DataBind();
            CloseDB();
        }

        /// <summary>
        /// The cached list is refreshed before MoveButtonDisable runs, because that method looks up
        /// the new selection's ROWNO in ViewState["TempEmployee"].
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
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            Employee_GetAll();
            TabPanel1_DataBind();
            MoveButtonDisable();
            CloseDB();
            
        }
         
        /// <summary>
        /// Puts the form into insert mode: btnSave will insert, Delete and New are off until the
        /// save completes, and the cleared Panel3 is enabled for input.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel1_Clear(); 
            Panel3.Enabled = true;
        } 

        /// <summary>
        /// Returns "0" for blank or whitespace-only text so that decimal.Parse in btnSave_Click
        /// does not fail on an empty box. Other text is returned untrimmed.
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
        
        protected void btnSave_Click(object sender, EventArgs e)
        {
            //==========TABPANEL1============
            {
                // Column values for IRDX8A. TabPanel1_DataBind reads the same columns back into
                // the same controls, so any change to this mapping must be made in both places.
                Dictionary<string, Object> dicCol = new Dictionary<string, Object>();

                // A blank date box is stored as DBNull rather than parsed.
                if (string.IsNullOrEmpty(txtIR21_DirectorFeeDate.Text)) { dicCol.Add("OVERSEA_FROM", DBNull.Value); }
                else { dicCol.Add("OVERSEA_FROM", DateTime.Parse(txtIR21_DirectorFeeDate.Text)); }
                // decimal.Parse accepts group separators, so the "1,234.50" text that
                // TabPanel1_DataBind writes parses back to 1234.50.
                dicCol.Add("DIRECTOR_FEE", decimal.Parse(CheckEmpty(txtIR21_DIRECTOR_FEE)));
                dicCol.Add("FUND_DESC", txtIR21_Retirement.Text);
                if (string.IsNullOrEmpty(txtDatePayment.Text)) { dicCol.Add("DATEPAYMENT", DBNull.Value); }
                else { dicCol.Add("DATEPAYMENT", DateTime.Parse(txtDatePayment.Text)); }

                dicCol.Add("ACCRUED_2", decimal.Parse(CheckEmpty(txtIR21_AmountAccuredTo)));
                dicCol.Add("DETAIL_SHARE", txtIR21_NameOfFund.Text);
                dicCol.Add("FUND_PAID_EMPLOYER", decimal.Parse(CheckEmpty(txtIR21_Contribution)));
                dicCol.Add("ID_NOS", ((chkIR21_GainProfilts.Checked) ? "1" : "0"));

                dicCol.Add("PROFIT", decimal.Parse(CheckEmpty(txtIR21_GainProfits)));
                dicCol.Add("GRATUITY_REMARK", txtIR21_Fund.Text);
                dicCol.Add("S45", ddlIR21_BonusPayment.SelectedValue );
                // REC_ID "O" together with EMPCODE and YEAR identifies the row that update, delete
                // and load all target.
                dicCol.Add("REC_ID", "O");
                dicCol.Add("BATCH_IND", SESSION_BATCH);
                dicCol.Add("COMPANYCODE", PayrollSession.sCompanyCode);
                if (string.IsNullOrEmpty(txtIR21_BonusDeclaredDate.Text)) { dicCol.Add("OVERSEA_TO", DBNull.Value); }
                else { dicCol.Add("OVERSEA_TO", DateTime.Parse(txtIR21_BonusDeclaredDate.Text)); }
                // When the checkbox is off, both amounts are saved as 0 whatever the boxes hold,
                // and the section is hidden again.
                if (chkIR21_VoluntaryContribution.Checked)
                {
                    dicCol.Add("VALUE_OF_FURNITURE", decimal.Parse(CheckEmpty(txtIR21_AdjEmpContri)));
                    dicCol.Add("TOTAL_OF_FURNITURE", decimal.Parse(CheckEmpty(txtIR21_AdjEmperContri)));
                }
                else
                {
                    dicCol.Add("VALUE_OF_FURNITURE", 0);
                    dicCol.Add("TOTAL_OF_FURNITURE", 0);
                    divIR21_Contribute.Attributes.Add("style", "display:none");
                }
                dicCol.Add("YEAR", item.sYear );  

                OpenDB();
                DbConn.TransBegin();

                irasAdapter = new IRASAdapter();

                CommonAdapter comAdapter = new CommonAdapter();

                // Update mode changes the existing row for the selected employee, login year and
                // REC_ID "O"; EMPCODE and FURNITURE_INDICATOR are not in dicCol, so those columns
                // are left unchanged.
                if (btnSave.CommandArgument == "Edit")
                {
                    Dictionary<string, object> dicWhere = new Dictionary<string, object>();
                    dicWhere.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    dicWhere.Add("YEAR", item.sYear);
                    dicWhere.Add("REC_ID", "O");

                    if (!irasAdapter.IRDX8A_Update(ref DbConn, dicCol, dicWhere, true))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Save);
                }
                else if (btnSave.CommandArgument == "Save")
                {
                    // Only an insert supplies the key column and sets FURNITURE_INDICATOR to "N".
                    dicCol.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                    dicCol.Add("FURNITURE_INDICATOR", "N");
                    if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", dicCol ))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                   
                    bool bExists = false;
                    EMSGlobal Q = new EMSGlobal();
                    DataTable dtRec = new DataTable();
                    // IR8AREC rows are seeded only when the employee has none for the year, so
                    // saving a second time does not duplicate them.
                    Q.CheckHasRecord(ref DbConn, true, ref bExists, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, item.sYear);
                    if (!bExists)
                    {
                        if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref dtRec))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        // Each IR8ATBL row becomes one IR8AREC row with its CODE and DESC, zero
                        // UNIT and TOTAL, DAY from iCalendarYear and REC_ID "O". Any failed insert
                        // rolls back the IRDX8A insert as well.
                        foreach (DataRow dr in dtRec.Rows)
                        {
                            Dictionary<string, object> dicCol_IR8AREC = new Dictionary<string, object>();
                            dicCol_IR8AREC.Add("CODE", dr["CODE"]);
                            dicCol_IR8AREC.Add("DESC", dr["DESC"]);
                            dicCol_IR8AREC.Add("UNIT", 0);
                            dicCol_IR8AREC.Add("EMPCODE", ddlEmployee.SelectedValue);
                            dicCol_IR8AREC.Add("YEAR", item.sYear);
                            dicCol_IR8AREC.Add("DAY", iCalendarYear);
                            dicCol_IR8AREC.Add("TOTAL", 0);
                            dicCol_IR8AREC.Add("REC_ID", "O");

                            if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", dicCol_IR8AREC ))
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
                // The commit covers both modes; the form is then rebound from the saved row, which
                // also resets the buttons.
                DbConn.TransCommit();
                TabPanel1_DataBind();
                CloseDB();

                // All three keys get the current session employee. The next Page_Load without
                // Edit_EmpNo then takes the add_new_emp_no branch for the same employee.
                Session["IRAS.EMP_NO"] = EMP_NO;
                Session["IRAS.EDIT_EMP_NO"] = EMP_NO;
                Session["add_new_emp_no"] = EMP_NO;
                // After a successful save the page is back in update mode, so pressing Save again
                // updates the row just written.
                btnSave.CommandArgument = "Edit";
                btnNew.Enabled = false;
                btnDelete.Enabled = true;
                btnSave.Enabled = true ;
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            //==========TABPANEL1============
            {
                // Both deletes use this filter, so only the selected employee's REC_ID "O" rows
                // for the login year are removed.
                Dictionary<string, Object> dicWhere = new Dictionary<string, object>();
                dicWhere.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dicWhere.Add("YEAR", item.sYear);
                dicWhere.Add("REC_ID", "O");

                OpenDB();
                DbConn.TransBegin();
                irasAdapter = new IRASAdapter();
                // The IRDX8A row is deleted first, then the IR8AREC rows. The commit happens only
                // after both succeed, and the rebind then finds no row, clears the form and
                // enables New.
                if (!irasAdapter.IRDX8A_Delete(ref DbConn, dicWhere, true))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                }
                else if (!irasAdapter.IR8AREC_Delete(ref DbConn, dicWhere, true))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                }
                else
                {
                    DbConn.TransCommit ();
                    MsgBoxPayroll(Page, MessageIcon.Info, MsgBoxMessageType.Delete);
                    TabPanel1_DataBind();
                    CloseDB();
                }
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Discards unsaved edits by reloading the stored record, and resets the buttons to
            // match.
            OpenDB();
            TabPanel1_DataBind();
            CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }

        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only rebinds the form for the selected employee.
            OpenDB();
            TabPanel1_DataBind();
            CloseDB();
        }

        protected void chkIR21_CheckedChanged(object sender, EventArgs e)
        {
            // Visibility is set as an inline style attribute, which TabPanel1_DataBind and
            // btnSave_Click set the same way.
            if (chkIR21_VoluntaryContribution.Checked)
                divIR21_Contribute.Attributes.Add("style", "display:block");
            else
                divIR21_Contribute.Attributes.Add("style", "display:none");
        }

        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();

            ddlEmployee.Items.Clear();

            // Uses the list cached by Employee_GetAll when present. Page_Load always calls
            // Employee_GetAll first, so GetAllEmployee runs only if that call failed.
            if (this.ViewState["TempEmployee"] == null)
            {
                CommonAdapter comAdapter = new CommonAdapter();
                if (!comAdapter.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }

            }
            else
            {
                dt = (DataTable)this.ViewState["TempEmployee"];
            }

            List<EMPCODELIST> liEmp = new List<EMPCODELIST>();

            foreach (DataRow dr in dt.Rows)
            {
                EMPCODELIST emp = new EMPCODELIST();
                emp.EMPNO = dr["EMP_NO"].ToString().Trim();
                emp.EMPNAME = (dr["EMP_NAME"].ToString().Trim());
                liEmp.Add(emp);
            }

            foreach (EMPCODELIST emp in liEmp)
            {
                // Pads the employee number to 12 characters with non-breaking spaces, which HTML
                // does not collapse, so the names line up. For example "E001" becomes "E001" plus
                // eight padding characters, then "|" and the name; the item value stays the
                // trimmed number.
                string str = string.Format("{0}|{1}", emp.EMPNO.PadRight(12, '\u00A0'), emp.EMPNAME.PadRight(0, '\u00A0'));
                ddlEmployee.Items.Add(new ListItem(str, emp.EMPNO.ToString()));
            }

        }

        private void Employee_GetAll()
        {
            CommonAdapter comAdapter = new CommonAdapter();

            DataTable dtbl = new DataTable();

            if (!comAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtbl))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                // Setting EMP_NO as the primary key requires unique employee numbers. The cached
                // table must also carry a ROWNO column, which Paginate and MoveButtonDisable read
                // as each row's position starting from 1.
                dtbl.PrimaryKey = new DataColumn[] { dtbl.Columns["EMP_NO"] };
                this.ViewState["TempEmployee"] = dtbl;
            }
        }
         

        /// <summary>
        /// Opens the connection itself but closes it only on a lookup failure; on success the
        /// caller's CloseDB ends it.
        /// </summary>
        private void TabPanel1_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                OpenDB();
                // Loads the record for the selected employee, login year and REC_ID "O" into the
                // "Temp" table.
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), item.sYear, "","","O"))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }   

                DataRow dr = null;

                // A found row fills every field and enables Save, Delete and editing. With no row
                // the form is cleared and only New is offered.
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    txtIR21_DirectorFeeDate.Text = dr["OVERSEA_FROM"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(dr["OVERSEA_FROM"].ToString()) : "";
                    // Amounts show two decimals with group separators; for example 1234.5 becomes
                    // "1,234.50", and a null becomes "0.00".
                    txtIR21_DIRECTOR_FEE.Text =dr["DIRECTOR_FEE"].ToString()!=string.Empty ?string.Format("{0:n2}", Convert.ToDouble(dr["DIRECTOR_FEE"].ToString().Trim())): "0.00";
                    txtIR21_Retirement.Text = dr["FUND_DESC"].ToString();
                    txtDatePayment.Text = dr["DATEPAYMENT"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(dr["DATEPAYMENT"].ToString()) : "";
                    txtIR21_AmountAccuredTo.Text = dr["ACCRUED_2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["ACCRUED_2"].ToString().Trim())) : "0.00";
                    txtIR21_NameOfFund.Text = dr["DETAIL_SHARE"].ToString();
                    txtIR21_Contribution.Text = dr["FUND_PAID_EMPLOYER"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["FUND_PAID_EMPLOYER"].ToString().Trim())) : "0.00";
                    chkIR21_GainProfilts.Checked = ((dr["ID_NOS"].ToString().Trim() == "1") ? true : false);
                    txtIR21_GainProfits.Text = dr["PROFIT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT"].ToString().Trim())) : "0.00";
                    txtIR21_Fund.Text = dr["GRATUITY_REMARK"].ToString();
                    // The stored S45 value is selected only when the list has that option;
                    // otherwise the empty value is selected.
                    if (ddlIR21_BonusPayment.Items.FindByValue(dr["S45"].ToString()) != null)
                    {
                        ddlIR21_BonusPayment.SelectedValue = dr["S45"].ToString();
                    }
                    else
                    {
                        ddlIR21_BonusPayment.SelectedValue = "";
                    }
                    txtIR21_BonusDeclaredDate.Text = dr["OVERSEA_TO"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(dr["OVERSEA_TO"].ToString()) : "";
                    // Only positive amounts are shown. Zero, negative and null values all show
                    // "0.00".
                    if (!string.IsNullOrEmpty(dr["VALUE_OF_FURNITURE"].ToString()))
                    {
                        if(decimal .Parse(dr["VALUE_OF_FURNITURE"].ToString())>0)txtIR21_AdjEmpContri.Text = string.Format("{0:n2}", Convert.ToDouble(dr["VALUE_OF_FURNITURE"].ToString().Trim()));
                        else txtIR21_AdjEmpContri.Text = "0.00"; 
                    }else  txtIR21_AdjEmpContri.Text = "0.00";
                    if (!string.IsNullOrEmpty(dr["TOTAL_OF_FURNITURE"].ToString()))
                    {
                        if(decimal .Parse(dr["TOTAL_OF_FURNITURE"].ToString())>0)txtIR21_AdjEmperContri.Text = string.Format("{0:n2}", Convert.ToDouble(dr["TOTAL_OF_FURNITURE"].ToString().Trim()));
                        else txtIR21_AdjEmperContri.Text = "0.00";
                    }else  txtIR21_AdjEmperContri.Text = "0.00"; 
                    // The checkbox reflects the saved amounts. With VALUE_OF_FURNITURE 0 and
                    // TOTAL_OF_FURNITURE 150, the boxes read "0.00" and "150.00", so the box is
                    // checked and the section is shown.
                    chkIR21_VoluntaryContribution.Checked = decimal.Parse(txtIR21_AdjEmpContri.Text) != 0 || decimal.Parse(txtIR21_AdjEmperContri.Text) != 0;
                    divIR21_Contribute.Attributes.Add("style", chkIR21_VoluntaryContribution.Checked ? "display:block" : "display:none");
                    btnNew.Enabled = false ;
                    btnSave.Enabled = true ;
                    btnDelete.Enabled = true ;
                    Panel3.Enabled = true ;
                }
                else
                { 
                    TabPanel1_Clear();
                    btnNew.Enabled = true ;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false ;
                }
            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message);
            }
        }

        /// <summary>
        /// Resets every field to blank or "0", hides the contribution section and disables Panel3
        /// until btnNew_Click enables it again.
        /// </summary>
        private void TabPanel1_Clear()
        {
            txtIR21_DirectorFeeDate.Text = "";
            txtIR21_DIRECTOR_FEE.Text = "0";
            txtIR21_Retirement.Text = "";
            txtIR21_AmountAccuredTo.Text = "0";
            txtIR21_NameOfFund.Text = "";
            txtIR21_Contribution.Text = "0";
            chkIR21_GainProfilts.Checked = false ;
            txtIR21_GainProfits.Text = "0";
            txtIR21_Fund.Text = "";
            // Setting Text on a DropDownList selects the item whose value is empty.
            ddlIR21_BonusPayment.Text = "";
            txtIR21_BonusDeclaredDate.Text = "";
            chkIR21_VoluntaryContribution.Checked =false ;
            txtIR21_AdjEmpContri.Text="0";
            txtIR21_AdjEmperContri.Text="0" ;
            chkIR21_VoluntaryContribution.Checked =false ;
            divIR21_Contribute.Attributes.Add("style", "display:none"); 
            Panel3.Enabled = false ;
        }

        /// <summary>
        /// Moves the selection through the cached employee list by ROWNO, then rebinds the form,
        /// stores the employee in session and refreshes the navigation buttons.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    // "first" is the row at ROWNO 1, and "last" is the row whose ROWNO equals the
                    // row count; with 25 employees, that is ROWNO 25.
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=1");
                    break;
                case "prev":
                    // "prev" looks up the current employee's ROWNO and selects the row one before
                    // it; for example, ROWNO 7 gives 6.
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'"); 
                    }
                    break;
                case "next":
                    // intCurIndex is still 0 here, so this test passes whenever more than one
                    // employee is cached, and "next" then selects ROWNO + 1.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount) + "'");
                    break;
            }
            // Falls back to an empty selection when no case assigned dr.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";


            OpenDB();
            TabPanel1_DataBind();
            CloseDB();

  
            // On a failed lookup the message is shown and the session employee and navigation
            // buttons are left as they were.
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
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                CloseDB();
                MoveButtonDisable();
            }
        }

        /// <summary>
        /// The "Bw" CSS classes are the disabled look for the navigation buttons; the plain names
        /// are the enabled look.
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
                // Finds the selected employee's cached row to read its ROWNO, which becomes
                // intCurIndex.
                if (((DataTable)this.ViewState["TempEmployee"]).Rows.Count != 0) dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                if (ddlEmployee.SelectedValue.Trim() != string.Empty) intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                else intCurIndex = 0;
                intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;

                // While btnNew carries "AddNew", all four navigation buttons are disabled.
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
                    // At ROWNO 1 there is nothing before the selection, so First and Previous are
                    // disabled.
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

                    // At the last ROWNO, Next and Last are disabled. With 10 employees and ROWNO
                    // 10, only First and Previous stay enabled.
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
