/*
 * Entry points that run the payroll calculation for every employee, for one employee, or for a
 * special or bonus run. Each one loads EMPLOYEE data as DataRows, some with a SCRIPT_COUNT column,
 * and passes them to EntryPoint1 (the whole table) or EntryPoint2 (one row). Before that call,
 * each one sets instance state that the calculation reads: lib, EMPCODE, _CTYPE and, for special
 * and bonus runs, _PROCESSTYPE and the bonus fields. CONNECTIONS, TRANSACTIONS, PERIOD, CYCLE and
 * tablename must already be set, because the queries and DbConnect setup read them. ProcessAll
 * then records timing counters as rows in _PERFORMANCE.
 */
namespace Lorrerex.PayrollCore.Core
{

    using System.Data;

    using Lorrerex.PayrollScript;
    using Lorrerex.PayrollCore.DataAccess;
    using Lorrerex.PayrollCore.Lib;
    using Lorrerex.PayrollCore;

    using Lorrerex.Engine.Leave;
    using System;
    using System.Collections.Generic;

    public partial class INDO_MAIN
    {
        public void ProcessAll()
        {

            // Every entry method creates a new Library, so no Library instance is carried from one
            // run to the next.
            lib = new Lorrerex.PayrollCore.Lib.Library();
            // _PERFORMANCE is rebuilt on each ProcessAll, which discards rows from an earlier run.
            // Both columns hold strings, so every value below is formatted text.
            _PERFORMANCE = new System.Data.DataTable("PERFORMANCE1");
            _PERFORMANCE.Columns.Add("PERFTITLE", System.Type.GetType("System.String"));
            _PERFORMANCE.Columns.Add("PERFVALUE", System.Type.GetType("System.String"));

            Lorrerex.DbUtil.DbConnect DbCls = new Lorrerex.DbUtil.DbConnect();
            
            DataTable dtab = new System.Data.DataTable();
            DataTable dtab1 = new System.Data.DataTable();
            // The query runs on the instance's own connection and transaction, so it sees
            // uncommitted work inside that transaction.
            DbCls.dbConn = this.CONNECTIONS;
            DbCls.dbTrans = this.TRANSACTIONS;
            DbCls.DbSource = 1;
            
            // SCRIPT_COUNT counts the year's formula-driven allowance codes that this employee has
            // in tablename for the period and cycle. It uses the YEAR, PERIOD and CYCLE
            // parameters, which are passed in paramList.
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add("CYCLE", CYCLE);
            paramList.Add("PERIOD", PERIOD);
            // YEAR is the first four characters of PERIOD, so a PERIOD such as 202403 gives 2024.
            // A PERIOD shorter than four characters makes Substring throw before any query runs.
            paramList.Add("YEAR", PERIOD.Substring(0,4));
            // Each GetParamSyntax() call supplies the parameter prefix, and the name that follows
            // it matches a key in paramList. tablename is pasted into the SQL text as a table
            // name, not passed as a parameter. SCRIPT_COUNT is a per-employee subquery: the number
            // of ALLOWNCE rows for that YEAR that have a FORMULA_CODE and a matching FORMULACODE
            // entry, and whose code appears as a PAYCODE for the employee in tablename for this
            // PERIOD and CYCLE.
            DbCls.FillTable("SELECT (SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE = (SELECT CODE FROM FORMULACODE WHERE CODE=ALLOWNCE.ALLOW_CODE) AND FORMULA_CODE IS NOT NULL AND [YEAR]=" + 
                DbCls.GetParamSyntax() + "YEAR AND ALLOW_CODE IN (SELECT DISTINCT PAYCODE FROM " + tablename + " WHERE EMPCODE=EMPLOYEE.EMP_NO AND PERIOD="+
                DbCls.GetParamSyntax() + "PERIOD AND CYCLE="+ DbCls.GetParamSyntax() + "CYCLE)) SCRIPT_COUNT, "+
                "EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, "+
                "EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE, "+
                "EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, "+
                "EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, "+
                "EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, "+
                "EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.MID_MTH_PERCENT, "+
                "EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, "+
                "EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, "+
                "EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, "+ 
                "EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, "+  "EMPLOYEE.RENEWAL, "+ "EMPLOYEE.STOP_STDATE, "+
                "EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, "+
                "EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.SECTION_CODE, "+ 
                "EMPLOYEE.BONUS_FACTOR, EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, "+ 
                "EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.IS_CHG_FUND,EMPLOYEE.REASON_TERMINATE_CODE,EMPLOYEE.RETIRE_AGE_DATE "
                +"FROM EMPLOYEE",false,ref dtab,paramList);

            DbCls = null;

            // Process(DataRow, string), ProcessSpecial and ProcessBonus all leave _CTYPE set on
            // this instance, so it is cleared here before the batch runs.
            this._CTYPE = "";
            // EntryPoint1 gets the whole table, and the timing fields read below are only
            // meaningful after it returns.
            EntryPoint1(dtab);

            System.Data.DataRow dr;
            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Initialization Time: ";
            // These rows print only the minute, second and millisecond parts, so any hour part is
            // not shown. Only Total Execution Time prints Hours.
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
            // ROWCOUNT is read as set during EntryPoint1, not taken from dtab.Rows.Count.
            dr["PERFVALUE"] = ROWCOUNT.ToString() + " record(s) ";
            _PERFORMANCE.Rows.Add(dr);
           
            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Total Execution Time: ";
            dr["PERFVALUE"] = " " + TOTALEXECUTIONTIME.Hours.ToString() + " hr(s)  " + TOTALEXECUTIONTIME.Minutes.ToString() + " min(s) " + TOTALEXECUTIONTIME.Seconds.ToString() + " sec(s)" + TOTALEXECUTIONTIME.Milliseconds.ToString() + " milli(s)";
            _PERFORMANCE.Rows.Add(dr);
            
            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Unaccounted Time: ";
            // Subtracts the eight phase totals named in the expression from the total execution
            // seconds. For example, 100 s in total with phases that sum to 80 s shows " 20 sec(s)
            // ".
            dr["PERFVALUE"] = " " + (TOTALEXECUTIONTIME.TotalSeconds - (TOTALINITIALIZATION.TotalSeconds + TOTALBASIC.TotalSeconds + CALCNPLOTGRP.TotalSeconds + B4PAYTRX.TotalSeconds + TOTALCPF.TotalSeconds + TOTALGRP.TotalSeconds + TOTALALLOW.TotalSeconds + TOTALLEAVE.TotalSeconds)).ToString() + " sec(s) ";
            _PERFORMANCE.Rows.Add(dr);
            
            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Average Processing Time: ";
            // The guard avoids dividing by zero when no employee was processed. For example, 120 s
            // over 40 employees gives "3 sec(s) ".
            if(ROWCOUNT>0)
                dr["PERFVALUE"] = (TOTALEXECUTIONTIME.TotalSeconds / ROWCOUNT).ToString() + " sec(s) ";
            else
                dr["PERFVALUE"] = "0 sec(s)";
            _PERFORMANCE.Rows.Add(dr);
            
            dr = _PERFORMANCE.NewRow();
            dr["PERFTITLE"] = "Test Time: ";
            dr["PERFVALUE"] = " " + TEST.Seconds.ToString().Trim() + " sec(s) " + TEST.Milliseconds.ToString().Trim() + " milli(s) ";
            _PERFORMANCE.Rows.Add(dr);

        }

