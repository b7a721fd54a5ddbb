/*
 * Edits one employee's yearly benefits-in-kind record: a single IRDX8A row for housing, rent,
 * utilities and similar values, plus per-item IR8AREC rows shown in the gvIR8AREC grid. Page_Load
 * copies the login and payroll session tokens into item. On first load it restores the employee
 * kept in Session["IRAS.EMP_NO"] and caches the employee list in ViewState["TempEmployee"], which
 * drives the dropdown and the First/Previous/Next/Last buttons. Most handlers open DbConn, read or
 * write through IRASAdapter, rebind the form with TabPanel2_DataBind and the grid with
 * gvIR8AREC_DataBind, then close the connection. Inserts and deletes run in a DbConn transaction
 * that is rolled back when an adapter call fails. Changing the occupation dates recomputes the day
 * count and each grid row's prorated total, and btnSave writes those rows back only when
 * hidIsDataChanged is "1".
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_ValueInKind : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Each handler assigns a fresh IRASAdapter here before using it. Its calls report failure
        /// by returning false and leave the reason in ErrMsg.
        /// </summary>
        private IRASAdapter irasAdapter = null;
        /// <summary>
        /// Both tokens are read again from Session on every Page_Load, because ASP.NET builds a new
        /// page instance for each request.
        /// </summary>
        Lorrerex.WebUtil.LoginToken loginToken;
        EPayrollToken ePayrollToken;
        /// <summary>
        /// Holds session-derived values (years, periods, company, user, queries) that
        /// CommonAdapter.GetAllEmployee receives. It is only fully filled when Page_Load gets past
        /// the company check.
        /// </summary>
        Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass item = new Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass();
        /// <summary>
        /// sPeriod holds the login period. Year is the basic year as four characters: Page_Load
        /// sets it from loginToken.Year, and first load, save, delete and TabPanel2_DataBind
        /// replace it with the first four characters of the period.
        /// </summary>
        String sPeriod = String.Empty;
        String Year = String.Empty;
        /// <summary>
        /// Number of days in the basic year from CommonAdapter.CalendarDays. It is stored as DAY on
        /// every newly seeded IR8AREC row.
        /// </summary>
        int iCalendarYear;
        /// <summary>
        /// intCurIndex is the selected employee's ROWNO. intTotalcount holds the row count inside
        /// Paginate but the last row index (count minus one) after MoveButtonDisable.
        /// </summary>
        int intCurIndex;
        int intTotalcount;
        /// <summary>
        /// Returns the employee number kept in Session, or an empty string when it is missing or
        /// blank. Selection, btnHidden, pagination and cancel write it, so a later first load
        /// reopens the same employee.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != String.Empty)
                {
                    return Session["IRAS.EMP_NO"].ToString();
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Result of the latest ROWNO or EMP_NO lookup in the cached employee table, shared by
        /// Paginate and MoveButtonDisable. It is null at the start of each request until one of
        /// them runs.
        /// </summary>
        DataRow[] dr;

        /// <summary>
        /// Runs on every request before the control events: it fills item and Year, and only on
        /// first load binds the employee, grid and form.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Shows the master page's second tab as the active one.
            HtmlAnchor menu2 = (HtmlAnchor)Master.FindControl("tab2");
            menu2.Attributes.Add("class", "pressed");
            Session["success_year_off_assessment"] = null;
            loginToken = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            // This local EMSGlobal only builds item.sUquery. The IRASAdapter field with the same
            // name is not touched here and stays null until a handler assigns it.
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal irasAdapter = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

            item.sCompanyCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

            // A company code of "ALL" in any letter case ends Page_Load with a warning before the
            // rest of item is filled. Postback event handlers still run afterwards in the page
            // life cycle.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Please select the company.");
                return;
            }

            #region Security
            if (Session["LoginToken"] as Lorrerex.WebUtil.LoginToken != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the login year plus one, so "2023" gives 2024. Convert.ToInt16
                // throws if the year is not numeric.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Convert.ToDateTime parses with the current culture, so "31/12/2023" parses as 31
                // December only where the day comes first.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);

                // For year "2023" the current range is "202301" to "202312", and the lines below
                // give "202201" to "202212" for the previous year.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }
            if (Session["EPayrollToken"] as EPayrollToken != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the employee number when the payroll token carries no user id.
                if (String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" maps to a currency code. Any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            
            item.sUquery = irasAdapter.EmsGlobalQuery();
            #endregion

            // hidCalendarDay carries the calendar-day count to the browser and back.
            // GridViewUpdateDate divides by it when prorating totals.
            Year = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            hidCalendarDay.Value = CommonAdapter.CalendarDays(Year).ToString();
            iCalendarYear = CommonAdapter.CalendarDays(Year);

            if (!IsPostBack)
            {
                // Save starts in update mode. btnNew switches it to "Save" so the next save
                // inserts instead.
                btnSave.CommandArgument = "Edit";
                OpenDB();
                // Takes the year from the period, for example "202306" gives "2023". Substring
                // throws if the period is shorter than four characters.
                sPeriod = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // With no employee stored in Session, the first load binds neither the list, the
                // grid nor the form.
                if (EMP_NO != System.String.Empty)
                {
                    irasAdapter = new IRASAdapter();

                    // Adapter calls refill DbConn.dbDataSet.Tables["Temp"], so each result must be
                    // read before the next call replaces it.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, System.String.Empty, System.String.Empty))
                    {
                        MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                        txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                    }

                    // Employee_GetAll must run first: it puts the list in ViewState,
                    // ddlEmployee_DataBind then reads it from there, and MoveButtonDisable looks
                    // up the selected row in it.
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    gvIR8AREC_DataBind();
                    TabPanel2_DataBind();
                    MoveButtonDisable();
                }

                // Stops typing in the day count. The date handlers compute the value instead.
                txtNO_OF_DAY.Attributes.Add("readonly", "readonly");

                if (this.ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                CloseDB();
            }
        }

        /// <summary>
        /// Loads the selected employee's name and stores the number in Session, then refreshes only
        /// the detail form. The grid and navigation buttons are left as they are.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel2_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Full refresh after a dropdown change. The employee cache is rebuilt before
        /// MoveButtonDisable reads it, and the grid and form are rebound for the new employee.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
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
            CloseDB();
        }

        #region "----------Tab Panel 1 ----------"

        #endregion

        #region "----------Tab Panel 2 ----------"

        // --------------------------------
        // Button On TabPanel 2 Event
        // --------------------------------

        #region "Save , Delete ,Cancel"
        // Edit - Save
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // Switches Save to insert mode, clears the form and opens both panels for entry.
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel2_Clear();
            pnlValueOfPlace.Enabled = true;
            pnlValueOfFurninture.Enabled = true;

            // The local irasAdapter here is EMSGlobal, used only for CheckHasRecord. Calls through
            // this.irasAdapter go to the IRASAdapter field.
            Boolean bExist = false;
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal irasAdapter = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            DataTable irasDatatable = new DataTable();
            this.irasAdapter = new IRASAdapter();
            OpenDB();
            DbConn.TransBegin();

            // bExist is set by reference when IR8AREC already has rows for this employee and Year.
            // Seeding happens only when it is false, so pressing New again adds no further rows.
            irasAdapter.CheckHasRecord(ref DbConn, true, ref bExist, "IR8AREC", "EMPCODE", "YEAR", ddlEmployee.SelectedValue, Year);
            if (!bExist)
            {
                // Reads the IR8ATBL item list. Each of its rows becomes one IR8AREC row for the
                // employee.
                if (!this.irasAdapter.GetAll_IR8ATBL(ref DbConn, true, ref irasDatatable))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, this.irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }

                Dictionary<string, object> IR8AREC_row;

                foreach (DataRow temp_IR8AREC_Row in irasDatatable.Rows)
                {
                    // Each seeded row copies CODE and DESC, starts UNIT and TOTAL at 0 and sets
                    // DAY to the full calendar-day count. Year on this postback is the value
                    // Page_Load took from loginToken.Year.
                    IR8AREC_row = new Dictionary<string, object>();
                    IR8AREC_row.Add("CODE", temp_IR8AREC_Row["CODE"]);
                    IR8AREC_row.Add("DESC", temp_IR8AREC_Row["DESC"]);
                    IR8AREC_row.Add("UNIT", 0);
                    IR8AREC_row.Add("EMPCODE", ddlEmployee.SelectedValue);
                    IR8AREC_row.Add("YEAR", Year);
                    IR8AREC_row.Add("DAY", iCalendarYear);
                    IR8AREC_row.Add("TOTAL", 0);
                    IR8AREC_row.Add("REC_ID", "O");

                    if (!this.irasAdapter.InsertTable(ref DbConn, true, "IR8AREC", IR8AREC_row))
                    {
                        MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, this.irasAdapter.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                }
            }

            // After the commit only the grid is rebound, because the form was just cleared for a
            // new entry.
            DbConn.TransCommit();

            this.gvIR8AREC_DataBind();

            CloseDB();
        }

        /// <summary>
        /// Checks the form in a fixed order and stops at the first failure. Then it either updates
        /// IRDX8A (mode "Edit") or inserts it (mode "Save"), in one transaction together with the
        /// grid rows.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // With the address box ticked, either ADDR1 or ADDR2 must be filled and the From
            // date's year must equal the basic year. That year check runs before the check that
            // both dates are present.
            if (this.chkIsAddress.Checked == true)
            {
                if ((this.txtADDR1.Text == "") & (this.txtADDR2.Text == ""))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Address should not be empty.");
                    return;
                }

                if (this.txtOCCP_FROM.Text != "" && DateTime.Parse(this.txtOCCP_FROM.Text).Year != Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation from, Occupation To ,<br> must be same basic year.");
                    return;
                }

                if ((this.txtOCCP_FROM.Text == "") || (this.txtOCCP_TO.Text == ""))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, "From Date / To Date must not be blank.");
                    return;
                }
            }

            // Without the address box, a day count other than blank or "0" still requires ADDR1 or
            // ADDR2.
            if ((this.txtNO_OF_DAY.Text != "") & (this.txtNO_OF_DAY.Text != "0") & (this.txtADDR1.Text == ""))
            {
                if (this.txtADDR2.Text == "")
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Address should not be empty.");
                    return;
                }
            }

            if ((this.txtNO_OF_EMP_SHARE.Text == string.Empty))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.");
                return;
            }

            // Convert.ToInt16 throws on text that is not numeric or above 32767, so only the exact
            // text blank or a numeric zero reaches the warnings.
            if ((this.txtNO_OF_EMP_SHARE.Text != string.Empty))
            {
                if ((Convert.ToInt16(this.txtNO_OF_EMP_SHARE.Text) == 0))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.");
                    return;
                }
            }

            // The check compares text, so "0" is rejected but "0.00" passes.
            if ((this.txtAVRentPaindbyEmployer.Text == "") || (this.txtAVRentPaindbyEmployer.Text == "0"))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Employer AV rent cannot be zero.");
                return;
            }

            // Re-derives Year from the period so that the key written below matches the one
            // TabPanel2_DataBind reads.
            sPeriod = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // Column-to-value map for IRDX8A. Every decimal.Parse and int.Parse throws on blank or
            // non-numeric text, which is why TabPanel2_Clear and TabPanel2_DataBind put "0" in
            // these boxes.
            Dictionary<string, object> row_IRDX8A = new Dictionary<string, object>();
            row_IRDX8A.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            row_IRDX8A.Add("YEAR", Year);
            row_IRDX8A.Add("ADDR1", txtADDR1.Text.Trim());
            row_IRDX8A.Add("ADDR2", txtADDR2.Text.Trim());
            row_IRDX8A.Add("ADDR3", txtADDR3.Text.Trim());
            row_IRDX8A.Add("CAMERA", decimal.Parse(txtCAMERA.Text.Trim()));
            row_IRDX8A.Add("DRIVER", decimal.Parse(txtDRIVER.Text.Trim()));
            row_IRDX8A.Add("GOLFBAG", decimal.Parse(txtGOLFBAG.Text.Trim()));
            // The day count comes from diffDate.ToString(). Dates without a time part give a whole
            // number that int.Parse accepts.
            row_IRDX8A.Add("NO_OF_DAY", int.Parse(txtNO_OF_DAY.Text.Trim()));
            // Dates are stored only when both are present. Otherwise both columns get DBNull.
            if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text != "")
            {
                row_IRDX8A.Add("OCCP_FROM", DateTime.Parse(txtOCCP_FROM.Text.Trim()));
                row_IRDX8A.Add("OCCP_TO", DateTime.Parse(txtOCCP_TO.Text.Trim()));
            }
            else
            {
                row_IRDX8A.Add("OCCP_FROM", DBNull.Value);
                row_IRDX8A.Add("OCCP_TO", DBNull.Value);
            }

            row_IRDX8A.Add("PAGER", decimal.Parse(txtPAGER.Text.Trim()));
            row_IRDX8A.Add("POSTAL", txtPOSTAL.Text.Trim());
            row_IRDX8A.Add("PUBLICUTILITIES", decimal.Parse(txtPUBLICUTILITIES.Text.Trim()));
            row_IRDX8A.Add("RESIDENCE_VALUE", decimal.Parse(txtRESIDENCE_VALUE.Text.Trim()));
            row_IRDX8A.Add("SERVANT", decimal.Parse(txtSERVANT.Text.Trim()));
            row_IRDX8A.Add("SUITCASE", decimal.Parse(txtSUITCASE.Text.Trim()));
            row_IRDX8A.Add("TEL", decimal.Parse(txtTEL.Text.Trim()));
            row_IRDX8A.Add("TOTAL_BENEFIT", decimal.Parse(txtTOTAL_BENEFIT.Text.Trim()));
            row_IRDX8A.Add("UPKEEP", decimal.Parse(txtUPKEEP.Text.Trim()));
            row_IRDX8A.Add("AV_RENT_EMPLOYEE", decimal.Parse(txtRentPaidByEmp.Text));
            row_IRDX8A.Add("AV_RENT_EMPLOYER", decimal.Parse(txtAVRentPaindbyEmployer.Text));
            row_IRDX8A.Add("NO_OF_EMP_SHARE", int.Parse(txtNO_OF_EMP_SHARE.Text.Trim()));

            OpenDB();
            DbConn.TransBegin();
            this.irasAdapter = new IRASAdapter();
            if (this.btnSave.CommandArgument == "Edit")
            {
                // The record is keyed by EMPCODE plus YEAR, the same pair btnDelete uses.
                Dictionary<string, object> row_key = new Dictionary<string, object>();
                row_key.Add("EMPCODE", this.ddlEmployee.SelectedValue.Trim());
                row_key.Add("YEAR", this.Year);

                if (!this.irasAdapter.UpdateTable(ref this.DbConn, true, "IRDX8A", row_IRDX8A, row_key))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, this.irasAdapter.ErrMsg);
                    this.CloseDB();
                    return;
                }

                // Grid rows are written through the same adapter and connection, so they belong to
                // the open transaction.
                this.SaveIR8AREC_Gridview(this.irasAdapter);
            }
            else if (this.btnSave.CommandArgument == "Save")
            {
                // Insert-only defaults for IRDX8A columns that this form does not show.
                row_IRDX8A.Add("ID_TYPE", "F");
                row_IRDX8A.Add("REC_ID", "O");
                row_IRDX8A.Add("QHQ_STATUS", "");
                row_IRDX8A.Add("GRATUITY_REMARK", "NA");
                row_IRDX8A.Add("DETAIL_SHARE", "NA");
                row_IRDX8A.Add("BENEFIT_REMARK", "NA");
                row_IRDX8A.Add("LUMPSUM_DESC1", "NA");
                row_IRDX8A.Add("LUMPSUM_DESC2", "NA");
                row_IRDX8A.Add("TAX_REMARK", "NA");
                row_IRDX8A.Add("INCOME_TAX", "N");

                if (!this.irasAdapter.InsertTable(ref this.DbConn, true, "IRDX8A", row_IRDX8A))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, this.irasAdapter.ErrMsg);
                    this.DbConn.TransRollback();
                    this.CloseDB();
                    return;
                }

                Boolean bExist = false;
                Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal irasAdapter = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                DataTable irasDatatable = new DataTable();

                // Seeds IR8AREC exactly as btnNew does when no rows exist yet for this employee
                // and year, inside the same transaction as the IRDX8A insert.
                irasAdapter.CheckHasRecord(ref this.DbConn, true, ref bExist, "IR8AREC", "EMPCODE", "YEAR", this.ddlEmployee.SelectedValue, this.Year);
                if (bExist == false)
                {
                    if (!this.irasAdapter.GetAll_IR8ATBL(ref this.DbConn, true, ref irasDatatable))
                    {
                        MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, this.irasAdapter.ErrMsg);
                        this.DbConn.TransRollback();
                        this.CloseDB();
                        return;
                    }

                    Dictionary<string, object> IR8AREC_row;

                    foreach (DataRow temp_IR8AREC_Row in irasDatatable.Rows)
                    {
                        IR8AREC_row = new Dictionary<string, object>();
                        IR8AREC_row.Add("CODE", temp_IR8AREC_Row["CODE"]);
                        IR8AREC_row.Add("DESC", temp_IR8AREC_Row["DESC"]);
                        IR8AREC_row.Add("UNIT", 0);
                        IR8AREC_row.Add("EMPCODE", this.ddlEmployee.SelectedValue);
                        IR8AREC_row.Add("YEAR", this.Year);
                        IR8AREC_row.Add("DAY", this.iCalendarYear);
                        IR8AREC_row.Add("TOTAL", 0);
                        IR8AREC_row.Add("REC_ID", "O");

                        if (!this.irasAdapter.InsertTable(ref this.DbConn, true, "IR8AREC", IR8AREC_row))
                        {
                            MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, this.irasAdapter.ErrMsg);
                            this.DbConn.TransRollback();
                            this.CloseDB();
                            return;
                        }
                    }
                }
            }

            // The commit covers the IRDX8A write together with any IR8AREC seeding or grid
            // updates; the form is then reloaded from the database.
            DbConn.TransCommit();
            TabPanel2_DataBind();

            // The success message appears only when the page validators passed.
            if (this.Page.IsValid == true)
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MsgBoxMessageType.Update);
            }

            CloseDB();
            // After a save the page is back in update mode: New stays off and Delete is on.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Uses the same period-derived year as btnSave, so the delete key matches the stored
            // key.
            sPeriod = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            Dictionary<string, object> row_key = new Dictionary<string, object>();
            row_key.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            row_key.Add("YEAR", Year);

            OpenDB();
            DbConn.TransBegin();
            irasAdapter = new IRASAdapter();

            // Deletes IRDX8A and then IR8AREC for the same employee and year. A failure in either
            // rolls back both deletes.
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, row_key, true))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }
            if (!irasAdapter.IR8AREC_Delete(ref DbConn, row_key, true))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            DbConn.TransCommit();
            // Rebinding after the delete empties the grid. TabPanel2_DataBind finds no record,
            // clears the form and turns New back on.
            gvIR8AREC_DataBind();
            TabPanel2_DataBind();
            CloseDB();

            if (this.Page.IsValid == true)
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MsgBoxMessageType.Delete);
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading the form and grid from the database, and keeps the
        /// current selection in Session.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel2_DataBind();
            gvIR8AREC_DataBind();
            CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }
        #endregion
        #region "Tabpanal 2- IR8A "Import from ROC and get from Empolyee Profile""
        protected void btnImport_Click(object sender, EventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Rejects a From or To date whose year is later than the basic year; earlier years pass
        /// here. Then it recomputes the inclusive day count and pushes it into every grid row.
        /// </summary>
        protected void txtOCCP_FROM_TextChange(object sender, EventArgs e)
        {
            if (txtOCCP_FROM.Text == "")
            {
                return;
            }

            #region "Date Validation"
            if (txtOCCP_FROM.Text != String.Empty)
            {
                if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(this.Year))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }
            if (txtOCCP_TO.Text != String.Empty)
            {
                if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(this.Year))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }
            // diffDate stays 0 when either date is blank, so the day count and all grid totals
            // become 0.
            Double diffDate = 0;
            if ((!String.IsNullOrEmpty(txtOCCP_FROM.Text)) && (!String.IsNullOrEmpty(txtOCCP_TO.Text)))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.");
                    return;
                }

                //Calculation of no of unit
                TimeSpan span = new TimeSpan();
                span = (Convert.ToDateTime(txtOCCP_TO.Text)).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                // The +1 makes the range inclusive: 1 Jan to 31 Dec 2023 is 364 days apart, giving
                // 365, and a single day gives 1.
                diffDate = span.TotalDays + 1;
            }

            txtNO_OF_DAY.Text = diffDate.ToString();

            #endregion

            // Recomputes each grid row with the new day count and marks the grid as changed.
            GridViewUpdateDate();
        }

        /// <summary>
        /// Same checks and calculation as the From handler, except that it tests the To date first.
        /// </summary>
        protected void txtOCCP_TO_FROM_TextChange(object sender, EventArgs e)
        {
            if (txtOCCP_TO.Text == "")
            {
                return;
            }

            #region "Date Validation"
            if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(this.Year))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation To must be same as basics year.");
                return;
            }
            if (txtOCCP_FROM.Text != String.Empty && DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(this.Year))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basics year.");
                return;
            }
            Double diffDate = 0;
            if ((!String.IsNullOrEmpty(txtOCCP_FROM.Text)) && (!String.IsNullOrEmpty(txtOCCP_TO.Text)))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.");
                    return;
                }

                //Calculation of no of unit
                TimeSpan span = new TimeSpan();
                span = (Convert.ToDateTime(txtOCCP_TO.Text)).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                diffDate = span.TotalDays + 1;
            }

            txtNO_OF_DAY.Text = diffDate.ToString();

            #endregion

            GridViewUpdateDate();
        }

        /// <summary>
        /// Ticking fills the address from the employee's payroll address and sets occupation to the
        /// whole basic year. Unticking clears only the address fields.
        /// </summary>
        protected void chkIsAddress_CheckedChanged(object sender, EventArgs e)
        {
            Double diffDate = 0;
            if (this.chkIsAddress.Checked == true)
            {
                DataTable PayrollAddress_dt = new DataTable();
                irasAdapter = new IRASAdapter();
                OpenDB();

                // On failure this shows DbConn.ErrMsg, not the adapter's ErrMsg.
                if (!irasAdapter.GetAddressByEmpNo(ref DbConn, ref PayrollAddress_dt, ddlEmployee.SelectedValue.ToString()))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (PayrollAddress_dt != null && PayrollAddress_dt.Rows.Count > 0)
                {
                    var PayrollAddress_dr = PayrollAddress_dt.Rows[0];
                    txtADDR1.Text = PayrollAddress_dr["ADDR1"].ToString().Trim();
                    txtADDR2.Text = PayrollAddress_dr["ADDR2"].ToString().Trim();
                    txtADDR3.Text = PayrollAddress_dr["ADDR3"].ToString().Trim();
                    txtPOSTAL.Text = PayrollAddress_dr["POSTAL_CODE"].ToString().Trim();
                    // The dates come from item.dFromDate and item.dToDate, 1 Jan to 31 Dec of the
                    // login year, so the day count is 365 in a 365-day year.
                    txtOCCP_TO.Text = item.dToDate.ToShortDateString();
                    txtOCCP_FROM.Text = item.dFromDate.ToShortDateString();

                    //Calculation of no of unit
                    TimeSpan span = new TimeSpan();
                    span = (Convert.ToDateTime(txtOCCP_TO.Text)).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                    diffDate = span.TotalDays + 1;
                    txtNO_OF_DAY.Text = diffDate.ToString();
                }

                // Closing happens inside this branch because only the ticked path opens the
                // connection.
                CloseDB();
            }
            else
            {
                // The occupation dates and day count are kept when the box is unticked.
                txtADDR1.Text = "";
                txtADDR2.Text = "";
                txtADDR3.Text = "";
                txtPOSTAL.Text = "";

            }
        }
        #endregion
        // ----------------------
        // End Tab Panel 2 Event
        // ----------------------

        #region "-------  Method -------"

        // --------------------------------
        // Find Button on TabPanel 2 Event
        // --------------------------------

        // Employee DataBind
        private void ddlEmployee_DataBind()
        {
            // Uses the list cached by Employee_GetAll when present and queries with item
            // otherwise. The list is cleared first, so a failed query leaves it empty.
            DataTable tbl = new DataTable();
            ddlEmployee.Items.Clear();
            if (ViewState["TempEmployee"] == null)
            {
                CommonAdapter TemCommonAdapter = new CommonAdapter();
                if (!TemCommonAdapter.GetAllEmployee(ref DbConn, false, this.item, ref tbl))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                tbl = (DataTable)ViewState["TempEmployee"];
            }
            this.ddlEmployee.DataSource = tbl;
            this.ddlEmployee.DataBind();
        }

        /// <summary>
        /// Loads every employee for item, sets EMP_NO as the primary key and keeps the table in
        /// ViewState so it survives postbacks. Paginate and MoveButtonDisable query its ROWNO
        /// column, numbered from 0.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter tempEmployeeAdapter = new CommonAdapter();
            DataTable ciEmployee = new DataTable();
            if (!tempEmployeeAdapter.GetAllEmployee(ref this.DbConn, false, item, ref ciEmployee))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                return;
            }
            DataColumn[] cols = { ciEmployee.Columns["EMP_NO"] };
            ciEmployee.PrimaryKey = cols;
            this.ViewState["TempEmployee"] = ciEmployee;
        }

        /// <summary>
        /// Expects DbConn to be open already, and closes it itself only when the lookup fails. It
        /// fills the form from the employee's IRDX8A row for the period's year and sets the buttons
        /// according to whether that row exists.
        /// </summary>
        private void TabPanel2_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                sPeriod = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "O", "", ""))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                DataRow tmpRow = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    tmpRow = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    txtADDR1.Text = tmpRow["ADDR1"].ToString().Trim();
                    txtADDR2.Text = tmpRow["ADDR2"].ToString().Trim();
                    txtADDR3.Text = tmpRow["ADDR3"].ToString().Trim();
                    // The address box is shown ticked when ADDR1 or ADDR2 holds text.
                    if ((txtADDR1.Text == String.Empty) && (txtADDR2.Text == String.Empty))
                        chkIsAddress.Checked = false;
                    else
                        chkIsAddress.Checked = true;
                    // DBNull converts to an empty string, which is shown as "0" so that btnSave's
                    // numeric parsing succeeds.
                    txtCAMERA.Text = tmpRow["CAMERA"].ToString() != String.Empty ? tmpRow["CAMERA"].ToString().Trim() : "0";
                    txtDRIVER.Text = tmpRow["DRIVER"].ToString() != String.Empty ? tmpRow["DRIVER"].ToString().Trim() : "0";
                    txtGOLFBAG.Text = tmpRow["GOLFBAG"].ToString() != String.Empty ? tmpRow["GOLFBAG"].ToString().Trim() : "0";
                    txtNO_OF_DAY.Text = tmpRow["NO_OF_DAY"].ToString() != String.Empty ? tmpRow["NO_OF_DAY"].ToString().Trim() : "0";

                    // Stored dates are shown as short dates in the current culture, the format the
                    // date handlers parse back.
                    txtOCCP_FROM.Text = (tmpRow["OCCP_FROM"].ToString()) != String.Empty ? (DateTime.Parse(tmpRow["OCCP_FROM"].ToString().Trim()).ToShortDateString()) : "";
                    txtOCCP_TO.Text = (tmpRow["OCCP_TO"].ToString()) != String.Empty ? (DateTime.Parse(tmpRow["OCCP_TO"].ToString().Trim()).ToShortDateString()) : "";

                    txtPAGER.Text = tmpRow["PAGER"].ToString() != String.Empty ? tmpRow["PAGER"].ToString().Trim() : "0";
                    txtPOSTAL.Text = tmpRow["POSTAL"].ToString().Trim();
                    txtPUBLICUTILITIES.Text = tmpRow["PUBLICUTILITIES"].ToString() != String.Empty ? tmpRow["PUBLICUTILITIES"].ToString().Trim() : "0";
                    // "n2" adds group separators, so 12345.5 becomes "12,345.50". decimal.Parse in
                    // btnSave accepts that form under its default number style.
                    txtRESIDENCE_VALUE.Text = tmpRow["RESIDENCE_VALUE"].ToString() != String.Empty ? Convert.ToDouble(tmpRow["RESIDENCE_VALUE"]).ToString("n2").Trim() : "0";
                    txtSERVANT.Text = tmpRow["SERVANT"].ToString() != String.Empty ? tmpRow["SERVANT"].ToString().Trim() : "0";
                    txtSUITCASE.Text = tmpRow["SUITCASE"].ToString() != String.Empty ? tmpRow["SUITCASE"].ToString().Trim() : "0";
                    txtTEL.Text = tmpRow["TEL"].ToString() != String.Empty ? tmpRow["TEL"].ToString().Trim() : "0";
                    txtTOTAL_BENEFIT.Text = tmpRow["TOTAL_BENEFIT"].ToString() != String.Empty ? tmpRow["TOTAL_BENEFIT"].ToString().Trim() : "0";
                    txtUPKEEP.Text = tmpRow["UPKEEP"].ToString() != String.Empty ? tmpRow["UPKEEP"].ToString().Trim() : "0";
                    txtNO_OF_EMP_SHARE.Text = tmpRow["NO_OF_EMP_SHARE"].ToString() != String.Empty ? tmpRow["NO_OF_EMP_SHARE"].ToString().Trim() : "0";
                    txtRentPaidByEmp.Text = tmpRow["AV_RENT_EMPLOYEE"].ToString() != String.Empty ? tmpRow["AV_RENT_EMPLOYEE"].ToString().Trim() : "0";
                    txtAVRentPaindbyEmployer.Text = tmpRow["AV_RENT_EMPLOYER"].ToString() != String.Empty ? tmpRow["AV_RENT_EMPLOYER"].ToString().Trim() : "0";

                    // An existing record can be saved or deleted but not created again.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    pnlValueOfPlace.Enabled = true;
                    pnlValueOfFurninture.Enabled = true;
                }
                else
                {
                    // With no record, the form is reset and only New is enabled.
                    TabPanel2_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                }

            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
        }

        // --------------- End Tabpanel #2 -------------------------

        #endregion  // End find button

        //--------------------------
        // Other mothod on TabPanel 2
        //--------------------------

        #region "Clear, Reset ,Databind"
        /// <summary>
        /// Clear Text on TabPal 2
        /// </summary>
        private void TabPanel2_Clear()
        {
            // Resets every field. Numeric boxes get "0" so they parse, the share count gets "1" so
            // btnSave's non-zero check passes, and both panels are locked until New opens them.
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
        /// Gridview 1 Infodation
        /// </summary>
        private void GridViewUpdateDate()
        {
            // For each grid row: copies the day count, computes Total as Unit × Rate × 12 × Day ÷
            // calendar days, shows it with two decimals and sets the change flag.
            for (int i = 0; i < gvIR8AREC.Rows.Count; i++)
            {
                TextBox txtDay = (TextBox)gvIR8AREC.Rows[i].FindControl("txtDay");
                txtDay.Text = txtNO_OF_DAY.Text;
                TextBox txtUnit = (TextBox)gvIR8AREC.Rows[i].FindControl("txtUnit");
                TextBox txtRate = (TextBox)gvIR8AREC.Rows[i].FindControl("txtRate");
                HtmlInputText inputTotal = (HtmlInputText)gvIR8AREC.Rows[i].FindControl("inputTotal");
                // Example: unit 2, rate 50, 182 days, 365 calendar days: 2×50×12×182 = 218400,
                // divided by 365 = 598.36. The arithmetic is in float, and int.Parse throws if the
                // day text has a fraction.
                Single flt_Total = ((txtUnit.Text != string.Empty ? float.Parse(txtUnit.Text) : 0) * (txtRate.Text != string.Empty ? float.Parse(txtRate.Text) : 0) * 12 * (txtDay.Text != string.Empty ? int.Parse(txtDay.Text) : 0)) / int.Parse(hidCalendarDay.Value);
                inputTotal.Value = string.Format("{0:n2}", flt_Total);
                // SaveIR8AREC_Gridview writes grid rows only when this flag is "1". It is set here
                // only when the grid has at least one row.
                hidIsDataChanged.Value = "1";
            }
        }
        #endregion

        #region Pagination for IR8A

        // -------------------
        // Pagination Event
        // -------------------

        protected void Paginate(Object sender, CommandEventArgs e)
        {
            // Moves the selection through the cached employee list by ROWNO. It then rebinds the
            // grid and form, refreshes the name and Session, and updates the navigation buttons.
            OpenDB();

            // Leaves grid edit mode before moving so the next employee's rows are not shown in
            // edit state.
            if (gvIR8AREC.EditIndex >= 0)
            {
                gvIR8AREC.EditIndex = -1;
                gvIR8AREC.SelectedIndex = -1;
                gvIR8AREC.DataSource = TempTable;
                gvIR8AREC.DataBind();
            }

            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    // The first employee has ROWNO 0.
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Two steps: find the current employee's ROWNO, then select the
                        // neighbouring number. For example, ROWNO 2 selects '1' for prev and '3'
                        // for next.
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;

                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;

                case "last":
                    // With 5 employees the last one is ROWNO '4'.
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }
            // dr is null when no case matched, which leaves the selection empty.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            gvIR8AREC_DataBind();
            TabPanel2_DataBind();

            // Reloads the name for the new selection and stores its number in Session, as a
            // dropdown change does.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                txtEmployeeName.Text = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NAME"].ToString();
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            CloseDB();
            // Must run after the selection changes, since it reads the selected value.
            MoveButtonDisable();
        }


        #region "Method"
        /// <summary>
        /// Method MoveButtonDisable
        /// </summary>
        private void MoveButtonDisable()
        {
            // Finds the selected employee's ROWNO. It expects that employee to be in the cached
            // table, because dr[0] is read without a check.
            dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

            if (ddlEmployee.SelectedValue.Trim() != System.String.Empty)
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
            else
                intCurIndex = -1;

            // intTotalcount becomes the last index: with 5 employees it is 4. At ROWNO 4 Next and
            // Last are disabled, and at ROWNO 0 First and Previous are.
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            // All four buttons, with their greyed styles, are disabled when btnNew's
            // CommandArgument is "AddNew" or no employee is selected (index -1).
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
            }
            else
            {
                //  First,Previous
                if (intCurIndex == 0)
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
                //	Next,Last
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

        #endregion  // End Pagination for IR8A

        #region IRAS GridView Methods

        /// <summary>
        /// TempTable
        /// </summary>
        private DataTable TempTable
        {
            // Get
            get
            {
                // Returns the table kept in ViewState, or creates, stores and returns an empty one
                // with the grid's column layout.
                if (ViewState["TempTable"] != null)
                {
                    return ((System.Data.DataTable)(ViewState["TempTable"]));
                }
                return CreateTempTable();
            }
            // Set
            set
            {
                ViewState["TempTable"] = value;
            }
        }

        /// <summary>
        /// Builds an empty table of string columns and stores it in ViewState, so the next read of
        /// TempTable returns this same table.
        /// </summary>
        private DataTable CreateTempTable()
        {
            // Create TempTable - Clone of PayrollUpdateteam;
            DataTable temp = new DataTable();
            temp.Columns.Add("SrNo", typeof(System.String));
            temp.Columns.Add("Description", typeof(System.String));
            temp.Columns.Add("Unit_D", typeof(System.String));
            temp.Columns.Add("Unit", typeof(System.String));
            temp.Columns.Add("Day", typeof(System.String));
            temp.Columns.Add("Total", typeof(System.String));
            temp.Columns.Add("Rate", typeof(System.String));
            ViewState["TempTable"] = temp;

            return temp;
        }

        /// <summary>
        /// gvIR8AREC
        /// </summary>
        private void gvIR8AREC_DataBind()
        {
            // Loads the IR8AREC rows for the selected employee and the current Year, which is
            // loginToken.Year or the period year depending on which code set Year last. The rows
            // are kept in ViewState through TempTable and bound to the grid.
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.IR8AREC_GetBy_EMPCODE_YEAR(ref DbConn, true, "Temp", this.ddlEmployee.SelectedValue.Trim(), this.Year, "", ""))
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }

            // The setter stores the adapter's "Temp" table in ViewState, so it travels with the
            // page between postbacks.
            TempTable = DbConn.dbDataSet.Tables["Temp"];

            gvIR8AREC.DataSource = TempTable;
            gvIR8AREC.DataBind();
        }

        #region Event
        /// <summary>
        /// IsNewRecord
        /// </summary>
        private bool IsNewRecord
        {
            get
            {
                // Defaults to false the first time it is read and stores that default in
                // ViewState.
                if (ViewState["IsNewRecord"] == null)
                {
                    ViewState["IsNewRecord"] = false;
                }
                return (bool)ViewState["IsNewRecord"];
            }
            set { ViewState["IsNewRecord"] = value; }
        }

        /// <summary>
        /// Serial Number SrNo
        /// </summary>
        private void TempTableReserializeKey()
        {
            // Renumbers SrNo from 1 in row order, so three rows become 1, 2, 3.
            DataTable temporaryTempTable = TempTable;
            for (int temINt = 0; temINt < temporaryTempTable.Rows.Count; temINt++)
            {
                temporaryTempTable.Rows[temINt]["SrNo"] = temINt + 1;
            }
        }

        /// <summary>
        /// Method GetTempDataRow
        /// </summary>
        /// <param name="srNo"></param>
        /// <returns></returns>
        private DataRow GetTempTableDataRow(string srNo)
        {
            // Looks up by the text SrNo. Indexing [0] throws when no row matches.
            return TempTable.Select("SrNo='" + srNo + "'")[0];
        }



        /// <summary>
        /// Method AddNewRow
        /// </summary>
        /// <param name="dt"></param>
        private void AddNewRow(System.Data.DataTable dt)
        {
            // Appends a row with the next SrNo, puts the grid in edit mode on it, then calls
            // gvIR8AREC_DataBind, which reloads TempTable from IR8AREC.
            DataRow dr;
            dr = dt.NewRow();
            dr["SrNo"] = dt.Rows.Count + 1;
            dt.Rows.Add(dr);
            gvIR8AREC.EditIndex = dt.Rows.Count - 1;
            gvIR8AREC.SelectedIndex = dt.Rows.Count - 1;
            gvIR8AREC_DataBind();
        }

        /// <summary>
        /// Method Clear_TempTable
        /// </summary>
        private void Clear_TempTable()
        {
            // Empties the cached table, marks the record as new and adds one blank row for
            // editing.
            TempTable.Clear();
            IsNewRecord = true;
            AddNewRow(TempTable);
        }

        /// <summary>
        /// Create TempTable for Grid Binding, it is necessary to display the columns which are not in database.
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        private DataTable CreateTempTableForGridBind(System.Data.DataTable table)
        {
            // Copies DESC, UNIT, DAY and TOTAL as trimmed text and numbers rows from 1. UNIT fills
            // both UNIT_D and UNIT.
            int AutoRowID = 0;
            System.Data.DataTable temp = new System.Data.DataTable();
            temp.Columns.Add("SrNo", typeof(System.Int32));
            temp.Columns.Add("DESC", typeof(System.String));
            temp.Columns.Add("UNIT_D", typeof(System.String));
            temp.Columns.Add("UNIT", typeof(System.String));
            temp.Columns.Add("DAY", typeof(System.String));
            temp.Columns.Add("TOTAL", typeof(System.String));

            foreach (DataRow iRow in table.Rows)
            {
                DataRow dr_row = temp.NewRow();

                dr_row["SrNo"] = ++AutoRowID;
                dr_row["DESC"] = iRow["DESC"].ToString().Trim();
                dr_row["UNIT_D"] = iRow["UNIT"].ToString().Trim();
                dr_row["UNIT"] = iRow["UNIT"].ToString().Trim();
                dr_row["DAY"] = iRow["DAY"].ToString().Trim();
                dr_row["TOTAL"] = iRow["TOTAL"].ToString().Trim();

                temp.Rows.Add(dr_row);
            }

            return temp;
        }

        /// <summary>
        /// Save IR8AREC Gridview
        /// </summary>
        protected void SaveIR8AREC_Gridview(IRASAdapter irasadapter)
        {
            // Nothing is written unless GridViewUpdateDate set the change flag during this
            // postback.
            if (hidIsDataChanged.Value != "1")
            {
                return;
            }


            for (int i = 0; i < gvIR8AREC.Rows.Count; i++)
            {
                // Each grid row is matched to its IR8AREC record through the row's ID data key.
                int iIR8AID = int.Parse(gvIR8AREC.DataKeys[i]["ID"].ToString());
                TextBox txtUnit = (TextBox)gvIR8AREC.Rows[i].FindControl("txtUnit");
                TextBox txtDay = (TextBox)gvIR8AREC.Rows[i].FindControl("txtDay");
                HtmlInputText inputTotal = (HtmlInputText)gvIR8AREC.Rows[i].FindControl("inputTotal");

                Dictionary<string, object> dic_key = new Dictionary<string, object>();
                dic_key.Add("ID", iIR8AID);

                Dictionary<string, object> dic_row = new Dictionary<string, object>();
                // Blank cells are saved as 0.
                dic_row.Add("UNIT", txtUnit.Text != string.Empty ? float.Parse(txtUnit.Text) : 0);
                dic_row.Add("DAY", txtDay.Text != string.Empty ? float.Parse(txtDay.Text) : 0);
                // The total is shown with group separators, so they are stripped first: "1,234.56"
                // is saved as 1234.56.
                dic_row.Add("TOTAL", inputTotal.Value != string.Empty ? float.Parse(inputTotal.Value.Replace(",", "")) : 0);



                // Runs inside the caller's transaction. On failure it rolls that transaction back
                // and closes the connection.
                if (!irasadapter.UpdateTable(ref DbConn, true, "IR8AREC", dic_row, dic_key))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                }

            }

            // Rebinds the grid from the database after all rows are written.
            gvIR8AREC_DataBind();
        }
        #endregion
        #endregion

    }
}
