/*
 * These are the navigation handlers and employee-list loader for a payroll bonus detail page,
 * built around an employee table cached in session as "tblEmployee" and a position cached as
 * "currentIDX". Each of the four buttons chooses a row index and writes the employee code and
 * period to session. It then fills the header fields, drops the detail tables cached for the
 * previous employee, and reloads grids and button state between NewConnection(false) and
 * EndConnection. Each then shows a confirmation popup when the employee's termination and last
 * payment dates both fall before the first day of the selected period. FillEmployees builds the
 * sorted table and the starting position that the buttons step through.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Net.NetworkInformation;
using System.Web.Services;
using Lorrerex.PayrollScript;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Dynamic;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Moves one row forward in the cached employee table and stops on the last row rather than
        /// wrapping.
        /// </summary>
        protected void btnNext_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";

            // dt and Empdatatable are the same session object, so the bounds check below also
            // covers the row read from dt.
            System.Data.DataTable dt = (System.Data.DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;
            System.Data.DataTable Empdatatable = (System.Data.DataTable)Session["tblEmployee"];
            // A missing or empty session index counts as position 0.
            int li_rows = Session["currentIDX"] != null && !string.IsNullOrEmpty(Session["currentIDX"].ToString()) ? Convert.ToInt32(Session["currentIDX"].ToString()) : 0;

            // With 5 rows, index 2 becomes 3, while index 4 stays at 4 because it is already the
            // last row.
            if (Empdatatable != null && li_rows < Empdatatable.Rows.Count - 1)
            {
                li_rows = li_rows + 1;
            }
            Session["currentIDX"] = li_rows;
            Session["EMPCODE"] = dt.Rows[li_rows]["EMP_NO"].ToString().Trim();
            Session["PERIOD"] = ddlPeriod1.Text;

            // The page fields are read back from session, so the reload calls below see the newly
            // selected employee and period.
            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (string)Session["PERIOD"];           
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

            Session["empIDSelected"] = EMPCODE;

            try
            {
                txtEmployee1.Text = EMPCODE;
                txtName.Value = EMPNAME;

                // Any row left in edit mode is reset so the next employee's grid opens in read
                // mode.
                if (gridviewallow.EditIndex >= 0)
                {
                    gridviewallow.EditIndex = -1;
                    gridviewallow.SelectedIndex = -1;
                }
            }
            catch
            {
            }

            // The detail tables cached for the previous employee are cleared before the reload
            // calls run.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            // The reload steps run in this order inside one connection: grid setup, data refresh,
            // display, navigation buttons, then the lock check for the period.
            NewConnection(false);

            InitializeGrid();
            Refresh();
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);

            EndConnection();

            
            
            // This runs after the reload, so for a session country of INDONESIA the prorate button
            // ends up hidden.
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
            }

            Library lib = new Library();

            // If the session code came out empty, the text box value is used for the termination
            // check.
            if (EMPCODE == "")
            {
                EMPCODE = txtEmployee1.Text;
            }

            // PERIOD must hold at least six characters in year-then-month order, or Substring
            // throws. For example, "202403" passes month "03", day "01" and year "2024", and pd is
            // compared as the period's first day.
            DateTime pd = lib.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));

            // 1900-01-01 marks an unset date, and both dates must be set and earlier than pd. With
            // period 202403, termination 2024-01-15 and last payment 2024-02-10 raise the popup,
            // but a last payment of 2024-03-05 does not.
            if (!String.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01")
                    && TERMINATIONDATE < pd && LASTPAYMENTDATE < pd)
            {
                Label myLabel1 = (Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1");
                // The message joins the employee code, the text of txtPaid and the last payment
                // date formatted as day/month/year.
                myLabel1.Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");

                mpePopupDeleteEmployeeTrx.Show();
            }
        }

        /// <summary>
        /// Jumps to the final row of the cached table. For example, with 12 rows the index becomes
        /// 11.
        /// </summary>
        protected void btnMoveLast_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";

            System.Data.DataTable dt = (System.Data.DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;
            int li_rows = 0;

            // li_rows starts at 0 and only moves to the last index when the table has rows.
            if (dt.Rows.Count > 0)
            {
                li_rows = dt.Rows.Count - 1;
            }
            Session["currentIDX"] = li_rows;
            Session["EMPCODE"] = dt.Rows[li_rows]["EMP_NO"].ToString().Trim();
            Session["PERIOD"] = ddlPeriod1.Text;

            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (string)Session["PERIOD"];          
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

            Session["empIDSelected"] = EMPCODE;

            try
            {
                txtEmployee1.Text = EMPCODE;
                txtName.Value = EMPNAME;

                if (gridviewallow.EditIndex >= 0)
                {
                    gridviewallow.EditIndex = -1;
                    gridviewallow.SelectedIndex = -1;
                }
            }
            catch
            {
            }

            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            NewConnection(false);

            InitializeGrid();
            Refresh();
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);

            EndConnection();
           
            
            
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
            }

            Library lib = new Library();

            if (EMPCODE == "")
            {
                EMPCODE = txtEmployee1.Text;
            }

            DateTime pd = lib.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));

            if (!String.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01")
                    && TERMINATIONDATE < pd && LASTPAYMENTDATE < pd)
            {
                Label myLabel1 = (Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1");
                myLabel1.Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");

                mpePopupDeleteEmployeeTrx.Show();
            }
        }

        /// <summary>
        /// Moves one row back and stops at index 0 rather than wrapping to the end.
        /// </summary>
        protected void btnPrevious_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";

            System.Data.DataTable dt = (System.Data.DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;
            int li_rows = Session["currentIDX"] != null && !string.IsNullOrEmpty(Session["currentIDX"].ToString()) ? Convert.ToInt32(Session["currentIDX"].ToString()) : 0;

            if (li_rows > 0)
            {
                li_rows = li_rows - 1;
            }

            Session["currentIDX"] = li_rows;
            // Unlike the next and last handlers, the session code is stored untrimmed here and
            // only trimmed when copied into EMPCODE.
            Session["EMPCODE"] = dt.Rows[li_rows]["EMP_NO"].ToString();
            Session["PERIOD"] = ddlPeriod1.Text;

            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (string)Session["PERIOD"];            
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

            Session["empIDSelected"] = EMPCODE;

            try
            {
                txtEmployee1.Text = EMPCODE;
                txtName.Value = EMPNAME;
            }
            catch
            {
            }

            // Here the edit-mode reset sits outside the try block, so an exception in it is not
            // swallowed.
            if (gridviewallow.EditIndex >= 0)
            {
                gridviewallow.EditIndex = -1;
                gridviewallow.SelectedIndex = -1;
            }

            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            NewConnection(false);

            InitializeGrid();
            Refresh();
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);

            EndConnection();

            
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
            }


            Library lib = new Library();

            if (EMPCODE == "")
            {
                EMPCODE = txtEmployee1.Text;
            }

            DateTime pd = lib.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));

            if (!String.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01")
                    && TERMINATIONDATE < pd && LASTPAYMENTDATE < pd)
            {
                Label myLabel1 = (Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1");
                myLabel1.Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");

                mpePopupDeleteEmployeeTrx.Show();
            }

        }

        /// <summary>
        /// Always selects index 0; the row-count check leaves the index unchanged either way.
        /// </summary>
        protected void btnMoveFirst_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";

            System.Data.DataTable dt = (System.Data.DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;
            int li_rows = 0;

            if (dt.Rows.Count > 0)
            {
                li_rows = 0;
            }
            Session["currentIDX"] = li_rows;
            Session["EMPCODE"] = dt.Rows[li_rows]["EMP_NO"].ToString();
            Session["PERIOD"] = ddlPeriod1.Text;

            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (string)Session["PERIOD"];            
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

            Session["empIDSelected"] = EMPCODE;

            try
            {
                txtEmployee1.Text = EMPCODE;
                txtName.Value = EMPNAME;
            }
            catch
            {
            }

            if (gridviewallow.EditIndex >= 0)
            {
                gridviewallow.EditIndex = -1;
                gridviewallow.SelectedIndex = -1;
            }

            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            NewConnection(false);

            InitializeGrid();
            Refresh();
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);

            EndConnection();

           
            
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
            }

            Library lib = new Library();

            if (EMPCODE == "")
            {
                EMPCODE = txtEmployee1.Text;
            }

            DateTime pd = lib.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));

            if (!String.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01")
                    && TERMINATIONDATE < pd && LASTPAYMENTDATE < pd)
            {
                Label myLabel1 = (Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1");
                myLabel1.Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");

                mpePopupDeleteEmployeeTrx.Show();
            }
        }


        /// <summary>
        /// Loads the employee list for the current period, cycle and mode, sorts it by EMP_NO,
        /// stores it in session and works out which row is current.
        /// </summary>
        protected void FillEmployees()
        {
            DataTable dt = null;
            DataTable dt2 = new DataTable();

            // An adapter kept from an earlier call is reused; one is only created when none
            // exists.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;

            // When the page's shared connection is not open, the adapter opens the database and
            // the page adopts its connection and transaction.
            if (CONNECTIONS.State != System.Data.ConnectionState.Open)
            {
                RunObj.OpenDB();
                CONNECTIONS = RunObj.CONNECTIONS;
                TRANSACTIONS = RunObj.TRANSACTIONS;
            }

            // The page's connection and transaction are pushed onto the adapter and its DB object,
            // so the queries below run on that same connection and transaction.
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // For a user whose token marks it as restricted, the query also takes the token's
            // Empno; otherwise the unrestricted query runs. A failed query shows the adapter's
            // error message.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsResUser == "Y")
            {
                if (!RunObj.GetEmployee_TrxTableWithRestrict(XQUERY + UQUERY, PERIOD, CYCLE, TRIALMODE, "EMPLOYEE.EMP_NO ", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno, WQUERY, ref dt2))
                    MsgBoxPayroll(Page, MessageIcon.Error, RunObj.ErrMsg);
            }
            else
            {
                if (!RunObj.GetEmployee_TrxTableWithoutRestrict(XQUERY + UQUERY, PERIOD, CYCLE, TRIALMODE, "EMPLOYEE.EMP_NO ", WQUERY, ref dt2))
                    MsgBoxPayroll(Page, MessageIcon.Error, RunObj.ErrMsg);
            }

            // The stored table is the copy sorted by EMP_NO. The search below runs over the same
            // sorted copy, so the position found matches the stored list.
            if (!RunObj.SortTable("EMP_NO", dt2, ref dt))
                MsgBoxPayroll(Page, MessageIcon.Error, RunObj.ErrMsg);

            if (dt != null && dt.Rows.Count > 0)
            {
                // The box starts with the first sorted code and is overwritten below if a matching
                // employee is found.
                txtEmployee1.Text = dt != null && dt.Rows.Count > 0 ? dt.Rows[0]["EMP_NO"].ToString() : "";
            }
            else
            {
                txtEmployee1.Text = "";
            }

            Session["tblEmployee"] = dt;

            // An unset code, a code of "-1" or trial mode 'T' falls back to the first row of the
            // stored table, or to an empty string when it has no rows.
            if (EMPCODE == "-1" || EMPCODE == "" || TRIALMODE == 'T')
            {
                EMPCODE = ((Session["tblEmployee"] != null) && (((DataTable)Session["tblEmployee"]).Rows.Count > 0) && (((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null)) ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString().Trim() : "";
            }

            // A code selected earlier by the navigation handlers overrides the default, so a
            // reload reopens at that same employee.
            if (Session["empIDSelected"]!=null) 
            {
                EMPCODE = (string)Session["empIDSelected"];
            }

            bool bemp = false; int idx = 0;
            // Matching trims and upper-cases both sides, and the first match wins. For example,
            // with A001, B002, C003 and a selected "b002", idx becomes 1.
            for (int i = 0; dt != null && i < dt.Rows.Count; i++)
            {
                if (EMPCODE != null && dt.Rows[i]["EMP_NO"].ToString().Trim().ToUpper() == EMPCODE.Trim().ToUpper())
                {
                    txtEmployee1.Text = EMPCODE.Trim();
                    idx = i;
                    bemp = true;
                    break;
                }
            }

            // This checks the row count of the unsorted query result dt2 with a non-short-circuit
            // AND, so both operands are always evaluated.
            if (dt2.Rows.Count > 0 & bemp)
            {
                Session["currentIDX"] = idx;
            }

            // When no row matches, EMPCODE falls back to the first row, and idx stays 0 to point
            // at that same row.
            if (!bemp)
            {
                EMPCODE = ((Session["tblEmployee"] != null) && (((DataTable)Session["tblEmployee"]).Rows.Count > 0) && (((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null)) ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString().Trim() : "";
            }

            // The name comes from the text box, which holds the matched code or the first code, or
            // is empty when the table has no rows.
            txtName.Value = !string.IsNullOrEmpty(txtEmployee1.Text) ? GetEmployeeName(txtEmployee1.Text.Trim()) : "";
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

            // idx is written whether or not a match was found, so a missing employee leaves the
            // position at 0.
            Session["currentIDX"] = idx;
        }
    }
}