        public void Process(string EMPCODE)
        {
            lib = new Lorrerex.PayrollCore.Lib.Library();
            // Replaces a null CTYPE with an empty string.
            if (this.CTYPE == null)
                this.CTYPE = "";
            // For CYCLE "S", the run is marked SPECIAL unless _CTYPE already says BONUS or
            // BONUSTRIAL. The test reads _CTYPE but the assignment goes to CTYPE.
            if (this.CYCLE.Trim() == "S" && (this._CTYPE != "BONUS" && this._CTYPE != "BONUSTRIAL")  )
                this.CTYPE = "SPECIAL";
            // The trimmed code is stored on the instance, while the untrimmed argument is the one
            // passed as the EMPCODE query parameter.
            this.EMPCODE = EMPCODE.Trim();

            Lorrerex.DbUtil.DbConnect DbCls = new Lorrerex.DbUtil.DbConnect();
            
            DataTable dtab = new System.Data.DataTable();
            System.Data.DataRow dr;
            
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add("EMPCODE", EMPCODE);
            paramList.Add("CYCLE", CYCLE);
            paramList.Add("PERIOD", PERIOD);
            paramList.Add("YEAR", PERIOD.Substring(0,4));

            DbCls.dbConn = this.CONNECTIONS;
            DbCls.dbTrans = this.TRANSACTIONS;
            DbCls.DbSource = 1;
            // Uses the same SCRIPT_COUNT subquery as ProcessAll, filtered to one EMP_NO. This
            // column list also includes BENEFIT_SCHEME, LEAVE_SCHEME and TAX_REFUND.
            DbCls.FillTable("SELECT (SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE = (SELECT CODE FROM FORMULACODE WHERE CODE=ALLOWNCE.ALLOW_CODE) AND FORMULA_CODE IS NOT NULL AND [YEAR]=" +
                DbCls.GetParamSyntax() + "YEAR AND ALLOW_CODE IN (SELECT DISTINCT PAYCODE FROM " + tablename + " WHERE EMPCODE=EMPLOYEE.EMP_NO AND PERIOD=" +
                DbCls.GetParamSyntax() + "PERIOD AND CYCLE=" + DbCls.GetParamSyntax() + "CYCLE)) SCRIPT_COUNT, " +
                "EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, " +
                "EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE, " +
                "EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, " +
                "EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, " +
                "EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, " +
                "EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, " +
                "EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, " +
                "EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, " +
                "EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, " +
                "EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, "  +
                "EMPLOYEE.BENEFIT_SCHEME, " + "EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, " +
                "EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.SECTION_CODE, " +
                "EMPLOYEE.BONUS_FACTOR,EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, " + "EMPLOYEE.RENEWAL," + 
                "EMPLOYEE.LEAVE_SCHEME, " + "EMPLOYEE.STOP_STDATE, " +  "EMPLOYEE.STOP_ENDDATE, " + 
                "EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.CATEGORY_CODE, " + "EMPLOYEE.IS_CHG_FUND,REASON_TERMINATE_CODE,EMPLOYEE.TAX_REFUND,EMPLOYEE.RETIRE_AGE_DATE "
                +"FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO=" +  DbCls.GetParamSyntax() + "EMPCODE; "
                , true, ref dtab,paramList);
           

            // If no employee matches, the table has no rows and Rows[0] throws.
            dr = dtab.Rows[0];

            EntryPoint2(dr);

        }

