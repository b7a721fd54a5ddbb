/*
 * Per-employee payroll run steps: opening one database transaction and sharing it across the
 * component calculators, buffering result rows into _BASICTABLE, and summing the employee's
 * absence, no-pay, overtime, shift and rest-day transactions for the current PERIOD, CYCLE,
 * EMPCODE and TRIAL_RAN into the class's total and frequency fields. Every loader here is built on
 * CONNECTIONS and TRANSACTIONS, so BeginTransaction must run before any of them, and Commit or
 * Rollback ends the work. Convert_FWL_PR_Code switches a levy fund code to PR through UpdateLevy
 * inside that same transaction. CalGRPNPLOTMain either recalculates and saves overtime rows or
 * computes the totals subject to overtime, and the latter also feeds the CPF wage and no-pay
 * allowance fields.
 */
using System;
using System.Data;
using System.Web;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.WebUtil;
using Lorrerex.PayrollScript.Core;
using System.Linq;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        #region Payroll Process Handling Methods
        /// <summary>
        /// Opens or reuses the transaction that all payroll writes share, and hands the same object
        /// to each component calculator so their reads and writes commit or roll back together.
        /// Anything that fails inside the try makes it return false instead of throwing. In that
        /// case some components may already hold the new transaction while others still hold the
        /// old one.
        /// </summary>
        protected bool BeginTransaction()
        {
            bool success = true;
            try
            {
                // A new transaction is begun only when none exists or the current one has no
                // Connection, which is what an ADO.NET transaction reports after commit or
                // rollback. Otherwise the open transaction is kept. ReadUncommitted lets reads see
                // rows that other sessions have not yet committed.
                if (TRANSACTIONS == null || TRANSACTIONS.Connection == null)
                {
                    TRANSACTIONS = CONNECTIONS.BeginTransaction(IsolationLevel.ReadUncommitted);
                }
                // Each component keeps its own TRANSACTIONS reference. This reassignment must
                // therefore follow every new transaction, or the components go on using the
                // previous one.
                Basic.TRANSACTIONS = TRANSACTIONS;
                Fixed.TRANSACTIONS = TRANSACTIONS;
                OT.TRANSACTIONS = TRANSACTIONS;
                AllLeaves.TRANSACTIONS = TRANSACTIONS;
                ProAllow.TRANSACTIONS = TRANSACTIONS;
                Cpf.TRANSACTIONS = TRANSACTIONS;
                GRP.TRANSACTIONS = TRANSACTIONS;
                Bonus_Special.TRANSACTIONS = TRANSACTIONS;
                Com.TRANSACTIONS = TRANSACTIONS;
                Restday.TRANSACTIONS = TRANSACTIONS;
                Shift.TRANSACTIONS = TRANSACTIONS;
                Init.TRANSACTIONS = TRANSACTIONS;
                Nsp.TRANSACTIONS= TRANSACTIONS;
            }
            catch
            {
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Commit and Rollback act on whatever TRANSACTIONS holds. They need a successful
        /// BeginTransaction first, because a null TRANSACTIONS makes the call throw.
        /// </summary>
        protected void Commit()
        {
            TRANSACTIONS.Commit();
        }
        protected void Rollback()
        {
            TRANSACTIONS.Rollback();
        }
        /// <summary>
        /// Appends one employee's computed figures as a new row of the in-memory _BASICTABLE;
        /// nothing is written to the database here. Every column named below must exist in that
        /// table, because the DataRow indexer throws for an unknown column name.
        /// </summary>
        protected void Store(string EMPCODE,
                             string EMPNAME,
                             double BASIC,
                             double DAILYRATE,
                             double HOURLYRATE,
                             double ALLOWANCES,
                             double SHIFT,
                             double OVERTIME,
                             double RESTDAY,
                             double DEDUCTION,
                             double GROSSWAGE,
                             double CPFWAGE,
                             double CPFEMPLOYEE,
                             double CPFEMPLOYER,
                             double FWL,
                             double SDF,
                             double CFUND,
                             string FUND1,
                             double AGE,
                             DateTime HIREDDATE,
                             double NETWAGE,
                             double TOTALNPL
                             )
        {
            DataRow row = _BASICTABLE.NewRow();
            row["EMPCODE"] = EMPCODE;
            row["EMPNAME"] = EMPNAME;
            row["AGE"] = AGE;
            row["HIREDDATE"] = HIREDDATE;
            row["BASIC"] = BASIC;
            row["DAILYRATE"] = DAILYRATE;
            row["HOURLYRATE"] = HOURLYRATE;
            row["ALLOWANCES"] = ALLOWANCES;
            row["DEDUCTION"] = DEDUCTION;
            row["SHIFT"] = SHIFT;
            row["OVERTIME"] = OVERTIME;
            row["RESTDAY"] = RESTDAY;
            row["GROSSWAGE"] = GROSSWAGE;
            row["CPFWAGE"] = CPFWAGE;
            row["CPFEMPLOYEE"] = CPFEMPLOYEE;
            row["CPFEMPLOYER"] = CPFEMPLOYER;
            row["FWL"] = FWL;
            row["SDF"] = SDF;
            row["CFUND"] = CFUND;
            // The FUND1 argument is stored under the FUNDCLASS column.
            row["FUNDCLASS"] = FUND1;
            row["NETWAGE"] = NETWAGE;
            row["TOTALNPL"] = TOTALNPL;
            _BASICTABLE.Rows.Add(row);
            row = null;
        }
        /// <summary>
        /// Drops the references to the component calculators and the validator, then forces a full
        /// garbage collection. Com, Bonus_Special and Nsp are not touched by this method, so
        /// GetEmployeeStatus, which goes through Com, is not affected by it.
        /// </summary>
        protected void CleanUp()
        {
            if (Init != null)
                Init = null;

            if (Validation != null)
                Validation = null;

            if (Basic != null)
                Basic = null;

            if (Fixed != null)
                Fixed = null;

            if (OT != null)
                OT = null;

            if (AllLeaves != null)
                AllLeaves = null;

            if (ProAllow != null)
                ProAllow = null;

            if (Cpf != null)
                Cpf = null;

            if (GRP != null)
                GRP = null;

            if (Restday != null)
                Restday = null;

            if (Shift != null)
                Shift = null;

            GC.Collect();
        }
        /// <summary>
        /// Reads per-transaction-type sums for the current employee from one query and copies them
        /// into the frequency and CPF amount fields. When the load fails or returns no rows, every
        /// field keeps its previous value. The same holds for any transaction type that has no
        /// rows.
        /// </summary>
        protected void GetTotal()
        {
            // A fresh loader on the shared transaction, emptied by ClearDataSet before the sum
            // query runs.
            var _p_htrx_ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _p_htrx_.ClearDataSet();
            var each_total = _p_htrx_.LoadSum4TransType(PERIOD, CYCLE, EMPCODE, TRIAL_RAN);
            if (each_total)
            {
                var dt = _p_htrx_.GetDataSet.Tables[0];

                DataRow[] foundRows;
                if (dt != null && dt.Rows.Count > 0)
                {
                    // FIX FOR CONVERTING NULL TO ZERO
                    foreach (DataRow row in dt.Rows)
                    {
                        if (row["AMT_EE"].ToString() == string.Empty)
                            row["AMT_EE"] = 0;

                        if (row["FREQUENCY"].ToString() == string.Empty)
                            row["FREQUENCY"] = 0;
                    }

                    // ABSENT assigns CpfNTOTAL_NPL while the NPL_DAY and NPL_HOUR blocks add to
                    // it, so this block must stay first. Its frequency goes to NTOTAL_ABSENT_FREQ,
                    // but its amount goes to the no-pay total.
                    foundRows = dt.Select("TRANSTYPE='ABSENT'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        NTOTAL_ABSENT_FREQ = foundRows.Sum(x => Convert.ToDouble(x["FREQUENCY"]));
                        CpfNTOTAL_NPL = foundRows.Sum(x => Convert.ToDouble(x["AMT_EE"]));
                    }

                    // Day and hour no-pay are both added into NTOTAL_NPL_FREQ and CpfNTOTAL_NPL.
                    // Example: ABSENT amount 40, NPL_DAY frequency 2 with amount 100, and NPL_HOUR
                    // frequency 4 with amount 25 give CpfNTOTAL_NPL = 165 and raise
                    // NTOTAL_NPL_FREQ by 6.
                    foundRows = dt.Select("TRANSTYPE='NPL_DAY'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        NTOTAL_NPL_FREQ += foundRows.Sum(x => Convert.ToDouble(x["FREQUENCY"]));
                        CpfNTOTAL_NPL += foundRows.Sum(x => Convert.ToDouble(x["AMT_EE"]));
                    }

                    foundRows = dt.Select("TRANSTYPE='NPL_HOUR'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        NTOTAL_NPL_FREQ += foundRows.Sum(x => Convert.ToDouble(x["FREQUENCY"]));
                        CpfNTOTAL_NPL += foundRows.Sum(x => Convert.ToDouble(x["AMT_EE"]));
                    }

                    // The overtime, shift and rest-day totals are assigned and replace earlier
                    // values, whereas the no-pay frequency above accumulates.
                    foundRows = dt.Select("TRANSTYPE='OVERTIME'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        NTOTAL_OT_FREQ = foundRows.Sum(x => Convert.ToDouble(x["FREQUENCY"]));
                        CpfNTOTAL_OT = foundRows.Sum(x => Convert.ToDouble(x["AMT_EE"]));
                    }

                    foundRows = dt.Select("TRANSTYPE='SHIFT'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        NTOTAL_SHIFTALLOWANCE_FREQ = foundRows.Sum(x => Convert.ToDouble(x["FREQUENCY"]));
                        CpfNTOTAL_SHIFTALLOWANCE = foundRows.Sum(x => Convert.ToDouble(x["AMT_EE"]));
                    }

                    foundRows = dt.Select("TRANSTYPE='RESTDAY'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        NTOTAL_RD_REQ = foundRows.Sum(x => Convert.ToDouble(x["FREQUENCY"]));
                        CpfNTOTAL_RD = foundRows.Sum(x => Convert.ToDouble(x["AMT_EE"]));
                    }
                }
            }
        }
        /// <summary>
        /// Returns the employee's total no-pay amount summed from three transaction sources.
        /// Frequencies from the _P_DTRXAS rows go to NTOTAL_ABSENT_FREQ; those from the _P_DTRXND
        /// and _P_DTRXNH rows go to NTOTAL_NPL_FREQ. The frequency fields are added to and never
        /// reset, so calling this again for the same employee counts the frequencies twice.
        /// Example: amounts 50 and 30 in the first source, 20 in the second and 10 in the third
        /// return 110.
        /// </summary>
        protected double RetrieveTotalNPL()
        {
            double TOTAL_NPL = 0D;
            var _p_dtrxas_ = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            if (_p_dtrxas_.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                // Rewind puts the cursor on the first row. The loop then reads the current row's
                // fields and MoveNext advances, RowCount times in all.
                _p_dtrxas_.Rewind();
                for (int i = 0; i < _p_dtrxas_.RowCount; i++)
                {
                    TOTAL_NPL += _p_dtrxas_.AMT_EE;
                    NTOTAL_ABSENT_FREQ += _p_dtrxas_.FREQUENCY;
                    _p_dtrxas_.MoveNext();
                }
            }
            _p_dtrxas_ = null;

            var _p_dtrxnd_ = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            // No-pay day and hour rows both feed NTOTAL_NPL_FREQ, matching the NPL_DAY and
            // NPL_HOUR handling in GetTotal.
            if (_p_dtrxnd_.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                _p_dtrxnd_.Rewind();
                for (int i = 0; i < _p_dtrxnd_.RowCount; i++)
                {
                    TOTAL_NPL += _p_dtrxnd_.AMT_EE;
                    NTOTAL_NPL_FREQ += _p_dtrxnd_.FREQUENCY;
                    _p_dtrxnd_.MoveNext();
                }
            }
            _p_dtrxnd_ = null;

            var _p_dtrxnh_ = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            if (_p_dtrxnh_.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                _p_dtrxnh_.Rewind();
                for (int i = 0; i < _p_dtrxnh_.RowCount; i++)
                {
                    TOTAL_NPL += _p_dtrxnh_.AMT_EE;
                    NTOTAL_NPL_FREQ += _p_dtrxnh_.FREQUENCY;
                    _p_dtrxnh_.MoveNext();
                }
            }
            _p_dtrxnh_ = null;

            return (TOTAL_NPL);
        }
        /// <summary>
        /// Unlike the other Retrieve methods, this loads a single summed overtime row through
        /// LoadSumOT and assigns, rather than adds, its frequency to NTOTAL_OT_FREQ. If the load
        /// fails it returns 0 and leaves NTOTAL_OT_FREQ unchanged.
        /// </summary>
        protected double RetrieveOvertime()
        {
            double TOTAL_OT = 0D;
            _P_DTRXOT _p_dtrxot_ = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            bool flag = _p_dtrxot_.LoadSumOT(PERIOD, CYCLE, EMPCODE, TRIAL_RAN);
            if (flag)
            {
                _p_dtrxot_.Rewind();
                TOTAL_OT = _p_dtrxot_.AMT_EE;
                NTOTAL_OT_FREQ = _p_dtrxot_.FREQUENCY;
            }
            return (TOTAL_OT);
        }
        /// <summary>
        /// Sums the shift allowance amounts for the employee and adds each row's frequency to
        /// NTOTAL_SHIFTALLOWANCE_FREQ. Returns 0 when nothing loads.
        /// </summary>
        protected double RetrieveShift()
        {
            double TOTAL_SHIFT = 0D;
            var _p_dtrxsf_ = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            if (_p_dtrxsf_.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                _p_dtrxsf_.Rewind();
                for (int i = 0; i < _p_dtrxsf_.RowCount; i++)
                {
                    TOTAL_SHIFT += _p_dtrxsf_.AMT_EE;
                    NTOTAL_SHIFTALLOWANCE_FREQ += _p_dtrxsf_.FREQUENCY;
                    _p_dtrxsf_.MoveNext();
                }
            }
            _p_dtrxsf_ = null;
            return (TOTAL_SHIFT);
        }
        /// <summary>
        /// Follows the same pattern for rest-day rows: returns their summed amount and adds their
        /// frequencies to NTOTAL_RD_REQ.
        /// </summary>
        protected double RetrieveRestDay()
        {
            double TOTAL_RD = 0D;
            var _p_dtrxrd_ = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            if (_p_dtrxrd_.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                _p_dtrxrd_.Rewind();
                for (int i = 0; i < _p_dtrxrd_.RowCount; i++)
                {
                    TOTAL_RD += _p_dtrxrd_.AMT_EE;
                    NTOTAL_RD_REQ += _p_dtrxrd_.FREQUENCY;
                    _p_dtrxrd_.MoveNext();
                }
            }
            _p_dtrxrd_ = null;
            return (TOTAL_RD);
        }
        #endregion

        /// <summary>
        /// Delegates to the Com component, so Com must be set.
        /// </summary>
        public string GetEmployeeStatus()
        {
            return Com.GetEmployeeStatus();
        }

        // Auto transfer FWL to PR fund code during Payroll Process
        protected void Convert_FWL_PR_Code()
        {
            // Nothing is done when the levy is already PR. Otherwise the code becomes PR, both in
            // the database through UpdateLevy and in FUND_LEVY, but only once PERIOD is later than
            // the month of the relevant date.
            if (FUND_LEVY == "PR") return;

            int year;
            int month;
            int day;
            string payrollJoinDate;

            // First case: an approval date later than 1 January 1950 with levy NONE. The day and
            // month in that literal are both 01, so parsing gives the same date whichever
            // day-month order the current culture uses.
            if (PR_APPROVE_DATE > DateTime.Parse("01/01/1950") && FUND_LEVY == "NONE")  // after PR Date there can be no applicable labor levy
            {
                year = PR_APPROVE_DATE.Year;
                month = PR_APPROVE_DATE.Month;
                day = PR_APPROVE_DATE.Day;
                // Builds a yyyyMM key with the month zero-padded; an approval date of 14 March
                // 2015 gives "201503". PERIOD must parse as an integer in the same form, or
                // int.Parse throws.
                payrollJoinDate = string.Concat(year, month.ToString().PadLeft(2, '0'));

                // The comparison is strictly greater: PERIOD 201504 switches to PR, while 201503,
                // the approval month itself, does not.
                if (int.Parse(PERIOD) > int.Parse(payrollJoinDate))
                {
                    UpdateLevy(EMPCODE, "PR", FUND_LEVY);
                    FUND_LEVY = "PR";
                }
            }
            else if ((FWL_TO_PR_DATE != DateTime.Parse("01/01/2009")) && (FUND_LEVY != "NONE")
                && (FUND_LEVY != "PR_ER" && FUND_LEVY != "PR" && FUND_LEVY != "PENSION" && FUND_LEVY != "CSM" && FUND_LEVY != "MPF"
                && FUND_LEVY != "FIX" && FUND_LEVY != "VOL1" && FUND_LEVY != "VOL2" && FUND_LEVY != "VOL3" && FUND_LEVY != "VOL4"
                && FUND_LEVY != "VOL5" && FUND_LEVY != "PEN" && FUND_LEVY != "NPE" && FUND_LEVY != "CLASS1" && FUND_LEVY != "COW"
                && PR_APPROVE_DATE > DateTime.Parse("01/01/1950") ))
                {
                // Second case applies when FWL_TO_PR_DATE differs from 1 January 2009, the levy is
                // neither NONE nor one of the listed fund codes, and the approval date is later
                // than 1950. The month of FWL_TO_PR_DATE then drives the same yyyyMM comparison.
                year = FWL_TO_PR_DATE.Year;
                month = FWL_TO_PR_DATE.Month;
                day = FWL_TO_PR_DATE.Day;
                payrollJoinDate = string.Concat(year, month.ToString().PadLeft(2, '0'));

                if (int.Parse(PERIOD) > int.Parse(payrollJoinDate))
                {
                    UpdateLevy(EMPCODE, "PR", FUND_LEVY);
                    FUND_LEVY = "PR";
                }
            }
        }

        /// <summary>
        /// Wraps the current connection and transaction in a DbConnect, so the EmployeeDAL update
        /// joins the payroll transaction and is undone by Rollback. Both the new and the previous
        /// levy are passed through.
        /// </summary>
        protected void UpdateLevy(string EmpNo, string FundLevy, string OldLevy)
        {
            var dbc = new DbConnect();
            dbc.dbConn = CONNECTIONS;
            dbc.dbTrans = TRANSACTIONS;
            EmployeeDAL maintenance = new EmployeeDAL();
            maintenance.UpdateFundLevy(EmpNo, FundLevy, OldLevy, dbc);
        }

        /// <summary>
        /// Reloads the employee record and saves it with the given FUND_LEVY. The FUND_LEVY
        /// parameter hides the class member of the same name, so the class's FUND_LEVY is not
        /// changed here. When LoadByKey finds no record, nothing is saved.
        /// </summary>
        protected void UpdateOnlyEmployee(string EMP_NO , string FUND_LEVY)
        {
            var _emp_ = new BusinessLogic.EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            if (_emp_.LoadByKey(EMP_NO))
            {
                _emp_.EMP_NO = EMP_NO;
                _emp_.FUND_LEVY = FUND_LEVY;
                _emp_.EMP_NAME = _emp_.EMP_NAME;
                _emp_.FIRSTNAME = _emp_.FIRSTNAME;
                _emp_.MIDDLENAME = _emp_.MIDDLENAME;
                _emp_.SURNAME = _emp_.SURNAME;
                _emp_.EMP_ALIAS = _emp_.EMP_ALIAS;
                _emp_.BLOOD_TYPE = _emp_.BLOOD_TYPE;
                _emp_.FWL_TO_PR_DATE = _emp_.FWL_TO_PR_DATE;
                _emp_.DOB = _emp_.DOB;
                _emp_.SEX = _emp_.SEX;
                _emp_.MARITAL_STATUS = _emp_.MARITAL_STATUS;
                _emp_.SEX_TITLE = _emp_.SEX_TITLE;
                _emp_.DEPENDENT_CHILD = _emp_.DEPENDENT_CHILD;
                _emp_.RACE_CODE = _emp_.RACE_CODE;
                _emp_.NATIONAL_CODE = _emp_.NATIONAL_CODE;
                _emp_.RELIGION_CODE = _emp_.RELIGION_CODE;
                _emp_.OLD_IC = _emp_.OLD_IC;
                _emp_.NEW_IC = _emp_.NEW_IC;
                _emp_.PASSPORT_NO = _emp_.PASSPORT_NO;
                _emp_.PASSPORT_ISSUE_DATE = _emp_.PASSPORT_ISSUE_DATE;
                _emp_.PASSPORT_EXPIRE_DATE = _emp_.PASSPORT_EXPIRE_DATE;
                _emp_.PASSPORT_VALIDITY = _emp_.PASSPORT_VALIDITY;
                _emp_.IC_COLOR = _emp_.IC_COLOR;
                _emp_.IC_CHECK_NO = _emp_.IC_CHECK_NO;
                _emp_.PR_APPROVE_DATE = _emp_.PR_APPROVE_DATE;
                _emp_.PAY_GROUP = _emp_.PAY_GROUP;
                _emp_.MESSAGE1 = _emp_.MESSAGE1;
                _emp_.MESSAGE2 = _emp_.MESSAGE2;
                _emp_.IC_EXPIRED_DATE = _emp_.IC_EXPIRED_DATE;
                _emp_.SPOUSE_MARRIED_DATE = _emp_.SPOUSE_MARRIED_DATE;
                _emp_.E_PASS = _emp_.E_PASS;
                _emp_.DOBCTRY = _emp_.DOBCTRY;
                _emp_.HIRED_DATE = _emp_.HIRED_DATE;
                _emp_.SUPERVISORCODE = _emp_.SUPERVISORCODE;
                _emp_.SUPERVISORCODE2 = _emp_.SUPERVISORCODE2;
                _emp_.SUPERVISORNAME2 = _emp_.SUPERVISORNAME2;
                _emp_.SUPERVISORCODE3 = _emp_.SUPERVISORCODE3;
                _emp_.SUPERVISORNAME3 = _emp_.SUPERVISORNAME3;
                _emp_.CITIZEN_CODE = _emp_.CITIZEN_CODE;
                _emp_.CLASSIFICATION_CODE = _emp_.CLASSIFICATION_CODE;
                _emp_.EDUCATION_CODE = _emp_.EDUCATION_CODE;
                _emp_.PHOTOGRAPH = _emp_.PHOTOGRAPH;
                _emp_.HIDE_WAGE = _emp_.HIDE_WAGE;
                _emp_.PAY_TYPE = _emp_.PAY_TYPE;
                _emp_.MID_MTH_AMT = _emp_.MID_MTH_AMT;
                _emp_.MID_MTH_PERCENT = _emp_.MID_MTH_PERCENT;
                _emp_.BONUS_FACTOR = _emp_.BONUS_FACTOR;
                _emp_.BASE_WAGE = _emp_.BASE_WAGE;
                _emp_.INCREMENT = _emp_.INCREMENT;
                _emp_.FUND_AC_NO = _emp_.FUND_AC_NO;
                _emp_.BATCH_NO = _emp_.BATCH_NO;
                _emp_.INCOME_TAX_AC_NO = _emp_.INCOME_TAX_AC_NO;
                _emp_.IS_CHG_FUND = _emp_.IS_CHG_FUND;
                _emp_.CATEGORY = _emp_.CATEGORY;
                _emp_.WP_TYPE = _emp_.WP_TYPE;
                _emp_.EMP_PASS_ISSUE_DATE = _emp_.EMP_PASS_ISSUE_DATE;
                _emp_.EMP_PASS_EFFECTIVE = _emp_.EMP_PASS_EFFECTIVE;
                _emp_.WORKPERMIT_DURATION = _emp_.WORKPERMIT_DURATION;
                _emp_.EMP_PASS_EXPIRY = _emp_.EMP_PASS_EXPIRY;
                _emp_.EMP_PASS_CANCEL = _emp_.EMP_PASS_CANCEL;
                _emp_.RENEWAL = _emp_.RENEWAL;
                _emp_.TERMINATION_DATE = _emp_.TERMINATION_DATE;
                _emp_.TERMINATION_STATUS = _emp_.TERMINATION_STATUS;
                _emp_.IS_SEMI_MTH = _emp_.IS_SEMI_MTH;
                _emp_.LAST_PAYMENT_DATE = _emp_.LAST_PAYMENT_DATE;
                _emp_.EMP_PASS_AC_NO = _emp_.EMP_PASS_AC_NO;
                _emp_.BRANCH_CODE = _emp_.BRANCH_CODE;
                _emp_.LOCATION_CODE = _emp_.LOCATION_CODE;
                _emp_.LEAVE_SCHEME = _emp_.LEAVE_SCHEME;
                _emp_.BENEFIT_SCHEME = _emp_.BENEFIT_SCHEME;
                _emp_.LOCAL_CURR_CODE = _emp_.LOCAL_CURR_CODE;
                _emp_.FCURR_CODE = _emp_.FCURR_CODE;
                _emp_.STOP_STDATE = _emp_.STOP_STDATE;
                _emp_.STOP_ENDDATE = _emp_.STOP_ENDDATE;
                _emp_.NK_NO = _emp_.NK_NO;
                _emp_.RFUND_CODE1 = _emp_.RFUND_CODE1;
                _emp_.RFUND_CODE2 = _emp_.RFUND_CODE2;
                _emp_.HRS_WORK_PERYEAR = _emp_.HRS_WORK_PERYEAR;
                _emp_.DAY_WORK_PERWEEK = _emp_.DAY_WORK_PERWEEK;
                _emp_.NPLRATE_FMLR_CODE = _emp_.NPLRATE_FMLR_CODE;
                _emp_.IS_CP22A_OLD = _emp_.IS_CP22A_OLD;
                _emp_.FUND_INITIAL = _emp_.FUND_INITIAL;
                _emp_.JOB_GRADE_CODE = _emp_.JOB_GRADE_CODE;
                _emp_.DAYRATE_FMLR_CODE = _emp_.DAYRATE_FMLR_CODE;
                _emp_.SERVICE_CODE = _emp_.SERVICE_CODE;
                _emp_.QUALIFICATION_CODE = _emp_.QUALIFICATION_CODE;
                _emp_.SVS_PERIOD = _emp_.SVS_PERIOD;
                _emp_.SERVICE_POINT = _emp_.SERVICE_POINT;
                _emp_.POINT_AMT = _emp_.POINT_AMT;
                _emp_.SVS_PERCENT = _emp_.SVS_PERCENT;
                _emp_.FUND_CLASS = _emp_.FUND_CLASS;
                _emp_.TOTAL_SERVAMT = _emp_.TOTAL_SERVAMT;
                _emp_.VOLNTRY_DESC = _emp_.VOLNTRY_DESC;
                _emp_.EE_VOLNTRY_FUND = _emp_.EE_VOLNTRY_FUND;
                _emp_.ER_VOLNTRY_FUND = _emp_.ER_VOLNTRY_FUND;

                _emp_.Save();
            }
            _emp_ = null;
        }

        #region Payroll Main Process for Garment Piece Rate & NPLOT
        #region Calculation G.Pay and NPLOT
        /// <summary>
        /// Generic calculation for GRP and NPLOT
        /// </summary>
        /// <param name="CTYPE">
        /// OTNPL
        /// GRP
        /// </param>
        public void CalGRPNPLOTMain(string CTYPE)
        {
            // The gate checks the member _CTYPE, not the CTYPE argument; the argument only chooses
            // the branch. "OTNPL" recalculates the overtime rows, and any other value, such as
            // GRP, computes the totals subject to overtime.
            if (Com.CheckPayTransaction(this._CTYPE))
            {
                if (CTYPE == "OTNPL")
                {
                    this.CalOTNPLGrp();
                }
                else
                {
                    // Both allowances are zeroed before the totals below are computed, because
                    // getTotalRDSubj_toOT adds rest-day amounts into ALLOWANCESUBNPL. The OTNPL
                    // branch does not zero them, so CalOTNPLGrp adds to whatever they already
                    // hold.
                    this.ALLOWANCESUBNPL = 0.0;
                    this.ALLOWANCESUBGRP = 0.0;

                    this.TOTALALLOWSUBJ_TOOT = this.getTotalAllowSubj_toOT() + this.getSpecialAllwSubj_toOT();
                    this.TOTALSHIFTSUBJ_TOOT = this.getTotalShiftSubj_toOT();
                    this.TOTALRDSUBJ_TOOT = this.getTotalRDSubj_toOT();
                }
            }
        }
        #endregion

        #region Calculation NPLOT
        /// <summary>
        /// Recomputes, rounds and saves every overtime row of the current employee. Amounts of rows
        /// whose parameter marks IS_NPL or IS_GRP as "T" are added to the matching allowance
        /// fields. A SCRIPT_MAIN is created for formula lookups and cleared at the end.
        /// </summary>
        public void CalOTNPLGrp()
        {
            this.SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            _P_DTRXOT _p_dtrxot_ = new _P_DTRXOT(this.CONNECTIONS, this.TRANSACTIONS);
            _p_dtrxot_.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN);
            // Rewinds only when rows exist; with RowCount 0 the loop does not run.
            if (_p_dtrxot_.RowCount > 0)
            {
                _p_dtrxot_.Rewind();
            }
            for (int i = 0; i < _p_dtrxot_.RowCount; i++)
            {
                _PPARA_OT ppara_ot_ = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);
                // Parameters are found by row number, trimmed pay code and trimmed profile code.
                // The NPL and GRP sums take AMT_EE as loaded, before the recalculation further
                // down.
                if (ppara_ot_.LoadByKey(_p_dtrxot_.NO, _p_dtrxot_.PAYCODE.Trim(), PROFILECODE.Trim()))
                {
                    if (ppara_ot_.IS_NPL == "T") this.ALLOWANCESUBNPL += _p_dtrxot_.AMT_EE;
                    if (ppara_ot_.IS_GRP == "T") this.ALLOWANCESUBGRP += _p_dtrxot_.AMT_EE;
                }

                // Every row reaching a later factor > 1 branch uses the factor-1 row's rate as its
                // base. That base is only correct if a factor-1 row comes before the higher-factor
                // rows in load order; otherwise OT_10_TORMENEX holds a previous employee's or stale
                // value.
                if (this._TORMENEX_ENABLED && _p_dtrxot_.FACTOR == 1)
                    this.OT_10_TORMENEX = _p_dtrxot_.RATE;

                // When scripting is on and the formula for the pay code gives a non-zero value,
                // that value is used. A formula that returns 0 falls through to the normal
                // calculation. The formula is evaluated twice, once to test and once to use.
                if (this._SCRIPT_RUN && this.SM.GetValueFromFormulaCode(_p_dtrxot_.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                {
                    _p_dtrxot_.AMT_EE = this.SM.GetValueFromFormulaCode(_p_dtrxot_.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE);
                }
                else
                {
                    // With the Tormenex option, higher factors are priced from the factor-1 rate:
                    // frequency 3, factor 1.5 and base rate 10 give 45. Otherwise the amount is
                    // frequency times rate when OT.bIsComputeAmount is set, for example 4 × 12.5 =
                    // 50, or it is left as loaded.
                    if (this._TORMENEX_ENABLED && _p_dtrxot_.FACTOR > 1)
                        _p_dtrxot_.AMT_EE = _p_dtrxot_.FREQUENCY * _p_dtrxot_.FACTOR * this.OT_10_TORMENEX;
                    else
                    {
                        if (this.OT.bIsComputeAmount)
                            _p_dtrxot_.AMT_EE = _p_dtrxot_.FREQUENCY * _p_dtrxot_.RATE;
                        else
                            _p_dtrxot_.AMT_EE = _p_dtrxot_.AMT_EE;
                    }
                }
                lib = new Lib.Library();
                // The amount is rounded in two passes, first to 8 places and then to 2, before
                // saving.
                _p_dtrxot_.AMT_EE = lib.FltRound(lib.FltRound(_p_dtrxot_.AMT_EE, 8), 2);

                _p_dtrxot_.ID = _p_dtrxot_.ID;
                _p_dtrxot_.PERIOD = _p_dtrxot_.PERIOD;
                _p_dtrxot_.CYCLE = _p_dtrxot_.CYCLE;
                _p_dtrxot_.EMPCODE = _p_dtrxot_.EMPCODE;
                _p_dtrxot_.NO = _p_dtrxot_.NO;
                _p_dtrxot_.PAYCODE = _p_dtrxot_.PAYCODE;
                _p_dtrxot_.FREQUENCY = _p_dtrxot_.FREQUENCY;
                _p_dtrxot_.RATE = _p_dtrxot_.RATE;
                // TRIAL_RUN is stored as the text "T" or "F".
                if (this.TRIAL_RUN == true)
                    _p_dtrxot_.TRIAL_RUN = "T";
                else
                    _p_dtrxot_.TRIAL_RUN = "F";

                //for column FACTOR 
                if (ppara_ot_.OTTYPE.ToString().Trim() != "")
                {
                    // When the parameter has an OT type, FACTOR is overwritten with its OT_RATE.
                    // This happens after the amount was computed, so this row's amount used the
                    // loaded factor. A non-numeric OT_RATE is rethrown with its message kept.
                    try
                    {
                        _p_dtrxot_.FACTOR = Convert.ToDouble(ppara_ot_.OT_RATE);
                    }
                    catch (Exception ex)
                    {
                        throw (new Exception("PPARA_OT.OT_RATE variable data error. Payrollmain.cs(ln:7174). " + ex.Message));
                    }
                }
                else
                    _p_dtrxot_.FACTOR = _p_dtrxot_.FACTOR;
                // A non-blank OT_STATUS replaces the row's OT_TYPE; a blank one keeps the loaded
                // type.
                if (ppara_ot_.OT_STATUS.Trim() != "")
                    _p_dtrxot_.OT_TYPE = ppara_ot_.OT_STATUS.Trim();
                else
                    _p_dtrxot_.OT_TYPE = _p_dtrxot_.OT_TYPE;
                _p_dtrxot_.DESCR = _p_dtrxot_.DESCR;

                // The batch group and employer CPF reference always come from the current run,
                // whatever the row held.
                _p_dtrxot_.BATCH_GROUP = this._BATCH_GROUP;
                _p_dtrxot_.CPFREFERENCE = this._EMPLOYER_CPF_REF;

                _p_dtrxot_.Save(1);
                ppara_ot_ = null;
                _p_dtrxot_.MoveNext();
            }

            this.SM = null;
        }
        /// <summary>
        /// Recomputes, rounds and saves each rest-day row for the employee, and returns only the
        /// sum of rows whose type is flagged RESTDAY_OT = 'Y'. As side effects, each amount is also
        /// added to NMSOWAGE, the CPF wage fields and ALLOWANCESUBNPL according to the flags below.
        /// The local TOTALRDSUBJ_TOOT hides the member of the same name, and CalGRPNPLOTMain stores
        /// the return value into that member.
        /// </summary>
        protected double getTotalRDSubj_toOT()
        {
            this.SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            double TOTALRDSUBJ_TOOT = 0;
            _P_DTRXRD _p_dtrxrd_ = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            if (_p_dtrxrd_.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                _p_dtrxrd_.Rewind();
                for (int i = 0; i < _p_dtrxrd_.RowCount; i++)
                {
                    bool isOT = false;
                    bool isNPL = false;
                    // The flags come from the RestDayTbl rows whose RESTDAY_TYPE equals the
                    // trimmed pay code. With RestDayTbl null both stay false: the row is still
                    // saved and classed for CPF, but counts toward neither the returned total nor
                    // ALLOWANCESUBNPL.
                    if (RestDayTbl != null)
                    {
                        DataRow[] TPara_Restday = RestDayTbl.Select("RESTDAY_TYPE = '" + _p_dtrxrd_.PAYCODE.Trim() +
                                                                    "' AND RESTDAY_OT = 'Y'");
                        if (TPara_Restday.Length > 0)
                            isOT = true;

                        DataRow[] foundRows_NPL = RestDayTbl.Select("RESTDAY_TYPE = '" + _p_dtrxrd_.PAYCODE.Trim() +
                                                                    "' AND RESTDAY_NPL = 'Y'");
                        if (foundRows_NPL.Length > 0)
                            isNPL = true;
                    }

                    // A non-zero formula value wins; otherwise the amount is frequency times rate,
                    // so 2 days at 80 give 160.
                    if (this._SCRIPT_RUN && this.SM.GetValueFromFormulaCode(_p_dtrxrd_.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                    {
                        _p_dtrxrd_.AMT_EE = this.SM.GetValueFromFormulaCode(_p_dtrxrd_.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE);
                    }
                    else
                        _p_dtrxrd_.AMT_EE = _p_dtrxrd_.FREQUENCY * _p_dtrxrd_.RATE;

                    lib = new Lib.Library();
                    _p_dtrxrd_.AMT_EE = lib.FltRound(lib.FltRound(_p_dtrxrd_.AMT_EE, 8), 2);
                                        
                    _p_dtrxrd_.ID = _p_dtrxrd_.ID;
                    _p_dtrxrd_.PERIOD = _p_dtrxrd_.PERIOD;
                    _p_dtrxrd_.CYCLE = _p_dtrxrd_.CYCLE;
                    _p_dtrxrd_.EMPCODE = _p_dtrxrd_.EMPCODE;
                    _p_dtrxrd_.PAYCODE = _p_dtrxrd_.PAYCODE;
                    // Department, cost centre, category, company and batch group are stamped from
                    // the current employee context on every saved row.
                    _p_dtrxrd_.DEPARTMENT = this._DEPARTMENT;
                    _p_dtrxrd_.COSTCENTER = this._COSTCENTER;
                    _p_dtrxrd_.CATEGORY = this._CATEGORY;
                    _p_dtrxrd_.COMPANY = this._COMPANYCODE;
                    
                        _p_dtrxrd_.BATCH_GROUP = this._BATCH_GROUP;
                    if (this.TRIAL_RUN == true)
                        _p_dtrxrd_.TRIAL_RUN = "T";
                    else
                        _p_dtrxrd_.TRIAL_RUN = "F";

                    _p_dtrxrd_.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                    _p_dtrxrd_.Save(2);

                    // The amount is added to NMSOWAGE only when _IS_PREMIUM_GRP is "T".
                    if (this._IS_PREMIUM_GRP == "T")
                        NMSOWAGE += _p_dtrxrd_.AMT_EE;

                    if (isOT)
                        TOTALRDSUBJ_TOOT += _p_dtrxrd_.AMT_EE;

                    // For CPF employees the fund code picks the bucket: "O" adds to CPFWAGE and
                    // CPFORDWAGE, "A" adds to CPFAWWAGE and CPFWAGE, and any other value adds to
                    // NONCPFWAGE. Nothing is added to these when ISCPF is false.
                    if (this.ISCPF)
                    {
                        if (this._RESTDAY_FUND == "O")
                        {
                            this.CPFWAGE += _p_dtrxrd_.AMT_EE;
                            this.CPFORDWAGE += _p_dtrxrd_.AMT_EE;
                        }
                        else if (this._RESTDAY_FUND == "A")
                        {
                            this.CPFAWWAGE += _p_dtrxrd_.AMT_EE;
                            this.CPFWAGE += _p_dtrxrd_.AMT_EE;
                        }
                        else
                            this.NONCPFWAGE += _p_dtrxrd_.AMT_EE;
                    }
                    
                    if (isNPL)
                        ALLOWANCESUBNPL += _p_dtrxrd_.AMT_EE;

                    _p_dtrxrd_.MoveNext();
                }
            }
            // SM is cleared on exit, as in CalOTNPLGrp, and each of these methods creates its own
            // SCRIPT_MAIN on entry.
            this.SM = null;
            return TOTALRDSUBJ_TOOT;
        }
        #endregion
        #endregion
    }
}
