/*
 * Runs the Malaysian payroll engine as a long-running progress task. It reads the company, country
 * and employee list from session and writes audit rows for the run. It then validates the
 * statutory tables and the employee setup, and stops early with an error log if anything is
 * missing. When validation passes, each employee row goes through a MAL_MAIN engine unless a
 * period lock applies, and status lines stream into both a StringBuilder log and the progress
 * callback. Afterwards it builds a timing table, recalculates leave for encashed employees, runs
 * post-run message checks, and leaves its results in session keys such as ProcessStatus,
 * PERFORMANCE, EMPSTATSCOUNT and Is_error_process.
 */
using EO.Web;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Common;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.Solution.Common;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Payroll {
    public partial class process : EPayrollBasePage
    { 
        #region "Phase3 Process"
        
    /// <summary>
    /// Each UpdateProgress call on the EO.Web progress args both moves the bar and appends text.
    /// IsStopped is polled once per employee, so a stop takes effect only between employees. PERIOD
    /// is read as a yyyyMM string whose first four characters are the year. CYCLE "M" means mid
    /// month and any other value means end month.
    /// </summary>
    private void ExecuteEngineMalaysia(ProgressTaskEventArgs e)
        {
            DataRow dr;

            Library l = new Library();
            // The EPayrollToken must be in session; if it is missing, reading its property throws
            // before the try block, so nothing reaches MESSAGELOG in that case.
            string sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            string sCountry = ((EPayrollToken)Session["EPayrollToken"]).Country;

            // bIsLock is reset for each employee inside the loop; this only gives it a starting
            // value.
            bool bIsLock = false;

            // The adapter stays open through validation and processing. Every early exit closes it
            // before returning or throwing, and it is opened again for the post-run checks.
            PayrollRunAdapter adtGetPayrollRunAdp = new PayrollRunAdapter();
            adtGetPayrollRunAdp.OpenDB();
            // The last PROCESS message log id for this period and cycle is kept in a field and in
            // session under MESSAGELOGIDNORMAL, so later screens can find this run's log entries.
            this.iMessageLogID = adtGetPayrollRunAdp.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            this.Session["MESSAGELOGIDNORMAL"] = this.iMessageLogID;
            int iError = 0;

            // An employee table cached in session replaces whatever tblEmployee held, so the run
            // covers the page's cached selection.
            if (Session["dtEmployee"] != null) this.tblEmployee = (DataTable)Session["dtEmployee"];


            // Timing summary table with two string columns; it is filled after the employee loop
            // and published to session as PERFORMANCE.
            _PERFORMANCE = new DataTable("PERFORMANCE1");
            _PERFORMANCE.Columns.Add("PERFTITLE", System.Type.GetType("System.String"));
            _PERFORMANCE.Columns.Add("PERFVALUE", System.Type.GetType("System.String"));

            // One STATUS row is appended per employee, whether it was processed, failed or skipped
            // as locked.
            this.dtEmpStatus = new DataTable();
            this.dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));
            // RESULTLIST is keyed by EMP_NO, so each employee can appear only once. A duplicate
            // EMP_NO in tblEmployee makes Dictionary.Add throw, and the run ends in the catch
            // block.
            RESULTLIST = new Dictionary<string, string>();

            Core.BaseAdapter adt = new Core.BaseAdapter();
            // The engine owns a connection and transaction that the audit and MESSAGELOG objects
            // share. Its connection is closed after the try/catch whichever way the run ends.
            MAL_MAIN pCore = new MAL_MAIN(PERIOD, CYCLE, this._sDBName, this._sUser, this._sUserId, this._sServer);
            try
            {
                int ii = 0;
                int iTotalEmployees = 0;

                // The retired-age switch is read from the ePayroll setup parameters and passed to
                // the engine as the raw string.
                string strSkipCheckRetiredAge = adt.LoadSetupParam("disable_chk_retired_age_SOCEIS", "ePayroll");

                pCore.Country = this._sCountry;
                pCore.cType = "";
                pCore.ReCalc = false;
                pCore.TRIAL_RUN = false;
                pCore.BATCH_GROUP = this.BATCH_GROUP;
                // Country is assigned twice and this later assignment wins, so the engine uses the
                // session token's country rather than _sCountry.
                pCore.Country = sCountry;
                pCore.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

                pCore.IsDisabledAgeCheckSOCEIS = strSkipCheckRetiredAge;
                pCore.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;

                // Maps the selected radio option to the engine process type: index 2 gives "3",
                // index 1 gives "2", and index 0 or no selection (-1) gives "0".
                if (this.rblist1.SelectedIndex == 2)
                {
                    pCore.ProcessType = "3";
                }
                else if (this.rblist1.SelectedIndex == 1)
                {
                    pCore.ProcessType = "2";
                }
                else
                {
                    pCore.ProcessType = "0";
                }

                // Up to three audit rows are written on the engine's connection: one for the run
                // itself, one for the selected option, and one for the ad-hoc query filter when
                // both query strings are set.
                _AUDIT _AUDIT = new _AUDIT(pCore.CONNECTIONS, pCore.TRANSACTIONS);
                _AUDIT.AddNew();
                _AUDIT.TABLENAME = "P_HTRX";
                _AUDIT.FIELDNAME = "PROCESS NORMAL RUN (" + this.CYCLE + ")";
                _AUDIT.OLD_VALUE = _AUDIT.OLD_VALUE;
                _AUDIT.NEW_VALUE = _AUDIT.NEW_VALUE;
                _AUDIT.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                _AUDIT.TRANSTAMP = DateTime.Now;
                _AUDIT.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                _AUDIT.OP = "PROCESS";
                // CYCLE is trimmed before the comparison, so "M" with trailing spaces still counts
                // as mid month.
                if ((this.CYCLE).Trim() == "M")
                {
                    _AUDIT.OP_DESC = "PROCESS MID MONTH";
                }
                else { _AUDIT.OP_DESC = "PROCESS END MONTH"; ; }

                _AUDIT.OTHER_DESC = "PROCESS NORMAL RUN";
                _AUDIT.PERIOD = this.PERIOD;
                _AUDIT.CYCLE = this.CYCLE;
                _AUDIT.Save();
                _AUDIT.AddNew();

                _AUDIT.TABLENAME = "P_HTRX";
                // Process type "0" is recorded as OPTION 1, matching the radio index 0 that
                // produced it.
                _AUDIT.FIELDNAME = (pCore.ProcessType == "3") ? "OPTION 3 SELECTED!" : (pCore.ProcessType == "2") ? "OPTION 2 SELECTED!" : "OPTION 1 SELECTED!";
                _AUDIT.OLD_VALUE = _AUDIT.OLD_VALUE;
                _AUDIT.NEW_VALUE = _AUDIT.NEW_VALUE;
                _AUDIT.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                _AUDIT.TRANSTAMP = DateTime.Now;
                _AUDIT.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                _AUDIT.OP = "PROCESS";
                if ((this.CYCLE).Trim() == "M")
                {
                    _AUDIT.OP_DESC = "PARAMETER SETTINGS M";
                }
                else { _AUDIT.OP_DESC = "PARAMETER SETTINGS E"; ; }
                // This text tests EPayrollSession.XQuery, whereas the extra audit row below tests
                // the page's XQUERY and UQUERY fields.
                _AUDIT.OTHER_DESC = "PARAMETER SETTINGS NORMAL RUN " + ((EPayrollSession.XQuery != string.Empty) ? "AD-HOC QUERY USED" : "");
                _AUDIT.PERIOD = this.PERIOD;
                _AUDIT.CYCLE = this.CYCLE;
                _AUDIT.Save();

                //AD-HOC query
                if (!string.IsNullOrEmpty(this.XQUERY) && !string.IsNullOrEmpty(this.UQUERY))
                {
                    // This row is written only when both XQUERY and UQUERY are non-empty.
                    // OTHER_DESC holds the two queries joined with no separator, while OLD_VALUE
                    // and NEW_VALUE only flag which of them contain non-blank text.
                    _AUDIT.AddNew();
                    _AUDIT.TABLENAME = "P_HTRX";
                    _AUDIT.FIELDNAME = "QUERY FILTERED.";
                    _AUDIT.OLD_VALUE = (!string.IsNullOrEmpty(this.UQUERY) && this.UQUERY.Trim() != "") ? "UQUERY" : "";
                    _AUDIT.NEW_VALUE = (!string.IsNullOrEmpty(this.XQUERY) && this.XQUERY.Trim() != "") ? "XQUERY" : "";
                    _AUDIT.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    _AUDIT.TRANSTAMP = DateTime.Now;
                    _AUDIT.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    _AUDIT.OP = "PROCESS";
                    if ((this.CYCLE).Trim() == "M")
                    {
                        _AUDIT.OP_DESC = "PARAMETER SETTINGS M";
                    }
                    else { _AUDIT.OP_DESC = "PARAMETER SETTINGS E"; ; }
                    _AUDIT.OTHER_DESC = this.XQUERY + this.UQUERY;
                    _AUDIT.PERIOD = this.PERIOD;
                    _AUDIT.CYCLE = this.CYCLE;
                    _AUDIT.Save();
                }

                _AUDIT = null;

                // The engine settings are applied again here, now including CUSTOMIZE_COMPANY,
                // which is set only at this point.
                pCore.cType = "";
                pCore.ReCalc = false;
                pCore.TRIAL_RUN = false;
                pCore.BATCH_GROUP = this.BATCH_GROUP;
                pCore.Country = sCountry;
                pCore.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

                if (this.rblist1.SelectedIndex == 2)
                {
                    pCore.ProcessType = "3";
                }
                else if (this.rblist1.SelectedIndex == 1)
                {
                    pCore.ProcessType = "2";
                }
                else
                {
                    pCore.ProcessType = "0";
                }


                // The timing fields are copied from the engine here, before any employee is
                // processed, and copied again after the loop. The later copy is what the
                // performance table reports.
                this.TOTALEXECUTIONTIME = pCore.timeTotalExecutionTime;
                this.TOTALINITIALIZATION = pCore.timeTotalInitialization;
                this.TOTALBASIC = pCore.timeTotalBasic;
                this.CALCNPLOTGRP = pCore.timeCalc_NPL_OT_GRP;
                this.B4PAYTRX = pCore.timeB4PayTrx;
                this.TOTALCPF = pCore.timeTotalCPF;
                this.TOTALGRP = pCore.timeTotalGRP;
                this.TOTALALLOW = pCore.timeTotalAllow;
                this.TOTALLEAVE = pCore.timeTotalLeave;
                this.TOTALRESTDAY = pCore.timeTotalRestDay;
                this.TOTALSHIFT = pCore.timeTotalShift;

                ii++;

                // ReloadBasic is set once before the loop and is not changed per employee in this
                // method.
                pCore.ReloadBasic = true;

                StringBuilder log = new StringBuilder();

                DataTable dtSalaryNotEnough = new DataTable();
                DataSet dsReturn = new DataSet();
                bool blnFlag = false;
                bool blnCPFFlag = false;


                // Validation phase: messages go to both the progress stream and the log. Two flags
                // record the outcome: blnCPFFlag for missing statutory tables and blnFlag for
                // employee data problems.
                e.UpdateProgress(0, "Data validation in progress..\r\n----------------------------------------");

                log.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");


                // For Malaysia only, the PCB and EPF tables for the period's year must exist. A
                // failed lookup throws the adapter error. A lookup that finds no table only sets
                // blnCPFFlag, so every problem is reported before the run stops.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    bool blnHasPCB = false;
                    bool blnHasEPF = false;

                    if (!adtGetPayrollRunAdp.IsHasPcbMy(this.PERIOD.Substring(0, 4), ref blnHasPCB, false))
                    {
                        adtGetPayrollRunAdp.CloseDB();
                        throw new Exception(adtGetPayrollRunAdp.ErrMsg);
                    }
                    if (!adtGetPayrollRunAdp.IsHasEpf(this.PERIOD.Substring(0, 4), ref blnHasEPF, false))
                    {
                        adtGetPayrollRunAdp.CloseDB();
                        throw new Exception(adtGetPayrollRunAdp.ErrMsg);
                    }
                    if (!blnHasPCB)
                    {
                        // Only the year part of PERIOD is used, so every month of the same year
                        // checks against the same table.
                        log.Append("Unable to locate PCB table " + this.PERIOD.Substring(0, 4) + ", please contact Lorrerex.");
                        e.UpdateProgress(0, "Unable to locate PCB table " + this.PERIOD.Substring(0, 4) + ", please contact Lorrerex.");
                        blnCPFFlag = true;
                    }
                    if (!blnHasEPF)
                    {
                        log.Append("\r\nUnable to locate EPF table " + this.PERIOD.Substring(0, 4) + ", please contact Lorrerex.");
                        e.UpdateProgress(0, "\r\nUnable to locate EPF table " + this.PERIOD.Substring(0, 4) + ", please contact Lorrerex.");
                        blnCPFFlag = true;
                    }

                    if (blnCPFFlag)
                    {
                        log.Append("\r\n----------------------------\r\n\r\n");
                    }
                }


                // ValidateEmployeeBeforeProcess returns its findings as named tables in dsReturn.
                // A false return means the check itself failed, and that failure is thrown as an
                // exception.
                if (!adtGetPayrollRunAdp.ValidateEmployeeBeforeProcess(this.tblEmployee, ref dsReturn, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, this.CYCLE))
                {
                    adtGetPayrollRunAdp.CloseDB();
                    throw new Exception(adtGetPayrollRunAdp.ErrMsg);
                }

                if (dsReturn.Tables.Count > 0)
                {

                    // Each named table lists the employees failing one check, and every row
                    // appends a numbered line and sets blnFlag. Progress climbs across the rows:
                    // with a bar maximum of 100 and 4 rows it reports 25, 50, 75 and 100.
                    dtSalaryNotEnough = dsReturn.Tables["dt_calendar"];

                    if (dtSalaryNotEnough != null && dtSalaryNotEnough.Rows.Count > 0)
                    {
                        log.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                        e.UpdateProgress(0, "Employee working calendar missing.\r\n--------------------------------------------\r\n");
                        for (int i = 0; i < dtSalaryNotEnough.Rows.Count; i++)
                        {
                            log.Append("@" + (i + 1) + " : Employee Code [" + dtSalaryNotEnough.Rows[i]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n\r\n");
                            int progress = System.Convert.ToInt32(((i + 1) * (this.pbProcessStatus.Maximum)) / dtSalaryNotEnough.Rows.Count);
                            e.UpdateProgress(progress, "@" + (i + 1) + " : Employee Code [" + dtSalaryNotEnough.Rows[i]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n");
                            blnFlag = true;
                        }
                    }

                    // dt_fund, dt_bank, EmpAlw and dtEmpSetting are read without a null test, so
                    // these tables must be present whenever dsReturn holds any table. Only
                    // dt_calendar is tested for null.
                    dtSalaryNotEnough = new DataTable();
                    dtSalaryNotEnough = dsReturn.Tables["dt_fund"];

                    if (dtSalaryNotEnough.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        log.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        for (int i = 0; i < dtSalaryNotEnough.Rows.Count; i++)
                        {
                            log.Append("@" + (i + 1) + " : Employee Code [" + dtSalaryNotEnough.Rows[i]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                            int progress = System.Convert.ToInt32(((i + 1) * (this.pbProcessStatus.Maximum)) / dtSalaryNotEnough.Rows.Count);
                            e.UpdateProgress(progress, "@" + (i + 1) + " : Employee Code [" + dtSalaryNotEnough.Rows[i]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n");
                            blnFlag = true;
                        }
                    }

                    dtSalaryNotEnough = new DataTable();
                    dtSalaryNotEnough = dsReturn.Tables["dt_bank"];

                    if (dtSalaryNotEnough.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        log.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        for (int i = 0; i < dtSalaryNotEnough.Rows.Count; i++)
                        {
                            log.Append("@" + (i + 1) + " : Employee Code [" + dtSalaryNotEnough.Rows[i]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                            int progress = System.Convert.ToInt32(((i + 1) * (this.pbProcessStatus.Maximum)) / dtSalaryNotEnough.Rows.Count);
                            e.UpdateProgress(progress, "@" + (i + 1) + " : Employee Code [" + dtSalaryNotEnough.Rows[i]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n");
                            blnFlag = true;
                        }
                    }

                    // The currency table is consulted only when EPayrollSession.sMultiCurrency
                    // equals "MULTI".
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dtSalaryNotEnough = new DataTable();
                        dtSalaryNotEnough = dsReturn.Tables["dt_Currency"];

                        if (dtSalaryNotEnough.Rows.Count > 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            log.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            for (int i = 0; i < dtSalaryNotEnough.Rows.Count; i++)
                            {
                                log.Append("@" + (i + 1) + " : Employee Code [" + dtSalaryNotEnough.Rows[i]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                                int progress = System.Convert.ToInt32(((i + 1) * (this.pbProcessStatus.Maximum)) / dtSalaryNotEnough.Rows.Count);
                                e.UpdateProgress(progress, "@" + (i + 1) + " : Employee Code [" + dtSalaryNotEnough.Rows[i]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n");
                                blnFlag = true;
                            }
                        }
                    }

                    dtSalaryNotEnough = new DataTable();
                    dtSalaryNotEnough = dsReturn.Tables["EmpAlw"];

                    if (dtSalaryNotEnough.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nRecurring allowance end date is invalid.\r\n--------------------------------------------\r\n");
                        log.Append("\r\n\r\nRecurring allowance end date is invalid.\r\n--------------------------------------------\r\n");
                        for (int i = 0; i < dtSalaryNotEnough.Rows.Count; i++)
                        {
                            // Recurring allowance rows carry their own MESSAGE text, which is
                            // logged in place of an employee code line.
                            log.Append("@" + (i + 1) + " : " + dtSalaryNotEnough.Rows[i]["MESSAGE"].ToString().Trim() + "\r\n\r\n");
                            int progress = System.Convert.ToInt32(((i + 1) * (this.pbProcessStatus.Maximum)) / dtSalaryNotEnough.Rows.Count);
                            e.UpdateProgress(progress, "@" + (i + 1) + " : " + dtSalaryNotEnough.Rows[i]["MESSAGE"].ToString().Trim() + "\r\n");
                            blnFlag = true;
                        }
                    }

                    dtSalaryNotEnough = new DataTable();
                    dtSalaryNotEnough = dsReturn.Tables["dtEmpSetting"];

                    if (dtSalaryNotEnough.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nInvalid Employee Setting Found.\r\n--------------------------------------------------------------\r\n");
                        log.Append("\r\n\r\nInvalid Employee Setting Found. Please go to EMS - Pay items - E-payroll To Check.\r\n--------------------------------------------------------------\r\n");
                        for (int i = 0; i < dtSalaryNotEnough.Rows.Count; i++)
                        {
                            string message = " : Employee Code [" + dtSalaryNotEnough.Rows[i]["EMP_NO"].ToString().Trim() + "] : ";
                            // Each of the three flag columns is parsed with bool.Parse, which
                            // accepts only "True" or "False" text in any case. Each false flag
                            // adds its own sentence, so a row with all three false produces three
                            // sentences in one entry.
                            message += bool.Parse(dtSalaryNotEnough.Rows[i]["IS_HRS_WORK_PERYEAR_VALID"].ToString().Trim()) ? "" : "Hours worked per year must be greater than 0. \r\n";
                            message += bool.Parse(dtSalaryNotEnough.Rows[i]["IS_DAYRATE_FMLR_CODE_VALID"].ToString().Trim()) ? "" : "Daily Rate Formula cannot be null or empty. \r\n";
                            message += bool.Parse(dtSalaryNotEnough.Rows[i]["IS_NPLRATE_FMLR_CODE_VALID"].ToString().Trim()) ? "" : "Npl Rate Formula cannot be null or empty. \r\n";
                            log.Append("@" + (i + 1) + message + "\r\n\r\n");
                            int progress = System.Convert.ToInt32(((i + 1) * (this.pbProcessStatus.Maximum)) / dtSalaryNotEnough.Rows.Count);
                            e.UpdateProgress(progress, "@" + (i + 1) + message + "\r\n");
                            blnFlag = true;
                        }
                    }

                }

                // Employee data problems take priority. The log ends with an instruction and is
                // stored in ProcessStatus, Is_error_process is set to "T", and no employee is
                // processed. When blnCPFFlag is also set, the word "employee" is left out of the
                // instruction.
                if (blnFlag)
                {
                    log.Append("\r\n*Please update " + ((blnCPFFlag) ? "" : "employee") + " data accordingly and re-process the payroll. Remember to double check the affected employee’s payroll");
                    this.Session["ProcessStatus"] = log;
                    adtGetPayrollRunAdp.CloseDB();
                    this.Session["Is_error_process"] = "T";
                    return;
                }

                if (blnCPFFlag)
                {
                    // Reached only when tables are missing but employee data is fine.
                    // StringBuilder.Replace edits the log in place, turning every hyphen into a
                    // space, including those in the separator lines.
                    log = log.Replace("-", " ");
                    this.Session["ProcessStatus"] = log;
                    adtGetPayrollRunAdp.CloseDB();
                    Session["Is_error_process"] = "T";
                    return;
                }


                e.UpdateProgress(0, "...");
                e.UpdateProgress(0, "\r\nData validation process completed...\r\n");
                e.UpdateProgress(0, "Payroll processing start...\r\n");
                // Clearing Is_error_process marks a validation pass. The validation log is then
                // discarded and a fresh log collects the processing lines.
                this.Session["Is_error_process"] = null;

                log = new StringBuilder();

                // Collects the employees whose leave entitlement is recalculated after the engine
                // run.
                DataTable dtEncash = new DataTable();
                dtEncash.Columns.Add("EMP_NO", typeof(string));

                // ii is one-based: row ii-1 is processed and ii is shown in the messages, so the
                // loop runs once per employee row.
                ii = 1;
                while (ii <= tblEmployee.Rows.Count)
                {
                    string emp_no = tblEmployee.Rows[ii - 1]["EMP_NO"].ToString();
                    // A stop closes the engine connection and the adapter and leaves the loop. The
                    // summary, performance table and post-run checks below still run, and the
                    // adapter is opened again for them.
                    if (e.IsStopped)
                    {
                        this.Session["PERFORMANCE"] = null;
                        pCore.CONNECTIONS.Close();
                        adtGetPayrollRunAdp.CloseDB();
                        break;
                    }

                    bIsLock = false;
                    // GENERATEDB4 decides PayTrxGeneratedB4: a numeric value above zero, such as
                    // "2", sets it, while "0", blank or non-numeric text clears it.
                    if (l.isNumeric(tblEmployee.Rows[ii - 1]["GENERATEDB4"].ToString(), System.Globalization.NumberStyles.Number))
                    {
                        pCore.PayTrxGeneratedB4 = (Convert.ToDouble(tblEmployee.Rows[ii - 1]["GENERATEDB4"]) > 0);
                    }
                    else
                    {
                        pCore.PayTrxGeneratedB4 = false;
                    }

                    // The company-wide lock is checked only when the session company code, trimmed
                    // and upper-cased, is "ALL".
                    if (!string.IsNullOrEmpty(sCompanyCode) && sCompanyCode.Trim().ToUpper() == "ALL")
                    {
                        //check lock (by Company, Country & Period)
                        if (adtGetPayrollRunAdp.GetLockPeriodValue(sCompanyCode, sCountry, PERIOD, emp_no))
                            bIsLock = true;
                    }

                    //check auto lock and lock (by Employee, Country & Period)
                    DateTime dtPeriod;
                    // The previous period is found by parsing PERIOD plus day "01" as yyyyMMdd and
                    // stepping back one month, so month 01 of year Y yields month 12 of Y-1. An
                    // unparseable PERIOD gives an empty string and skips the auto-lock step.
                    string prevPeriod = (DateTime.TryParseExact(PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtPeriod)) ? dtPeriod.AddMonths(-1).ToString("yyyyMM") : "";
                    if (!string.IsNullOrEmpty(prevPeriod))
                    {
                        // Auto-lock: if the employee's previous period is not yet locked and
                        // auto-lock is on for that employee, the previous period is locked for
                        // them with value 1. This does not change bIsLock for the current period.
                        if (!adtGetPayrollRunAdp.GetLockPeriodValue(sCompanyCode, sCountry, prevPeriod, tblEmployee.Rows[ii - 1]["EMP_NO"].ToString()) && adtGetPayrollRunAdp.GetAutoLockPeriodValue(sCompanyCode, sCountry, tblEmployee.Rows[ii - 1]["EMP_NO"].ToString()))
                        {
                            adtGetPayrollRunAdp.SetLockPeriodByEmployee(sCompanyCode, sCountry, prevPeriod, 1, tblEmployee.Rows[ii - 1]["EMP_NO"].ToString());
                        }
                    }

                    // The per-employee lock for this cycle and period is checked only when no
                    // company lock was found.
                    if (!bIsLock)
                    {
                        if (adtGetPayrollRunAdp.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, emp_no))
                            bIsLock = true;
                    }

                    if (bIsLock)
                    {
                        // For locked and failed employees, ProcessedEmployees is decreased by one
                        // but never below zero.
                        if (pCore.ProcessedEmployees > 0) pCore.ProcessedEmployees -= 1;

                        // A locked employee's status row is added with STATUS left empty. The skip
                        // appears only in the log and the progress text.
                        dr = this.dtEmpStatus.NewRow();

                        int progressAmt = System.Convert.ToInt32((ii * (this.pbProcessStatus.Maximum)) / tblEmployee.Rows.Count);
                        e.UpdateProgress(progressAmt, "@" + ii + " EMPLOYEE# : " + emp_no + " - Skipped (LOCKED)\r\n");
                        log.Append("@" + ii + " EMPLOYEE# : " + emp_no + " - Skipped (LOCKED)\r\n\r\n");

                        this.dtEmpStatus.Rows.Add(dr);

                    }
                    else
                    {

                        // A false return from Process counts as an error. The employee gets an
                        // error status row and a log line, and iError later decides the closing
                        // summary.
                        if (!pCore.Process(tblEmployee.Rows[ii - 1]))
                        {
                            if (pCore.ProcessedEmployees > 0) pCore.ProcessedEmployees -= 1;
                            dr = this.dtEmpStatus.NewRow();
                            dr["STATUS"] = emp_no + " Error occured! ";
                            this.dtEmpStatus.Rows.Add(dr);
                            int progressAmt = System.Convert.ToInt32((ii * (this.pbProcessStatus.Maximum)) / tblEmployee.Rows.Count);
                            e.UpdateProgress(progressAmt, "Error occurred @ EMPLOYEE#:" + emp_no);

                            log.Append("Error occurred @ EMPLOYEE#:" + emp_no + "\r\n\r\n");

                            iError++;
                        }
                        else
                        {

                            dr = this.dtEmpStatus.NewRow();
                            dr["STATUS"] = pCore.sEmpStatus;

                            // When the engine sets SCRIPT_RUN, the same row is processed a second
                            // time. ProcessedEmployees is saved and restored around that call so
                            // the employee is counted once, and the second call's return value is
                            // not checked.
                            if (pCore.SCRIPT_RUN)
                            {
                                int app = pCore.ProcessedEmployees;
                                pCore.Process(tblEmployee.Rows[ii - 1]);
                                pCore.ProcessedEmployees = app;
                            }
                            // Progress is ii times the bar maximum divided by the row count in
                            // integer arithmetic; employee 3 of 8 with a maximum of 100 gives 37.
                            int progressAmt = System.Convert.ToInt32((ii * (this.pbProcessStatus.Maximum)) / tblEmployee.Rows.Count);

                            log.Append("@" + ii + " : " + dr["STATUS"].ToString() + "\r\n\r\n");

                            e.UpdateProgress(progressAmt, "@" + ii + " : " + dr["STATUS"].ToString() + "\r\n");

                            // Encashment employees are collected only when both the Times solution
                            // and leave module flags are on. ENCASH_EMP_NO is read after each
                            // successful Process call.
                            if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                            {
                                if (pCore.ENCASH_EMP_NO.Trim() != "")
                                {
                                    DataRow drEncash = dtEncash.NewRow();
                                    drEncash["EMP_NO"] = pCore.ENCASH_EMP_NO;
                                    dtEncash.Rows.Add(drEncash);
                                }
                            }
                        }
                    }
                    // A result is stored for every employee, locked and failed ones included,
                    // using whatever EmployeeResults the engine holds at that moment.
                    RESULTLIST.Add(emp_no, pCore.EmployeeResults);

                    // This is set inside the loop, so an empty employee table leaves it at 0 and
                    // the success message reports 0 employees.
                    iTotalEmployees = tblEmployee.Rows.Count;

                    ii++;

                }

                // The engine's processed count, after the decrements above, is published to
                // session for the page.
                Session["EMPSTATSCOUNT"] = pCore.ProcessedEmployees;

                // Any failed employee switches the closing message to an error count. Otherwise
                // the bar is set to 100 and the success total is shown.
                if (iError > 0)
                {
                    e.UpdateProgress(tblEmployee.Rows.Count - 1, "Error count @ " + iError + " total!");
                    log.Append("Error count @ " + iError + " total!");
                }
                else
                {
                    e.UpdateProgress(100, "Processed [" + iTotalEmployees.ToString() + "] employee(s) successful!");
                    log.Append("Processed [" + iTotalEmployees.ToString() + "] employee(s) successful!");
                }
                this.Session["ProcessStatus"] = log;


                // Timings are read from the engine again here, after processing, for the
                // performance table.
                this.TOTALEXECUTIONTIME = pCore.timeTotalExecutionTime;
                this.TOTALINITIALIZATION = pCore.timeTotalInitialization;
                this.TOTALBASIC = pCore.timeTotalBasic;
                this.CALCNPLOTGRP = pCore.timeCalc_NPL_OT_GRP;
                this.B4PAYTRX = pCore.timeB4PayTrx;
                this.TOTALCPF = pCore.timeTotalCPF;
                this.TOTALGRP = pCore.timeTotalGRP;
                this.TOTALALLOW = pCore.timeTotalAllow;
                this.TOTALLEAVE = pCore.timeTotalLeave;
                this.TOTALRESTDAY = pCore.timeTotalRestDay;
                this.TOTALSHIFT = pCore.timeTotalShift;


                // intEmpCount fills the employee count row and guards the test-time and average
                // rows, which show "0 sec(s)" when it is zero.
                int intEmpCount = pCore.ProcessedEmployees;
                DataRow _dr = this._PERFORMANCE.NewRow();

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total Initialization Time: ";
                // Only the Minutes, Seconds and Milliseconds components are shown, so a span of 1
                // h 5 min 3 s displays as 5 min(s) 3 sec(s). Only the total execution row adds
                // Hours.
                _dr["PERFVALUE"] = " " + this.TOTALINITIALIZATION.Minutes + " min(s) " + this.TOTALINITIALIZATION.Seconds + " sec(s) " + this.TOTALINITIALIZATION.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total Basic Salary Time: ";
                _dr["PERFVALUE"] = " " + this.TOTALBASIC.Minutes + " min(s) " + this.TOTALBASIC.Seconds + " sec(s) " + this.TOTALBASIC.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total OT Time: ";
                _dr["PERFVALUE"] = " " + this.CALCNPLOTGRP.Minutes + " min(s) " + this.CALCNPLOTGRP.Seconds + " sec(s) " + this.CALCNPLOTGRP.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total Pay Transaction Time: ";
                _dr["PERFVALUE"] = " " + this.B4PAYTRX.Minutes + " min(s) " + this.B4PAYTRX.Seconds + " sec(s) " + this.B4PAYTRX.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total EPF Time: ";
                _dr["PERFVALUE"] = " " + this.TOTALCPF.Minutes + " min(s) " + this.TOTALCPF.Seconds + " sec(s) " + this.TOTALCPF.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total GRP Time: ";
                _dr["PERFVALUE"] = " " + this.TOTALGRP.Minutes + " min(s) " + this.TOTALGRP.Seconds + " sec(s) " + this.TOTALGRP.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total Allowance Time: ";
                _dr["PERFVALUE"] = " " + this.TOTALALLOW.Minutes + " min(s) " + this.TOTALALLOW.Seconds + " sec(s) " + this.TOTALALLOW.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total Restday Time: ";
                _dr["PERFVALUE"] = " " + this.TOTALRESTDAY.Minutes + " min(s) " + this.TOTALRESTDAY.Seconds + " sec(s) " + this.TOTALRESTDAY.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total Shift Time: ";
                _dr["PERFVALUE"] = " " + this.TOTALSHIFT.Minutes + " min(s) " + this.TOTALSHIFT.Seconds + " sec(s) " + this.TOTALSHIFT.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total Leave Time: ";
                _dr["PERFVALUE"] = " " + this.TOTALLEAVE.Minutes + " min(s) " + this.TOTALLEAVE.Seconds + " sec(s) " + this.TOTALLEAVE.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total Test Time: ";
                if (intEmpCount > 0)
                    _dr["PERFVALUE"] = this.TEST.Minutes + " min(s) " + this.TEST.Seconds + " sec(s) " + this.TEST.Milliseconds + " milli(s) ";
                else
                    _dr["PERFVALUE"] = "0 sec(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Number of Employees: ";
                _dr["PERFVALUE"] = intEmpCount.ToString() + " record(s) ";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Total Execution Time: ";
                _dr["PERFVALUE"] = " " + this.TOTALEXECUTIONTIME.Hours + " hr(s)  " + this.TOTALEXECUTIONTIME.Minutes + " min(s) " + this.TOTALEXECUTIONTIME.Seconds + " sec(s)" + this.TOTALEXECUTIONTIME.Milliseconds + " milli(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Unaccounted Time: ";
                // Unaccounted time is total execution seconds minus the sum of the initialization,
                // basic, OT, pay transaction, EPF, GRP, allowance, leave and rest-day seconds. For
                // example, 100 s total with 85 s accounted for shows 15.
                _dr["PERFVALUE"] = " " + (this.TOTALEXECUTIONTIME.TotalSeconds - (this.TOTALINITIALIZATION.TotalSeconds + this.TOTALBASIC.TotalSeconds + this.CALCNPLOTGRP.TotalSeconds + this.B4PAYTRX.TotalSeconds + this.TOTALCPF.TotalSeconds + this.TOTALGRP.TotalSeconds + this.TOTALALLOW.TotalSeconds + this.TOTALLEAVE.TotalSeconds + this.TOTALRESTDAY.TotalSeconds)) + " sec(s) ";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Clean-up Time: ";
                // CLEANUP and TEST are page fields that this method never assigns; their current
                // values are shown as they are.
                _dr["PERFVALUE"] = " " + this.CLEANUP.Minutes + "min(s) " + this.CLEANUP.Seconds + " sec(s) " + this.CLEANUP.Milliseconds + " milli(s) ";
                this._PERFORMANCE.Rows.Add(_dr);


                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Average Processing Time: ";
                // The average is total execution seconds divided by processed employees as a
                // double; 120 s over 40 employees gives 3.
                if (intEmpCount > 0)
                    _dr["PERFVALUE"] = (this.TOTALEXECUTIONTIME.TotalSeconds / intEmpCount) + " sec(s) ";
                else
                    _dr["PERFVALUE"] = "0 sec(s)";
                this._PERFORMANCE.Rows.Add(_dr);

                _dr = this._PERFORMANCE.NewRow();
                _dr["PERFTITLE"] = "Error Count: ";
                _dr["PERFVALUE"] = pCore.ErrorCount.ToString();
                this._PERFORMANCE.Rows.Add(_dr);

                if (pCore.ErrorCount > 0)
                {
                    // One titled row is added per engine error, numbered from 1, with PERFVALUE
                    // left empty.
                    for (int i = 1; i <= pCore.ErrorCount; i++)
                    {
                        _dr = this._PERFORMANCE.NewRow();
                        _dr["PERFTITLE"] = ("Error #" + i);
                        this._PERFORMANCE.Rows.Add(_dr);
                    }
                }

                // Publishing here replaces the null that a stop request set, so a stopped run
                // still exposes its partial table.
                this.Session["PERFORMANCE"] = this._PERFORMANCE;

                // The stop path closes the adapter, and the post-run checks below need it open, so
                // it is opened again here.
                adtGetPayrollRunAdp.OpenDB();

                // For leave encashment after Payroll Engine Run
                if (dtEncash != null && dtEncash.Rows.Count > 0)
                {
                    // The bar is rescaled to the encashment count, so progress equals the
                    // position: the 3rd of 5 employees reports 3.
                    pbProcessStatus.Minimum = 0;
                    pbProcessStatus.Maximum = dtEncash.Rows.Count;
                    log.Append("\r\nLeave Recalculate Start\r\n.................................\r\n");
                    e.UpdateProgress(0, "\r\nLeave Recalculate Start\r\n.................................\r\n");

                    for (int inc = 0; inc < dtEncash.Rows.Count; inc++)
                    {
                        string s_emp_no = dtEncash.Rows[inc]["EMP_NO"].ToString().Trim();
                        int progress = System.Convert.ToInt32(((inc + 1) * (this.pbProcessStatus.Maximum)) / dtEncash.Rows.Count);

                        if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                        {
                            // Leave entitlement is recomputed by a reflection call into the leave
                            // assembly, using the company, employee and year from the login
                            // session. Only an explicit false counts as failure, so a null result
                            // is logged as success.
                            object oReturn = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] { LoginSession.Company, s_emp_no, LoginSession.Year });
                            if (oReturn != null && !(bool)oReturn)
                            {
                                log.Append("@" + (inc + 1).ToString() + " : Employee Code [" + s_emp_no + "] - Leave entitlement calculation fail.\r\n\r\n");
                                e.UpdateProgress(progress, "@" + inc.ToString() + " : Employee Code " + s_emp_no + " - Leave entitlement calculation fail.\r\n\r\n");
                            }
                            else
                            {
                                log.Append("@" + (inc + 1).ToString() + " : Employee Code [" + s_emp_no + "] - Success.\r\n\r\n");
                                e.UpdateProgress(progress, "@" + inc.ToString() + " : Employee Code [" + s_emp_no + "] - Success.\r\n\r\n");
                            }
                        }
                    }
                    log.Append("\r\nLeave Recalculate End\r\n.................................\r\n\r\n");
                }
                dtEncash = null;

                // CPF reference checks run unless the Skip_CpfRef_Validation setting is "1". The
                // PCB and TP3 checks always run, and the EPF class check runs only for Malaysia.
                // Each check works on this period, cycle and employee table.
                if(EPayrollSession.Skip_CpfRef_Validation != "1")
                {
                    adtGetPayrollRunAdp.GetMessageLogCPFREFCheck(this.PERIOD, this.CYCLE, "MALAYSIA", "PROCESS.ASPX", this.sSQLFilterPastYear, tblEmployee);
                }

                adtGetPayrollRunAdp.GetMessageLogPCBCheck(this.PERIOD, this.CYCLE, "MALAYSIA", "PROCESS.ASPX", this.sSQLFilterPastYear, tblEmployee);
                adtGetPayrollRunAdp.GetMessageLogTP3Check(this.PERIOD, this.CYCLE, "MALAYSIA", "PROCESS.ASPX", this.sSQLFilterPastYear, tblEmployee);
                
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    adtGetPayrollRunAdp.GetMessageLogEpfClassCheck(this.PERIOD, this.CYCLE, "MALAYSIA", "PROCESS.ASPX", this.sSQLFilterPastYear, tblEmployee);
                }
                
                // The current text of the log message box is saved to session under txtMessage.
                this.Session["txtMessage"] = txtLogMessageBox.Text;

                adtGetPayrollRunAdp.CloseDB();

            }
            catch (Exception Ex)
            {
                // Any exception from setup, validation, processing or the post-run checks lands
                // here. It is written to the page log and to MESSAGELOG on the engine's
                // connection, with the adapter opened and closed around that call. ProcessStatus
                // is not updated on this path.
                this.Log("Error at ExecuteEngineMalaysia", Ex);
                DataTable dtErrorLog = new DataTable();
                MESSAGELOG messagelog = new MESSAGELOG(pCore.CONNECTIONS, pCore.TRANSACTIONS);
                adtGetPayrollRunAdp.OpenDB();
                messagelog.LogThis(Ex.Message, 0, "PROCESS.ASPX", this.PERIOD, this.CYCLE, "", "PROCESS");
                adtGetPayrollRunAdp.CloseDB();
                messagelog = null;
            }

            // Runs after both success and failure: the engine connection is closed and the
            // references are dropped before a forced garbage collection.
            pCore.CONNECTIONS.Close();
            pCore = null;
            adtGetPayrollRunAdp = null;

            System.GC.Collect();
        }

        #endregion

    //End OF Process
    }
}
