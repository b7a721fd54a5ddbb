/*
 * Lets a user step through a sorted list of employees held in session and builds an Excel pay
 * summary for the selected employee. FillEmployees loads and sorts the employee list, stores it as
 * Session["tblEmployee"] and records the selected employee's position in Session["currentIDX"].
 * The four navigation handlers read that table and index, pick a new row, store the new employee
 * code and period in session and page fields, and rebuild the page between NewConnection and
 * EndConnection. CreateReport calls LoadData, which runs seven parameterised queries for the
 * current EMPCODE, PERIOD and CYCLE and returns them as named tables that fill a FlexCel template.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Core;
using System.Data.OleDb;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region navigation button event
        /// <summary>
        /// Moves to the next employee in the session table, staying on the last row when already
        /// there. With 10 rows, index 3 becomes 4 and index 9 stays 9.
        /// </summary>
        protected void btnNext_Click(Object sender, EventArgs e)
        {
            DataTable mirrorlist;

            mirrorlist = (DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;

            DataTable tblEmployee = (DataTable)Session["tblEmployee"];
            // A missing or empty session index counts as 0, the first row.
            int idx = Session["currentIDX"] != null && !string.IsNullOrEmpty(Session["currentIDX"].ToString()) ? Convert.ToInt32(Session["currentIDX"].ToString()) : 0;

            if (tblEmployee != null)
            {
                // Clamps at Rows.Count - 1; when the table is null the index is left as it was.
                if (idx < tblEmployee.Rows.Count - 1)
                {
                    idx++;
                }
            }

            Session["currentIDX"] = idx;

            // The code is read from the row at the new index, so the table's sort order set in
            // FillEmployees decides which employee comes next.
            Session["EMPCODE"] = mirrorlist.Rows[idx]["EMP_NO"].ToString().Trim();
            Session["PERIOD"] = ddlPeriod1.Text;

            // Page fields are reloaded from session here because the grid and display refreshes
            // below read EMPCODE, EMPNAME and PERIOD.
            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (String)Session["PERIOD"];
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);
            // for default employee when user come back paydetail Modula Or Paydetail E
            Session["empIDSelected"] = EMPCODE;
            try
            {
                txtEmployee1.Text = EMPCODE;
                txtName.Value = EMPNAME;

                // Leaves edit mode on the allowance grid so no row stays open for editing when the
                // grid is rebound to another employee.
                if (gridviewallow.EditIndex >= 0)
                {
                    gridviewallow.EditIndex = -1;
                    gridviewallow.SelectedIndex = -1;
                }
            }

            catch
            {
            }
            // Clears the per-employee tables held for the previous employee before the grids are
            // rebuilt.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            // The grid, display, navigation-button and lock-period checks all run on this
            // connection, which is closed only after CheckLockPeriod.
            NewConnection(false);

            InitializeGrid();
            Refresh();
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);

            EndConnection();
            // Runs after EndConnection, outside the shared connection.
            DoCheckExpiredEmployee();
            // For Indonesia, the prorate button and the MSO2 box are hidden and FWL2 is widened to
            // 90% to fill the space.
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
                txtMSO2.Visible = false;
                txtFWL2.Width = Unit.Percentage(90);                
            }
        }

        /// <summary>
        /// Jumps to the last employee: with 10 rows the index becomes 9.
        /// </summary>
        protected void btnMoveLast_Click(Object sender, EventArgs e)
        {
            DataTable mirrorlist;

            mirrorlist = (DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;

            int idx = 0;
            // A zero row count leaves the index at 0.
            if (mirrorlist.Rows.Count > 0)
            {
                idx = mirrorlist.Rows.Count - 1;
            }
            Session["currentIDX"] = idx;

            Session["EMPCODE"] = mirrorlist.Rows[idx]["EMP_NO"].ToString().Trim();
            Session["PERIOD"] = ddlPeriod1.Text;

            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (String)Session["PERIOD"];
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);
            // for default employee when user come back paydetail Modula Or Paydetail E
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
            DoCheckExpiredEmployee();
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
                txtMSO2.Visible = false;
                txtFWL2.Width = Unit.Percentage(90);
            }
        }

        /// <summary>
        /// Moves to the previous employee, staying at 0 when already on the first row. Index 4
        /// becomes 3 and index 0 stays 0.
        /// </summary>
        protected void btnPrevious_Click(Object sender, EventArgs e)
        {
            DataTable mirrorlist;
            int idx;

            mirrorlist = (DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;
            idx = Session["currentIDX"] != null && !string.IsNullOrEmpty(Session["currentIDX"].ToString()) ? Convert.ToInt32(Session["currentIDX"].ToString()) : 0;
            if (idx > 0)
            {
                idx = idx - 1;
            }
            Session["currentIDX"] = idx;

            // The session keeps the untrimmed EMP_NO here; the trimmed copy goes into the EMPCODE
            // field on the next line.
            Session["EMPCODE"] = mirrorlist.Rows[idx]["EMP_NO"].ToString();
            Session["PERIOD"] = ddlPeriod1.Text;
            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (String)Session["PERIOD"];
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);
            // for default employee when user come back paydetail Modula Or Paydetail E
            Session["empIDSelected"] = EMPCODE;

            try
            {
                txtEmployee1.Text = EMPCODE;
                txtName.Value = EMPNAME;
            }

            catch
            {
            }

            // In this handler the grid edit reset runs outside the try block, so an exception here
            // is not swallowed.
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
            DoCheckExpiredEmployee();
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
                txtMSO2.Visible = false;
                txtFWL2.Width = Unit.Percentage(90);
            }
        }

        /// <summary>
        /// Jumps to the first employee; the index is 0 whatever the row count.
        /// </summary>
        protected void btnMoveFirst_Click(Object sender, EventArgs e)
        {
            DataTable mirrorlist;

            mirrorlist = (DataTable)Session["tblEmployee"];
            Session["bRowEditing"] = false;

            int idx;
            idx = 0;
            if (mirrorlist.Rows.Count > 0)
            {
                idx = 0;
            }
            Session["currentIDX"] = idx;

            Session["EMPCODE"] = mirrorlist.Rows[idx]["EMP_NO"].ToString();

            Session["PERIOD"] = ddlPeriod1.Text;
            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            EMPNAME = GetEmployeeName(EMPCODE);
            PERIOD = (String)Session["PERIOD"];
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);
            // for default employee when user come back paydetail Modula Or Paydetail E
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
            DoCheckExpiredEmployee();
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
                txtMSO2.Visible = false;
                txtFWL2.Width = Unit.Percentage(90);
            }
        }

        /// <summary>
        /// Builds the employee list for the current period, cycle and trial mode, stores it in
        /// session and works out which employee and index are current.
        /// </summary>
        protected void FillEmployees()
        {
            DataTable mirrorlist = null, dtEmployee;
            dtEmployee = new DataTable();

            // Reuses the existing run adapter if there is one and creates it only the first time.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
            // When the page connection is not open, the adapter opens its own and the page adopts
            // that connection and transaction. The following lines then point the adapter and its
            // DB helper at the same pair, so every query here shares one transaction.
            if (CONNECTIONS.State != ConnectionState.Open)
            {
                RunObj.OpenDB();
                CONNECTIONS = RunObj.CONNECTIONS;
                TRANSACTIONS = RunObj.TRANSACTIONS;
            }
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;

            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // With this setting on, WQUERY is cleared, so no extra filter goes to the employee
            // queries below.
            if (EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
            {
                WQUERY = string.Empty;
            }

            // Restricted users (SIsResUser "Y") get a list limited with their own Empno from the
            // token; other users get the unrestricted list. A failure shows the adapter's error
            // and the method carries on with whatever dtEmployee holds.
            if (((EPayrollToken)Session["EPayrollToken"]).SIsResUser == "Y")
            {
                if (!RunObj.GetEmployee_TrxTableWithRestrict(XQUERY + UQUERY, PERIOD, CYCLE, TRIALMODE,
                    "EMPLOYEE.EMP_NO ", ((EPayrollToken)Session["EPayrollToken"]).Empno, WQUERY, ref dtEmployee))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error,
                                RunObj.ErrMsg, false);
                }
            }
            else
            {
                if (!RunObj.GetEmployee_TrxTableWithoutRestrict(XQUERY + UQUERY, PERIOD, CYCLE, TRIALMODE
                    , "EMPLOYEE.EMP_NO ", WQUERY, ref dtEmployee))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error,
                                RunObj.ErrMsg, false);
                }
            }
            // Sorting by EMP_NO fixes the row order that the navigation handlers use as their
            // index.
            if (!RunObj.SortTable("EMP_NO", dtEmployee, ref mirrorlist))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, RunObj.ErrMsg, false);
            }
            // The text box defaults to the first employee, or is blanked when the list is empty.
            if (mirrorlist != null && mirrorlist.Rows.Count > 0)
            {
                txtEmployee1.Text = mirrorlist != null && mirrorlist.Rows.Count > 0 ? mirrorlist.Rows[0]["EMP_NO"].ToString() : "";
            }
            else
            {
                txtEmployee1.Text = "";
            }
            // The navigation handlers read this table back from session to pick employees by
            // index.
            Session["tblEmployee"] = mirrorlist;
            #region Employee
            // A code of "-1", an empty code or trial mode 'T' falls back to the first employee in
            // the sorted list.
            if (EMPCODE == "-1" || EMPCODE == "" || TRIALMODE == 'T')
            {
                EMPCODE = Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0 && ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString().Trim() : "";
            }
            // An employee remembered by a navigation handler takes precedence over that default.
            if (Session["empIDSelected"] != null)
            {
                EMPCODE = (string)(Session["empIDSelected"]);
            }
            #endregion

            Boolean isFound = false;
            int currentIdx = 0;
            // Finds the current code by a trimmed, upper-cased comparison and stops at the first
            // match. Both the index and the text box come from that row.
            for (int i = 0; mirrorlist != null && i < mirrorlist.Rows.Count; i++)
            {
                if (EMPCODE != null && mirrorlist.Rows[i]["EMP_NO"].ToString().Trim().ToUpper() == EMPCODE.Trim().ToUpper())
                {
                    txtEmployee1.Text = EMPCODE.Trim();
                    currentIdx = i;
                    isFound = true;
                    break;
                }
            }
            // for default employee when user come back paydetail Modula Or Paydetail E
            if (dtEmployee.Rows.Count > 0 & isFound)
            {
                Session["currentIDX"] = currentIdx;
            }

            // When the remembered code is not in the list, for example after changing period, the
            // first employee is used and currentIdx stays 0.
            if (!isFound)
            {
                EMPCODE = Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0 && ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString().Trim() : "";
            }
            // The name is looked up from the text box value, which by now holds the matched code
            // or the first row's code.
            txtName.Value = !string.IsNullOrEmpty(txtEmployee1.Text) ? GetEmployeeName(txtEmployee1.Text.Trim()) : "";
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);
            // Always written, so an unmatched employee leaves the stored index at 0, in step with
            // the fallback EMPCODE above.
            Session["currentIDX"] = currentIdx;
        }
        #endregion

        #region Report Methods
        /// <summary>
        /// Gathers every table the pay summary template needs for one employee, period and cycle,
        /// and returns them in a DataSet.
        /// </summary>
        public DataSet LoadData()
        {
            paydetail pPay = new paydetail();
            pPay._sCompanyName = pPay._sCompanyName = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            OpenDB();
            Dictionary<string, object> PARAMVALUES1;
            String SQLPY, SQLOT, SQLNPL, SQLRD, SQLSHT, SQLALLOW, SQLIMG;
            DataTable dtPSUMMARY = new DataTable();
            DataTable dtOVERTIME = new DataTable();
            DataTable dtNPL = new DataTable();
            DataTable dtRESTDAY = new DataTable();
            DataTable dtSHIFT = new DataTable();
            DataTable dtALLOWANCE = new DataTable();
            DataTable dtIMAGES = new DataTable();
            // All seven queries bind these three named values; DB.GetParamSyntax supplies the
            // parameter prefix the database expects.
            PARAMVALUES1 = new Dictionary<string, object>();
            PARAMVALUES1.Add("PERIOD", PERIOD);
            PARAMVALUES1.Add("CYCLE", CYCLE);
            PARAMVALUES1.Add("EMPCODE", EMPCODE);
            #region SQLPY
            NewConnection(false);
            // One summary row per distinct key; employee details come from correlated subqueries
            // on EMPLOYEE. Each amount is read from the P_HTRX row with a given PAYCODE and
            // TRIAL_RUN 'F', passed through DoEncryptDecrypt. CYCLERAN and PAY_TYPE1 start empty
            // and are filled in the loop below. DEPARTMENT is built as "(code)description" from
            // CODE rows of category DEP.
            SQLPY = "SELECT DISTINCT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.TRIAL_RUN AS TRIAL_MODE, " +
                    "(SELECT '') AS CYCLERAN, " +
                    "(SELECT '') AS PAY_TYPE1, " +
                    "(SELECT EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS EMP_NAME, " +
                    "(SELECT PAY_GROUP FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS PAY_GROUP, " +
                    "(SELECT PAY_TYPE FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS PAY_TYPE2, " +
                    "(SELECT FUND_LEVY FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS CPFLEVY, " +
                    "(SELECT CONVERT(DATETIME, HIRED_DATE, 111) FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS HIRED_DATE, " +
                    "(SELECT CONVERT(DATETIME, TERMINATION_DATE, 111) FROM EMPLOYEE E WHERE E.EMP_NO=P.EMPCODE) AS TERMINATION_DATE, " +
                    "(SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='CPFEMP' AND X.TRIAL_RUN='F') AS CPF_EMPLOYER, " +
                    "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='CPFEMP' AND X.TRIAL_RUN='F') AS CPF_EMPLOYEE, " +
                    "(SELECT " + DoEncryptDecrypt("DAILYRATE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='BASIC' AND X.TRIAL_RUN='F') AS DAILY_RATE, " +
                    "(SELECT " + DoEncryptDecrypt("HOURLYRATE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='BASIC' AND X.TRIAL_RUN='F') AS HOURLY_RATE, " +
                    "(SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='SDF' AND X.TRIAL_RUN='F') AS SDF, " +
                    "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='FWL' AND X.TRIAL_RUN='F') AS FWL, " +
                    "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='TOTAL_ALLOWANCE' AND X.TRIAL_RUN='F') AS TOTAL_ALLOWANCE, " +
                    "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='TOTAL_DEDUCTION' AND X.TRIAL_RUN='F') AS TOTAL_DEDUCTION, " +
                    "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='CPF_WAGE' AND X.TRIAL_RUN='F') AS CPF_WAGE, " +
                    "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='GROSS_WAGE' AND X.TRIAL_RUN='F') AS GROSS_WAGE, " +
                    "(SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX X WHERE X.PERIOD=P.PERIOD AND X.CYCLE=P.CYCLE AND X.EMPCODE=P.EMPCODE AND X.PAYCODE='NETT_WAGE' AND X.TRIAL_RUN='F') AS NETT_WAGE, " +
                    "(SELECT DISTINCT '('+RTRIM(CODE.CODE)+')'+CODE.[DESC] FROM CODE WHERE CODE.CODE=P.DEPARTMENT AND CODE.CATEGORY='DEP') DEPARTMENT " +
                    "FROM P_HTRX P WHERE P.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND P.CYCLE=" + DB.GetParamSyntax() + "CYCLE AND P.EMPCODE=" + DB.GetParamSyntax() + "EMPCODE ";
            #endregion


            #region SQLOT
            // The overtime, NPL, rest-day and shift queries differ only in their code alias and
            // TRANSTYPE filter. RATE and AMT_EE are read through DoEncryptDecryptWithAlias.
            SQLOT = "SELECT DISTINCT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS OTCODE, P.FREQUENCY AS FREQ, " + DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT " +
                    "FROM P_HTRX P WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE='OVERTIME'";
            #endregion

            #region SQLNPL
            // NPL covers three transaction types: NPL_DAY, NPL_HOUR and ABSENT.
            SQLNPL = "SELECT DISTINCT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS NPLCODE, P.FREQUENCY AS FREQ, " + DoEncryptDecryptWithAlias("P.RATE") + " AS RATE," + DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT " +
                    "FROM P_HTRX P WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE IN ('NPL_DAY', 'NPL_HOUR', 'ABSENT')";
            #endregion

            #region SQLRD
            SQLRD = "SELECT DISTINCT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS RDCODE, P.FREQUENCY AS FREQ, " + DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT " +
                    "FROM P_HTRX P WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE='RESTDAY'";
            #endregion

            #region SQLSHT
            SQLSHT = "SELECT DISTINCT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS SFCODE, P.FREQUENCY AS FREQ," + DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT " +
                    "FROM P_HTRX P WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND TRANSTYPE='SHIFT'";
            #endregion

            #region SQLALLOW
            // Allowance rows are not DISTINCT and are ordered by the stored P.AMT_EE column,
            // descending. DESCR and CPF_TYPE may be replaced from the allowance master below.
            SQLALLOW = "SELECT P.EMPCODE AS EMP_NO, P.PERIOD, P.CYCLE, P.PAYCODE AS ALLOW_CODE, P.DESCR, P.CPFTYPE AS CPF_TYPE, P.FCURR_CODE AS FCURR, P.EXCHANGE_RATE AS EX_RATE, P.FREQUENCY AS FREQ, " + DoEncryptDecryptWithAlias("P.RATE") + " AS RATE, " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AS AMOUNT, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " AS FAMOUNT FROM P_HTRX P WHERE P.TRANSTYPE='ALLOW' AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE ORDER BY P.AMT_EE DESC";
            #endregion

            #region SQLIMG
            // The period and cycle parameters are echoed back as columns, so the logo row carries
            // the same keys as the other tables.
            SQLIMG = "SELECT DISTINCT C.PHOTOGRAPH AS LOGO, (SELECT " + DB.GetParamSyntax() + "PERIOD) AS PERIOD,  (SELECT " + DB.GetParamSyntax() + "CYCLE) AS CYCLE,E.EMP_NO AS EMPCODE FROM COMPANIES C INNER JOIN EMPLOYEE E ON C.COMPANYCODE=E.COMPANYCODE WHERE E.EMP_NO = " + DB.GetParamSyntax() + "EMPCODE ";
            #endregion

            // Fill order matches the table order in the DataSet built below, where positions 0 to
            // 6 receive their names.
            DB.FillTable(SQLPY, true, ref dtPSUMMARY, PARAMVALUES1);
            DB.FillTable(SQLOT, true, ref dtOVERTIME, PARAMVALUES1);
            DB.FillTable(SQLNPL, true, ref dtNPL, PARAMVALUES1);
            DB.FillTable(SQLRD, true, ref dtRESTDAY, PARAMVALUES1);
            DB.FillTable(SQLSHT, true, ref dtSHIFT, PARAMVALUES1);
            DB.FillTable(SQLALLOW, true, ref dtALLOWANCE, PARAMVALUES1);
            DB.FillTable(SQLIMG, true, ref dtIMAGES, PARAMVALUES1);


            Library Lb = new Library();
            _ALLOWNCE AW;
            DataRow dr;

            // Fills the placeholder columns: PAY_TYPE1 from GetPaidType and CYCLERAN from
            // GetOtherCycle, upper-cased or "-" when blank. TRIAL_MODE 'T' becomes "YES" and
            // anything else "NO", and EMP_NAME is upper-cased.
            for (int i = 0; i < dtPSUMMARY.Rows.Count; i++)
            {
                if (GetPaidType() != null && GetPaidType().Trim() != "")
                    dtPSUMMARY.Rows[i]["PAY_TYPE1"] = GetPaidType().Trim().ToUpper();
                else
                    dtPSUMMARY.Rows[i]["PAY_TYPE1"] = "-";

                if (GetOtherCycle() != null && GetOtherCycle().Trim() != "")
                    dtPSUMMARY.Rows[i]["CYCLERAN"] = GetOtherCycle().Trim().ToUpper();
                else
                    dtPSUMMARY.Rows[i]["CYCLERAN"] = "-";

                if (dtPSUMMARY.Rows[i]["TRIAL_MODE"].ToString().Trim().ToUpper() == "T")
                    dtPSUMMARY.Rows[i]["TRIAL_MODE"] = "YES";
                else
                    dtPSUMMARY.Rows[i]["TRIAL_MODE"] = "NO";

                if (dtPSUMMARY.Rows[i]["EMP_NAME"] != null && dtPSUMMARY.Rows[i]["EMP_NAME"].ToString().Trim() != "")
                {
                    dtPSUMMARY.Rows[i]["EMP_NAME"] = dtPSUMMARY.Rows[i]["EMP_NAME"].ToString().Trim().ToUpper();
                }
            }

            // One allowance-master object is shared across rows on the page's connection and
            // transaction, and any previously loaded data is cleared before each lookup. It is
            // keyed by allowance code and the first four characters of PERIOD. When the lookup
            // fails, the row keeps the description and CPF type from P_HTRX.
            AW = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            for (int j = 0; j < dtALLOWANCE.Rows.Count; j++)
            {
                if (AW != null)
                    if (AW.RowCount > 0)
                        AW.ClearDataSet();

                if (AW.LoadByKey(dtALLOWANCE.Rows[j]["ALLOW_CODE"].ToString().Trim(), PERIOD.Substring(0, 4)))
                {
                    if (AW.DESC != null && AW.DESC.ToString().Trim() != "")
                        dtALLOWANCE.Rows[j]["DESCR"] = AW.DESC.ToString().Trim();
                    else
                        dtALLOWANCE.Rows[j]["DESCR"] = "-";

                    if (AW.IS_FUND != null && AW.IS_FUND.ToString().Trim() != "")
                        dtALLOWANCE.Rows[j]["CPF_TYPE"] = AW.IS_FUND.ToString().Trim();
                    else
                        dtALLOWANCE.Rows[j]["CPF_TYPE"] = "-";
                }
                // Null exchange rates and amounts become "0", so the FAMOUNT product below works
                // out to 0 instead of failing to convert.
                if (dtALLOWANCE.Rows[j]["EX_RATE"] == null || dtALLOWANCE.Rows[j]["EX_RATE"] == DBNull.Value)
                    dtALLOWANCE.Rows[j]["EX_RATE"] = "0";
                if (dtALLOWANCE.Rows[j]["AMOUNT"] == null || dtALLOWANCE.Rows[j]["AMOUNT"] == DBNull.Value)
                    dtALLOWANCE.Rows[j]["AMOUNT"] = "0";
                // FAMOUNT is derived as EX_RATE × AMOUNT when empty. DBNull.ToString() returns "",
                // so a database null also takes the second branch. EX_RATE 1.5 and AMOUNT 200 give
                // 300.
                if (dtALLOWANCE.Rows[j]["FAMOUNT"] == null)
                    dtALLOWANCE.Rows[j]["FAMOUNT"] = Convert.ToDouble(dtALLOWANCE.Rows[j]["EX_RATE"]) * Convert.ToDouble(dtALLOWANCE.Rows[j]["AMOUNT"]);
                else
                    if (dtALLOWANCE.Rows[j]["FAMOUNT"].ToString().Trim() == "")
                        dtALLOWANCE.Rows[j]["FAMOUNT"] = Convert.ToDouble(dtALLOWANCE.Rows[j]["EX_RATE"]) * Convert.ToDouble(dtALLOWANCE.Rows[j]["AMOUNT"]);
            }
            AW = null;

            // Adds a synthetic BASIC SALARY row with days worked as FREQ and the basic salary as
            // AMOUNT. Columns it does not set stay DBNull.
            dr = dtALLOWANCE.NewRow();

            dr["ALLOW_CODE"] = "BASIC";
            dr["DESCR"] = "BASIC SALARY";
            dr["CPF_TYPE"] = "O";
            dr["FCURR"] = "";
            dr["FREQ"] = Convert.ToDouble(GetDaysWorked());
            dr["AMOUNT"] = GetBasicSalary().ToString();
            dr["EMP_NO"] = EMPCODE.Trim();
            dr["PERIOD"] = PERIOD;
            dr["CYCLE"] = CYCLE;

            // Inserted at index 0 so basic salary heads the allowance list, ahead of the
            // amount-ordered rows from the query.
            dtALLOWANCE.Rows.InsertAt(dr, 0);

            // FlexCelReport.AddTable registers each table under its TableName, so the names set
            // below are the ones the template refers to.
            DataSet doDs = new DataSet()
            {
                Tables = { dtPSUMMARY, dtOVERTIME, dtNPL, dtRESTDAY, dtSHIFT, dtALLOWANCE, dtIMAGES },
            };
            doDs.Tables[0].TableName = "dtPSUMMARY";
            doDs.Tables[1].TableName = "dtOVERTIME";
            doDs.Tables[2].TableName = "dtNPL";
            doDs.Tables[3].TableName = "dtRESTDAY";
            doDs.Tables[4].TableName = "dtSHIFT";
            doDs.Tables[5].TableName = "dtALLOWANCE";
            doDs.Tables[6].TableName = "dtIMAGES";
            // Marks every row, including the edited and inserted ones, as unchanged.
            doDs.AcceptChanges();

            EndConnection();

            return doDs;
        }

        /// <summary>
        /// This method use to get Company Name
        /// </summary>
        /// <returns></returns>
        public string GetCompanyName()
        {
            string strValue = string.Empty;
            //open connection
            OpenDB();

            // Loads the company profile into DbConn's dataset as "CompanyTable" and returns an
            // empty string if that fails.
            if (!new CompanynameAdapter().OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            {
                return "";
            }
            // Takes COMPANY from the first row of the profile table, trimmed.
            strValue = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            CloseDB();

            return strValue;
        }

        /// <summary>
        /// This method use to export to excel
        /// </summary>
        /// <returns></returns>
        public FlexCel.Core.ExcelFile CreateReport()
        {
            FlexCel.XlsAdapter.XlsFile xlsFile = new FlexCel.XlsAdapter.XlsFile(true);
            String template;
            // The multi-currency flag selects the template: PSummaryReport.xls for multiple
            // currencies, PSummaryReportSingle.xls otherwise.
            if (_bMultiCur)
            {
                template = "Reports/PSummaryReport.xls";
            }
            else
            {
                template = "Reports/PSummaryReportSingle.xls";
            }
            // The data is loaded before the template path is checked, so the queries run even when
            // the warning branch is taken.
            DataSet doDt = LoadData();
            if (!string.IsNullOrEmpty(template))
            {
                //Load template
                xlsFile.Open(MapPath(template));

                // Only the report engine is disposed by the using block; the filled workbook is
                // returned to the caller.
                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (doDt != null)
                    {
                        // Adds the seven named tables and the CompanyName and UserID values, then
                        // Run fills the opened template in place.
                        fr.AddTable(doDt);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserID", EPayrollSession.sUserId);
                        fr.Run(xlsFile);

                        return xlsFile;
                    }
                    else
                    {
                        // A null DataSet yields null instead of a workbook.
                        return null;
                    }
                }
            }
            else
            {
                // Shows a warning to the user and returns no workbook.
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid file path for template!", false);
                return null;
            }
        }
        #endregion
    }

}
