/*
 * Moves the payroll detail page between the employees of the selected period and loads the
 * employee list it walks. FillEmployees queries the list, sorts it by EMP_NO and stores it in
 * Session["tblEmployee"], together with the position of the current employee in
 * Session["currentIDX"]. The four navigation handlers read that table and index, choose a new row,
 * and write the employee code, period and index back to Session. Each then clears the per-employee
 * caches and redraws the page inside a NewConnection/EndConnection pair. When the employee's
 * termination and last payment dates both fall before the period, a clear-record confirmation
 * popup is shown.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript;
using Lorrerex.Web.Misc;
using EO.Web;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    #region EVENT HANDLER

    public partial class paydetailspecial : EPayrollBasePage, ICallbackEventHandler
    {

        #region METHOD METHOD

        /// <summary>
        /// Next button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnNext_Click(object sender, EventArgs e)
        {
            // Runs these steps in order: pick the new row, publish its code to Session and the
            // page fields, reset the grid, reload inside a connection, then test for a terminated
            // employee. The other three navigation handlers repeat the same sequence.
            lblMessages.Text = "";
            var TblEmployee = (DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;
            var EmpTable = (DataTable)Session["tblEmployee"];
            // A missing or empty stored index counts as 0, the first row.
            var i = Session["currentIDX"] != null && !string.IsNullOrEmpty(Session["currentIDX"].ToString()) ? Convert.ToInt32(Session["currentIDX"].ToString()) : 0;
            // Moving forward stops at the last row. For example, with 5 rows and currentIDX 4, i
            // stays 4 and the same employee is reloaded.
            if (EmpTable != null && i < EmpTable.Rows.Count - 1)
            {
                i++;
            }
            Session["currentIDX"] = i;
            Session["EMPCODE"] = TblEmployee.Rows[i]["EMP_NO"].ToString().Trim();
            Session["PERIOD"] = ddlPeriod1.Text;
            // The trimmed code is the value used for the name lookup, the script count,
            // empIDSelected and the text box. FillEmployees uses empIDSelected to find this
            // employee again after the list is reloaded.
            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (string)Session["PERIOD"];
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

            Session["empIDSelected"] = EMPCODE;
            try
            {
                txtEmployee1.Text = EMPCODE;
                txtName.Value = EMPNAME;
                // Any row still in edit mode would belong to the previous employee, so edit and
                // selection are cancelled before the grids are rebuilt.
                if (gridviewallow.EditIndex >= 0)
                {
                    gridviewallow.EditIndex = -1;
                    gridviewallow.SelectedIndex = -1;
                }
            }
            catch
            {
            }
            // The cached detail tables are nulled so the refresh below starts empty instead of
            // reusing what was held for the previously shown employee.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            // The grid and display refresh, navigation-button state and period-lock check all run
            // while this connection is open. EndConnection comes only after the last of them.
            NewConnection(false);
            InitializeGrid();
            Refresh();
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);
            EndConnection();
            // For INDONESIA the prorate button is hidden again after the refresh.
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;

            }
            Library LibObj = new Library();

            // If the code is still empty, the text box value is used as a fallback before the
            // termination check.
            if (EMPCODE == "")
                EMPCODE = txtEmployee1.Text;

            // PERIOD is expected to be yyyyMM. For example, "202403" passes month "03", day "01"
            // and year "2024", giving the first day of the period.
            DateTime dt = LibObj.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            // A date of 1900-01-01 counts as not set, and either one blocks the popup. The popup
            // appears only when both the termination date and the last payment date are earlier
            // than the first day of the period.
            if (!string.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01") && TERMINATIONDATE < dt && LASTPAYMENTDATE < dt)
            {
                // The popup message shows the employee code, the txtPaid text and the last payment
                // date as dd/MM/yyyy.
                var lblDetailConfirmMessage = (Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1");
                lblDetailConfirmMessage.Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                mpePopupDeleteEmployeeTrx.Show();
            }
        }

        /// <summary>
        /// Move last button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnMoveLast_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";
            var TblEmployee = (DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;
            // i starts at 0 and becomes the last index when rows exist. For example, 12 rows give
            // i = 11.
            var i = 0;
            if (TblEmployee.Rows.Count > 0)
            { i = TblEmployee.Rows.Count - 1; }
            Session["currentIDX"] = i;
            Session["EMPCODE"] = TblEmployee.Rows[i]["EMP_NO"].ToString().Trim();
            Session["PERIOD"] = ddlPeriod1.Text;
            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (string) Session["PERIOD"];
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
            Library LibObj = new Library();

            if (EMPCODE == "")
                EMPCODE = txtEmployee1.Text;

            // The same period-start and termination test is used as in btnNext_Click.
            DateTime dt = LibObj.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            if (!string.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01") && TERMINATIONDATE < dt && LASTPAYMENTDATE < dt)
            {
                var lblDetailConfirmMessage = (Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1");
                lblDetailConfirmMessage.Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                mpePopupDeleteEmployeeTrx.Show();
            }
        }

        /// <summary>
        /// Previous button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnPrevious_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";
            var TblEmployee = (DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;
            var i = Session["currentIDX"] != null && !string.IsNullOrEmpty(Session["currentIDX"].ToString()) ? Convert.ToInt32(Session["currentIDX"].ToString()) : 0;
            // Moving back stops at the first row, so at index 0 the first employee is reloaded.
            if (i > 0)
            {
                i--;
            }
            Session["currentIDX"] = i;
            // The untrimmed code goes into Session["EMPCODE"], while the trimmed copy on the next
            // line is the one used afterwards.
            Session["EMPCODE"] = TblEmployee.Rows[i]["EMP_NO"].ToString();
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
            { }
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
            Library LibObj = new Library();

            if (EMPCODE == "")
                EMPCODE = txtEmployee1.Text;

            DateTime dt = LibObj.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            if (!string.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01") && TERMINATIONDATE < dt && LASTPAYMENTDATE < dt)
            {
                var lblDetailConfirmMessage = (Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1");
                lblDetailConfirmMessage.Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                mpePopupDeleteEmployeeTrx.Show();
            }
        }

        /// <summary>
        /// Move first button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnMoveFirst_Click(object sender, EventArgs e)
        {
            lblMessages.Text = "";
            var TblEmployee = (DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;
            // Both branches leave i at 0, so the first row is always chosen.
            int i = 0;
            if (TblEmployee.Rows.Count > 0)
            { i = 0; } 
            Session["currentIDX"] = i;
            Session["EMPCODE"] = TblEmployee.Rows[i]["EMP_NO"].ToString();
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
            { }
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
            Library LibObj = new Library();

            if (EMPCODE == "")
                EMPCODE = txtEmployee1.Text;

            DateTime dt = LibObj.ResetDateTime(PERIOD.Substring(4,2),"01",PERIOD.Substring(0,4));
            if (!string.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01") && TERMINATIONDATE < dt && LASTPAYMENTDATE < dt)
            {
                var lblDetailConfirmMessage = (Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1");
                lblDetailConfirmMessage.Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                mpePopupDeleteEmployeeTrx.Show();
            }
        }

        /// <summary>
        /// Fill the employee list
        /// </summary>
        protected void FillEmployees()
        {
            DataTable EmpTable = null;
            DataTable tblEmployee = new DataTable();
            // Reuses the existing adapter when there is one, so its state survives between calls.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
            // Opens the database through the adapter only when the page's connection is not
            // already open, and adopts the adapter's connection and transaction.
            if (CONNECTIONS.State != ConnectionState.Open)
            {
                RunObj.OpenDB();
                CONNECTIONS = RunObj.CONNECTIONS;
                TRANSACTIONS = RunObj.TRANSACTIONS;
            }
            // The adapter, its DB object and the page are all pointed at one connection and one
            // transaction, so the employee query runs within the page's current transaction.
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            ((DbConnect)RunObj.DB).dbConn = CONNECTIONS;
            ((DbConnect)RunObj.DB).dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            // Users whose token has SIsResUser "Y" get a list restricted by their own token Empno.
            // Everyone else gets the unrestricted query. Both use the same query fragments,
            // period, cycle and trial mode.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsResUser == "Y")
            {
                if (!RunObj.GetEmployee_TrxTableWithRestrict(XQUERY + UQUERY, PERIOD, CYCLE, TRIALMODE,
                                                             "EMPLOYEE.EMP_NO ", 
                                                             ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno,
                                                             WQUERY, ref tblEmployee))
                    MsgBoxPayroll(Page, MessageIcon.Error, RunObj.ErrMsg);
            }
            else
            {
                // A failed query only shows an error box and execution continues, with tblEmployee
                // possibly left empty.
                if (!RunObj.GetEmployee_TrxTableWithoutRestrict(XQUERY + UQUERY, PERIOD, CYCLE, TRIALMODE,
                                                             "EMPLOYEE.EMP_NO ", WQUERY,
                                                             ref tblEmployee))
                    MsgBoxPayroll(Page, MessageIcon.Error, RunObj.ErrMsg);
            }
            // The sorted copy in EmpTable is what the navigation handlers index into. A failed
            // sort leaves EmpTable null, and the text box is then cleared.
            if (!RunObj.SortTable("EMP_NO", tblEmployee, ref EmpTable))
                MsgBoxPayroll(Page, MessageIcon.Error, RunObj.ErrMsg);
            if (EmpTable != null && EmpTable.Rows.Count > 0)
                txtEmployee1.Text = EmpTable.Rows[0]["EMP_NO"].ToString();
            else
                txtEmployee1.Text = "";
            // The sorted table goes into Session for the navigation handlers to use. It may be
            // null.
            Session["tblEmployee"] = EmpTable;

            /*set back current emp*/
            if (EMPCODE == "-1" || EMPCODE == "" || TRIALMODE == 'T')
            {
                // With no usable current code ("-1" or empty) or in trial mode 'T', the first
                // row's EMP_NO is taken. An empty or null table gives "".
                EMPCODE = ((DataTable)Session["tblEmployee"]) != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0 && ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString().Trim() : "";
            }
            // A code remembered from earlier navigation overrides the choice above whenever it
            // exists.
            if (Session["empIDSelected"] != null)
                EMPCODE = (string)Session["empIDSelected"];

            // Matching is trimmed and case-insensitive. For example, empIDSelected "b07 " matches
            // the rows A01, A02, B07 at index 2, so currentIDX becomes 2.
            var founded = false;
            var iposition = 0;
            for (var i = 0; EmpTable != null && i < EmpTable.Rows.Count; i++)
            {
                if ((EMPCODE != null) && EmpTable.Rows[i]["EMP_NO"].ToString().Trim().ToUpper() == (EMPCODE.Trim().ToUpper()))
                {
                    txtEmployee1.Text = EMPCODE.Trim();
                    iposition = i;
                    founded = true;
                    break;
                }
            }
            if (tblEmployee.Rows.Count > 0 & founded)
            { Session["currentIDX"] = iposition; }
            // When no row matches, the code falls back to the first row's EMP_NO and iposition
            // stays 0.
            if (!founded)
            {
                EMPCODE = ((DataTable)Session["tblEmployee"]) != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0 && ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString().Trim() : "";
            }
            // The name is looked up from the text box, which holds either the matched code or the
            // first row's code.
            txtName.Value = !string.IsNullOrEmpty(txtEmployee1.Text) ? GetEmployeeName(txtEmployee1.Text.Trim()) : "";
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);
            // This assignment always runs, so currentIDX ends as the matched position, or 0 when
            // nothing matched.
            Session["currentIDX"] = iposition;

        }
        #endregion
    }
    #endregion
}