        public bool Process(System.Data.DataRow dr)
        {
            bool RETVALUE = true;
            lib = new Lorrerex.PayrollCore.Lib.Library();
            this._CTYPE = "";

            // EMPCODE is set from the row before the column check, so both branches use the
            // trimmed code.
            EMPCODE = dr["EMP_NO"].ToString().Trim();

            // A row with six or fewer columns is re-read through Process(string), which loads the
            // full column set. That path also applies the CYCLE "S" rule, and it returns no value,
            // so RETVALUE stays true.
            if (dr.Table.Columns.Count <= 6)
            {
                Process(EMPCODE);
            }
            else
            {
                // A wider row is passed as given, and the result of EntryPoint2 becomes the return
                // value.
                RETVALUE = EntryPoint2(dr);
            }

            return RETVALUE;
        }

        public bool Process(System.Data.DataRow dr, string CTYPE)
        {
            bool RETVALUE = true;

            lib = new Lorrerex.PayrollCore.Lib.Library();
            // Unlike Process(DataRow), which clears _CTYPE, this overload takes the run type from
            // the caller.
            this._CTYPE = CTYPE;

            EMPCODE = dr["EMP_NO"].ToString().Trim();

            RETVALUE = EntryPoint2(dr);

            return RETVALUE;
        }

