/*
 * Runs a payroll calculation through an Indonesia payroll engine object for the employee list held
 * in session, and reports progress through the supplied progress-task arguments. The steps run in
 * order: write audit records, then validate employee data and stop early if any check fails, then
 * process each employee row, skipping locked rows and sometimes processing a row twice. After that
 * it builds a timing table, then recalculates leave entitlements for employees that produced
 * encashment data. Results go back through Session keys such as ProcessStatus, PERFORMANCE,
 * EMPSTATSCOUNT and Is_error_process, and through page fields such as RESULTLIST and the timing
 * fields. The engine's connection and transaction are shared with the audit and message-log
 * objects, while the run adapter opens and closes its own connection around each phase.
 */
#region Namespace

using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.Engine;
using Lorrerex.Web;
using System.Text;
using System.Data.SqlClient;
using EO.Web;


using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Misc;

using System.Globalization;

#region Enhancement
using Lorrerex.eSolution.ePayroll.Core;
using Newtonsoft.Json;
using Lorrerex.Solution.Leave;
using RestSharp;
using Lorrerex.Solution.Shared.AMain;
using Lorrerex.Solution.Shared.ALocalize;
#endregion

#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class process : EPayrollBasePage
    {


        /// <summary>
        /// Takes the background task's progress arguments: e.UpdateProgress receives a bar position
        /// and a text line, and e.IsStopped is polled once per employee. The period, cycle, batch
        /// group, option list and employee table come from page fields and the session, and nothing
        /// is returned, so callers read the outcome from Session. An exception inside the main
        /// block is logged rather than rethrown, so the method also returns normally in that case.
        /// </summary>
        private void ExecuteEngineIndo(ProgressTaskEventArgs e)
        {
            // Scratch row reused for each status line written to dtEmpStatus.
            DataRow dr;

            # region Init

            // Used only for its isNumeric check on each employee's GENERATEDB4 value.
            Lorrerex.PayrollCore.Lib.Library oLib = new Lorrerex.PayrollCore.Lib.Library();
            // Company code and country come from the session token; when the code is empty or
            // anything other than ALL, the loop skips the company-wide lock lookup.
            string sSCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            string sCountry = ((EPayrollToken)Session["EPayrollToken"]).Country;
            // Reset to false at the start of every employee pass; set when either lock lookup
            // finds the employee locked.
            bool bSkipEmployee = false;

            // This connection serves validation and lock lookups. It is closed on the early
            // validation exit, on a user stop and at the end, and is opened again for the leave
            // and message-log steps.
            Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter oPayroll = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
            oPayroll.OpenDB();

            // Fetches the latest PROCESS message-log id for this period and cycle and keeps it in
            // the session under MESSAGELOGIDNORMAL.
            iMessageLogID = oPayroll.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDNORMAL"] = iMessageLogID;

            # endregion

            # region Variables

            // Counts employees whose engine Process call returns false; rows skipped as locked are
            // not counted here.
            int iErrCount = 0;

            // If the session holds no dtEmployee table, the existing tblEmployee field is used as
            // it is; the validation call and the loop below need it to be non-null.
            if (Session["dtEmployee"] != null) tblEmployee = (DataTable)Session["dtEmployee"];

            // Its two string columns, title and value, hold the timing report that is stored in
            // the session as PERFORMANCE after the loop.
            _PERFORMANCE = new DataTable("PERFORMANCE1");
            _PERFORMANCE.Columns.Add("PERFTITLE", Type.GetType("System.String"));
            _PERFORMANCE.Columns.Add("PERFVALUE", Type.GetType("System.String"));

            // Status rows are added here for skipped and failed employees.
            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));

            // Maps each employee number to the engine's EMPLOYEERESULTS string; the field is
            // recreated on every run.
            RESULTLIST = new Dictionary<string, string>();

            // Call INDONESIA Payroll Module

            //Init :  START.
            Lorrerex.PayrollCore.Core.INDO_MAIN oIndo;
            // The engine owns CONNECTIONS and TRANSACTIONS, which the audit and message-log
            // objects below reuse. The engine must therefore be built before them, and its
            // connection is closed at the end of the method.
            oIndo = new Lorrerex.PayrollCore.Core.INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);

            //Init :  END.

            #endregion

            try
            {

                // Set to the employee table's row count once the loop has run at least once, and
                // shown in the success message; it stays 0 for an empty table.
                int iProcessEmp = 0;

                #region Processing..
                // Perform Indo Payroll processing...
                //AuditLog.

                //Init :  START.
                oIndo.COUNTRY = _sCountry;

                // Encryption, login user, hourly-rate formula and multi-currency settings are
                // copied from the session before any Process call.
                oIndo.ISENCRYPT = EPayrollSession.IsEncrypt;

                oIndo.LOGIN_USER = EPayrollSession.sUserId;

                oIndo.CTYPE = "";
                // A normal run: neither a recalculation nor a trial run.
                oIndo.RECALC = false;
                oIndo.TRIAL_RUN = false;
                oIndo.BATCH_GROUP = BATCH_GROUP;
                oIndo.COUNTRY = sCountry;

                oIndo.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                oIndo.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;

                // setting processtype
                if (rblist1.SelectedIndex == 2) oIndo.PROCESSTYPE = "3";
                else if (rblist1.SelectedIndex == 1) oIndo.PROCESSTYPE = "2";
                else oIndo.PROCESSTYPE = "0";


                // The engine takes this flag as the string "1" or "0" rather than as a bool.
                oIndo.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

                // Each AddNew and Save pair writes one audit record through the engine's
                // connection and transaction. Up to three records are written, and the third only
                // when both query filters are set.
                Lorrerex.PayrollCore.DataAccess._AUDIT oE_AUDIT = new Lorrerex.PayrollCore.DataAccess._AUDIT(oIndo.CONNECTIONS, oIndo.TRANSACTIONS);
                oE_AUDIT.AddNew();
                oE_AUDIT.TABLENAME = "P_HTRX";
                oE_AUDIT.FIELDNAME = "PROCESS NORMAL RUN (" + CYCLE + ")";
                oE_AUDIT.OLD_VALUE = oE_AUDIT.OLD_VALUE;
                oE_AUDIT.NEW_VALUE = oE_AUDIT.NEW_VALUE;
                oE_AUDIT.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                oE_AUDIT.TRANSTAMP = System.DateTime.Now;
                oE_AUDIT.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                oE_AUDIT.OP = "PROCESS";
                // A CYCLE of "M" (after trimming) is labelled mid month; every other cycle value
                // is labelled end month.
                if (CYCLE.Trim() == "M") oE_AUDIT.OP_DESC = "PROCESS MID MONTH"; else oE_AUDIT.OP_DESC = "PROCESS END MONTH";
                oE_AUDIT.OTHER_DESC = "PROCESS NORMAL RUN";
                oE_AUDIT.PERIOD = PERIOD;
                oE_AUDIT.CYCLE = CYCLE;
                oE_AUDIT.Save();

                // ADD 26/06/2017...
                oE_AUDIT.AddNew();
                oE_AUDIT.TABLENAME = "P_HTRX";
                // Records the chosen option from PROCESSTYPE: "3" gives option 3, "2" gives option
                // 2, and "0" gives option 1.
                oE_AUDIT.FIELDNAME = oIndo.PROCESSTYPE == "3" ? "OPTION 3 SELECTED!" : oIndo.PROCESSTYPE == "2" ? "OPTION 2 SELECTED!" : "OPTION 1 SELECTED!";
                ;
                oE_AUDIT.OLD_VALUE = oE_AUDIT.OLD_VALUE;
                oE_AUDIT.NEW_VALUE = oE_AUDIT.NEW_VALUE;
                oE_AUDIT.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                oE_AUDIT.TRANSTAMP = System.DateTime.Now;
                oE_AUDIT.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                oE_AUDIT.OP = "PROCESS";
                if (CYCLE.Trim() == "M") oE_AUDIT.OP_DESC = "PARAMETER SETTINGS M"; else oE_AUDIT.OP_DESC = "PARAMETER SETTINGS E";
                // Appends the ad-hoc query marker when the session's XQuery differs from the empty
                // string.
                oE_AUDIT.OTHER_DESC = "PARAMETER SETTINGS NORMAL RUN " + (EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "");
                oE_AUDIT.PERIOD = PERIOD;
                oE_AUDIT.CYCLE = CYCLE;
                oE_AUDIT.Save();
                // Logged only when both XQUERY and UQUERY are non-empty. OLD_VALUE and NEW_VALUE
                // hold just the labels UQUERY and XQUERY, left blank if the text is only spaces,
                // while OTHER_DESC holds the two query texts joined.
                if (!string.IsNullOrEmpty(XQUERY) && !string.IsNullOrEmpty(UQUERY))
                {
                    oE_AUDIT.AddNew();
                    oE_AUDIT.TABLENAME = "P_HTRX";
                    oE_AUDIT.FIELDNAME = "QUERY FILTERED.";
                    oE_AUDIT.OLD_VALUE = !string.IsNullOrEmpty(UQUERY) && UQUERY.Trim() != "" ? "UQUERY" : "";
                    oE_AUDIT.NEW_VALUE = !string.IsNullOrEmpty(XQUERY) && XQUERY.Trim() != "" ? "XQUERY" : "";
                    oE_AUDIT.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    oE_AUDIT.TRANSTAMP = System.DateTime.Now;
                    oE_AUDIT.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    oE_AUDIT.OP = "PROCESS";
                    if (CYCLE.Trim() == "M") oE_AUDIT.OP_DESC = "PARAMETER SETTINGS M"; else oE_AUDIT.OP_DESC = "PARAMETER SETTINGS E";
                    oE_AUDIT.OTHER_DESC = XQUERY + UQUERY;
                    oE_AUDIT.PERIOD = PERIOD;
                    oE_AUDIT.CYCLE = CYCLE;
                    oE_AUDIT.Save();
                }
                //bcos ya kena ulang

                oE_AUDIT = null;

                // Applies the same run settings again just before processing. They match those set
                // at the top, so a change to one block has to be mirrored in the other.
                oIndo.CTYPE = "";
                oIndo.RECALC = false;
                oIndo.TRIAL_RUN = false;
                oIndo.BATCH_GROUP = BATCH_GROUP;
                oIndo.COUNTRY = sCountry;

                // Option list index 2 selects type "3" and index 1 selects type "2"; anything
                // else, including no selection (index -1), selects type "0".
                if (rblist1.SelectedIndex == 2) oIndo.PROCESSTYPE = "3";
                else if (rblist1.SelectedIndex == 1) oIndo.PROCESSTYPE = "2";
                else oIndo.PROCESSTYPE = "0";


                //End :  START.

                # region Initialize performance objects

                TOTALEXECUTIONTIME = oIndo.TOTALEXECUTIONTIME;
                // Copies the engine's timing values into page fields before the loop. They are
                // read again after the loop, and the later values are the ones reported.
                TOTALINITIALIZATION = oIndo.TOTALINITIALIZATION;
                TOTALBASIC = oIndo.TOTALBASIC;
                CALCNPLOTGRP = oIndo.CALCNPLOTGRP;
                B4PAYTRX = oIndo.B4PAYTRX;
                TOTALCPF = oIndo.TOTALCPF;
                TOTALGRP = oIndo.TOTALGRP;
                TOTALALLOW = oIndo.TOTALALLOW;
                TOTALLEAVE = oIndo.TOTALLEAVE;
                TEST = oIndo.TEST;

                TOTALRESTDAY = oIndo.TOTALRESTDAY;
                TOTALSHIFT = oIndo.TOTALSHIFT;
                #endregion

                // Starts at 1 because the loop below is one-based; rows are read with i - 1.
                int i = 1;   // Loop counter...

                // RELOADBASIC is set once for the whole run, and the skip-transaction flag comes
                // from the page member of the same name.
                oIndo.RELOADBASIC = true;
                oIndo.IsSkipTransactionInProcess = IsSkipTransactionInProcess;

                // Holds the validation log first. It is replaced by a fresh builder once
                // validation passes, so the processing log carries no validation text.
                StringBuilder sbEmployeeStatus = new StringBuilder();

                // Despite its name, it is reused in turn for every validation table read from
                // dsValidation.
                DataTable dtValidationCheck_EmpHasNoCalendar = new DataTable();
                DataSet dsValidation = new DataSet();

                // Set by any validation section that finds a problem; when it is true, the method
                // stops before processing any employee.
                bool bShowErrorMsg = false;

                // Validation messages are reported at bar position 0 until a section starts
                // listing employees.
                e.UpdateProgress(0, "Data validation in progress..\r\n----------------------------------------");
                sbEmployeeStatus.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");

                // Init : Check validation
                if (!oPayroll.ValidateEmployeeBeforeProcess(tblEmployee, ref dsValidation, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
                {
                    // A false result aborts the run with the adapter's error message, which the
                    // catch below writes to the message log. Data problems are reported instead
                    // through the named tables in dsValidation.
                    oPayroll.CloseDB();
                    throw new Exception(oPayroll.ErrMsg);
                }

                // Check if exists
                if (dsValidation.Tables.Count > 0)
                {
                    // Each section reads a named table from dsValidation, and each row names by
                    // EMP_NO an employee who failed that check. The calendar, fund, bank and
                    // employee-setting tables are read without a null check, so the validation
                    // call has to return all of them whenever it returns any table.
                    dtValidationCheck_EmpHasNoCalendar = dsValidation.Tables["dt_calendar"];
                    if (dtValidationCheck_EmpHasNoCalendar.Rows.Count > 0)
                    {
                        sbEmployeeStatus.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                        e.UpdateProgress(0, "Employee working calendar missing.\r\n--------------------------------------------\r\n");

                        for (int j = 0; j < dtValidationCheck_EmpHasNoCalendar.Rows.Count; j++)
                        {
                            sbEmployeeStatus.Append("@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n\r\n");
                            // Scales the row number to the progress bar as (j + 1) * Maximum /
                            // rowCount; with Maximum 100 and 4 rows, the bar moves to 25, 50, 75
                            // and 100.
                            int iProgressIndicatorX = Convert.ToInt32(((j + 1) * pbProcessStatus.Maximum) / dtValidationCheck_EmpHasNoCalendar.Rows.Count);
                            e.UpdateProgress(iProgressIndicatorX, "@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n");
                            bShowErrorMsg = true;
                        }
                    }

                    dtValidationCheck_EmpHasNoCalendar = new System.Data.DataTable();
                    dtValidationCheck_EmpHasNoCalendar = dsValidation.Tables["dt_fund"];
                    if (dtValidationCheck_EmpHasNoCalendar.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        sbEmployeeStatus.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        for (int j = 0; j < dtValidationCheck_EmpHasNoCalendar.Rows.Count; j++)
                        {
                            sbEmployeeStatus.Append("@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                            int iProgressIndicatorX = Convert.ToInt32(((j + 1) * pbProcessStatus.Maximum) / dtValidationCheck_EmpHasNoCalendar.Rows.Count);
                            e.UpdateProgress(iProgressIndicatorX, "@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n");
                            bShowErrorMsg = true;
                        }
                    }

                    dtValidationCheck_EmpHasNoCalendar = new System.Data.DataTable();
                    dtValidationCheck_EmpHasNoCalendar = dsValidation.Tables["dt_bank"];
                    if (dtValidationCheck_EmpHasNoCalendar.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        sbEmployeeStatus.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        for (int j = 0; j < dtValidationCheck_EmpHasNoCalendar.Rows.Count; j++)
                        {
                            sbEmployeeStatus.Append("@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                            int iProgressIndicatorX = Convert.ToInt32(((j + 1) * pbProcessStatus.Maximum) / dtValidationCheck_EmpHasNoCalendar.Rows.Count);
                            e.UpdateProgress(iProgressIndicatorX, "@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n");
                            bShowErrorMsg = true;
                        }
                    }

                    // The currency and exchange-rate checks apply only when the session's
                    // multi-currency setting is exactly MULTI.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dtValidationCheck_EmpHasNoCalendar = new System.Data.DataTable();
                        dtValidationCheck_EmpHasNoCalendar = dsValidation.Tables["dt_Currency"];
                        if (dtValidationCheck_EmpHasNoCalendar.Rows.Count > 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            sbEmployeeStatus.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            for (int j = 0; j < dtValidationCheck_EmpHasNoCalendar.Rows.Count; j++)
                            {
                                sbEmployeeStatus.Append("@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                                int iProgressIndicatorX = Convert.ToInt32(((j + 1) * pbProcessStatus.Maximum) / dtValidationCheck_EmpHasNoCalendar.Rows.Count);
                                e.UpdateProgress(iProgressIndicatorX, "@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n");
                                bShowErrorMsg = true;
                            }
                        }

                        dtValidationCheck_EmpHasNoCalendar = new System.Data.DataTable();
                        dtValidationCheck_EmpHasNoCalendar = dsValidation.Tables["dt_ExRate"];
                        // Here the sense is reversed: an absent or empty table is the error,
                        // because its rows show that an exchange rate exists for the period. No
                        // employee lines are listed for it.
                        if (dtValidationCheck_EmpHasNoCalendar == null || dtValidationCheck_EmpHasNoCalendar.Rows.Count == 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            sbEmployeeStatus.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            bShowErrorMsg = true;
                        }
                    }

                    dtValidationCheck_EmpHasNoCalendar = new System.Data.DataTable();
                    dtValidationCheck_EmpHasNoCalendar = dsValidation.Tables["dtIndoTaxStatus"];

                    // This table may be absent, so it is null-checked, and the error flag is set
                    // once after every offending employee has been listed.
                    if (dtValidationCheck_EmpHasNoCalendar != null && dtValidationCheck_EmpHasNoCalendar.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee dependent child more than 3. Tax category A,B,C has maximum child is 3.\r\n--------------------------------------------------------------\r\n");
                        sbEmployeeStatus.Append("\r\n\r\nEmployee dependent child more than 3. Tax category A,B,C has maximum child is 3.\r\n--------------------------------------------------------------\r\n");
                        for (int j = 0; j < dtValidationCheck_EmpHasNoCalendar.Rows.Count; j++)
                        {
                            sbEmployeeStatus.Append("@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Dependent child is more than 3.\r\n\r\n");
                            int iProgressIndicatorX = Convert.ToInt32(((j + 1) * pbProcessStatus.Maximum) / dtValidationCheck_EmpHasNoCalendar.Rows.Count);
                            e.UpdateProgress(iProgressIndicatorX, "@" + (j + 1).ToString() + " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : Dependent child is more than 3.\r\n");
                        }
                        bShowErrorMsg = true;
                    }

                    dtValidationCheck_EmpHasNoCalendar = new System.Data.DataTable();
                    dtValidationCheck_EmpHasNoCalendar = dsValidation.Tables["dtEmpSetting"];
                    // Each row carries three boolean columns, and only the false ones add text. An
                    // employee with valid yearly hours but no daily-rate formula therefore gets
                    // one message line. bool.Parse needs "True" or "False" text and throws
                    // otherwise, which ends in the catch.
                    if (dtValidationCheck_EmpHasNoCalendar.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nInvalid Employee Setting Found.\r\n--------------------------------------------------------------\r\n");
                        sbEmployeeStatus.Append("\r\n\r\nInvalid Employee Setting Found. Please go to EMS - Pay items - E-payroll To Check.\r\n--------------------------------------------------------------\r\n");
                        for (int j = 0; j < dtValidationCheck_EmpHasNoCalendar.Rows.Count; j++)
                        {
                            string sMsg = " : Employee Code [" + dtValidationCheck_EmpHasNoCalendar.Rows[j]["EMP_NO"].ToString().Trim() + "] : ";
                            sMsg += (bool.Parse(dtValidationCheck_EmpHasNoCalendar.Rows[j]["IS_HRS_WORK_PERYEAR_VALID"].ToString().Trim())) ? "" : "Hours worked per year must be greater than 0. \r\n";
                            sMsg += (bool.Parse(dtValidationCheck_EmpHasNoCalendar.Rows[j]["IS_DAYRATE_FMLR_CODE_VALID"].ToString().Trim())) ? "" : "Daily Rate Formula cannot be null or empty. \r\n";
                            sMsg += (bool.Parse(dtValidationCheck_EmpHasNoCalendar.Rows[j]["IS_NPLRATE_FMLR_CODE_VALID"].ToString().Trim())) ? "" : "Npl Rate Formula cannot be null or empty. \r\n";
                            sbEmployeeStatus.Append("@" + (j + 1).ToString() + sMsg + "\r\n\r\n");
                            int iProgressIndicatorX = Convert.ToInt32(((j + 1) * pbProcessStatus.Maximum) / dtValidationCheck_EmpHasNoCalendar.Rows.Count);
                            e.UpdateProgress(iProgressIndicatorX, "@" + (j + 1).ToString() + sMsg + "\r\n");
                            bShowErrorMsg = true;
                        }
                    }

                }

                // Check if anything - Print it oh!
                if (bShowErrorMsg)
                {
                    // On the early exit, the validation log goes to ProcessStatus,
                    // Is_error_process becomes "T", and both connections are closed here, because
                    // the return skips the connection close that follows the catch.
                    sbEmployeeStatus.Append("\r\n*Please update employee data accordingly and re-process the payroll. Remember to double check the affected employee’s payroll");
                    Session["ProcessStatus"] = sbEmployeeStatus;
                    oPayroll.CloseDB();
                    oIndo.CONNECTIONS.Close();
                    Session["Is_error_process"] = "T";
                    return;
                }

                e.UpdateProgress(0, "...");
                e.UpdateProgress(0, "\r\nData validation process completed...\r\n");
                e.UpdateProgress(0, "Payroll processing start...\r\n");
                // Clears the error flag so that an earlier failed validation does not stay in the
                // session.
                Session["Is_error_process"] = null;
                // End : Check validation



                sbEmployeeStatus = new StringBuilder();   // Error reporting...

                // Collects one row for each employee the engine reports leave encashment for; the
                // leave recalculation after the loop works from this table.
                DataTable tblEmpEncash = new DataTable();
                tblEmpEncash.Columns.Add("EMP_NO", typeof(string));
                tblEmpEncash.Columns.Add("PERIOD", typeof(string));
                tblEmpEncash.Columns.Add("CYCLE", typeof(string));
                tblEmpEncash.Columns.Add("EMPLIEU_ID", typeof(string));

                // One pass per row of tblEmployee, in table order. Every pass that is not stopped
                // ends with a RESULTLIST entry, whether the row was skipped, failed or processed.
                for (i = 1; i <= tblEmployee.Rows.Count; i++)
                {
                    # region Do Employee Payroll Processing

                    // When the user stops, the performance entry is cleared and both connections
                    // are closed before leaving the loop; the summary, leave and log steps after
                    // the loop still run.
                    if (e.IsStopped)  // Probably User insert [ESC] to stop the current..
                    {
                        Session["PERFORMANCE"] = null;
                        oIndo.CONNECTIONS.Close();
                        oPayroll.CloseDB();
                        break;
                    }

                    bSkipEmployee = false;

                    // GENERATEDB4 is a numeric flag: a number above zero, such as 2, sets
                    // PAYTRXGENERATEDB4 to true, while 0, blanks and non-numeric text set it to
                    // false.
                    if (oLib.isNumeric(tblEmployee.Rows[i - 1]["GENERATEDB4"].ToString(), NumberStyles.Number))
                        oIndo.PAYTRXGENERATEDB4 = Convert.ToDouble(tblEmployee.Rows[i - 1]["GENERATEDB4"]) > 0;
                    else
                        oIndo.PAYTRXGENERATEDB4 = false;

                    //check company wide lock
                    if (!(string.IsNullOrEmpty(sSCompanyCode) || sSCompanyCode.Trim().ToUpper() != "ALL"))
                    {
                        // Runs only when the company code, trimmed and upper-cased, is ALL; a lock
                        // on this employee's period then marks the row as skipped.
                        if (oPayroll.GetLockPeriodValue(sSCompanyCode, sCountry, PERIOD, tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                            bSkipEmployee = true;
                    }

                    ////>> Auto locked the previous month once new month process. >>//
                    DateTime oreviousMonth;
                    // Derives the previous month from PERIOD in yyyyMM form: "202403" becomes
                    // 20240301 and yields "202402", and "202401" yields "202312". If PERIOD does
                    // not parse, the string is empty and the auto-lock step is skipped.
                    string previousMonthOnly = DateTime.TryParseExact(PERIOD + "01", "yyyyMMdd",
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out oreviousMonth) ?
                        oreviousMonth.AddMonths(-1).ToString("yyyyMM") : "";
                    if (!string.IsNullOrEmpty(previousMonthOnly))
                    {
                        //>> update this period to lock state
                        if (!oPayroll.GetLockPeriodValue(sSCompanyCode, sCountry, previousMonthOnly, tblEmployee.Rows[i - 1]["EMP_NO"].ToString())
                            && oPayroll.GetAutoLockPeriodValue(sSCompanyCode, sCountry, tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                        {
                            // Locks the previous month for this employee when it is not yet locked
                            // and auto-lock is enabled for the company and country. This runs for
                            // each row reached, including rows that are then skipped as locked.
                            oPayroll.SetLockPeriodByEmployee(sSCompanyCode, sCountry, previousMonthOnly, 1, tblEmployee.Rows[i - 1]["EMP_NO"].ToString());
                        }
                    }
                    ////<< End >>//

                    //check lock based on batch / employee list
                    if (!bSkipEmployee)
                    {
                        // A second lock test, by cycle, period and trimmed employee number; it is
                        // consulted only when the company-wide test did not already skip the row.
                        if (oPayroll.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, tblEmployee.Rows[i - 1]["EMP_NO"].ToString().Trim()))
                            bSkipEmployee = true;

                    }

                    if (bSkipEmployee)
                    {
                        // Lowers the engine's processed-employee count by one for this row,
                        // stopping at zero. That count is later stored as EMPSTATSCOUNT and used
                        // for the averages below.
                        if (oIndo.ProcessedEmployees > 0) oIndo.ProcessedEmployees--;

                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED) ";
                        int iProgressIndicator = Convert.ToInt32((i * pbProcessStatus.Maximum) / tblEmployee.Rows.Count);
                        e.UpdateProgress(iProgressIndicator, "@" + (i).ToString() + " EMPLOYEE# : " + tblEmployee.Rows[i - 1]["EMP_NO"].ToString().Trim() + " - Skipped (LOCKED)\r\n");
                        sbEmployeeStatus.Append("@" + (i).ToString() + " EMPLOYEE# : " + tblEmployee.Rows[i - 1]["EMP_NO"].ToString().Trim() + " - Skipped (LOCKED)\r\n\r\n");
                        dtEmpStatus.Rows.Add(dr);
                    }
                    //<6> Call indonesia payroll process method...
                    else if (!oIndo.Process(tblEmployee.Rows[i - 1]))
                    {
                        // A false return from Process marks a failed employee: the count is
                        // lowered as for a skipped row and the error counter rises, but the loop
                        // goes on to the next employee.
                        if (oIndo.ProcessedEmployees > 0) oIndo.ProcessedEmployees--;

                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + " Error occured! ";
                        dtEmpStatus.Rows.Add(dr);
                        int iProgressIndicator = Convert.ToInt32((i * pbProcessStatus.Maximum) / tblEmployee.Rows.Count);
                        e.UpdateProgress(iProgressIndicator, "Error occurred @ EMPLOYEE#:" + tblEmployee.Rows[i - 1]["EMP_NO"].ToString());
                        sbEmployeeStatus.Append("Error occurred @ EMPLOYEE#:" + tblEmployee.Rows[i - 1]["EMP_NO"].ToString() + "\r\n\r\n");
                        iErrCount++;
                    }
                    else
                    {

                        // After a successful Process call, the status text comes from the engine
                        // and is written to the progress log below.
                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = oIndo.sEmpStatus;

                        // Process success, update record in database
                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = oIndo.sEmpStatus;

                        int iProgressIndicator;

                        // Encashment rows are gathered only when both the times-solution and
                        // leave-module settings are on. An employee is added when the engine's
                        // ENCASH_EMP_NO is non-blank, together with the engine's period, cycle and
                        // encashment id.
                        if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                        {
                            #region [=====LeaveEntiltementRecalculate=====]
                            if (oIndo.ENCASH_EMP_NO.Trim() != "")
                            {
                                DataRow row = tblEmpEncash.NewRow();
                                row["EMP_NO"] = oIndo.ENCASH_EMP_NO;
                                row["PERIOD"] = oIndo.PERIOD;
                                row["CYCLE"] = oIndo.CYCLE;
                                row["EMPLIEU_ID"] = oIndo.ENCASH_ID;
                                tblEmpEncash.Rows.Add(row);
                            }
                            #endregion [=====LeaveEntiltementRecalculate=====]
                        }

                        // check need recalculate
                        if (oIndo.SCRIPT_RUN)
                        {
                            // When the engine ran a script for this employee and the adapter
                            // confirms a formula run, the employee is processed a second time with
                            // net-wage recalculation switched on.
                            if (oPayroll.IsFormulaRunEmployee(tblEmployee.Rows[i - 1]["EMP_NO"].ToString().Trim(), PERIOD, CYCLE, BATCH_GROUP, false, false))
                            {
                                oIndo.RECALNETTWAGE = true;
                                // The processed count is saved and restored around the second
                                // call, so processing the employee again does not change the
                                // figure reported later.
                                int iProcessedEmployees = oIndo.ProcessedEmployees;
                                oIndo.Process(tblEmployee.Rows[i - 1]);
                                oIndo.ProcessedEmployees = iProcessedEmployees;
                            }
                        }

                        // Uses the same scaling as in validation: with 200 rows and Maximum 100,
                        // row 50 puts the bar at 25.
                        iProgressIndicator = Convert.ToInt32((i * pbProcessStatus.Maximum) / tblEmployee.Rows.Count);
                        sbEmployeeStatus.Append("@" + (i).ToString() + " : " + dr["STATUS"].ToString() + "\r\n\r\n");
                        e.UpdateProgress(iProgressIndicator, "@" + (i).ToString() + " : " + dr["STATUS"].ToString() + "\r\n");
                    }

                    // Dictionary.Add throws on a repeated key, so each EMP_NO in tblEmployee must
                    // be unique; a duplicate sends the run into the catch.
                    RESULTLIST.Add(tblEmployee.Rows[i - 1]["EMP_NO"].ToString(), oIndo.EMPLOYEERESULTS);

                    // Set to the full row count on each pass, so the success message shows the
                    // number of rows in the table.
                    iProcessEmp = tblEmployee.Rows.Count;
                    #endregion
                }

                // Stores the engine's final processed count, which was lowered above for skipped
                // and failed rows.
                HttpContext.Current.Session["EMPSTATSCOUNT"] = oIndo.ProcessedEmployees;



                // If any employee failed, only the error total is reported; otherwise the success
                // line with the row count is shown at bar position 100.
                if (iErrCount > 0)
                {
                    e.UpdateProgress(tblEmployee.Rows.Count - 1, "Error count @ " + iErrCount.ToString() + " total!");
                    sbEmployeeStatus.Append("Error count @ " + iErrCount.ToString() + " total!");
                }
                else
                {
                    e.UpdateProgress(100, "Processed [" + iProcessEmp.ToString() + "] employee(s) successful!");
                    sbEmployeeStatus.Append("Processed [" + iProcessEmp.ToString() + "] employee(s) successful!");
                }

                // The builder object itself is stored, and the leave recalculation below appends
                // more lines to it afterwards.
                Session["ProcessStatus"] = sbEmployeeStatus;

                //Display Performance Graf


                TOTALEXECUTIONTIME = oIndo.TOTALEXECUTIONTIME;
                // These are the final timing values from the engine; CLEANUP is read only here,
                // not before the loop.
                TOTALINITIALIZATION = oIndo.TOTALINITIALIZATION;
                TOTALBASIC = oIndo.TOTALBASIC;
                CALCNPLOTGRP = oIndo.CALCNPLOTGRP;
                B4PAYTRX = oIndo.B4PAYTRX;
                TOTALCPF = oIndo.TOTALCPF;
                TOTALGRP = oIndo.TOTALGRP;
                TOTALALLOW = oIndo.TOTALALLOW;
                TOTALLEAVE = oIndo.TOTALLEAVE;
                TEST = oIndo.TEST;
                CLEANUP = oIndo.CLEANUP;

                TOTALRESTDAY = oIndo.TOTALRESTDAY;
                TOTALSHIFT = oIndo.TOTALSHIFT;

                // The processed-employee count after skips and failures; it guards the division
                // and the test-time display below against zero.
                int ep = oIndo.ProcessedEmployees;

                DataRow _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Initialization Time: ";
                // Minutes, Seconds and Milliseconds are TimeSpan components, not totals, so a span
                // of 1 h 2 min 5 s shows as 2 min(s) 5 sec(s). Only the total execution line also
                // shows Hours.
                _DR["PERFVALUE"] = " " + TOTALINITIALIZATION.Minutes.ToString() + " min(s) " + TOTALINITIALIZATION.Seconds.ToString() + " sec(s) " + TOTALINITIALIZATION.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Basic Salary Time: ";
                _DR["PERFVALUE"] = " " + TOTALBASIC.Minutes.ToString() + " min(s) " + TOTALBASIC.Seconds.ToString() + " sec(s) " + TOTALBASIC.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Cal Pre OT Time: ";
                // The two OT sub-timings are read directly from the engine rather than from page
                // fields.
                _DR["PERFVALUE"] = " " + oIndo.TOTALCAL_OT.Minutes.ToString() + " min(s) " + oIndo.TOTALCAL_OT.Seconds.ToString() + " sec(s) " + oIndo.TOTALCAL_OT.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Process OT Time: ";
                _DR["PERFVALUE"] = " " + oIndo.TOTALPRO_OT.Minutes.ToString() + " min(s) " + oIndo.TOTALPRO_OT.Seconds.ToString() + " sec(s) " + oIndo.TOTALPRO_OT.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total OT Time: ";
                _DR["PERFVALUE"] = " " + CALCNPLOTGRP.Minutes.ToString() + " min(s) " + CALCNPLOTGRP.Seconds.ToString() + " sec(s) " + CALCNPLOTGRP.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Pay Transaction Time: ";
                _DR["PERFVALUE"] = " " + B4PAYTRX.Minutes.ToString() + " min(s) " + B4PAYTRX.Seconds.ToString() + " sec(s) " + B4PAYTRX.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total JST/Income Tax Time: ";
                _DR["PERFVALUE"] = " " + TOTALCPF.Minutes.ToString() + " min(s) " + TOTALCPF.Seconds.ToString() + " sec(s) " + TOTALCPF.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total GRP Time: ";
                _DR["PERFVALUE"] = " " + TOTALGRP.Minutes.ToString() + " min(s) " + TOTALGRP.Seconds.ToString() + " sec(s) " + TOTALGRP.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Allowance Time: ";
                _DR["PERFVALUE"] = " " + TOTALALLOW.Minutes.ToString() + " min(s) " + TOTALALLOW.Seconds.ToString() + " sec(s) " + TOTALALLOW.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Restday Time: ";
                _DR["PERFVALUE"] = " " + TOTALRESTDAY.Minutes.ToString() + " min(s) " + TOTALRESTDAY.Seconds.ToString() + " sec(s) " + TOTALRESTDAY.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Shift Time: ";
                _DR["PERFVALUE"] = " " + TOTALSHIFT.Minutes.ToString() + " min(s) " + TOTALSHIFT.Seconds.ToString() + " sec(s) " + TOTALSHIFT.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Leave Time: ";
                _DR["PERFVALUE"] = " " + TOTALLEAVE.Minutes.ToString() + " min(s) " + TOTALLEAVE.Seconds.ToString() + " sec(s) " + TOTALLEAVE.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Test Time: ";
                // When no employee was processed, this shows 0 sec(s) instead of the test timing.
                if (ep > 0)
                    _DR["PERFVALUE"] = TEST.Minutes.ToString() + " min(s) " + TEST.Seconds.ToString() + " sec(s) " + TEST.Milliseconds.ToString() + " milli(s) ";
                else
                    _DR["PERFVALUE"] = "0 sec(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Number of Employees: ";
                _DR["PERFVALUE"] = ep.ToString() + " record(s) ";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Total Execution Time: ";
                _DR["PERFVALUE"] = " " + TOTALEXECUTIONTIME.Hours.ToString() + " hr(s)  " + TOTALEXECUTIONTIME.Minutes.ToString() + " min(s) " + TOTALEXECUTIONTIME.Seconds.ToString() + " sec(s)" + TOTALEXECUTIONTIME.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Unaccounted Time: ";
                // Total execution seconds minus the sum of nine phase timings: initialization,
                // basic, OT group, pay transaction, tax, GRP, allowance, leave and rest day.
                // Shift, test, clean-up and the two OT sub-timings are not subtracted. For
                // example, 120 s in total with 95 s across those nine gives 25.
                _DR["PERFVALUE"] = " " + (TOTALEXECUTIONTIME.TotalSeconds - (TOTALINITIALIZATION.TotalSeconds + TOTALBASIC.TotalSeconds + CALCNPLOTGRP.TotalSeconds + B4PAYTRX.TotalSeconds + TOTALCPF.TotalSeconds + TOTALGRP.TotalSeconds + TOTALALLOW.TotalSeconds + TOTALLEAVE.TotalSeconds + TOTALRESTDAY.TotalSeconds)).ToString() + " sec(s) ";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Clean-up Time: ";
                _DR["PERFVALUE"] = " " + CLEANUP.Minutes.ToString() + "min(s) " + CLEANUP.Seconds.ToString() + " sec(s) " + CLEANUP.Milliseconds.ToString() + " milli(s) ";
                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Average Processing Time: ";


                // The average is total execution seconds divided by processed employees, so 120 s
                // for 40 employees gives 3. With none processed, it shows 0 sec(s) instead of
                // dividing by zero.
                if (ep > 0)
                    _DR["PERFVALUE"] = (TOTALEXECUTIONTIME.TotalSeconds / ep).ToString() + " sec(s) ";
                else
                    _DR["PERFVALUE"] = "0 sec(s)";

                _PERFORMANCE.Rows.Add(_DR);

                _DR = _PERFORMANCE.NewRow();
                _DR["PERFTITLE"] = "Error Count: ";
                // ERRORCOUNT is the engine's own counter, separate from the iErrCount kept in the
                // loop.
                _DR["PERFVALUE"] = oIndo.ERRORCOUNT.ToString();
                _PERFORMANCE.Rows.Add(_DR);

                if (oIndo.ERRORCOUNT > 0)
                {
                    // Reads the engine's ErrMsg from index 1 up to ERRORCOUNT inclusive, adding
                    // one row per message.
                    for (i = 1; i <= oIndo.ERRORCOUNT; i++)
                    {
                        _DR = _PERFORMANCE.NewRow();
                        _DR["PERFTITLE"] = "Error #" + i.ToString();
                        _DR["PERFVALUE"] = oIndo.ErrMsg[i];
                        _PERFORMANCE.Rows.Add(_DR);
                    }
                }

                // PERFORMANCE is replaced with the new table; after a user stop it was set to null
                // in the loop and is set again here.
                Session["PERFORMANCE"] = _PERFORMANCE;
                // The adapter connection is opened again here; after a user stop, it had been
                // closed in the loop.
                oPayroll.OpenDB();


                #region [=====LeaveEntiltementRecalculate=====]
                if (tblEmpEncash != null && tblEmpEncash.Rows.Count > 0)
                {
                    pbProcessStatus.Minimum = 0;
                    // The bar is rescaled to the number of encashment rows, so the position
                    // formula reduces to i2 + 1; with 3 rows, it moves to 1, 2 and 3.
                    pbProcessStatus.Maximum = tblEmpEncash.Rows.Count;
                    sbEmployeeStatus.Append("\r\nLeave Recalculate Start\r\n.................................\r\n");
                    e.UpdateProgress(0, "\r\nLeave Recalculate Start\r\n.................................\r\n");
                    for (int i2 = 0; i2 < tblEmpEncash.Rows.Count; i2++)
                    {
                        string strEmpNo = tblEmpEncash.Rows[i2]["EMP_NO"].ToString().Trim();
                        string strPeriod = tblEmpEncash.Rows[i2]["PERIOD"].ToString().Trim();
                        string strCycle = tblEmpEncash.Rows[i2]["CYCLE"].ToString().Trim();
                        // An empty EMPLIEU_ID becomes 0, which later skips the annual encashment
                        // insert; any other text has to convert to an integer.
                        int iEmpLEID = (tblEmpEncash.Rows[i2]["EMPLIEU_ID"].ToString() == string.Empty) ? 0 : Convert.ToInt32(tblEmpEncash.Rows[i2]["EMPLIEU_ID"]);

                        int iProgressIndicator = Convert.ToInt32(((i2 + 1) * pbProcessStatus.Maximum) / tblEmpEncash.Rows.Count);
                        if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                        {
                            // Calls Compute on the leave calculation type by reflection, passing
                            // the login company, the employee number and the login year. The same
                            // times-solution and leave-module test as in the loop guards this
                            // call.
                            object oFailed = WebUtil.ReflectionUtilSingleton.Instance.InvokeMethod(
                                "Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute",
                                new object[] { WebUtil.LoginSession.Company, strEmpNo, WebUtil.LoginSession.Year });
                            // Only a non-null result that converts to false is reported as a
                            // failure; a null result takes the success path.
                            if (oFailed != null && !Convert.ToBoolean(oFailed))
                            {
                                sbEmployeeStatus.Append("@" + (i2 + 1).ToString() + " : Employee Code [" + strEmpNo + "] - Leave entitlement calculation fail.\r\n\r\n");
                                e.UpdateProgress(iProgressIndicator, "@" + (i2).ToString() + " : Employee Code " + strEmpNo + " - Leave entitlement calculation fail.\r\n\r\n");
                            }
                            else
                            {
                                sbEmployeeStatus.Append("@" + (i2 + 1).ToString() + " : Employee Code [" + strEmpNo + "] - Success.\r\n\r\n");
                                e.UpdateProgress(iProgressIndicator, "@" + (i2).ToString() + " : Employee Code [" + strEmpNo + "] - Success.\r\n\r\n");


                                // After a successful leave computation, an annual encashment
                                // record is inserted when an encashment id exists. The adapter is
                                // opened and closed around that single insert, and an insert
                                // failure is only reported to progress.
                                if (iEmpLEID != 0)
                                {
                                    oPayroll.OpenDB();

                                    if (!oPayroll.InsertAnnualEncash(strEmpNo, strPeriod, strCycle, iEmpLEID, false))
                                    {
                                        e.UpdateProgress(iProgressIndicator, "@" + (i2).ToString() + " : Employee Code [" + strEmpNo + "] - Error " + oPayroll.ErrMsg + ".\r\n\r\n");
                                    }
                                    oPayroll.CloseDB();
                                }


                            }
                        }
                    }
                    sbEmployeeStatus.Append("\r\nLeave Recalculate End\r\n.................................\r\n\r\n");
                }
                tblEmpEncash = null;

                // The CPF reference check writes to the message log unless the session setting
                // Skip_CpfRef_Validation is exactly "1"; it uses the page's past-year SQL filter
                // and the employee table.
                if (EPayrollSession.Skip_CpfRef_Validation != "1")
                {
                    //log to message log , 2015 jan

                    oPayroll.GetMessageLogCPFREFCheck(PERIOD, CYCLE, "INDONESIA"
                        , "PROCESS.ASPX", sSQLFilterPastYear, tblEmployee);
                }

                #endregion
                #endregion
                #region Close

                // Closes the adapter on the normal path; the catch below opens and closes it
                // separately.
                oPayroll.CloseDB();

                #endregion

            }
            catch (Exception ex)
            {
                // An exception in the run is logged twice, once through Log and once to the
                // message log through the engine's connection and transaction, and it is not
                // rethrown.
                Log("Error at indo payroll processing", ex);

                Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG oMESSAGELOG = new Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG(oIndo.CONNECTIONS, oIndo.TRANSACTIONS);
                oPayroll.OpenDB();
                oMESSAGELOG.LogThis(ex.Message, 0, "PROCESS.ASPX", PERIOD, CYCLE, "", "PROCESS");
                oPayroll.CloseDB();
                oMESSAGELOG = null;

            }

            // Reached after normal completion, after a user stop or after a caught exception, but
            // not after the early validation exit, which closed the connection itself.
            oIndo.CONNECTIONS.Close();

            oIndo = null;
            oPayroll = null;

            // Forces a garbage collection after the references to the engine and the adapter are
            // dropped.
            GC.Collect();
        }
    }
}
