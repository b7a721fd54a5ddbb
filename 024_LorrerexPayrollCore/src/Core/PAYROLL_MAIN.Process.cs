/*
 * Runs payroll for one employee or for all of them. It loads rows from EMPLOYEE, sets run-state
 * members such as EMPCODE, CTYPE, _CTYPE and _PROCESSTYPE, and passes the rows to EntryPoint1 (all
 * employees) or EntryPoint2 (a single row). Overloads accept either an employee code, which is
 * re-queried, or an existing DataRow; rows with too few columns are reloaded by code so
 * EntryPoint2 gets the full column set. The special and bonus variants set bonus amounts and the
 * type flag before entering the same path. ProcessAll then turns timing members into a two-column
 * _PERFORMANCE report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.PayrollScript;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Processes every employee in one pass, then records how long each phase took, reading
        /// timing members that the run is expected to have filled.
        /// </summary>
        public void ProcessAll()
        {
            lib = new Library();

            // Rebuilt on every call, so it holds only the latest run's report: one
            // PERFTITLE/PERFVALUE string pair per measured phase.
            _PERFORMANCE = new DataTable("PERFORMANCE1");
            _PERFORMANCE.Columns.Add("PERFTITLE", System.Type.GetType("System.String"));
            _PERFORMANCE.Columns.Add("PERFVALUE", System.Type.GetType("System.String"));

            // The connection and transaction are those of this instance, so the query sees
            // uncommitted work in the same transaction.
            DbConnect dt = new DbConnect();
            DataTable dtEmployee = new DataTable();
            DataTable dtMasSalarySteps = new DataTable();
            dt.dbConn = this.CONNECTIONS;
            dt.dbTrans = this.TRANSACTIONS;
            dt.DbSource = 1;
            // No WHERE clause, so every employee is loaded. SCRIPT_COUNT counts ALLOWNCE rows for
            // the year that have a non-null FORMULA_CODE, whose code exists in FORMULACODE and
            // appears among the employee's pay codes in the table named by tablename for the
            // period and cycle.
            dt.FillTable(@"SELECT (SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE = (SELECT CODE FROM FORMULACODE WHERE CODE=ALLOWNCE.ALLOW_CODE) AND FORMULA_CODE IS NOT NULL AND [YEAR]=" + dt.GetParamSyntax() + "YEAR AND ALLOW_CODE IN (SELECT DISTINCT PAYCODE FROM " + tablename + " WHERE EMPCODE=EMPLOYEE.EMP_NO AND PERIOD=" + dt.GetParamSyntax() + "PERIOD AND CYCLE=" + dt.GetParamSyntax() + "CYCLE)) SCRIPT_COUNT, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.RENEWAL, EMPLOYEE.STOP_STDATE, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.IS_CHG_FUND,EMPLOYEE.REASON_TERMINATE_CODE  FROM EMPLOYEE", false, ref dtEmployee);
            dt = null;

            // Cleared so that a SPECIAL, BONUS or other type left from an earlier call does not
            // apply to the bulk run.
            _CTYPE = "";
            
            // Must run before the report below, because the timing members read there are only
            // meaningful after processing.
            EntryPoint1(dtEmployee);

            #region FOR CALCULATION PERFORMANCE

            DataRow dr;
            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Initialization Time: ";
            // Minutes, Seconds and Milliseconds are TimeSpan components, not totals. A 75.2 s
            // phase shows as 1 min(s) 15 sec(s) 200 milli(s); hours appear only in the total
            // execution row.
            dr["PERFVALUE"] = " " + TOTALINITIALIZATION.Minutes.ToString() + " min(s) " + TOTALINITIALIZATION.Seconds.ToString() + " sec(s) " + TOTALINITIALIZATION.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Basic Salary Time: ";
            dr["PERFVALUE"] = " " + TOTALBASIC.Minutes.ToString() + " min(s) " + TOTALBASIC.Seconds.ToString() + " sec(s) " + TOTALBASIC.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Cal Pre OT Time: ";
            dr["PERFVALUE"] = " " + TOTALCAL_OT.Minutes.ToString() + " min(s) " + TOTALCAL_OT.Seconds.ToString() + " sec(s) " + TOTALCAL_OT.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);
            
            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Process OT Time: ";
            dr["PERFVALUE"] = " " + TOTALPRO_OT.Minutes.ToString() + " min(s) " + TOTALPRO_OT.Seconds.ToString() + " sec(s) " + TOTALPRO_OT.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total OT Time: ";
            dr["PERFVALUE"] = " " + CALCNPLOTGRP.Minutes.ToString() + " min(s) " + CALCNPLOTGRP.Seconds.ToString() + " sec(s) " + CALCNPLOTGRP.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Pay Transaction Time: ";
            dr["PERFVALUE"] = " " + B4PAYTRX.Minutes.ToString() + " min(s) " + B4PAYTRX.Seconds.ToString() + " sec(s) " + B4PAYTRX.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total CPF Time: ";
            dr["PERFVALUE"] = " " + TOTALCPF.Minutes.ToString() + " min(s) " + TOTALCPF.Seconds.ToString() + " sec(s) " + TOTALCPF.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total GRP Time: ";
            dr["PERFVALUE"] = " " + TOTALGRP.Minutes.ToString() + " min(s) " + TOTALGRP.Seconds.ToString() + " sec(s) " + TOTALGRP.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Allowance Time: ";
            dr["PERFVALUE"] = " " + TOTALALLOW.Minutes.ToString() + " min(s) " + TOTALALLOW.Seconds.ToString() + " sec(s) " + TOTALALLOW.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Leave Time: ";
            dr["PERFVALUE"] = " " + TOTALLEAVE.Minutes.ToString() + " min(s) " + TOTALLEAVE.Seconds.ToString() + " sec(s) " + TOTALLEAVE.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Number of Employees: ";
            dr["PERFVALUE"] = ROWCOUNT.ToString() + " record(s) ";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Execution Time: ";            
            // Only this row includes the Hours component, since the whole run can exceed an hour.
            dr["PERFVALUE"] = " " +  TOTALEXECUTIONTIME.Hours.ToString() + " hr(s)  "  + TOTALEXECUTIONTIME.Minutes.ToString() + " min(s) " + TOTALEXECUTIONTIME.Seconds.ToString() + " sec(s)" + TOTALEXECUTIONTIME.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Unaccounted Time: ";
            
            // Adds the eight phase timings listed here, in seconds.
            double TOTAL = TOTALINITIALIZATION.TotalSeconds + TOTALBASIC.TotalSeconds + CALCNPLOTGRP.TotalSeconds
                   + B4PAYTRX.TotalSeconds + TOTALCPF.TotalSeconds + TOTALGRP.TotalSeconds 
                   + TOTALALLOW.TotalSeconds + TOTALLEAVE.TotalSeconds;
            // Whatever part of the total run these phases do not cover. Example: 100 s total minus
            // 90 s of listed phases gives 10.
            TOTAL = TOTALEXECUTIONTIME.TotalSeconds - TOTAL;
            dr["PERFVALUE"] = " " + TOTAL.ToString() + " sec(s) ";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Average Processing Time: ";
            // Guards against dividing by zero when no employees were processed. Example: 120 s
            // over 40 records gives 3 sec(s).
            if (ROWCOUNT > 0)
                dr["PERFVALUE"] = (TOTALEXECUTIONTIME.TotalSeconds / ROWCOUNT).ToString() + " sec(s) ";
            else
                dr["PERFVALUE"] = "0 sec(s)";
            _PERFORMANCE.Rows.Add(dr);

            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Test Time: ";
            dr["PERFVALUE"] = " " + TEST.Seconds.ToString().Trim() + " sec(s) " + TEST.Milliseconds.ToString().Trim() + " milli(s) ";
            _PERFORMANCE.Rows.Add(dr);
            #endregion

        }

        /// <summary>
        /// Reloads one employee by code with a parameterised query, then processes that row through
        /// EntryPoint2.
        /// </summary>
        public void Process(string EMPCODE)
        {
            lib = new Library();
                // A null CTYPE becomes empty so the comparisons below never meet null.
                CTYPE = CTYPE ?? "";
                // On cycle "S", the type becomes SPECIAL unless CTYPE is MED or _CTYPE is BONUS or
                // BONUSTRIAL. This lets bonus runs that are routed back through here keep their
                // own type.
                if (this.CYCLE.Trim() == "S" && CTYPE != "MED" && _CTYPE != "BONUS" && _CTYPE != "BONUSTRIAL")
                    CTYPE = "SPECIAL"; 
                this.EMPCODE = EMPCODE.Trim();

            //load employee info.
            DbConnect dt = new DbConnect();
            DataTable dtEmployee = new DataTable();
            System.Data.DataRow drEmployee;
            Dictionary<string, object> prm = new Dictionary<string, object>();
            prm.Add("EMPCODE", EMPCODE);
            prm.Add("CYCLE", CYCLE);
            prm.Add("PERIOD", PERIOD);
            // YEAR is the first four characters of PERIOD, so PERIOD shorter than four characters
            // makes Substring throw.
            prm.Add("YEAR", PERIOD.Substring(0, 4));
            dt.dbConn = this.CONNECTIONS;
            dt.dbTrans = this.TRANSACTIONS;
            dt.DbSource = 1;
            // Same shape as the bulk query but filtered to one EMP_NO, with leave-scheme, benefit
            // and worker-type columns added. The parameters are passed in prm.
            dt.FillTable(@"SELECT (SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE = (SELECT CODE FROM FORMULACODE WHERE CODE=ALLOWNCE.ALLOW_CODE) AND FORMULA_CODE IS NOT NULL AND [YEAR]=" + dt.GetParamSyntax() + "YEAR AND ALLOW_CODE IN (SELECT DISTINCT PAYCODE FROM " + tablename + " WHERE EMPCODE=EMPLOYEE.EMP_NO AND PERIOD=" + dt.GetParamSyntax() + "PERIOD AND CYCLE=" + dt.GetParamSyntax() + "CYCLE)) SCRIPT_COUNT, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR,EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.RENEWAL,EMPLOYEE.LEAVE_SCHEME,EMPLOYEE.CHANGE_DATE,EMPLOYEE.OLD_LV_SCHEME, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.IS_CHG_FUND,REASON_TERMINATE_CODE,EMPLOYEE.WORKER_TYPE  FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO=" + dt.GetParamSyntax() + "EMPCODE; ", true, ref dtEmployee, prm);

            // Rows[0] throws if no employee matches the code, so callers must pass an existing
            // EMP_NO.
            drEmployee = dtEmployee.Rows[0];

            //process employee by data row.
            EntryPoint2(drEmployee);

        }

        /// <summary>
        /// Processes one employee from a row the caller already holds. The return value reflects
        /// EntryPoint2 only on the wide-row path.
        /// </summary>
        public Boolean Process(System.Data.DataRow dr)
        {

            Boolean Result = true;
            lib = new Library();

            // Resets the type so a bonus type from an earlier call cannot stop Process(string)
            // from choosing SPECIAL.
            _CTYPE = "";
            this.EMPCODE = dr["EMP_NO"].ToString().Trim();

            // A row with ten or fewer columns lacks the fields EntryPoint2 reads, so the employee
            // is reloaded by code. Result then stays true because Process(string) returns nothing.
            if (dr.Table.Columns.Count <= 10)
            {
                Process(EMPCODE);
            }
            else
            {
                // A wide row is taken to already hold the full employee column set and is
                // processed as is.
                Result = EntryPoint2(dr);
            }
            return Result;

        }

        /// <summary>
        /// Same as the single-row overload, except the caller chooses the process type instead of
        /// having it cleared.
        /// </summary>
        public Boolean Process(System.Data.DataRow dr, string CTYPE)
        {

            Boolean Result = true;
            lib = new Library();

            // The CTYPE parameter hides the member of the same name, so it only sets _CTYPE. A
            // reload through Process(string) reads the member CTYPE, not this argument.
            _CTYPE = CTYPE;
            this.EMPCODE = dr["EMP_NO"].ToString().Trim();

            if (dr.Table.Columns.Count <= 10)
            {
                Process(EMPCODE);
            }
            else
            {
                Result = EntryPoint2(dr);
            }
            return Result;

        }

        /// <summary>
        /// Loads one employee row by code and returns it without running any calculation.
        /// </summary>
        public DataRow ProcessAndReturnEmployee(string EMPCODE)
        {
            lib = new Library();
            CTYPE = CTYPE ?? "";
            // Unlike Process(string), cycle "S" always forces SPECIAL here, with no check for MED
            // or bonus types.
            if (this.CYCLE.Trim() == "S")
                    CTYPE = "SPECIAL"; 
            this.EMPCODE = EMPCODE.Trim();

            //load employee info.
            DbConnect dt = new DbConnect();
            DataTable dtEmployee = new DataTable();
            Dictionary<string, object> prm = new Dictionary<string, object>();
            prm.Add("EMPCODE", EMPCODE);
            prm.Add("CYCLE", CYCLE);
            prm.Add("PERIOD", PERIOD);
            prm.Add("YEAR", PERIOD.Substring(0, 4));
            dt.dbConn = this.CONNECTIONS;
            dt.dbTrans = this.TRANSACTIONS;
            dt.DbSource = 1;
            // The column list is close to Process(string) but does not include CHANGE_DATE or
            // OLD_LV_SCHEME, so callers of the returned row cannot read those columns.
            dt.FillTable(@"SELECT (SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE = (SELECT CODE FROM FORMULACODE WHERE CODE=ALLOWNCE.ALLOW_CODE) AND FORMULA_CODE IS NOT NULL AND [YEAR]=" + dt.GetParamSyntax() + "YEAR AND ALLOW_CODE IN (SELECT DISTINCT PAYCODE FROM " + tablename + " WHERE EMPCODE=EMPLOYEE.EMP_NO AND PERIOD=" + dt.GetParamSyntax() + "PERIOD AND CYCLE=" + dt.GetParamSyntax() + "CYCLE)) SCRIPT_COUNT, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR,EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.RENEWAL,EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.IS_CHG_FUND,REASON_TERMINATE_CODE,EMPLOYEE.WORKER_TYPE  FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO=" + dt.GetParamSyntax() + "EMPCODE; ", true, ref dtEmployee, prm);

            // Throws when no employee has this code, because the table is empty.
            return dtEmployee.Rows[0];

        }

        /// <summary>
        /// Runs a special-cycle payment of one allowance code for a given row, recording the
        /// cycle's fund-deduction setting first.
        /// </summary>
        public void ProcessSpecial(String ALLOW_CODE, int YEAR, int MONTH, String DEDUCT_FUND,
            String PAYMENTMODE, int BONUS_PAYMENT, double BONUS_AMOUNT, System.Data.DataRow dr)
        {
            _BOTABLE oBOT = new _BOTABLE(CONNECTIONS, TRANSACTIONS);
            _CYCLE oCYC = new _CYCLE(CONNECTIONS, TRANSACTIONS);
            lib = new Library();
            AllowanceDAL _AllowanceDAL = new AllowanceDAL();
            DbConnect dt = new DbConnect();
            dt.dbConn = CONNECTIONS;
            // These bonus members are set before the eligibility check, so they change even when
            // the employee is then skipped.
            _SCODE = ALLOW_CODE.Trim();
            _NBONUSWAGE = BONUS_AMOUNT;
            _BONUS_PAYMENT = BONUS_PAYMENT;
            _BONUS_AMT = BONUS_AMOUNT;

            Allowance _AR = new Allowance();
            _AR.Code = ALLOW_CODE;
            _AR.Period.Value = PERIOD;
            // Clears the per-employee component accumulators so values from a previous call on
            // this instance do not carry into this one.
            SubjectToNoPayLeave_L = 0;
            SubjectToOverTime_L = 0;
            SubJectToGrp_L = 0;
            SalaryComponentOverTime = 0;
            SalaryComponentLeave = 0;
            SalaryComponentGrp = 0;
            SalaryComponentLeave_L = 0;
            SalaryComponentOverTime_L = 0;
            SalaryComponentGrp_L = 0;

            // Proceeds when BONUS_PAYMENT is 3 and BONUS_AMT is 0, or when the allowance DAL
            // counts at least one row for this code and period. Otherwise nothing is processed and
            // no cycle record is written.
            if (!(BONUS_PAYMENT != 3 || BONUS_AMT != 0) || _AllowanceDAL.GetRowCountByCodeAndYear(_AR, dt)>0)
            { 
                _CPFYEAR = YEAR;

                // Only the special cycle keeps a _CYCLE record for the period.
                if (CYCLE == "S")
                {
                    // Creates the period's "S" cycle record if it does not exist; otherwise
                    // updates the one found.
                    if (!oCYC.LoadByKey(PERIOD, "S"))
                    {
                        oCYC.AddNew();
                        oCYC.PERIOD = PERIOD;
                        oCYC.CYCLE = "S";
                    }
                    else
                    {
                        oCYC.PERIOD = oCYC.PERIOD;
                        oCYC.CYCLE = "S";
                        oCYC.ID = oCYC.ID;
                    }

                    // Stores the fund-deduction choice on the cycle record and saves it before
                    // processing starts.
                    oCYC.DEDUCT_FUND = DEDUCT_FUND;
                    oCYC.FLAG = oCYC.FLAG;

                    oCYC.Save();
                    oCYC = null;
                }

                // Payment mode and bonus fields are set again just before EntryPoint2 so it reads
                // this call's values.
                _PROCESSTYPE = "0";
                _CPAYMENTMODE = PAYMENTMODE;
                _BONUS_PAYMENT = BONUS_PAYMENT;
                _BONUS_AMT = BONUS_AMOUNT; // bonus amount working on..

                // Set directly on _CTYPE, which EntryPoint2 uses for this run.
                this._CTYPE = "SPECIAL";
                
                EntryPoint2(dr);
            }
        }

        /// <summary>
        /// Loads one employee through the _EMPLOYEE business object and processes that row as a
        /// bonus.
        /// </summary>
        public void ProcessBonus(string EMPCODE)
        {
            this.EMPCODE = EMPCODE.Trim();
            lib = new Library();
            DataTable dtEmployee = new DataTable();
            DataRow drEmployee;
            _EMPLOYEE oEMP = new _EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            // When the key is not found, dtEmployee stays empty and the Rows[0] read below throws.
            if (oEMP.LoadByKey(EMPCODE))
                dtEmployee = oEMP.GetDataSet.Tables[0].Copy();
            oEMP = null;

            // Uses a copy of the business object's table, so the row remains available after oEMP
            // is released.
            drEmployee = dtEmployee.Rows[0];

            _PROCESSTYPE = "0";
            // The BONUS type keeps Process(string) from switching the run to SPECIAL if this
            // employee is later reprocessed by code.
            _CTYPE = "BONUS";

            if (drEmployee["EMP_NO"] != null)
                EntryPoint2(drEmployee);
 
        }

        /// <summary>
        /// Processes a bonus from a row. When CPF speed-up is on, or when bonuses are computed by
        /// formula, the employee is reloaded by code instead.
        /// </summary>
        public void ProcessBonus(DataRow dr)
        {
            lib = new Library();
          
            // Both of the first two branches discard the passed row and call Process(string). That
            // call applies its own cycle-S rule and uses whatever _CTYPE the caller left set.
            if (DO_SPEED_UP_CPF)
            {       
                EMPCODE = dr["EMP_NO"].ToString().Trim();
                this.Process(EMPCODE); // to fix speed up cpf don't calculate using DataRow!!
            }
            else if (BonusByFormula == "T") // Change bonus to use Formula
            {
                EMPCODE = dr["EMP_NO"].ToString().Trim();

                this.Process(EMPCODE);
            }
            else
            {
                // Only this branch uses the caller's row directly, with process type "0".
                _PROCESSTYPE = "0";

                if (dr["EMP_NO"] != null)
                    EntryPoint2(dr);
            }
        }

    }
}