        public void ProcessSpecial(string ALLOW_CODE, int YEAR, int MONTH, string DEDUCT_FUND, string PAYMENTMODE, int BONUS_PAYMENT, double BONUS_AMOUNT, System.Data.DataRow dr)
        {
            _BOTABLE _BO = new _BOTABLE(this.CONNECTIONS, this.TRANSACTIONS);
            _CYCLE _CY = new _CYCLE(this.CONNECTIONS, this.TRANSACTIONS);
           lib = new Lorrerex.PayrollCore.Lib.Library();


            Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL ald = new Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL();
            Lorrerex.DbUtil.DbConnect DbCls = new Lorrerex.DbUtil.DbConnect();

            DbCls.dbConn = this.CONNECTIONS;

            // The allowance code and bonus arguments are stored before the check below, so they
            // stay on the instance even when no processing follows.
            this._SCODE = ALLOW_CODE.Trim();
            this._NBONUSWAGE = BONUS_AMOUNT;
            this._BONUS_PAYMENT = BONUS_PAYMENT;
            this._BONUS_AMT = BONUS_AMOUNT;

            // The Allowance object carries only Code and Period for the row-count lookup.
            Lorrerex.eSolution.ePayroll.BO.Allowance bo = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            bo.Code = ALLOW_CODE;
            bo.Period.Value = this.PERIOD;

            // Processing goes ahead when BONUS_PAYMENT is 3 and BONUS_AMT is 0, or when the lookup
            // finds at least one row. Otherwise the method returns without writing a cycle record
            // or calling EntryPoint2.
            if (!(BONUS_PAYMENT != 3 || BONUS_AMT != 0) || ald.GetRowCountByCodeAndYear(bo,DbCls)>0)
            {
                this._CPFYEAR = YEAR;
                
                // Only a CYCLE of "S" writes a cycle record, keyed by PERIOD and "S".
                if (this.CYCLE == "S")
                {
                    // If no record exists for this period, a new one is created with its key
                    // fields filled in. Otherwise the loaded record is updated in place.
                    if (!_CY.LoadByKey(this.PERIOD, "S"))
                    {
                        _CY.AddNew();
                        _CY.PERIOD = this.PERIOD;
                        _CY.CYCLE = "S";
                    }
                    else
                    {
                        // update purpose only
                        _CY.PERIOD = _CY.PERIOD;
                        _CY.CYCLE = "S";
                        _CY.ID = _CY.ID;
                    }
                    // DEDUCT_FUND is written in both branches, and Save persists the record before
                    // the payroll calculation starts.
                    _CY.DEDUCT_FUND = DEDUCT_FUND;
                    _CY.FLAG = _CY.FLAG;
                    _CY.Save();
                    _CY = null;
                }
                this._PROCESSTYPE = "0";
               
                this._CPAYMENTMODE = PAYMENTMODE;
                this._BONUS_PAYMENT = BONUS_PAYMENT;
                this._BONUS_AMT = BONUS_AMOUNT;
                // _CTYPE is set to SPECIAL last, right before EntryPoint2 reads the instance
                // state.
                this._CTYPE = "SPECIAL";
                EntryPoint2(dr);

            }
            
        }

        public void ProcessBonus(string EMPCODE)
        {
            this.EMPCODE = EMPCODE.Trim();
            lib = new Lorrerex.PayrollCore.Lib.Library();
            DataTable dtab = new System.Data.DataTable();
            System.Data.DataRow dr;
            // COUNTRY is copied onto _EMPLOYEE before LoadByKey, so it is in place when the record
            // is loaded.
            _EMPLOYEE _EMP = new _EMPLOYEE(this.CONNECTIONS, this.TRANSACTIONS);
            _EMP.COUNTRY = this.COUNTRY;
            if (_EMP.LoadByKey(EMPCODE))
                dtab = _EMP.GetDataSet.Tables[0].Copy();
            _EMP = null;

            dr = dtab.Rows[0];

            this._PROCESSTYPE = "0";
          
            // The bonus type is set on the instance before EntryPoint2 runs.
            this._CTYPE = "BONUS";
            if (dr["EMP_NO"] != null)
                EntryPoint2(dr);

        }

        /// <summary>
        /// This overload does not set _CTYPE, so it keeps whatever run type is already on the
        /// instance.
        /// </summary>
        public void ProcessBonus(System.Data.DataRow dr)
        {

            lib = new Lorrerex.PayrollCore.Lib.Library();
          
            this._PROCESSTYPE = "0";
          

            if (dr["EMP_NO"] != null)
            {
                EMPCODE = dr["EMP_NO"].ToString().Trim();
                // A row with three or fewer columns is reloaded through Process(string), which
                // fetches the full column set and can set CTYPE to SPECIAL when CYCLE is "S". A
                // wider row goes straight to EntryPoint2.
                if (dr.Table.Columns.Count <= 3)
                {
                    Process(EMPCODE);
                }
                else
                {
                    EntryPoint2(dr);
                }
            }

        }

    }
}
