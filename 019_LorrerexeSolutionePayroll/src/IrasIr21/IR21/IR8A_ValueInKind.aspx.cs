/*
 * Edits one employee's yearly value-in-kind data. A header row in table IRDX8A holds the address,
 * occupation dates, day count, rent values and benefit amounts, and per-item rows in IR8AREC are
 * shown in a grid; both are keyed by employee code and year. Page_Load builds a CommonClass from
 * the session tokens and, on first load, binds the employee list, grid and form for the employee
 * remembered in Session["IRAS.EMP_NO"]. The employee list is cached in Session["TempEmployee"],
 * and its ROWNO column drives the first, previous, next and last buttons. btnSave_Click inserts or
 * updates the header and then writes the grid rows in one transaction. Handlers call base.OpenDB
 * before the bind helpers, which read through DbConn and reuse its "Temp" table, and call
 * base.CloseDB afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR8A_ValueInKind : EPayrollBasePage
    {
        /// <summary>
        /// Recreated in each handler and helper before use; the adapter's ErrMsg is read right
        /// after a failed call.
        /// </summary>
        IRASAdapter irasAdapter;
        /// <summary>
        /// Query parameters for GetAllEmployee_IR21, rebuilt from the session tokens on every
        /// request in Page_Load.
        /// </summary>
        CommonClass item = new CommonClass();
        LoginToken loginToken;
        EPayrollToken ePayrollToken;

        /// <summary>
        /// Period from the login token; its first four characters become Year in several handlers.
        /// </summary>
        string sPeriod = string.Empty;
        /// <summary>
        /// Year used as the YEAR key. Page_Load sets it from the login token's Year, and the save,
        /// delete and form-bind paths reset it from the first four characters of Period before
        /// using it.
        /// </summary>
        string Year = string.Empty;
        /// <summary>
        /// Result of a DataTable.Select on the cached employee list, shared by Paginate and
        /// MoveButtonDisable.
        /// </summary>
        DataRow[] dr;
        /// <summary>
        /// Day count CommonAdapter.CalendarDays returns for Year; new IR8AREC rows get it as DAY.
        /// </summary>
        int iCalendarYear = 0;

        /// <summary>
        /// ROWNO of the current employee, set by MoveButtonDisable, or -1 when no employee is
        /// selected.
        /// </summary>
        int intCurIndex = 0;
        /// <summary>
        /// Paginate stores the employee row count here, while MoveButtonDisable stores the count
        /// minus one, the last ROWNO.
        /// </summary>
        int intTotalcount = 0;
        /// <summary>
        /// Set by SaveIR8AREC_Gridview after it has rolled back and closed the connection, so
        /// btnSave_Click returns without committing.
        /// </summary>
        bool isGridSaveFailed = false;

        /// <summary>
        /// Employee number shared through the session; returns an empty string when the entry is
        /// missing or empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else return string.Empty;
            }
        }


        /// <summary>
        /// Runs on every request: it rebuilds item and the calendar day count, and on the first
        /// load only it binds the list, grid and form.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((System.Web.UI.HtmlControls.HtmlAnchor)Master.FindControl("tab2")).Attributes.Add("class", "pressed");
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            EMSGlobal admin = new EMSGlobal();
            // Reads the company code straight from the session token, ahead of the null checks
            // further down.
            item.sCompanyCode = (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode).ToString().Trim();
            // With company "ALL" the page stops here, so nothing is bound and the button states at
            // the end are never set.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.", false);
                return;
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the login year plus one.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
 
                // Builds the first day of the login month as "01/month/year" text and parses it
                // with the current culture. The next line takes the 1st of the following month
                // minus one day, so a 30-day month ends on its 30th.
                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                item.dToDate = (new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1)).AddMonths(1).AddDays(-1);

                //Fixed to capture all data based on year.
                item.sFromPeriod = item.sYear + "01";
                // Period keys are year followed by a two-digit month, covering months 01 to 12 of
                // the login year; the next two lines give the same range for the year before.
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // With no user ID in the token, the employee number from the login token is used
                // instead.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" sets a country code; for any other country sCountryCode keeps
                // its previous value.
                switch (item.sCountryName)
                {
                    case "SINGAPORE": item.sCountryCode = "SGD"; break;
                }
            }

            item.sUquery = admin.EmsGlobalQuery();

            // The hidden field gives GridViewUpdateDate its divisor on later postbacks, and
            // iCalendarYear is the DAY value used when seeding grid rows.
            Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            hidCalendarDay.Value = CommonAdapter.CalendarDays(Year).ToString();
            iCalendarYear = CommonAdapter.CalendarDays(Year);

            if (!Page.IsPostBack)
            {
                // The page starts in update mode; btnNew_Click switches the Save button to insert
                // mode.
                btnSave.CommandArgument = "Edit";
                base.OpenDB();
                // Year is taken from the first four characters of Period, so Period must hold at
                // least four characters.
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();


                // Without a remembered employee nothing is bound, the list stays empty, and the
                // check at the end disables the edit buttons.
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    // Each adapter call refills DbConn's "Temp" table, so the name is read before
                    // the next call replaces it.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "",""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                        base.CloseDB();
                        return;
                    }
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        // The list control keeps this selected value and applies it when the items
                        // are bound below.
                        ddlEmployee.SelectedValue = EMP_NO;
                        txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    }

                    // Order matters: Employee_GetAll caches the keyed list in the session,
                    // ddlEmployee_DataBind then binds from that cache, the grid and form bind for
                    // the selected employee, and MoveButtonDisable needs both the cache and the
                    // selection.
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    gvIR8AREC_DataBind();
                    TabPanel2_DataBind();

                    MoveButtonDisable();

                }

                if (ddlEmployee != null)
                {
                    // Shows how many employees are in the list.
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }
                base.CloseDB();
            }

            // An empty employee list disables New, Save, Cancel and Delete. On postbacks the count
            // comes from the list's state.
            if (ddlEmployee.Items.Count == 0)
            {
                btnNew.Enabled = false;
                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                btnDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Looks up the selected employee, shows the name, remembers the employee in the session
        /// and rebinds only the form. Unlike ddlEmployee_SelectedIndexChanged, it leaves the grid,
        /// cache and navigation buttons as they are.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                base.CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel2_DataBind();

            base.CloseDB();
        }


        /// <summary>
        /// Switching employees loads the name, stores the employee number in the session, refreshes
        /// the cached list, rebinds the grid and form, and recalculates the navigation buttons.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "",""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                base.CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            Employee_GetAll();
            gvIR8AREC_DataBind();
            TabPanel2_DataBind();
            MoveButtonDisable();
            base.CloseDB();

        }


        /// <summary>
        /// Puts the form in insert mode: Save then inserts a header row, the form is cleared to
        /// defaults and the panels are enabled. It also seeds IR8AREC for the employee and year if
        /// no rows exist yet.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;


            TabPanel2_Clear();

            pnlValueOfPlace.Enabled = true;
            pnlValueOfFurninture.Enabled = true;

            // Year here is the value Page_Load took from the login token on this postback.
            bool haveRecord = false;
            EMSGlobal admin = new EMSGlobal();
            DataTable dt = new DataTable();
            irasAdapter = new IRASAdapter();

            base.OpenDB();
            DbConn.TransBegin();
            // When rows already exist for this employee and year, haveRecord comes back true and
            // the transaction is committed with no inserts.
            admin.CheckHasRecord(ref DbConn, true, ref haveRecord, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, Year);
            if (!haveRecord)
            {
                // Each row returned from IR8ATBL becomes one IR8AREC row with zero unit and total
                // and DAY set to the calendar day count. Any failed insert rolls back all of them.
                if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref dt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
                foreach (DataRow dr1 in dt.Rows)
                {
                    Dictionary<string, object> Input = new Dictionary<string, object>();
                    Input.Add("CODE", dr1["CODE"]);
                    Input.Add("DESC", dr1["DESC"]);
                    Input.Add("UNIT", 0);
                    Input.Add("EMPCODE", ddlEmployee.SelectedValue);
                    Input.Add("YEAR", Year);
                    Input.Add("DAY", iCalendarYear);
                    Input.Add("TOTAL", 0);
                    // REC_ID "O" is the same marker btnSave_Click writes to IRDX8A and
                    // TabPanel2_DataBind uses when reading it.
                    Input.Add("REC_ID", "O");
                    if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", Input))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                }
            }
            DbConn.TransCommit();
            gvIR8AREC_DataBind();
            base.CloseDB();
        }
        /// <summary>
        /// Checks run in order and stop at the first failure, before any database work. The
        /// CommandArgument then chooses between updating and inserting the IRDX8A row, and the grid
        /// rows are saved in the same transaction.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {

            // Both occupation dates are required.
            if (txtOCCP_FROM.Text == "" || txtOCCP_TO.Text == "")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "From Date / To Date must not be blank.", false);
                return;
            }

            if (txtADDR1.Text == "" && txtADDR2.Text == "")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Address cannot be empty.", false);
                return;
            }

            // Only the From date's year is compared with Year, and it must match exactly.
            if (DateTime.Parse(txtOCCP_FROM.Text).Year != Convert.ToInt16(Year))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation from, Occupation To ,<br> must be same basic year.", false);
                return;
            }
            if (txtNO_OF_DAY.Text != "" && txtNO_OF_DAY.Text != "0" && txtADDR1.Text == "" && txtADDR2.Text == "")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Address should not be empty.", false);
                return;
            }
            // The sharing count must be present and non-zero, and Convert.ToInt16 needs it to be a
            // whole number within Int16 range.
            if (txtNO_OF_EMP_SHARE.Text == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Number of employee sharing (exclude family members) cannot be blank or zero.", false);
                return;
            }
            if (txtNO_OF_EMP_SHARE.Text != string.Empty && Convert.ToInt16(txtNO_OF_EMP_SHARE.Text) == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Number of employee sharing (exclude family members) cannot be blank or zero.", false);
                return;
            }
            // Employer AV rent is compared as text against "" and "0".
            if (txtAVRentPaindbyEmployer.Text == "" || txtAVRentPaindbyEmployer.Text == "0")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employer AV rent cannot be zero.", false);
                return;
            }

            // Year is reset from Period, so the keys written below follow Period rather than the
            // login token's Year.
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();
            Dictionary<string, object> Input = new Dictionary<string, object>();
            Input.Add("ADDR1", txtADDR1.Text.Trim());
            Input.Add("ADDR2", txtADDR2.Text.Trim());
            Input.Add("ADDR3", txtADDR3.Text.Trim());
            // The amount boxes are parsed as numbers. TabPanel2_Clear and TabPanel2_DataBind put
            // "0" in each box that has no value.
            Input.Add("CAMERA", decimal.Parse(txtCAMERA.Text.Trim()));
            Input.Add("DRIVER", decimal.Parse(txtDRIVER.Text.Trim()));
            Input.Add("GOLFBAG", decimal.Parse(txtGOLFBAG.Text.Trim()));
            Input.Add("NO_OF_DAY", int.Parse(txtNO_OF_DAY.Text.Trim()));
            if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text != "")
            {
                Input.Add("OCCP_FROM", DateTime.Parse(txtOCCP_FROM.Text.Trim()));
                Input.Add("OCCP_TO", DateTime.Parse(txtOCCP_TO.Text.Trim()));
            }
            else
            {
                Input.Add("OCCP_FROM", DBNull.Value);
                Input.Add("OCCP_TO", DBNull.Value);
            }
            Input.Add("PAGER", decimal.Parse(txtPAGER.Text.Trim()));
            Input.Add("POSTAL", txtPOSTAL.Text.Trim());
            Input.Add("PUBLICUTILITIES", decimal.Parse(txtPUBLICUTILITIES.Text.Trim()));
            Input.Add("RESIDENCE_VALUE", decimal.Parse(txtRESIDENCE_VALUE.Text.Trim()));
            Input.Add("SERVANT", decimal.Parse(txtSERVANT.Text.Trim()));
            Input.Add("SUITCASE", decimal.Parse(txtSUITCASE.Text.Trim()));
            Input.Add("TEL", decimal.Parse(txtTEL.Text.Trim()));
            Input.Add("TOTAL_BENEFIT", decimal.Parse(txtTOTAL_BENEFIT.Text.Trim()));
            Input.Add("UPKEEP", decimal.Parse(txtUPKEEP.Text.Trim()));
            Input.Add("AV_RENT_EMPLOYEE", decimal.Parse(txtRentPaidByEmp.Text));
            Input.Add("AV_RENT_EMPLOYER", decimal.Parse(txtAVRentPaindbyEmployer.Text));
            Input.Add("NO_OF_EMP_SHARE", int.Parse(txtNO_OF_EMP_SHARE.Text.Trim()));
            Input.Add("REC_ID", "O");


            base.OpenDB();
            DbConn.TransBegin();
            irasAdapter = new IRASAdapter();
            // "Edit" updates the IRDX8A row that matches EMPCODE and YEAR, while "Save" inserts a
            // new one with those keys added to the values.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> whereClause = new Dictionary<string, object>();
                whereClause.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                whereClause.Add("YEAR", Year);
                if (!irasAdapter.UpdateTable(ref DbConn, true, "IRDX8A", Input, whereClause))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    base.CloseDB();
                    return;
                }
                // The grid rows are written in the same transaction. On failure
                // SaveIR8AREC_Gridview has already rolled back and closed the connection.
                SaveIR8AREC_Gridview(irasAdapter);
                if (isGridSaveFailed)
                {
                    return;
                }
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // The key columns are added only on insert; the update branch passes them in its
                // where clause instead.
                Input.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                Input.Add("YEAR", Year);
                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", Input))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                bool haveRecord = false;
                EMSGlobal admin = new EMSGlobal();
                DataTable dt = new DataTable();

                // Repeats the seeding btnNew_Click does; haveRecord is true when that already ran,
                // so no rows are added twice.
                admin.CheckHasRecord(ref DbConn, true, ref haveRecord, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, Year);
                if (!haveRecord)
                {
                    if (!irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref dt))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        Dictionary<string, object> Input2 = new Dictionary<string, object>();
                        Input2.Add("CODE", dr1["CODE"]);
                        Input2.Add("DESC", dr1["DESC"]);
                        Input2.Add("UNIT", 0);
                        Input2.Add("EMPCODE", ddlEmployee.SelectedValue);
                        Input2.Add("YEAR", Year);
                        Input2.Add("DAY", iCalendarYear);
                        Input2.Add("TOTAL", 0);
                        Input2.Add("REC_ID", "O");
                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", Input2))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                    }

                }
                SaveIR8AREC_Gridview(irasAdapter);
                if (isGridSaveFailed)
                {
                    return;
                }
            }
            // After the commit the form is reloaded from the database, and the success message
            // shows only if the page validators passed.
            DbConn.TransCommit();
            TabPanel2_DataBind();
            if (Page.IsValid)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
            }
            base.CloseDB();
            // After a save the form goes back to update mode, so the next save updates the row
            // just written.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;



        }
        /// <summary>
        /// Deletes the IRDX8A header and then the IR8AREC rows for the employee and Year in one
        /// transaction. A failure in either rolls back both.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();
            Dictionary<string, object> Input = new Dictionary<string, object>();
            Input.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            Input.Add("YEAR", Year);
            base.OpenDB();
            DbConn.TransBegin();
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, Input, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }
            if (!irasAdapter.IR8AREC_Delete(ref DbConn, Input, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }
            DbConn.TransCommit();
            gvIR8AREC_DataBind();
            // With no header left, TabPanel2_DataBind clears the form and leaves only New enabled.
            TabPanel2_DataBind();
            base.CloseDB();
            if (Page.IsValid)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);
            }

        }

        /// <summary>
        /// Drops unsaved edits by reloading the form and grid from the database, then remembers the
        /// selected employee in the session.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            this.TabPanel2_DataBind();
            gvIR8AREC_DataBind();
            base.CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;

        }

        protected void btnImport_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Recomputes the occupation day count when From changes. Only a year later than Year is
        /// rejected here; an earlier year passes.
        /// </summary>
        protected void txtOCCP_FROM_TextChange(object sender, EventArgs e)
        {
            if (txtOCCP_FROM.Text == "")
            {
                return;
            }

            if (txtOCCP_FROM.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From must be same as basic year.", false);
                    return;
                }
            }
            if (txtOCCP_TO.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation To must be same basic year.", false);
                    return;
                }
            }


            // Stays 0 when To is empty, so NO_OF_DAY is set to "0" in that case.
            double days = 0;


            if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {

                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "From Date cannot be greater than To Date.", false);
                    return;

                }
                else
                {
                    // The day count includes both ends: the 1st to the 10th gives a span of 9 days
                    // plus 1, which is 10.
                    TimeSpan Diff_dates = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                    days = Diff_dates.TotalDays + 1;
                }
            }
            txtNO_OF_DAY.Text = days.ToString();


            // Copies the new day count into every grid row and recomputes each row total.
            GridViewUpdateDate();
        }

        /// <summary>
        /// Mirror of the From handler for the To date; the same year and order checks apply, with
        /// the same inclusive day count.
        /// </summary>
        protected void txtOCCP_TO_FROM_TextChange(object sender, EventArgs e)
        {

            if (txtOCCP_TO.Text == "")
            {
                return;
            }

            if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation To must be same as basic year.", false);
                return;
            }
            // The From date is only checked here when it has been filled in.
            if (txtOCCP_FROM.Text != string.Empty && DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From must be same as basic year.", false);
                return;
            }

            double days = 0;


            if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "From Date cannot be greater than To Date.", false);
                    return;
                }
                else
                {
                    TimeSpan Diff_dates = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                    days = Diff_dates.TotalDays + 1;
                }
            }
            txtNO_OF_DAY.Text = days.ToString();

            GridViewUpdateDate();

        }

        /// <summary>
        /// When checked, fills the address from the employee record and sets the occupation dates
        /// to the login month. When unchecked, it clears only the address fields, and the dates and
        /// days stay.
        /// </summary>
        protected void chkIsAddress_CheckedChanged(object sender, EventArgs e)
        {

            double days = 0;
            if (chkIsAddress.Checked)
            {
                DataTable dt = new DataTable();
                irasAdapter = new IRASAdapter();
                base.OpenDB();
                if (!irasAdapter.GetAddressByEmpNo(ref DbConn, ref dt, ddlEmployee.SelectedValue))
                {
                    // The error text comes from DbConn, not from the adapter.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    base.CloseDB();
                    return;
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    txtADDR1.Text = dr["ADDR1"].ToString().Trim();
                    txtADDR2.Text = dr["ADDR2"].ToString().Trim();
                    txtADDR3.Text = dr["ADDR3"].ToString().Trim();
                    txtPOSTAL.Text = dr["POSTAL_CODE"].ToString().Trim();

                    // The dates come from item, built in Page_Load from the login month, so a
                    // 30-day month gives 29 days of span plus 1, which is 30.
                    txtOCCP_TO.Text = item.dToDate.ToShortDateString();
                    txtOCCP_FROM.Text = item.dFromDate.ToShortDateString();


                    // Only the form's day count changes here; the grid rows keep their DAY and
                    // total.
                    TimeSpan Diff_dates = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                    days = Diff_dates.TotalDays + 1;
                    txtNO_OF_DAY.Text = days.ToString();
                }
                base.CloseDB();
            }
            else
            {
                txtADDR1.Text = "";
                txtADDR2.Text = "";
                txtADDR3.Text = "";
                txtPOSTAL.Text = "";
            }
        }


        /// <summary>
        /// Binds the employee list from the session cache when it exists; otherwise it queries
        /// again without caching the result.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();
            ddlEmployee.Items.Clear();

            if (Session["TempEmployee"] == null)
            {
                CommonAdapter employeeAdapter = new CommonAdapter();

                if (!employeeAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    return;
                }
            }
            else
            {
                dt = (DataTable)Session["TempEmployee"];
            }

            ddlEmployee.DataSource = dt;
            ddlEmployee.DataBind();
        }
        /// <summary>
        /// Always queries the employee list and caches it in the session with EMP_NO as primary
        /// key. Setting that key needs EMP_NO values that are unique and not null.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter employeeAdapter = new CommonAdapter();
            DataTable dt = new DataTable();

            if (!employeeAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                return;
            }
            // The ROWNO column that navigation relies on comes from this query's result.
            DataColumn[] PrimaryKeyColumns = new DataColumn[1];
            PrimaryKeyColumns[0] = dt.Columns["EMP_NO"];
            dt.PrimaryKey = PrimaryKeyColumns;
            Session["TempEmployee"] = dt;

        }
        /// <summary>
        /// Loads the IRDX8A row for the selected employee, the year from Period and REC_ID "O" into
        /// the form, showing "0" for empty amounts. It also sets Save and Delete when a row exists
        /// and New when none does.
        /// </summary>
        private void TabPanel2_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "O"))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                    // On failure this closes the connection itself before returning to the caller.
                    base.CloseDB();
                    return;
                }

                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    txtADDR1.Text = dr["ADDR1"].ToString().Trim();
                    txtADDR2.Text = dr["ADDR2"].ToString().Trim();
                    txtADDR3.Text = dr["ADDR3"].ToString().Trim();
                    // Null columns turn into empty strings through ToString, so they show as "0".
                    txtCAMERA.Text = dr["CAMERA"].ToString() != string.Empty ? dr["CAMERA"].ToString().Trim() : "0";
                    txtDRIVER.Text = dr["DRIVER"].ToString() != string.Empty ? dr["DRIVER"].ToString().Trim() : "0";
                    txtGOLFBAG.Text = dr["GOLFBAG"].ToString() != string.Empty ? dr["GOLFBAG"].ToString().Trim() : "0";

                    txtNO_OF_DAY.Text = dr["NO_OF_DAY"].ToString() != string.Empty ? dr["NO_OF_DAY"].ToString().Trim() : "0";
                    // Stored dates are reformatted as short dates in the current culture, and an
                    // empty value leaves the box blank.
                    txtOCCP_FROM.Text = dr["OCCP_FROM"].ToString() != string.Empty ? DateTime.Parse(dr["OCCP_FROM"].ToString().Trim()).ToShortDateString() : "";
                    txtOCCP_TO.Text = dr["OCCP_TO"].ToString() != string.Empty ? DateTime.Parse(dr["OCCP_TO"].ToString().Trim()).ToShortDateString() : "";

                    txtPAGER.Text = dr["PAGER"].ToString() != string.Empty ? dr["PAGER"].ToString().Trim() : "0";
                    txtPOSTAL.Text = dr["POSTAL"].ToString().Trim();
                    txtPUBLICUTILITIES.Text = dr["PUBLICUTILITIES"].ToString() != string.Empty ? dr["PUBLICUTILITIES"].ToString().Trim() : "0";
                    txtRESIDENCE_VALUE.Text = dr["RESIDENCE_VALUE"].ToString() != string.Empty ? dr["RESIDENCE_VALUE"].ToString().Trim() : "0";
                    txtSERVANT.Text = dr["SERVANT"].ToString() != string.Empty ? dr["SERVANT"].ToString().Trim() : "0";
                    txtSUITCASE.Text = dr["SUITCASE"].ToString() != string.Empty ? dr["SUITCASE"].ToString().Trim() : "0";
                    txtTEL.Text = dr["TEL"].ToString() != string.Empty ? dr["TEL"].ToString().Trim() : "0";
                    txtTOTAL_BENEFIT.Text = dr["TOTAL_BENEFIT"].ToString() != string.Empty ? dr["TOTAL_BENEFIT"].ToString().Trim() : "0";
                    txtUPKEEP.Text = dr["UPKEEP"].ToString() != string.Empty ? dr["UPKEEP"].ToString().Trim() : "0";
                    txtNO_OF_EMP_SHARE.Text = dr["NO_OF_EMP_SHARE"].ToString() != string.Empty ? dr["NO_OF_EMP_SHARE"].ToString().Trim() : "0";
                    txtRentPaidByEmp.Text = dr["AV_RENT_EMPLOYEE"].ToString() != string.Empty ? dr["AV_RENT_EMPLOYEE"].ToString().Trim() : "0";
                    txtAVRentPaindbyEmployer.Text = dr["AV_RENT_EMPLOYER"].ToString() != string.Empty ? dr["AV_RENT_EMPLOYER"].ToString().Trim() : "0";

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;

                    pnlValueOfPlace.Enabled = true;
                    pnlValueOfFurninture.Enabled = true;
                }
                else
                {
                    this.TabPanel2_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                }

            }
            catch (Exception error)
            {
                // Any exception is rethrown as a plain Exception that carries only the original
                // message.
                throw new Exception(error.Message);
            }
        }

        /// <summary>
        /// Resets the form to insert defaults. The sharing count starts at 1 so the non-zero rule
        /// in btnSave_Click passes, and the panels stay disabled until New or a loaded record turns
        /// them on.
        /// </summary>
        private void TabPanel2_Clear()
        {
            txtADDR1.Text = string.Empty;
            txtADDR2.Text = string.Empty;
            txtADDR3.Text = string.Empty;
            txtPOSTAL.Text = string.Empty;
            txtRESIDENCE_VALUE.Text = "0";

            txtOCCP_FROM.Text = string.Empty;
            txtOCCP_TO.Text = string.Empty;
            txtCAMERA.Text = "0";
            txtDRIVER.Text = "0";
            txtGOLFBAG.Text = "0";
            txtNO_OF_DAY.Text = "0";
            txtNO_OF_EMP_SHARE.Text = "1";
            txtPAGER.Text = "0";
            txtPUBLICUTILITIES.Text = "0";
            txtRESIDENCE_VALUE.Text = "0";
            txtSERVANT.Text = "0";
            txtSUITCASE.Text = "0";
            txtTEL.Text = "0";
            txtTOTAL_BENEFIT.Text = "0";
            txtUPKEEP.Text = "0";
            txtRentPaidByEmp.Text = "0";
            txtAVRentPaindbyEmployer.Text = "0";
            chkIsAddress.Checked = false;
            pnlValueOfPlace.Enabled = false;
            pnlValueOfFurninture.Enabled = false;
        }


        /// <summary>
        /// Each row total is unit × rate × 12 × days ÷ calendar days, computed in float. For
        /// example, unit 2, rate 100, 30 days and 365 calendar days give 2 × 100 × 12 × 30 ÷ 365 ≈
        /// 197.26.
        /// </summary>
        private void GridViewUpdateDate()
        {
            for (int i = 0; i < gvIR8AREC.Rows.Count; i++)
            {
                TextBox txtTempDay = (TextBox)gvIR8AREC.Rows[i].FindControl("txtDay");
                txtTempDay.Text = txtNO_OF_DAY.Text;

                TextBox txtTempUnit = (TextBox)gvIR8AREC.Rows[i].FindControl("txtUnit");
                TextBox txtTempRate = (TextBox)gvIR8AREC.Rows[i].FindControl("txtRate");
                HtmlInputText inputTotal = (HtmlInputText)gvIR8AREC.Rows[i].FindControl("inputTotal");
                float vacationPayAmt = (txtTempUnit.Text != string.Empty ? float.Parse(txtTempUnit.Text) : 0) *
                                                            (txtTempRate.Text != string.Empty ? float.Parse(txtTempRate.Text) : 0) * 12 *
                                                            (txtTempDay.Text != string.Empty ? int.Parse(txtTempDay.Text) : 0) / int.Parse(hidCalendarDay.Value);
                // The n2 format adds group separators, so SaveIR8AREC_Gridview strips commas
                // before parsing.
                inputTotal.Value = string.Format("{0:n2}", vacationPayAmt);

                // Marks the grid as changed so SaveIR8AREC_Gridview writes the rows; with no rows
                // the flag is left as it was.
                hidIsDataChanged.Value = "1";
            }
        }

        /// <summary>
        /// Moves to another employee by ROWNO in the cached list: first is 0, last is count minus
        /// one, and previous or next shift by one from the current employee's ROWNO. With 5
        /// employees and the current at ROWNO 2, next picks 3 and last picks 4.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {


            base.OpenDB();

            // Leaves grid edit mode first, rebinding from the cached grid table.
            if (gvIR8AREC.EditIndex >= 0)
            {
                gvIR8AREC.EditIndex = -1;
                gvIR8AREC.SelectedIndex = -1;
                gvIR8AREC.DataSource = TempTable;
                gvIR8AREC.DataBind();
            }

            irasAdapter = new IRASAdapter();

            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    {
                        dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO=0");
                        break;
                    }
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
                    {
                        if (intCurIndex < intTotalcount - 1)
                        {
                            dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                            dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                        }
                        break;
                    }

                case "last":
                    dr = ((DataTable)Session["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // The grid and form are rebound for the newly selected employee before its name is
            // loaded.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            this.gvIR8AREC_DataBind();
            this.TabPanel2_DataBind();


            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                // Remembering the employee keeps it selected after a reload of the page.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }


            base.CloseDB();

            MoveButtonDisable();
        }

        /// <summary>
        /// Sets which navigation buttons are usable from the current employee's ROWNO; the CSS
        /// classes ending in "Bw" give the disabled look. With 5 employees at ROWNO 4, next and
        /// last are disabled, and a single employee at ROWNO 0 disables all four.
        /// </summary>
        private void MoveButtonDisable()
        {
            dr = ((DataTable)Session["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                // The selected employee must be in the cached list, since the first match is read.
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
            }
            else
            {
                intCurIndex = -1;
            }

            // Here the count holds the last ROWNO, not the row count.
            intTotalcount = ((DataTable)Session["TempEmployee"]).Rows.Count - 1;

            // "AddNew" on btnNew, or no selection, disables all four buttons.
            if (btnNew.CommandArgument == "AddNew" || intCurIndex == -1)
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
            else if (intCurIndex == 0)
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

        /// <summary>
        /// Session-backed grid data. When none is stored, the getter creates an empty table with
        /// fixed columns and stores it.
        /// </summary>
        private DataTable TempTable
        {
            get
            {
                if (Session["TempTable"] != null)
                    return Session["TempTable"] as DataTable;
                return CreateTempTable();
            }
            set
            {
                Session["TempTable"] = value;
            }
        }
        /// <summary>
        /// All columns are strings; the new table is stored in the session as well as returned.
        /// </summary>
        private DataTable CreateTempTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("SrNo", typeof(string));
            dt.Columns.Add("Description", typeof(string));
            dt.Columns.Add("Unit_D", typeof(string));
            dt.Columns.Add("Unit", typeof(string));
            dt.Columns.Add("Day", typeof(string));
            dt.Columns.Add("Total", typeof(string));
            dt.Columns.Add("Rate", typeof(string));
            Session["TempTable"] = dt;
            return dt;
        }
        /// <summary>
        /// Reads the employee's IR8AREC rows for the current Year into "Temp", caches that table as
        /// TempTable and binds the grid to it.
        /// </summary>
        private void gvIR8AREC_DataBind()
        {
            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IR8AREC_GetBy_EMPCODE_YEAR(ref DbConn, true, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg, false);
                return;
            }
            TempTable = DbConn.dbDataSet.Tables["Temp"];
            gvIR8AREC.DataSource = TempTable;
            gvIR8AREC.DataBind();
        }


        /// <summary>
        /// Session flag that reads as false until something sets it.
        /// </summary>
        private bool IsNewRecord
        {
            get
            {
                if (Session["IsNewRecord"] == null)
                    Session["IsNewRecord"] = false;
                return (bool)Session["IsNewRecord"];
            }
            set { Session["IsNewRecord"] = value; }
        }

        /// <summary>
        /// Renumbers SrNo as 1 to n in row order, so after one of 3 rows is removed the other two
        /// become 1 and 2.
        /// </summary>
        private void TempTableReserializeKey()
        {
            DataTable dt = TempTable;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dt.Rows[i]["SrNo"] = i + 1;
            }
        }
        /// <summary>
        /// Returns the first row whose SrNo matches; indexing the result throws when nothing
        /// matches.
        /// </summary>
        private DataRow GetTempTableDataRow(string srNo)
        {
            return TempTable.Select("SrNo='" + srNo + "'")[0];
        }

        /// <summary>
        /// Appends a row numbered count plus one and points edit and selection at it. It then calls
        /// gvIR8AREC_DataBind, which reloads TempTable from the database.
        /// </summary>
        private void AddNewRow(DataTable dt)
        {
            DataRow newRow = dt.NewRow();
            newRow["SrNo"] = (dt.Rows.Count + 1);
            dt.Rows.Add(newRow);
            gvIR8AREC.EditIndex = dt.Rows.Count - 1;
            gvIR8AREC.SelectedIndex = dt.Rows.Count - 1;
            gvIR8AREC_DataBind();
        }

        /// <summary>
        /// Empties the cached grid table, marks the record as new and adds one blank row.
        /// </summary>
        private void Clear_TempTable()
        {
            TempTable.Clear();
            IsNewRecord = true;
            AddNewRow(TempTable);
        }

        /// <summary>
        /// Copies DESC, UNIT, DAY and TOTAL as trimmed strings, with UNIT stored under both UNIT_D
        /// and UNIT, and numbers SrNo from 1. An empty input gives an empty table with the same
        /// columns.
        /// </summary>
        private DataTable CreateTempTableForGridBind(DataTable table)
        {
            int srNo = 0;
            DataTable dt = new DataTable();
            dt.Columns.Add("SrNo", typeof(int));
            dt.Columns.Add("DESC", typeof(string));
            dt.Columns.Add("UNIT_D", typeof(string));
            dt.Columns.Add("UNIT", typeof(string));
            dt.Columns.Add("DAY", typeof(string));
            dt.Columns.Add("TOTAL", typeof(string));


            foreach (DataRow dr in table.Rows)
            {
                DataRow newRow = dt.NewRow();
                newRow["SrNo"] = ++srNo;
                newRow["DESC"] = dr["DESC"].ToString().Trim();
                newRow["UNIT_D"] = dr["UNIT"].ToString().Trim();
                newRow["UNIT"] = dr["UNIT"].ToString().Trim();
                newRow["DAY"] = dr["DAY"].ToString().Trim();
                newRow["TOTAL"] = dr["TOTAL"].ToString().Trim();

                dt.Rows.Add(newRow);
            }
            return dt;
        }

        /// <summary>
        /// Writes UNIT, DAY and TOTAL for every grid row into IR8AREC by row ID, inside the
        /// caller's open transaction. It does nothing unless GridViewUpdateDate marked the grid as
        /// changed.
        /// </summary>
        protected void SaveIR8AREC_Gridview(IRASAdapter irasadapter)
        {

            if (hidIsDataChanged.Value != "1")
            {
                return;
            }

            for (int i = 0; i < gvIR8AREC.Rows.Count; i++)
            {
                // Each row's ID comes from the grid's data keys for that row.
                int id = int.Parse(gvIR8AREC.DataKeys[i]["ID"].ToString());

                TextBox txtUnit = (TextBox)gvIR8AREC.Rows[i].FindControl("txtUnit");
                TextBox txtDay = (TextBox)gvIR8AREC.Rows[i].FindControl("txtDay");
                HtmlInputText inputTotal = (HtmlInputText)gvIR8AREC.Rows[i].FindControl("inputTotal");

                Dictionary<string, object> Input = new Dictionary<string, object>();
                Input.Add("ID", id);

                // By position in UpdateTable this dictionary holds the values to set, and Input
                // holds the ID filter, the same order btnSave_Click uses.
                Dictionary<string, object> whereClause = new Dictionary<string, object>();
                whereClause.Add("UNIT", txtUnit.Text != string.Empty ? float.Parse(txtUnit.Text) : 0);
                whereClause.Add("DAY", txtDay.Text != string.Empty ? float.Parse(txtDay.Text) : 0);
                // Strips the group commas added by the n2 format, so "1,234.50" parses as 1234.5.
                whereClause.Add("TOTAL", inputTotal.Value != string.Empty ? float.Parse(inputTotal.Value.Replace(",", "")) : 0);

                if (!irasadapter.UpdateTable(ref DbConn, true, "IR8AREC", whereClause, Input))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    // A failed row rolls back the whole transaction, including the header update
                    // in btnSave_Click. Control then goes back to btnSave_Click, which sees the
                    // failure flag and stops.
                    isGridSaveFailed = true;
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
            }
            // The grid is rebound before btnSave_Click commits, through the same open connection.
            gvIR8AREC_DataBind();
        }
    }

}
